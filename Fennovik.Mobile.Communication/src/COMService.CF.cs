using System;
using System.Runtime.CompilerServices;
using System.Threading;
using OpenNETCF.IO.Serial;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.General;

namespace Fennovik.Mobile.Communication
{
	/// <summary>
	/// Wraps an OpenNETCF Port. Received bytes go to ComServiceDataReceived, MobileException
	/// failures to ComServiceErrorReceived, and any other exception to the database log; a failed
	/// send goes to both.
	/// </summary>
	public class ComServiceOpenNETCF : IDisposable
	{
		private readonly Port _serialComPort;

		public delegate void CsDataReceived(byte[] b);

		public bool UseStartEndByte { get; set; }

		public ComServiceOpenNETCF(string portName)
		{
			_serialComPort = new Port(portName);
			// The handler is attached before the port is opened, so data arriving right after Open
			// already reaches subscribers.
			_serialComPort.DataReceived += DataReceived;

			//Initialize values
			UseStartEndByte = true;

			// The connection is opened here because the catch blocks below write to the database
			// log.
			DatabaseConnection.ConnectToDatabase();
		}

		public delegate void CsErrorReceived(MobileException ex);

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
			// With no subscribers the delegate is null and the data is dropped.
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

		void DataReceived()
		{
			try
			{
				// The whole Input buffer of the Port is handed on in one call; no size limit
				// applies here.
				RaiseComServiceDataReceived(_serialComPort.Input);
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
				// Assigning Output sends the bytes.
				_serialComPort.Output = message;				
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
				if (_serialComPort.IsOpen)
					_serialComPort.Close();

				_serialComPort.Dispose();
			}
		}
	}
}
