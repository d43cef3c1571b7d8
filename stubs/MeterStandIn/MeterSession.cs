// Stand-in for a SPODES electricity meter (a device): the server side of one HDLC link with its
// DLMS/COSEM association (IEC 62056-46, -5-3), answering from the Meter's state.
using System.Security.Cryptography;
using Gurux.DLMS;
using Gurux.DLMS.Enums;
using Gurux.DLMS.Internal;
using Gurux.DLMS.Secure;

namespace MeterStandIn;

public sealed class MeterSession
{
    public const ushort ServerMaxPdu = 1024;
    private const ushort ServerMaxInfo = 1024;
    private const Conformance Supported = Conformance.Get | Conformance.Set | Conformance.Action | Conformance.SelectiveAccess |
        Conformance.MultipleReferences | Conformance.BlockTransferWithGetOrRead | Conformance.BlockTransferWithSetOrWrite |
        Conformance.BlockTransferWithAction;
    private readonly Meter _meter;
    private readonly GXDLMSSettings _settings = new() { BitStringLengthInBytes = true };
    private readonly GXByteBuffer _segments = new();
    private readonly Queue<byte[]> _pending = new();
    private byte[][] _lastResponse = [];
    private byte _vr, _vs;
    private bool _connected;
    private ushort _maxTx = 128;
    private byte[] _serverAddress = [1];
    private int _client;
    // Association
    private bool _associated, _authenticated;
    private Authentication _mechanism;
    private byte[] _ctoS = [], _stoC = [], _clientTitle = new byte[8];
    private ushort _clientMaxPdu = 0xFFFF;
    private uint _serverIc = 1;
    private Security _security;
    // Blocks
    private byte[]? _getData;
    private int _getOffset;
    private uint _getBlock;
    private GXByteBuffer? _blockData;
    private (ushort Class, string Ln, int Index) _blockTarget;

    public MeterSession(Meter meter) => _meter = meter;

    /// <summary>Handles one HDLC frame and returns the frames to send back (none for a frame not meant for the meter).</summary>
    public List<byte[]> Handle(byte[] frame)
    {
        byte control;
        byte[] info;
        bool segmented;
        try
        {
            GXCommon.ParseFrame(frame, out _, out _client, out control, out info, out segmented);
        }
        catch (GXDLMSException)
        {
            return [];
        }
        int pos = 3;
        while ((frame[pos] & 1) == 0) pos++;
        _serverAddress = frame[3..(pos + 1)];
        if (!IsOurAddress()) return [];

        if (control == (byte)Command.Snrm)
        {
            var (clientTx, clientRx) = GXDLMSClient.ParseHdlcParameters(new GXByteBuffer(info), 0xFFFF, 0xFFFF);
            // Absent parameters mean the default of 128 bytes.
            if (clientTx == 0xFFFF) clientTx = 128;
            if (clientRx == 0xFFFF) clientRx = 128;
            _maxTx = Math.Min(clientRx, ServerMaxInfo);
            ushort maxRx = Math.Min(clientTx, ServerMaxInfo);
            Reset();
            _connected = true;
            return [Frame((byte)Command.Ua, GXDLMSClient.HdlcParameters(_maxTx, maxRx, 1, 1))];
        }
        if (control == (byte)Command.Disc)
        {
            bool was = _connected;
            Reset();
            return [Frame(was ? (byte)Command.Ua : (byte)Command.DisconnectMode, [])];
        }
        if (!_connected) return [Frame((byte)Command.DisconnectMode, [])];
        if ((control & 1) == 0)
        {
            int ns = (control >> 1) & 7;
            if (ns != _vr)
            {
                // A repeated frame (the client did not get our answer): answer it again.
                return ns == ((_vr + 7) & 7) && _lastResponse.Length > 0 ? [_lastResponse[0]] : [];
            }
            _vr = (byte)((ns + 1) & 7);
            _segments.Set(info);
            if (segmented) return [Frame((byte)((_vr << 5) | 0x11), [])];
            var apdu = new GXByteBuffer(_segments.Array());
            _segments.Clear();
            if (apdu.Size >= 3 && apdu[0] == 0xE6 && apdu[1] == 0xE6) apdu.Position = 3;
            byte[] reply = Process(apdu);
            _lastResponse = IFrames([0xE6, 0xE7, 0x00, .. reply]);
            _pending.Clear();
            foreach (var f in _lastResponse.Skip(1)) _pending.Enqueue(f);
            return [_lastResponse[0]];
        }
        // An RR frame only releases the next queued segment; its N(R) is not checked and nothing
        // is resent from it, unlike HDLC, where the receive count in RR acknowledges frames and
        // tells the sender where to resume.
        if ((control & 0x0F) == 0x01 && _pending.Count > 0) return [_pending.Dequeue()];
        return [];
    }

    private bool IsOurAddress()
    {
        int p = 0;
        int value = GXCommon.DecodeAddress(_serverAddress, ref p, out int size);
        if (size == 1) return true;
        int physical = size == 2 ? value & 0x7F : value & 0x3FFF;
        return physical is 17 or 0x7F or 0x3FFF;
    }

    private void Reset()
    {
        _connected = false;
        _vr = _vs = 0;
        _associated = _authenticated = false;
        _segments.Clear();
        _pending.Clear();
        _lastResponse = [];
        _getData = null;
        _blockData = null;
    }

    private byte[] Frame(byte control, ReadOnlySpan<byte> info, bool segmented = false)
        => GXCommon.BuildFrame(control, GXCommon.EncodeAddress(_client, 1), _serverAddress, info, segmented);

    private byte[][] IFrames(byte[] info)
    {
        var frames = new List<byte[]>();
        for (int offset = 0; offset < info.Length; offset += _maxTx)
        {
            int len = Math.Min(_maxTx, info.Length - offset);
            byte control = (byte)((_vr << 5) | 0x10 | (_vs << 1));
            _vs = (byte)((_vs + 1) & 7);
            frames.Add(Frame(control, info.AsSpan(offset, len), offset + len < info.Length));
        }
        return frames.ToArray();
    }

    private byte[] Process(GXByteBuffer apdu)
    {
        var cmd = (Command)apdu.GetUInt8();
        try
        {
            switch (cmd)
            {
                case Command.Aarq: return Aarq(apdu);
                case Command.ReleaseRequest:
                    _associated = false;
                    return [0x63, 0x03, 0x80, 0x01, 0x00];
                case Command.GloGetRequest or Command.GloSetRequest or Command.GloMethodRequest when _associated && _security != Security.None:
                {
                    var body = apdu.GetBytes(GXCommon.GetObjectCount(apdu));
                    var reply = Process(new GXByteBuffer(GXCiphering.Decrypt(_meter.BlockCipherKey, _meter.AuthenticationKey, _clientTitle, body)));
                    return reply[0] == (byte)Command.ExceptionResponse ? reply : Protect(reply);
                }
                case Command.GetRequest when _associated: return Get(apdu);
                case Command.SetRequest when _associated: return Set(apdu);
                case Command.MethodRequest when _associated: return Action(apdu);
                case Command.GetRequest or Command.SetRequest or Command.MethodRequest:
                    return [(byte)Command.ExceptionResponse, 1, 1];
                default:
                    return [(byte)Command.ExceptionResponse, 2, 2];
            }
        }
        catch (GXDLMSCipherException)
        {
            return [(byte)Command.ExceptionResponse, 2, (byte)ExceptionServiceError.DecipheringError];
        }
        catch (Exception ex) when (ex is GXDLMSException or GXDLMSIncompleteException or InvalidCastException or FormatException or OverflowException)
        {
            return [(byte)Command.ExceptionResponse, 2, 3];
        }
    }

    /// <summary>glo- form of a response APDU under the security of the association.</summary>
    private byte[] Protect(byte[] apdu)
    {
        var body = GXCiphering.Encrypt(_security, _meter.BlockCipherKey, _meter.AuthenticationKey, _meter.SystemTitle, _serverIc++, apdu);
        var bb = new GXByteBuffer();
        bb.SetUInt8(GXCiphering.GloTag(apdu[0]));
        GXCommon.SetObjectCount(body.Length, bb);
        bb.Set(body);
        return bb.Array();
    }

    // ---------------- association ----------------
    private byte[] Aarq(GXByteBuffer bb)
    {
        int end = GXCommon.GetObjectCount(bb) + bb.Position;
        _mechanism = Authentication.None;
        _security = Security.None;
        bool ciphered = false;
        byte[] secret = [];
        Conformance proposed = Conformance.None;
        while (bb.Position < end)
        {
            byte tag = bb.GetUInt8();
            int len = GXCommon.GetObjectCount(bb);
            int next = bb.Position + len;
            switch (tag)
            {
                case 0xA1: bb.Position = next - 1; ciphered = bb.GetUInt8() == 3; break;
                case 0x8B: bb.Position = next - 1; _mechanism = (Authentication)bb.GetUInt8(); break;
                case 0xAC: bb.GetUInt8(); secret = bb.GetBytes(bb.GetUInt8()); break;
                case 0xA6: bb.GetUInt8(); _clientTitle = bb.GetBytes(bb.GetUInt8()); break;
                case 0xBE:
                {
                    bb.GetUInt8(); bb.GetUInt8();
                    var ini = bb;
                    if (ciphered && bb[bb.Position] == 0x21)
                    {
                        bb.GetUInt8();
                        var body = bb.GetBytes(GXCommon.GetObjectCount(bb));
                        _security = (Security)body[0];
                        ini = new GXByteBuffer(GXCiphering.Decrypt(_meter.BlockCipherKey, _meter.AuthenticationKey, _clientTitle, body));
                    }
                    if (ini.GetUInt8() != 0x01) throw new GXDLMSException("InitiateRequest expected");
                    if (ini.GetUInt8() != 0) ini.GetBytes(ini.GetUInt8());
                    if (ini.GetUInt8() != 0) ini.GetUInt8();
                    if (ini.GetUInt8() != 0) ini.GetUInt8();
                    ini.GetUInt8();
                    ini.GetBytes(4);
                    proposed = (Conformance)((ini.GetUInt8() << 16) | (ini.GetUInt8() << 8) | ini.GetUInt8());
                    _clientMaxPdu = ini.GetUInt16();
                    break;
                }
            }
            bb.Position = next;
        }
        _meter.Passwords.TryGetValue(_client, out var password);
        bool accepted = (_client, _mechanism) switch
        {
            (16, Authentication.None) => true,
            (32 or 48 or 100 or 101, Authentication.Low) => password != null && secret.AsSpan().SequenceEqual(System.Text.Encoding.ASCII.GetBytes(password)),
            (48 or 100, Authentication.High) => password != null,
            (48, Authentication.HighGMAC) => true,
            _ => false
        };
        bool hls = accepted && _mechanism > Authentication.Low;
        _associated = accepted;
        _authenticated = accepted && !hls;
        if (hls)
        {
            _ctoS = secret;
            _stoC = RandomNumberGenerator.GetBytes(16);
        }
        var a = new GXByteBuffer();
        a.Set([0xA1, 0x09, 0x06, 0x07, 0x60, 0x85, 0x74, 0x05, 0x08, 0x01, _security != Security.None ? (byte)3 : (byte)1]);
        a.Set([0xA2, 0x03, 0x02, 0x01, accepted ? (byte)0 : (byte)1]);
        a.Set([0xA3, 0x05, 0xA1, 0x03, 0x02, 0x01, accepted ? (hls ? (byte)14 : (byte)0) : (byte)13]);
        if (hls)
        {
            if (_mechanism == Authentication.HighGMAC) a.Set([0xA4, 0x0A, 0x04, 0x08, .. _meter.SystemTitle]);
            a.Set([0x88, 0x02, 0x07, 0x80, 0x89, 0x07, 0x60, 0x85, 0x74, 0x05, 0x08, 0x02, (byte)_mechanism]);
            a.Set([0xAA, (byte)(_stoC.Length + 2), 0x80, (byte)_stoC.Length, .. _stoC]);
        }
        if (accepted)
        {
            int conf = (int)(proposed & Supported);
            byte[] ini = [0x08, 0x00, 0x06, 0x5F, 0x1F, 0x04, 0x00, (byte)(conf >> 16), (byte)(conf >> 8), (byte)conf,
                (byte)(ServerMaxPdu >> 8), unchecked((byte)ServerMaxPdu), 0x00, 0x07];
            if (_security != Security.None) ini = Protect(ini);
            a.Set([0xBE, (byte)(ini.Length + 2), 0x04, (byte)ini.Length, .. ini]);
        }
        return [0x61, (byte)a.Size, .. a.Array()];
    }

    /// <summary>reply_to_HLS_authentication: checks f(StoC) and answers f(CtoS).</summary>
    private byte[]? HlsReply(byte[] fStoC)
    {
        _meter.Passwords.TryGetValue(_client, out var password);
        byte[] key = System.Text.Encoding.ASCII.GetBytes(password ?? string.Empty);
        if (_mechanism == Authentication.High)
        {
            if (!GXDLMSClient.HighAuthentication(key, _stoC).AsSpan().SequenceEqual(fStoC)) return null;
            return GXDLMSClient.HighAuthentication(key, _ctoS);
        }
        if (_mechanism == Authentication.HighGMAC && fStoC.Length == 17)
        {
            uint ic = (uint)((fStoC[1] << 24) | (fStoC[2] << 16) | (fStoC[3] << 8) | fStoC[4]);
            var expected = GXCiphering.HlsGmac(_meter.BlockCipherKey, _meter.AuthenticationKey, _clientTitle, ic, _stoC);
            if (!expected.AsSpan().SequenceEqual(fStoC)) return null;
            return GXCiphering.HlsGmac(_meter.BlockCipherKey, _meter.AuthenticationKey, _meter.SystemTitle, _serverIc++, _ctoS);
        }
        return null;
    }

    // ---------------- services ----------------
    private static (ushort Class, string Ln, int Index) Descriptor(GXByteBuffer bb)
        => (bb.GetUInt16(), GXCommon.ToLogicalName(bb.GetBytes(6)), bb.GetUInt8());

    private GXStructure? Selection(GXByteBuffer bb)
    {
        if (bb.GetUInt8() == 0) return null;
        // Only selector 1 (range_descriptor) is accepted; any other selector throws, and Process
        // turns that into an exception response, whereas DLMS also defines entry_descriptor as
        // selector 2.
        if (bb.GetUInt8() != 1) throw new GXDLMSException("Only range_descriptor is supported");
        return (GXStructure?)GXCommon.GetData(bb, _settings, out _);
    }

    private byte[] Encode(GetResult r)
    {
        var bb = new GXByteBuffer();
        GXCommon.SetData(_settings, bb, r.Type, r.Value);
        return bb.Array();
    }

    private bool MayChange => _authenticated && Meter.IsConfigurator(_client);

    private byte[] Get(GXByteBuffer bb)
    {
        byte kind = bb.GetUInt8(), invoke = bb.GetUInt8();
        if (!_authenticated) return [(byte)Command.ExceptionResponse, 1, 1];
        if (kind == 1)
        {
            var d = Descriptor(bb);
            var r = _meter.Get(d.Class, d.Ln, d.Index, Selection(bb));
            if (r.Error != 0) return [(byte)Command.GetResponse, 1, invoke, 1, r.Error];
            byte[] data = Encode(r);
            if (data.Length + 4 <= _clientMaxPdu) return [(byte)Command.GetResponse, 1, invoke, 0, .. data];
            _getData = data;
            _getOffset = 0;
            _getBlock = 0;
            return NextBlock(invoke);
        }
        if (kind == 2)
        {
            uint n = bb.GetUInt32();
            if (_getData == null || n != _getBlock)
                return [(byte)Command.GetResponse, 2, invoke, 1, 0, 0, 0, 0, 1, (byte)ErrorCode.NoLongGetOrReadInProgress];
            return NextBlock(invoke);
        }
        // The list reply is built whole, with no block transfer even when it exceeds the client's
        // maximum PDU size, unlike a DLMS server, which must keep a response within the negotiated
        // size or send it in blocks.
        int count = GXCommon.GetObjectCount(bb);
        var reply = new GXByteBuffer();
        reply.Set([(byte)Command.GetResponse, 3, invoke]);
        GXCommon.SetObjectCount(count, reply);
        for (int i = 0; i < count; i++)
        {
            var d = Descriptor(bb);
            var r = _meter.Get(d.Class, d.Ln, d.Index, Selection(bb));
            if (r.Error != 0) reply.Set([1, r.Error]);
            else { reply.SetUInt8(0); reply.Set(Encode(r)); }
        }
        return reply.Array();
    }

    private byte[] NextBlock(byte invoke)
    {
        int size = Math.Max(16, _clientMaxPdu - 16);
        int len = Math.Min(size, _getData!.Length - _getOffset);
        bool last = _getOffset + len >= _getData.Length;
        _getBlock++;
        var bb = new GXByteBuffer();
        bb.Set([(byte)Command.GetResponse, 2, invoke, last ? (byte)1 : (byte)0]);
        bb.SetUInt32(_getBlock);
        bb.SetUInt8(0);
        GXCommon.SetObjectCount(len, bb);
        bb.Set(_getData.AsSpan(_getOffset, len));
        _getOffset += len;
        if (last) _getData = null;
        return bb.Array();
    }

    /// <summary>Collects a data block; returns the whole data once the last block came, else null.</summary>
    private byte[]? Block(GXByteBuffer bb, out uint number)
    {
        bool last = bb.GetUInt8() != 0;
        number = bb.GetUInt32();
        _blockData ??= new GXByteBuffer();
        _blockData.Set(bb.GetBytes(GXCommon.GetObjectCount(bb)));
        if (!last) return null;
        var data = _blockData.Array();
        _blockData = null;
        return data;
    }

    private byte[] Set(GXByteBuffer bb)
    {
        byte kind = bb.GetUInt8(), invoke = bb.GetUInt8();
        object? value;
        uint number = 0;
        if (kind == 1)
        {
            _blockTarget = Descriptor(bb);
            bb.GetUInt8();
            value = GXCommon.GetData(bb, _settings, out _);
        }
        else
        {
            if (kind == 2) { _blockTarget = Descriptor(bb); bb.GetUInt8(); _blockData = null; }
            var data = Block(bb, out number);
            if (data == null)
            {
                var ack = new GXByteBuffer();
                ack.Set([(byte)Command.SetResponse, 2, invoke]);
                ack.SetUInt32(number);
                return ack.Array();
            }
            value = GXCommon.GetData(new GXByteBuffer(data), _settings, out _);
        }
        var result = MayChange ? _meter.Set(_blockTarget.Class, _blockTarget.Ln, _blockTarget.Index, value) : ErrorCode.ReadWriteDenied;
        if (kind == 1) return [(byte)Command.SetResponse, 1, invoke, (byte)result];
        var last = new GXByteBuffer();
        last.Set([(byte)Command.SetResponse, 3, invoke, (byte)result]);
        last.SetUInt32(number);
        return last.Array();
    }

    private byte[] Action(GXByteBuffer bb)
    {
        byte kind = bb.GetUInt8(), invoke = bb.GetUInt8();
        object? args = null;
        if (kind == 1)
        {
            _blockTarget = Descriptor(bb);
            if (bb.GetUInt8() != 0) args = GXCommon.GetData(bb, _settings, out _);
        }
        else
        {
            if (kind == 4) { _blockTarget = Descriptor(bb); _blockData = null; }
            var data = Block(bb, out uint number);
            if (data == null)
            {
                var ack = new GXByteBuffer();
                ack.Set([(byte)Command.MethodResponse, 4, invoke]);
                ack.SetUInt32(number);
                return ack.Array();
            }
            args = GXCommon.GetData(new GXByteBuffer(data), _settings, out _);
        }
        var (cls, ln, method) = _blockTarget;
        ErrorCode result;
        object? ret = null;
        if (cls == 15 && ln == GXDLMSClient.AssociationLogicalName && method == 1)
        {
            var answer = args is byte[] f && _associated ? HlsReply(f) : null;
            _authenticated = answer != null;
            result = answer != null ? ErrorCode.Ok : ErrorCode.ReadWriteDenied;
            ret = answer;
        }
        else if (!MayChange)
        {
            result = ErrorCode.ReadWriteDenied;
        }
        else
        {
            (result, ret) = _meter.Invoke(cls, ln, method, args);
        }
        var reply = new GXByteBuffer();
        reply.Set([(byte)Command.MethodResponse, 1, invoke, (byte)result]);
        if (ret == null) reply.SetUInt8(0);
        else { reply.Set([1, 0]); GXCommon.SetData(_settings, reply, DataType.None, ret); }
        return reply.Array();
    }
}
