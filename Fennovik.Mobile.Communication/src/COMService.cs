using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.General;

namespace Fennovik.Mobile.Communication
{
	/// <summary>
	/// Service to manage COM port communications
	/// </summary>
	public class ComService : IDisposable
	{
		/// <summary>
		/// Delegate to to manage data receiving
		/// </summary>
		public delegate void CsDataReceived(byte[] b);

		/// <summary>
		/// Delegate for error reporting
		/// </summary>
		public delegate void CsErrorReceived(MobileException ex);

		/// <summary>
		/// Serial client object
		/// </summary>
		readonly SerialPort _serialComPort = new SerialPort();

		/// <summary>
		/// Initial size of the input buffer of one receive event
		/// </summary>
		const int InitialBufferSize = 1024;

		/// <summary>
		/// TRUE if start and end byte are accepted
		/// </summary>
		public bool UseStartEndByte { get; set; }

		/// <summary>
		/// Default constructor
		/// </summary>
		public ComService(string portName, int readTimeout, int writeTimeout)
		{
			//Initialize serial connection
			_serialComPort.PortName = portName;			
			_serialComPort.ReadTimeout = readTimeout;
			_serialComPort.WriteTimeout = writeTimeout;
			// The handler is attached before the port is opened, so the first incoming data
			// reaches subscribers.
			_serialComPort.DataReceived += DataReceived;

			//Initialize values
			UseStartEndByte = true;
			
			// The connection is opened here because the catch blocks write to the database log.
			DatabaseConnection.ConnectToDatabase();
		}

		#region COM Event Handling

		event CsDataReceived _comServiceDataReceived;

		/// <summary>
		/// Event for data receiving
		/// </summary>
		public event CsDataReceived ComServiceDataReceived
		{
			// Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
			// handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _comServiceDataReceived += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _comServiceDataReceived -= value; }
		}

		event CsErrorReceived _comServiceErrorReceived;

		/// <summary>
		/// Event for error reporting
		/// </summary>
		public event CsErrorReceived ComServiceErrorReceived
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _comServiceErrorReceived += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _comServiceErrorReceived -= value; }
		}

		/// <summary>
		/// Raise the event for data receiving
		/// </summary>
		void RaiseComServiceDataReceived(byte[] b)
		{
			// With no subscribers the delegate is null and the received bytes are dropped.
			if (_comServiceDataReceived != null)
				_comServiceDataReceived(b);
		}

		/// <summary>
		/// Raise the error event
		/// </summary>
		void RaiseComServiceErrorReceived(MobileException ex)
		{
			if (_comServiceErrorReceived != null)
				_comServiceErrorReceived(ex);
		}

		#endregion

		/// <summary>
		/// Data to device has been received
		/// </summary>
		void DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			try
			{
				// Bytes are collected in an InitialBufferSize buffer, doubled whenever it is full,
				// then trimmed to the count actually read. For example, 5 pending bytes give a
				// 5-byte array, and none pending gives an empty array.
				var b = new byte[InitialBufferSize];
				var cnt = 0;
				// The loop reads until BytesToRead is zero, so bytes arriving during the loop join
				// this batch. One event may therefore carry part of a message or several messages.
				while (_serialComPort.BytesToRead > 0)
				{
					if (cnt == b.Length)
						Array.Resize(ref b, b.Length * 2);
					b[cnt] = (byte) _serialComPort.ReadByte();
					cnt++;
				}

				var output = new byte[cnt];

				Buffer.BlockCopy(b, 0, output, 0, cnt);

				// The batch is logged as hex before subscribers see it, so the log shows it even
				// if a handler throws.
				Logging.Instance.WriteDebugLine(
					string.Format("ComService DataReceived: {0}", output.ByteArrayToHexString()));

				RaiseComServiceDataReceived(output);
			}
			catch (MobileException ex)
			{
				RaiseComServiceErrorReceived(ex);
			}
			catch (Exception ex)
			{
				Logging.Instance.LogToDatabase(ex, LogType.Error);
			}
		}

		/// <summary>
		/// Send message to serial port
		/// </summary>
		public void SendMessage(byte[] message)
		{
			try
			{
				if (!_serialComPort.IsOpen)
				{
					_serialComPort.Open();
					// Waits 100 ms only after an implicit open, before the first write; the
					// explicit Open() does not wait.
					Thread.Sleep(100);
				}
				
				// A null message throws here; that exception, like a failed open or write, is
				// logged to the database and raised as an error event.
				_serialComPort.Write(message, 0, message.Length);
			}
			catch (MobileException ex)
			{
				RaiseComServiceErrorReceived(ex);
			}
			catch (Exception ex)
			{
				Logging.Instance.LogToDatabase(ex, LogType.Error);
				RaiseComServiceErrorReceived(new MobileException(ex.Message, ex));
			}
		}

		/// <summary>
		/// Open serial port
		/// </summary>
		public void Open()
		{
			if (!_serialComPort.IsOpen)
				_serialComPort.Open();
		}

		/// <summary>
		/// Close serial port
		/// </summary>
		public void Close()
		{
			if (_serialComPort.IsOpen)
				_serialComPort.Close();
		}

		/// <summary>
		/// Dispose and clean-up
		/// </summary>
		public void Dispose()
		{
			if (_serialComPort != null)
			{
				// The port is closed before Dispose, so an open port is released in the same order
				// Close() uses.
				if (_serialComPort.IsOpen)
					_serialComPort.Close();

				_serialComPort.Dispose();
			}
		}
	}
}
