/*
 * Turns DataReceived events into a polling loop. The event handler sets an auto-reset event, and
 * WaitForReply wakes on that event or every 30 ms, reads whatever bytes are buffered and asks the
 * caller's check whether the collected reply is complete. The wait ends with a TimeoutException at
 * the deadline, or with CancelWaitException when the cancel callback returns true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;

namespace RCD.Model
{

	internal class SerialPortWatcher : IDisposable
	{
		private const int PollMs = 30;
		private SerialPort _port;
		private readonly AutoResetEvent _dataArrived = new AutoResetEvent(false);

		#region Implementation details
		public SerialPortWatcher(SerialPort port)
		{
			_port = port ?? throw new ArgumentNullException("port");
			_port.DataReceived += port_DataReceived;
		}

		/// <summary>
		/// Unsubscribing stops the port from signalling this watcher once the wait is over.
		/// </summary>
		public void Dispose()
		{
			if (_port != null)
			{
				_port.DataReceived -= port_DataReceived;
				_port = null;
			}
			_dataArrived.Dispose();
		}

		private void port_DataReceived(
			object sender, SerialDataReceivedEventArgs e)
		{
			_dataArrived.Set();
		}

		#endregion

		public byte[] WaitForReply(Func<byte[], bool> checkHandler, int millisecondsTimeout, Func<bool> cancelHandler)
		{
			if (checkHandler == null)
				throw new ArgumentNullException("checkHandler");
			if (millisecondsTimeout < 0)
				throw new ArgumentOutOfRangeException("millisecondsTimeout");

			if (_port == null)
				throw new InvalidOperationException(
					"SerialPortWatcher has been disposed");

			if (!_port.IsOpen)
				throw new InvalidOperationException("Port is closed");

			DateTime deadLine = DateTime.Now.AddMilliseconds(millisecondsTimeout);
			var readBytes = new List<byte>();
			while (true)
			{
				WaitForSignal();

				// The deadline is tested before reading, so bytes that arrive after it are never
				// passed to the check.
				if (DateTime.Now >= deadLine)
					throw new TimeoutException(string.Format(
						"Timed out waiting for data from port {0}", _port.PortName));


				if (cancelHandler != null && cancelHandler())
					throw new CancelWaitException();

				// When no data is waiting this reads zero bytes, and the check still receives the
				// whole collected buffer again on every pass.
				var count = _port.BytesToRead;
				var buffer = new byte[count];
				_port.Read(buffer, 0, count);
				readBytes.AddRange(buffer);
				if (checkHandler(readBytes.ToArray()))
					break;
			}
			return readBytes.ToArray();
		}

		[DebuggerNonUserCode]
		private void WaitForSignal()
		{
			try
			{
				_dataArrived.WaitOne(PollMs);
			}
			catch (TimeoutException)
			{
			}
		}
	}
}
