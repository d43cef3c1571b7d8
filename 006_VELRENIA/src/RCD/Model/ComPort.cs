/*
 * Wraps a SerialPort preset to COM1, 9600 baud, 8 data bits, no parity and one stop bit, and sends
 * requests with retries. SendSync writes the query, then collects reply bytes through WaitForReply
 * until the caller's check accepts them. The read timeout serves as the whole reply deadline for
 * each attempt, and CountRetry limits how many attempts are made.
 */
using System;
using System.IO.Ports;

namespace RCD.Model
{
    internal class ComPort
    {
        private readonly SerialPort _serialPort = new SerialPort();

        public ComPort()
        {
            this._serialPort.PortName = "COM1";
            this._serialPort.BaudRate = 9600;
            this._serialPort.WriteTimeout = 100;
            this._serialPort.ReadTimeout = 1000;
            this.CountRetry = 3;
            this._serialPort.StopBits = StopBits.One;
            this._serialPort.Parity = Parity.None;
            this._serialPort.DataBits = 8;
            this._serialPort.RtsEnable = true;
            this._serialPort.DtrEnable = true;
        }

        public ComPort(string portName)
            : this()
        {
            this._serialPort.PortName = portName;
        }

        public void Open()
        {
            this._serialPort.Open();
        }

        public Boolean IsOpen()
        {
            return this._serialPort.IsOpen;
        }

        public byte[] SendSync(byte[] query, Func<byte[], bool> checkHandler, Func<bool> cancelHandler)
        {
            byte[] result = null;
            int i;
            // Only a TimeoutException moves on to the next attempt. Any other exception, including
            // a cancel raised during the wait, leaves the method at once.
            for (i = 0; i < this.CountRetry; i++)
            {
                try
                {
                    this._serialPort.Write(query, 0, query.Length);
                    result = this._serialPort.WaitForReply(checkHandler, cancelHandler);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                break;
            }

            // The counter reaches CountRetry only if every attempt timed out. With CountRetry set
            // to 0 nothing is sent and this throws straight away.
            if (i == this.CountRetry)
                throw new InvalidOperationException("No answer");

            return result;
        }

        public void Close()
        {
            this._serialPort.Close();
        }

        public string PortName
        {
            get { return this._serialPort.PortName; }
            set { this._serialPort.PortName = value; }
        }

        public static string[] PortNames
        {
            get { return SerialPort.GetPortNames(); }
        }

        public BaudRates BaudRate
        {
            get { return (BaudRates)this._serialPort.BaudRate; }
            set { this._serialPort.BaudRate = (Int32)value; }
        }

        /// <summary>
        /// WaitForReply uses this as the total time allowed for one attempt's reply, not as a
        /// per-byte limit.
        /// </summary>
        public int TimeoutAnswer
        {
            get { return this._serialPort.ReadTimeout; }
            set { this._serialPort.ReadTimeout = value; }
        }

        public Byte CountRetry { get; set; }
    }
}
