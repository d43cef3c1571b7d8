/*
 * Attaches a SerialPortWatcher for a single wait only, so its DataReceived subscription is removed
 * whether the reply arrives or the wait throws.
 */
using System;
using System.IO.Ports;

namespace RCD.Model
{
	public static class SerialPortExtensions
	{
		public static byte[] WaitForReply(
			this SerialPort port,
			Func<byte[], bool> checkHandler, Func<bool>  cancelHandler)
		{
			if (port == null)
				throw new ArgumentNullException("port");

			byte[] result;
			using (var watcher = new SerialPortWatcher(port))
				result = watcher.WaitForReply(checkHandler, port.ReadTimeout, cancelHandler);
			return result;
		}
	}
}
