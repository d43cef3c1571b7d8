// Stand-in for the DLMS/COSEM client library: client with the security context used by HLS
// mechanism 5 (GMAC): f(challenge) = SC | IC | GMAC(SC | AK | challenge) under the block cipher key,
// and glo- ciphering of xDLMS APDUs (security suite 0, AES-GCM-128, IEC 62056-5-3).
using System.Security.Cryptography;
using Gurux.DLMS.Enums;

namespace Gurux.DLMS.Secure
{
    /// <summary>
    /// Adds AES-GCM-128 protection to the client. GXCiphering builds and checks a header made of a
    /// security byte and a four-byte big-endian invocation counter, using the system title plus
    /// that counter as the nonce. It answers an HLS challenge with the same header and a 12-byte
    /// GMAC tag. GXDLMSSecureClient wraps only APDUs starting 0x01, 0xC0, 0xC1 or 0xC3, prefixing
    /// the glo- tag and a length, and unwraps replies with the server's system title. It uses GMAC
    /// for the HLS steps only under HighGMAC. Each wrapped APDU and each GMAC response takes the
    /// current invocation counter and then increments it.
    /// </summary>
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

        /// <summary>Security header (SC, IC) followed by the protected APDU and, when authenticated, the 12-byte tag.</summary>
        public static byte[] Encrypt(Security security, byte[] key, byte[] authenticationKey, byte[] systemTitle, uint invocationCounter, byte[] apdu)
        {
            byte sc = (byte)security;
            byte[] ic = [(byte)(invocationCounter >> 24), (byte)(invocationCounter >> 16), (byte)(invocationCounter >> 8), (byte)invocationCounter];
            byte[] iv = [.. systemTitle, .. ic];
            var cipher = new byte[apdu.Length];
            var tag = new byte[12];
            using var gcm = new AesGcm(key, 12);
            switch (security)
            {
                case Security.Authentication:
                    gcm.Encrypt(iv, ReadOnlySpan<byte>.Empty, Span<byte>.Empty, tag, [sc, .. authenticationKey, .. apdu]);
                    return [sc, .. ic, .. apdu, .. tag];
                case Security.Encryption:
                    gcm.Encrypt(iv, apdu, cipher, tag);
                    return [sc, .. ic, .. cipher];
                case Security.AuthenticationEncryption:
                    gcm.Encrypt(iv, apdu, cipher, tag, (byte[])[sc, .. authenticationKey]);
                    return [sc, .. ic, .. cipher, .. tag];
                default:
                    throw new GXDLMSCipherException($"Unsupported security {security}");
            }
        }

        /// <summary>Checks and removes the protection made by <see cref="Encrypt"/>.</summary>
        public static byte[] Decrypt(byte[] key, byte[] authenticationKey, byte[] systemTitle, byte[] data)
        {
            if (data.Length < 5) throw new GXDLMSCipherException("Security header missing");
            var security = (Security)data[0];
            uint ic = (uint)((data[1] << 24) | (data[2] << 16) | (data[3] << 8) | data[4]);
            byte[] body = data[5..];
            byte[] iv = [.. systemTitle, .. data[1..5]];
            using var gcm = new AesGcm(key, 12);
            try
            {
                switch (security)
                {
                    case Security.Authentication:
                    {
                        byte[] apdu = body[..^12];
                        var expected = Encrypt(security, key, authenticationKey, systemTitle, ic, apdu);
                        if (!expected.AsSpan(expected.Length - 12).SequenceEqual(body.AsSpan(body.Length - 12)))
                            throw new GXDLMSCipherException("Authentication tag mismatch");
                        return apdu;
                    }
                    case Security.Encryption:
                    {
                        // GCM without its tag is counter mode: the same operation deciphers.
                        var plain = new byte[body.Length];
                        gcm.Encrypt(iv, body, plain, new byte[12]);
                        return plain;
                    }
                    case Security.AuthenticationEncryption:
                    {
                        var plain = new byte[body.Length - 12];
                        gcm.Decrypt(iv, body[..^12], body[^12..], plain, (byte[])[(byte)security, .. authenticationKey]);
                        return plain;
                    }
                }
            }
            catch (AuthenticationTagMismatchException)
            {
                throw new GXDLMSCipherException("Authentication tag mismatch");
            }
            throw new GXDLMSCipherException($"Unsupported security {security}");
        }

        /// <summary>glo- tag for an xDLMS APDU tag (InitiateRequest/Response, Get/Set/Action).</summary>
        public static byte GloTag(byte tag) => tag switch
        {
            0x01 => 0x21, 0x08 => 0x28, 0xC0 => 0xC8, 0xC1 => 0xC9, 0xC3 => 0xCB, 0xC4 => 0xCC, 0xC5 => 0xCD, 0xC7 => 0xCF,
            _ => throw new GXDLMSCipherException($"APDU {tag:X2} has no ciphered form")
        };

        /// <summary>HLS GMAC response: SC (0x10), invocation counter, tag.</summary>
        public static byte[] HlsGmac(byte[] key, byte[] authenticationKey, byte[] systemTitle, uint invocationCounter, byte[] challenge)
            => [(byte)Security.Authentication, (byte)(invocationCounter >> 24), (byte)(invocationCounter >> 16), (byte)(invocationCounter >> 8), (byte)invocationCounter,
                .. Gmac(key, authenticationKey, systemTitle, invocationCounter, challenge)];
    }

    public class GXDLMSSecureClient : GXDLMSClient
    {
        public GXDLMSSecureClient(GXDLMSSettings settings) : base(settings) { }

        public GXCiphering Ciphering { get; } = new GXCiphering();

        protected override bool IsCiphered => Ciphering.Security != Security.None;

        protected override byte[] Protect(byte[] apdu)
        {
            if (!IsCiphered || apdu.Length == 0 || apdu[0] is not (0x01 or 0xC0 or 0xC1 or 0xC3)) return apdu;
            var body = GXCiphering.Encrypt(Ciphering.Security, Ciphering.BlockCipherKey, Ciphering.AuthenticationKey,
                Ciphering.SystemTitle ?? new byte[8], Ciphering.InvocationCounter++, apdu);
            var bb = new GXByteBuffer();
            bb.SetUInt8(GXCiphering.GloTag(apdu[0]));
            Internal.GXCommon.SetObjectCount(body.Length, bb);
            bb.Set(body);
            return bb.Array();
        }

        protected override byte[] Unprotect(byte[] body)
            => GXCiphering.Decrypt(Ciphering.BlockCipherKey, Ciphering.AuthenticationKey, ServerSystemTitle ?? new byte[8], body);

        protected override byte[] HlsResponse(byte[] challenge, bool forServer, out uint invocationCounter)
        {
            if (Settings.Authentication != Authentication.HighGMAC) return base.HlsResponse(challenge, forServer, out invocationCounter);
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
