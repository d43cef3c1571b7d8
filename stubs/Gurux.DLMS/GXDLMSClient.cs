// Stand-in for the DLMS/COSEM client library: the client side of a logical-name association over
// HDLC (IEC 62056-46 framing, IEC 62056-5-3 xDLMS services, ACSE AARQ/AARE).
using System.Security.Cryptography;
using Gurux.DLMS.Enums;
using Gurux.DLMS.Internal;
using Gurux.DLMS.Objects;

namespace Gurux.DLMS
{
    public static class GXDLMSConverter
    {
        public static DataType GetDLMSDataType(Type type) => GXCommon.GetDLMSDataType(type);

        public static byte[] GetBytes(object? value, DataType type) => GXCommon.GetBytes(value, type);
    }

    public class GXDLMSClient
    {
        public const string AssociationLogicalName = "0.0.40.0.0.255";
        private const byte InvokeIdAndPriority = 0xC1;
        private byte _sendSequence;
        private byte _receiveSequence;
        private byte[] _ctoS = [];
        private byte[] _stoC = [];

        public GXDLMSClient(GXDLMSSettings settings) => Settings = settings;

        public GXDLMSSettings Settings { get; }

        public GXDLMSObjectCollection Objects { get; } = new();

        public int ClientAddress => Settings.ClientAddress;

        public ConnectionState ConnectionState { get; private set; }

        public Conformance NegotiatedConformance { get; private set; }

        /// <summary>Max PDU the server accepts (from the AARE).</summary>
        public ushort ServerMaxPduSize { get; private set; } = 0xFFFF;

        /// <summary>The association needs the HLS reply_to_HLS_authentication step.</summary>
        public bool IsAuthenticationRequired { get; private set; }

        /// <summary>Number of the first image block (0 or 1).</summary>
        public uint StartingBlockIndex { get; set; }

        /// <summary>System title of the server (from the AARE).</summary>
        public byte[]? ServerSystemTitle { get; private set; }

        public void SetConnectionState(ConnectionState state) => ConnectionState |= state;

        /// <summary>Combined server address: upper (logical) and lower (physical) HDLC address.</summary>
        public static int GetServerAddress(int logicalAddress, int physicalAddress, int addressSize)
            => addressSize >= 4 ? (logicalAddress << 14) | physicalAddress : (logicalAddress << 7) | physicalAddress;

        public int GetFrameSize(GXByteBuffer data) => GXCommon.GetFrameLength(data.AsSpan());

        // ---------------- HDLC link ----------------
        private byte[] ServerAddressBytes => GXCommon.EncodeAddress(Settings.ServerAddress, Math.Max((int)Settings.ServerAddressSize, 1));

        private byte[] ClientAddressBytes => GXCommon.EncodeAddress(Settings.ClientAddress, 1);

        private byte[] Frame(byte control, ReadOnlySpan<byte> info, bool segmented = false)
            => GXCommon.BuildFrame(control, ServerAddressBytes, ClientAddressBytes, info, segmented);

        public byte[] SNRMRequest()
        {
            _sendSequence = 0;
            _receiveSequence = 0;
            ConnectionState = ConnectionState.None;
            var h = Settings.Hdlc;
            if (h.MaxInfoTX == 128 && h.MaxInfoRX == 128 && h.WindowSizeTX == 1 && h.WindowSizeRX == 1)
            {
                return Frame((byte)Command.Snrm, []);
            }
            return Frame((byte)Command.Snrm, HdlcParameters(h.MaxInfoTX, h.MaxInfoRX, h.WindowSizeTX, h.WindowSizeRX));
        }

        /// <summary>HDLC parameter negotiation field (format 0x81, group 0x80).</summary>
        public static byte[] HdlcParameters(ushort maxTx, ushort maxRx, byte windowTx, byte windowRx)
        {
            var p = new GXByteBuffer();
            void Len(byte id, ushort v)
            {
                p.SetUInt8(id);
                if (v < 0x100) { p.SetUInt8(1); p.SetUInt8((byte)v); } else { p.SetUInt8(2); p.SetUInt16(v); }
            }
            Len(5, maxTx);
            Len(6, maxRx);
            p.SetUInt8(7); p.SetUInt8(4); p.SetUInt32(windowTx);
            p.SetUInt8(8); p.SetUInt8(4); p.SetUInt32(windowRx);
            return [0x81, 0x80, (byte)p.Size, .. p.Array()];
        }

        /// <summary>Reads the negotiated HDLC parameters of a UA frame.</summary>
        public static (ushort MaxTx, ushort MaxRx) ParseHdlcParameters(GXByteBuffer data, ushort maxTx, ushort maxRx)
        {
            if (data.Size - data.Position < 3) return (maxTx, maxRx);
            if (data.GetUInt8() != 0x81 || data.GetUInt8() != 0x80) throw new GXDLMSException("Invalid HDLC parameters");
            int end = data.GetUInt8() + data.Position;
            while (data.Position < end)
            {
                byte id = data.GetUInt8();
                int len = data.GetUInt8();
                uint v = 0;
                for (int i = 0; i < len; i++) v = (v << 8) | data.GetUInt8();
                if (id == 5) maxTx = (ushort)Math.Min(maxTx, v);
                else if (id == 6) maxRx = (ushort)Math.Min(maxRx, v);
            }
            return (maxTx, maxRx);
        }

        public void ParseUAResponse(GXByteBuffer data)
        {
            data.Position = 0;
            // The server's transmit limit bounds what we receive and its receive limit bounds what we send.
            var (serverTx, serverRx) = ParseHdlcParameters(data, 0xFFFF, 0xFFFF);
            // Parameters left out of the UA mean the default of 128 bytes.
            if (serverTx == 0xFFFF) serverTx = 128;
            if (serverRx == 0xFFFF) serverRx = 128;
            Settings.Hdlc.MaxInfoRX = Math.Min(Settings.Hdlc.MaxInfoRX, serverTx);
            Settings.Hdlc.MaxInfoTX = Math.Min(Settings.Hdlc.MaxInfoTX, serverRx);
            ConnectionState = ConnectionState.Hdlc;
            _sendSequence = 0;
            _receiveSequence = 0;
        }

        public byte[] DisconnectRequest(bool force)
        {
            ConnectionState = ConnectionState.None;
            return Frame((byte)Command.Disc, []);
        }

        /// <summary>Wraps an APDU in I-frames (LLC header first), splitting it at MaxInfoTX.</summary>
        private byte[][] IFrames(byte[] apdu)
        {
            byte[] info = [0xE6, 0xE6, 0x00, .. Protect(apdu)];
            int max = Math.Max((int)Settings.Hdlc.MaxInfoTX, 16);
            var frames = new List<byte[]>();
            for (int offset = 0; offset < info.Length; offset += max)
            {
                int len = Math.Min(max, info.Length - offset);
                bool last = offset + len >= info.Length;
                byte control = (byte)((_receiveSequence << 5) | 0x10 | (_sendSequence << 1));
                _sendSequence = (byte)((_sendSequence + 1) & 7);
                frames.Add(Frame(control, info.AsSpan(offset, len), !last));
            }
            return frames.ToArray();
        }

        public byte[] ReceiverReady(GXReplyData reply)
        {
            if ((reply.MoreData & RequestTypes.Frame) == 0 && (reply.MoreData & RequestTypes.DataBlock) != 0)
            {
                var bb = new GXByteBuffer();
                bb.Set([(byte)Command.GetRequest, 2, InvokeIdAndPriority]);
                bb.SetUInt32(reply.BlockNumber);
                return IFrames(bb.Array())[0];
            }
            return Frame((byte)((_receiveSequence << 5) | 0x11), []);
        }

        // ---------------- association ----------------
        private static readonly byte[] ContextLn = [0xA1, 0x09, 0x06, 0x07, 0x60, 0x85, 0x74, 0x05, 0x08, 0x01, 0x01];

        /// <summary>APDUs of the association are ciphered (application context "LN with ciphering").</summary>
        protected virtual bool IsCiphered => false;

        /// <summary>Ciphers an xDLMS APDU (glo- form); the base client sends APDUs as they are.</summary>
        protected virtual byte[] Protect(byte[] apdu) => apdu;

        /// <summary>Deciphers the body (security header, data, tag) of a glo- APDU.</summary>
        protected virtual byte[] Unprotect(byte[] body) => throw new GXDLMSCipherException("Ciphered APDU without a security context");

        public byte[][] AARQRequest()
        {
            var a = new GXByteBuffer();
            a.Set(ContextLn);
            if (IsCiphered) a.SetUInt8(a.Size - 1, 3);
            var auth = Settings.Authentication;
            if (this is Secure.GXDLMSSecureClient sc && auth == Authentication.HighGMAC)
            {
                a.Set([0xA6, 0x0A, 0x04, 0x08]);
                a.Set(sc.Ciphering.SystemTitle ?? new byte[8]);
            }
            if (auth != Authentication.None)
            {
                byte[] value;
                if (auth == Authentication.Low)
                {
                    value = Settings.Password ?? [];
                }
                else
                {
                    _ctoS = RandomNumberGenerator.GetBytes(16);
                    value = _ctoS;
                }
                a.Set([0x8A, 0x02, 0x07, 0x80, 0x8B, 0x07, 0x60, 0x85, 0x74, 0x05, 0x08, 0x02, (byte)auth]);
                a.Set([0xAC, (byte)(value.Length + 2), 0x80, (byte)value.Length]);
                a.Set(value);
            }
            var ini = new GXByteBuffer();
            ini.Set([0x01, 0x00, 0x00, 0x00, 0x06, 0x5F, 0x1F, 0x04, 0x00]);
            int conf = (int)Settings.ProposedConformance;
            ini.Set([(byte)(conf >> 16), (byte)(conf >> 8), (byte)conf]);
            ini.SetUInt16(Settings.MaxPduSize);
            byte[] initiate = Protect(ini.Array());
            a.Set([0xBE, (byte)(initiate.Length + 2), 0x04, (byte)initiate.Length]);
            a.Set(initiate);
            byte[] aarq = [0x60, (byte)a.Size, .. a.Array()];
            return IFrames(aarq);
        }

        public void ParseAAREResponse(GXByteBuffer data)
        {
            data.Position = 0;
            if (data.Size == 0 || data.GetUInt8() != (byte)Command.Aare) throw new GXDLMSException("AARE expected");
            int end = GXCommon.GetObjectCount(data) + data.Position;
            int result = -1, diagnostic = 0;
            while (data.Position < end)
            {
                byte tag = data.GetUInt8();
                int len = GXCommon.GetObjectCount(data);
                int next = data.Position + len;
                switch (tag)
                {
                    case 0xA2: data.GetUInt8(); data.GetUInt8(); result = data.GetUInt8(); break;
                    case 0xA3: data.GetUInt8(); data.GetUInt8(); data.GetUInt8(); data.GetUInt8(); diagnostic = data.GetUInt8(); break;
                    case 0xA4: data.GetUInt8(); ServerSystemTitle = data.GetBytes(data.GetUInt8()); break;
                    case 0xAA: data.GetUInt8(); _stoC = data.GetBytes(data.GetUInt8()); break;
                    case 0xBE:
                        data.GetUInt8(); data.GetUInt8();
                        var ini = data;
                        if (data[data.Position] == 0x28)
                        {
                            data.GetUInt8();
                            ini = new GXByteBuffer(Unprotect(data.GetBytes(GXCommon.GetObjectCount(data))));
                        }
                        byte t = ini.GetUInt8();
                        if (t == (byte)Command.ConfirmedServiceError)
                        {
                            ini.GetUInt8(); ini.GetUInt8();
                            throw new GXDLMSException(ini.GetUInt8(), "Initiate error");
                        }
                        if (t != 0x08) throw new GXDLMSException("InitiateResponse expected");
                        if (ini.GetUInt8() != 0) ini.GetUInt8();
                        ini.GetUInt8(); // dlms version
                        ini.GetBytes(4); // 5F 1F 04 00
                        NegotiatedConformance = (Conformance)((ini.GetUInt8() << 16) | (ini.GetUInt8() << 8) | ini.GetUInt8());
                        ServerMaxPduSize = ini.GetUInt16();
                        break;
                }
                data.Position = next;
            }
            if (result != 0)
            {
                throw new GXDLMSException(diagnostic, $"Association rejected (diagnostic {diagnostic})");
            }
            IsAuthenticationRequired = Settings.Authentication > Authentication.Low;
            ConnectionState |= IsAuthenticationRequired ? ConnectionState.None : ConnectionState.Dlms;
        }

        /// <summary>HLS step: reply_to_HLS_authentication (method 1 of Association LN) with f(StoC).</summary>
        public byte[][] GetApplicationAssociationRequest()
        {
            var association = Objects.FindOrCreate(ObjectType.AssociationLogicalName, AssociationLogicalName);
            return Method(association, 1, HlsResponse(_stoC, forServer: false, out _));
        }

        public void ParseApplicationAssociationResponse(GXByteBuffer data)
        {
            data.Position = 0;
            if (data.Size == 0 || GXCommon.GetData(data, Settings, out _) is not byte[] reply)
                throw new GXDLMSException("Server did not answer the authentication challenge");
            if (!VerifyServerResponse(_ctoS, reply)) throw new GXDLMSException("Server authentication failed");
            ConnectionState |= ConnectionState.Dlms;
        }

        /// <summary>f(challenge) of HLS mechanism 2: the challenge, zero-padded to whole blocks, AES-128 encrypted with the password (zero-padded) as key.</summary>
        protected virtual byte[] HlsResponse(byte[] challenge, bool forServer, out uint invocationCounter)
        {
            invocationCounter = 0;
            return HighAuthentication(Settings.Password ?? [], challenge);
        }

        protected virtual bool VerifyServerResponse(byte[] ctoS, byte[] reply)
            => HighAuthentication(Settings.Password ?? [], ctoS).AsSpan().SequenceEqual(reply);

        public static byte[] HighAuthentication(byte[] password, byte[] challenge)
        {
            var key = new byte[16];
            password.AsSpan(0, Math.Min(16, password.Length)).CopyTo(key);
            var data = new byte[(challenge.Length + 15) / 16 * 16];
            challenge.CopyTo(data, 0);
            using var aes = Aes.Create();
            aes.Key = key;
            return aes.EncryptEcb(data, PaddingMode.None);
        }

        // ---------------- services ----------------
        public GXDLMSObject? FindOrCreate(ObjectType type, string ln) => Objects.FindOrCreate(type, ln);

        private static void SetDescriptor(GXByteBuffer bb, ObjectType type, string ln, int index)
        {
            bb.SetUInt16((ushort)type);
            bb.Set(GXCommon.LogicalNameToBytes(ln));
            bb.SetUInt8((byte)index);
        }

        public byte[][] Read(GXDLMSObject item, int attributeIndex)
        {
            var bb = new GXByteBuffer();
            bb.Set([(byte)Command.GetRequest, 1, InvokeIdAndPriority]);
            SetDescriptor(bb, item.ObjectType, item.LogicalName, attributeIndex);
            bb.SetUInt8(0);
            return IFrames(bb.Array());
        }

        public byte[][] ReadList(List<KeyValuePair<GXDLMSObject, int>> list)
        {
            var bb = new GXByteBuffer();
            bb.Set([(byte)Command.GetRequest, 3, InvokeIdAndPriority]);
            GXCommon.SetObjectCount(list.Count, bb);
            foreach (var (item, index) in list)
            {
                SetDescriptor(bb, item.ObjectType, item.LogicalName, index);
                bb.SetUInt8(0);
            }
            return IFrames(bb.Array());
        }

        /// <summary>Rows whose clock column (0.0.1.0.0.255 attribute 2) is within [from, to].</summary>
        public byte[][] ReadRowsByRange(GXDLMSProfileGeneric pg, DateTime from, DateTime to)
            => ReadRowsByRange(pg, new GXDateTime(from) { DeviationUnknown = true }, new GXDateTime(to) { DeviationUnknown = true },
                ObjectType.Clock, "0.0.1.0.0.255", 2);

        /// <summary>Selective access by range_descriptor (access selector 1) on the given column.</summary>
        public byte[][] ReadRowsByRange(GXDLMSProfileGeneric pg, object from, object to, ObjectType type, string ln, int attributeIndex)
            => ReadRows(pg, RangeDescriptor(type, ln, attributeIndex, from, to, null));

        /// <summary>Date range on the clock column and, as a fifth element, an equality filter on another column.</summary>
        public byte[][] ReadRowsByRangeAndColumn(GXDLMSProfileGeneric pg, DateTimeOffset from, DateTimeOffset to,
            ObjectType type, string ln, int attributeIndex, object filterValue)
            => ReadRows(pg, RangeDescriptor(ObjectType.Clock, "0.0.1.0.0.255", 2, new GXDateTime(from), new GXDateTime(to),
                new GXStructure { (ushort)type, GXCommon.LogicalNameToBytes(ln), (sbyte)attributeIndex, (ushort)0, filterValue }));

        private static GXStructure RangeDescriptor(ObjectType type, string ln, int index, object from, object to, GXStructure? filter)
        {
            var s = new GXStructure
            {
                new GXStructure { (ushort)type, GXCommon.LogicalNameToBytes(ln), (sbyte)index, (ushort)0 },
                from, to, new GXArray()
            };
            if (filter != null) s.Add(filter);
            return s;
        }

        private byte[][] ReadRows(GXDLMSProfileGeneric pg, GXStructure range)
        {
            var bb = new GXByteBuffer();
            bb.Set([(byte)Command.GetRequest, 1, InvokeIdAndPriority]);
            SetDescriptor(bb, pg.ObjectType, pg.LogicalName, 2);
            bb.SetUInt8(1);
            bb.SetUInt8(1);
            GXCommon.SetData(Settings, bb, DataType.Structure, range);
            return IFrames(bb.Array());
        }

        public byte[][] Write(GXDLMSObject item, int attributeIndex, object? value)
        {
            var type = item.GetDataType(attributeIndex);
            if (item is GXDLMSRegister reg && reg.IsScalerRead && attributeIndex == 2 && value is double or float or decimal)
            {
                value = reg.Unscale(value);
            }
            var data = new GXByteBuffer();
            GXCommon.SetData(Settings, data, type, value);
            var head = new GXByteBuffer();
            SetDescriptor(head, item.ObjectType, item.LogicalName, attributeIndex);
            head.SetUInt8(0);
            return WithBlocks(Command.SetRequest, head.Array(), data.Array());
        }

        public byte[][] Method(GXDLMSObject item, int methodIndex, object? value)
        {
            var head = new GXByteBuffer();
            SetDescriptor(head, item.ObjectType, item.LogicalName, methodIndex);
            var data = new GXByteBuffer();
            if (value != null || Settings.InvalidActionService)
            {
                GXCommon.SetData(Settings, data, DataType.None, value);
            }
            if (data.Size == 0)
            {
                head.SetUInt8(0);
                return IFrames([(byte)Command.MethodRequest, 1, InvokeIdAndPriority, .. head.Array()]);
            }
            head.SetUInt8(1);
            return WithBlocks(Command.MethodRequest, head.Array(), data.Array());
        }

        /// <summary>
        /// Normal request when it fits the server's max PDU, otherwise the data goes in blocks:
        /// the first block with the descriptor, then further blocks, each confirmed by the server.
        /// </summary>
        private byte[][] WithBlocks(Command command, byte[] descriptor, byte[] data)
        {
            byte[] normal = [(byte)command, 1, InvokeIdAndPriority, .. descriptor, .. data];
            if (normal.Length <= ServerMaxPduSize)
            {
                return IFrames(normal);
            }
            int blockSize = ServerMaxPduSize - descriptor.Length - 16;
            var frames = new List<byte[]>();
            uint number = 1;
            for (int offset = 0; offset < data.Length; offset += blockSize, number++)
            {
                int len = Math.Min(blockSize, data.Length - offset);
                bool last = offset + len >= data.Length;
                var bb = new GXByteBuffer();
                bool first = offset == 0;
                // Set: 2 with-first-datablock, 3 with-datablock. Action: 4 with-first-pblock, 6 with-pblock.
                byte kind = command == Command.SetRequest ? (first ? (byte)2 : (byte)3) : (first ? (byte)4 : (byte)6);
                bb.Set([(byte)command, kind, InvokeIdAndPriority]);
                if (first) bb.Set(command == Command.SetRequest ? descriptor : descriptor[..^1]);
                bb.SetUInt8(last ? (byte)1 : (byte)0);
                bb.SetUInt32(number);
                GXCommon.SetObjectCount(len, bb);
                bb.Set(data.AsSpan(offset, len));
                frames.AddRange(IFrames(bb.Array()));
            }
            return frames.ToArray();
        }

        // ---------------- replies ----------------
        /// <summary>Adds one received frame to the reply. Returns false when the frame holds no usable data.</summary>
        public bool GetData(GXByteBuffer data, GXReplyData reply, object? notify)
        {
            // The notify argument is never read in this stub, and an APDU that HandleApdu does not
            // list, such as an event or data notification, makes it throw. The library's GetData
            // instead hands such notifications back through its notify reply.
            GXCommon.ParseFrame(data.AsSpan(), out _, out _, out byte control, out byte[] info, out bool segmented);
            reply.FrameControl = control;
            if ((control & 1) == 0)
            {
                _receiveSequence = (byte)(((control >> 1) + 1) & 7);
                reply.Segments.Set(info);
                if (segmented)
                {
                    reply.MoreData |= RequestTypes.Frame;
                    return true;
                }
                reply.MoreData &= ~RequestTypes.Frame;
                var apdu = new GXByteBuffer(reply.Segments.Array());
                reply.Segments.Clear();
                if (apdu.Size >= 3 && apdu[0] == 0xE6 && apdu[1] == 0xE7) apdu.Position = 3;
                HandleApdu(apdu, reply);
                return true;
            }
            if (control == (byte)Command.Ua)
            {
                reply.Data.Clear();
                reply.Data.Set(info);
                reply.Command = Command.Ua;
                return true;
            }
            if (control == (byte)Command.DisconnectMode)
            {
                reply.Command = Command.DisconnectMode;
                return true;
            }
            // RR: the server confirmed a segment of our request.
            return (control & 0x0F) == 0x01;
        }

        private void HandleApdu(GXByteBuffer apdu, GXReplyData reply)
        {
            var cmd = (Command)apdu.GetUInt8();
            reply.Command = cmd;
            switch (cmd)
            {
                case Command.Aare:
                case Command.ReleaseResponse:
                    apdu.Position--;
                    reply.Data.Clear();
                    reply.Data.Set(apdu.Remaining());
                    return;
                case Command.ExceptionResponse:
                    throw new GXDLMSExceptionResponse(apdu.GetUInt8(), (ExceptionServiceError)apdu.GetUInt8());
                case Command.ConfirmedServiceError:
                    apdu.GetUInt8(); apdu.GetUInt8();
                    throw new GXDLMSException(apdu.GetUInt8(), "Confirmed service error");
                case Command.GloGetResponse:
                case Command.GloSetResponse:
                case Command.GloMethodResponse:
                    var inner = new GXByteBuffer(Unprotect(apdu.GetBytes(GXCommon.GetObjectCount(apdu))));
                    HandleApdu(inner, reply);
                    reply.CipheredCommand = cmd;
                    return;
                case Command.GetResponse:
                    HandleGetResponse(apdu, reply);
                    return;
                case Command.SetResponse:
                {
                    byte kind = apdu.GetUInt8();
                    apdu.GetUInt8();
                    if (kind == 1 || kind == 3) SetError(reply, apdu.GetUInt8());
                    return;
                }
                case Command.MethodResponse:
                {
                    byte kind = apdu.GetUInt8();
                    apdu.GetUInt8();
                    if (kind != 1) return; // next-pblock: the server waits for the next block
                    SetError(reply, apdu.GetUInt8());
                    if (apdu.Available > 0 && apdu.GetUInt8() != 0)
                    {
                        if (apdu.GetUInt8() == 0) SetValue(reply, apdu.Remaining());
                        else SetError(reply, apdu.GetUInt8());
                    }
                    return;
                }
                default:
                    throw new GXDLMSException($"Unexpected APDU {cmd}");
            }
        }

        private void HandleGetResponse(GXByteBuffer apdu, GXReplyData reply)
        {
            byte kind = apdu.GetUInt8();
            apdu.GetUInt8();
            if (kind == 1)
            {
                if (apdu.GetUInt8() == 0) SetValue(reply, apdu.Remaining());
                else SetError(reply, apdu.GetUInt8());
            }
            else if (kind == 2)
            {
                bool last = apdu.GetUInt8() != 0;
                reply.BlockNumber = apdu.GetUInt32();
                if (apdu.GetUInt8() != 0)
                {
                    reply.MoreData &= ~RequestTypes.DataBlock;
                    SetError(reply, apdu.GetUInt8());
                    return;
                }
                reply.Data.Set(apdu.GetBytes(GXCommon.GetObjectCount(apdu)));
                reply.Data.Position = 0;
                if (last)
                {
                    reply.MoreData &= ~RequestTypes.DataBlock;
                    SetValue(reply, reply.Data.Array());
                }
                else
                {
                    reply.MoreData |= RequestTypes.DataBlock;
                }
            }
            else if (kind == 3)
            {
                int count = GXCommon.GetObjectCount(apdu);
                var values = new List<object?>(count);
                reply.Errors = new List<short>(count);
                reply.Data.Clear();
                reply.Data.Set(apdu.Remaining());
                for (int i = 0; i < count; i++)
                {
                    if (apdu.GetUInt8() == 0)
                    {
                        values.Add(GXCommon.GetData(apdu, Settings, out _));
                        reply.Errors.Add(0);
                    }
                    else
                    {
                        values.Add(null);
                        reply.Errors.Add(apdu.GetUInt8());
                    }
                }
                reply.Value = values;
                reply.DataType = DataType.Array;
            }
        }

        private static void SetError(GXReplyData reply, byte error)
        {
            reply.Error = error;
            reply.ErrorMessage = error == 0 ? string.Empty : ((ErrorCode)error).ToString();
        }

        private void SetValue(GXReplyData reply, byte[] raw)
        {
            reply.Data.Clear();
            reply.Data.Set(raw);
            reply.Data.Position = 0;
            reply.Value = GXCommon.GetData(reply.Data, Settings, out var type);
            reply.DataType = type;
            // The data stays readable from its start (Peek-style); ReadPosition marks its end.
            reply.ReadPosition = reply.Data.Position;
            reply.Data.Position = 0;
        }

        /// <summary>
        /// Decodes what is in reply.Data from its position: for an array as many whole elements as have
        /// arrived (Count of TotalCount), for other data the whole value.
        /// </summary>
        public bool GetPdu(GXDLMSSettings settings, GXReplyData reply)
        {
            var bb = reply.Data;
            if (bb.Available == 0) return false;
            int start = bb.Position;
            if ((DataType)bb[start] != DataType.Array)
            {
                try
                {
                    reply.Value = GXCommon.GetData(bb, settings, out var t);
                    reply.DataType = t;
                    return true;
                }
                catch (GXDLMSIncompleteException)
                {
                    bb.Position = start;
                    return false;
                }
            }
            bb.GetUInt8();
            int total;
            try { total = GXCommon.GetObjectCount(bb); }
            catch (GXDLMSIncompleteException) { bb.Position = start; return false; }
            var rows = new GXArray();
            while (rows.Count < total)
            {
                int pos = bb.Position;
                try { rows.Add(GXCommon.GetData(bb, settings, out _)); }
                catch (GXDLMSIncompleteException) { bb.Position = pos; break; }
            }
            reply.TotalCount = total;
            reply.Count = rows.Count;
            reply.Value = rows;
            reply.DataType = DataType.Array;
            reply.ReadPosition = bb.Position;
            return true;
        }

        public bool GetValueFromData(GXReplyData reply) => GetPdu(Settings, reply);

        // ---------------- values ----------------
        public object? UpdateValue(GXDLMSObject target, int attributeIndex, object? value)
            => target.SetValue(Settings, attributeIndex, value);

        public object? GetValue(GXDLMSObject target, int attributeIndex) => target.GetValue(attributeIndex);

        public static object? GetValue(GXByteBuffer data) => GXCommon.GetData(data, null, out _);

        public static object? ChangeType(byte[] value, DataType type, bool useUtc2NormalTime)
        {
            // Only a 12-byte date-time and a string (decoded as ASCII) are converted here, and any
            // other type comes back as the unchanged byte array. The library's ChangeType converts
            // other data types as well.
            if (type == DataType.DateTime && value.Length == 12) return GXCommon.GetDateTime(value, useUtc2NormalTime);
            if (type == DataType.String) return System.Text.Encoding.ASCII.GetString(value);
            return value;
        }
    }
}
