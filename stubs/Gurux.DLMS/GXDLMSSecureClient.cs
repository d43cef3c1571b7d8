// Stand-in for the DLMS/COSEM client library: client with the security context used by HLS
// mechanism 5 (GMAC): f(challenge) = SC | IC | GMAC(SC | AK | challenge) under the block cipher key.
using System.Security.Cryptography;
using Gurux.DLMS.Enums;

namespace Gurux.DLMS.Secure
{
    public class GXCiphering
    {
        public byte[]? SystemTitle { get; set; }
        public Security Security { get; set; }
        public byte[] AuthenticationKey { get; set; } = new byte[16];
        public byte[] BlockCipherKey { get; set; } = new byte[16];
        public uint InvocationCounter { get; set; }

        /// <summary>GMAC tag (12 bytes) of SC | AK | data with IV = system title | invocation counter.</summary>
        public static byte[] Gmac(byte[] key, byte[] authenticationKey, byte[] systemTitle, uint invocationCounter, byte[] data)
        {
            byte[] iv = [.. systemTitle, (byte)(invocationCounter >> 24), (byte)(invocationCounter >> 16), (byte)(invocationCounter >> 8), (byte)invocationCounter];
            byte[] aad = [(byte)Security.Authentication, .. authenticationKey, .. data];
            var tag = new byte[12];
            using var gcm = new AesGcm(key, 12);
            gcm.Encrypt(iv, ReadOnlySpan<byte>.Empty, Span<byte>.Empty, tag, aad);
            return tag;
        }

        /// <summary>HLS GMAC response: SC (0x10), invocation counter, tag.</summary>
        public static byte[] HlsGmac(byte[] key, byte[] authenticationKey, byte[] systemTitle, uint invocationCounter, byte[] challenge)
            => [(byte)Security.Authentication, (byte)(invocationCounter >> 24), (byte)(invocationCounter >> 16), (byte)(invocationCounter >> 8), (byte)invocationCounter,
                .. Gmac(key, authenticationKey, systemTitle, invocationCounter, challenge)];
    }

    public class GXDLMSSecureClient : GXDLMSClient
    {
        public GXDLMSSecureClient(GXDLMSSettings settings) : base(settings) { }

        public GXCiphering Ciphering { get; } = new GXCiphering();

        protected override byte[] HlsResponse(byte[] challenge, bool forServer, out uint invocationCounter)
        {
            if (Settings.Authentication != Authentication.HighGMAC) return base.HlsResponse(challenge, forServer, out invocationCounter);
            if (Ciphering.Security != Security.None) throw new GXDLMSCipherException("Ciphered APDUs are not supported");
            invocationCounter = Ciphering.InvocationCounter++;
            return GXCiphering.HlsGmac(Ciphering.BlockCipherKey, Ciphering.AuthenticationKey, Ciphering.SystemTitle ?? new byte[8], invocationCounter, challenge);
        }

        protected override bool VerifyServerResponse(byte[] ctoS, byte[] reply)
        {
            if (Settings.Authentication != Authentication.HighGMAC) return base.VerifyServerResponse(ctoS, reply);
            if (reply.Length != 17 || ServerSystemTitle == null) return false;
            uint ic = (uint)((reply[1] << 24) | (reply[2] << 16) | (reply[3] << 8) | reply[4]);
            return GXCiphering.HlsGmac(Ciphering.BlockCipherKey, Ciphering.AuthenticationKey, ServerSystemTitle, ic, ctoS).AsSpan().SequenceEqual(reply);
        }
    }
}
