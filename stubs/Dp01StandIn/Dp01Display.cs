// Stand-in for a DP-01 remote customer display on a serial line (RS-485 or USB-RF), not the
// device's firmware. It answers the 13-byte configuration frames that 006 sends from its own
// memory: writes go to RAM, "save" copies RAM to FRAM, a restart reloads RAM from FRAM, and reads
// come from the place asked for, so what is written reads back.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace Dp01StandIn
{
    public sealed class Dp01Display : IDisposable
    {
        private const int FrameLength = 13;
        private const int ValueOffset = 8;
        private const byte Start = 0x68;
        private const byte ReplyFlag = 0x80;
        private const byte RefusedFlag = 0x40;
        private const byte ParameterCount = 5;

        private readonly SerialPort _port;
        private readonly byte[][] _ram = NewMemory();
        private readonly byte[][] _fram = NewMemory();
        private readonly byte[] _softwareVersion = { 1, 3, 7, 0 };
        private readonly sbyte _rssi = -67;
        private readonly Thread _thread;
        private volatile bool _stopped;

        public Dp01Display(string portName)
        {
            _port = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One) { ReadTimeout = 100 };
            _port.Open();
            _thread = new Thread(Run) { IsBackground = true, Name = "DP-01 stand-in" };
            _thread.Start();
        }

        public void Dispose()
        {
            _stopped = true;
            _thread.Join(1000);
            _port.Close();
        }

        private static byte[][] NewMemory()
        {
            var memory = new byte[ParameterCount + 1][];
            for (var i = 0; i < memory.Length; i++)
                memory[i] = new byte[4];
            return memory;
        }

        private void Run()
        {
            var input = new List<byte>();
            var buffer = new byte[64];
            while (!_stopped)
            {
                int count;
                try
                {
                    count = _port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception) when (_stopped)
                {
                    return;
                }
                for (var i = 0; i < count; i++)
                    input.Add(buffer[i]);

                // Bytes before a start byte, and frames with a wrong sum, are dropped one byte at a
                // time until a whole frame lines up.
                while (input.Count >= FrameLength)
                {
                    var frame = input.GetRange(0, FrameLength).ToArray();
                    if (frame[0] != Start || frame[FrameLength - 1] != Sum(frame))
                    {
                        input.RemoveAt(0);
                        continue;
                    }
                    input.RemoveRange(0, FrameLength);
                    var reply = Answer(frame);
                    if (reply != null)
                        _port.Write(reply, 0, reply.Length);
                }
            }
        }

        private byte[] Answer(byte[] query)
        {
            var command = query[1];
            var parameter = query[3];
            var place = query[4];
            var reply = (byte[])query.Clone();
            var ok = true;
            switch (command)
            {
                case 0x01: // write to RAM
                    ok = IsParameter(parameter);
                    if (ok)
                        Array.Copy(query, ValueOffset, _ram[parameter], 0, 4);
                    break;
                case 0x02: // read from RAM (0) or FRAM (1)
                    ok = IsParameter(parameter) && place <= 1;
                    if (ok)
                        Array.Copy(place == 0 ? _ram[parameter] : _fram[parameter], 0, reply, ValueOffset, 4);
                    break;
                case 0x03: // save RAM to FRAM
                    Copy(_ram, _fram);
                    break;
                case 0x04:
                    Array.Copy(_softwareVersion, 0, reply, ValueOffset, 4);
                    break;
                case 0x05:
                    reply[ValueOffset] = unchecked((byte)_rssi);
                    break;
                case 0x06: // restart: no reply, RAM comes back from FRAM
                    Copy(_fram, _ram);
                    return null;
                default:
                    ok = false;
                    break;
            }
            reply[1] = (byte)(command | ReplyFlag | (ok ? 0 : RefusedFlag));
            reply[FrameLength - 1] = Sum(reply);
            return reply;
        }

        private static bool IsParameter(byte parameter) => parameter >= 1 && parameter <= ParameterCount;

        private static void Copy(byte[][] from, byte[][] to)
        {
            for (var i = 0; i < from.Length; i++)
                Array.Copy(from[i], to[i], 4);
        }

        private static byte Sum(byte[] frame)
        {
            byte sum = 0;
            for (var i = 0; i < FrameLength - 1; i++)
                sum += frame[i];
            return sum;
        }
    }
}
