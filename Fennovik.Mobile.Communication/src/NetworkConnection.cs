/*
 * Opens and closes network connections through the OpenNETCF ConnectionManager and passes on its
 * connect, disconnect and state-change notifications as events of this class. Connect issues an
 * asynchronous request and blocks on a manual-reset wait handle that the Connected and
 * ConnectionFailed callbacks set, for at most five seconds. ConnectToAny uses whatever connection
 * the manager maps for a web address; ConnectGprs reads HTTP connection GUIDs from the registry
 * and tries them in turn. Callers should read Status after connecting, since the connect calls
 * report only whether a request went out.
 */
using System;
using System.Collections.Generic;
using OpenNETCF.Net;

using OpenNETCF.Threading;

using Microsoft.Win32;

namespace Fennovik.Mobile.Communication
{
    public class NetworkConnection
  {
      #region NetworkAdapterTypes enum

      public enum NetworkAdapterTypes
      {
          Wifi = 0,
          Gprs = 1,
          Unknown = 2
      };

      #endregion

      #region Events

      public delegate void NetworkConnectionEventHandler();
      public delegate void NetworkConnectionStateChangedEventHandler(ConnectionStatus status);

      public event NetworkConnectionEventHandler Connected;
      public event NetworkConnectionStateChangedEventHandler ConnectionStateChanged;
      public event NetworkConnectionEventHandler Disconnected;

      #endregion

      #region Private and public variables and properties

      /// <summary>
      /// Milliseconds, used as the cap on waiting for a connect callback.
      /// </summary>
      private const int ConnectTimeout = 5 * 1000;
      /// <summary>
      /// Passed to MapUrl so the manager chooses the connection it would use for this address.
      /// </summary>
      private const string MappingUrl = "http://www.google.com/";

      /// <summary>
      /// Connectionmanager voor de netwerkverbinding
      /// </summary>
      private readonly ConnectionManager _connectionManager;

      private readonly EventWaitHandle _connectionWaitHandle;

      public ConnectionStatus Status
      {
          get
          {
              return _connectionManager.Status;
          }
      }

      #endregion

      #region Constructor

      public NetworkConnection()
      {
          _connectionManager = new ConnectionManager();
          _connectionManager.Connected += ConnectionManagerOnConnect;
          _connectionManager.ConnectionFailed += ConnectionManagerOnConnectionFailed;
          _connectionManager.Disconnected += ConnectionManagerOnDisconnect;
          _connectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;
          // Manual-reset, so once signalled it stays signalled until Connect resets it.
          _connectionWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);

      }

      #endregion

      #region Methods

      public bool ConnectToAny()
      {
          return Connect(GetConnectionGuid());
      }

      public bool ConnectGprs()
      {
          List<Guid> httpGuids = new List<Guid>();
          bool connected = false;
          // With no HTTP entries nothing is attempted and the result is false.
          if (GetActiveHttpConnection(ref httpGuids))
          {
              foreach (Guid guid in httpGuids)
              {
                  connected = Connect(guid);
                  // Stops at the first GUID that leaves the manager connected; otherwise the
                  // result is that of the last attempt.
                  if (_connectionManager.Status == ConnectionStatus.Connected)
                  {
                      break;
                  }
              }
          }
          return connected;
      }

      public void Disconnect()
      {
          // Only requests the disconnect; Disconnected is raised later from the manager's
          // callback.
          _connectionManager.RequestDisconnect();
      }

      private bool Connect(Guid guid)
      {
          try
          {
              // Cleared first, so the wait below is for this attempt's callback.
              _connectionWaitHandle.Reset();
              _connectionManager.Connect(guid, false, ConnectionMode.Asynchronous);
          }
          catch (Exception)
          {
              // A throwing Connect call gives false without waiting.
              return false;
          }

          // The wait result is ignored: a timeout, a failure callback and a success all return
          // true.
          _connectionWaitHandle.WaitOne(ConnectTimeout, false);
          return true;
      }

      #region GPRS

      /// <summary>
      /// Gets the active http connection
      /// </summary>
      private static bool GetActiveHttpConnection(ref List<Guid> guids)
      {
          RegistryKey mcKey = null;
          try
          {
              mcKey = Registry.LocalMachine.OpenSubKey(@"Comm\ConnMgr\Providers\{EF097F4C-DC4B-4c98-8FF6-AEF805DC0E8E}");
              if (mcKey != null)
              {
                  String[] subkeys = mcKey.GetSubKeyNames();
                  for (int i = 0; i <= subkeys.GetUpperBound(0); i++)
                  {
                      // Subkeys whose names start with HTTP, in any case, yield a GUID parsed from
                      // the sixth character on, so a name such as HTTP-{...} gives the braced
                      // part; a name shorter than four characters throws and ends the scan.
                      if (subkeys[i].Substring(0, 4).Equals("HTTP", StringComparison.OrdinalIgnoreCase))
                          guids.Add(new Guid(subkeys[i].Substring(5)));
                  }
                  return guids.Count > 0;
              }
              return false;
          }
          catch (Exception)
          {
              // After a registry or parse failure the GUIDs added before it are still tried.
              return guids.Count > 0;
          }
          finally
          {
              if (mcKey != null)
                  mcKey.Close();
          }
      }

      #endregion
        
        #region General methods
     
      /// <summary>
      /// Returns the best GUID to connect.
      /// </summary>
      private Guid GetConnectionGuid()
      {
          return _connectionManager.MapUrl(MappingUrl);
      }

      #endregion

      #endregion

      #region EventHandlers

      private void ConnectionManagerOnConnect(object sender, EventArgs e)
      {
          // Setting the handle first releases a waiting Connect before subscribers run.
          _connectionWaitHandle.Set();

          if (Connected != null)
          {
              Connected();
          }
      }

      private void ConnectionManagerOnConnectionStateChanged(object source, ConnectionStatus newStatus)
      {
      	if (ConnectionStateChanged != null)
      	{
      		ConnectionStateChanged(newStatus);
      	}
      }
      
      private void ConnectionManagerOnConnectionFailed(object sender, EventArgs e)
      {
          // A failure also releases the wait; no event is raised for it.
          _connectionWaitHandle.Set();
      }

      private void ConnectionManagerOnDisconnect(object sender, EventArgs e)
      {
          if (Disconnected != null)
          {
              Disconnected();
          }
      }

      #endregion
  }
}
