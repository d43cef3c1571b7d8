/*
 * Tests the SPODES protocol layer and driver. It covers how a complete HDLC reply is recognised
 * and how a profile split across small frames and data blocks is collected. It also covers how
 * each access level maps to client and server addresses and key settings, and whether an
 * association is accepted at each authentication level. The reading tests go through
 * Link.OpenAsync, which gives a driver and the meter it talks to; each run gets its own link,
 * disposed at the end.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Hawk;
using Valnevia.Hawk.Drivers.Spodes;
using Valnevia.Hawk.Protocols.Spodes;

namespace Hawk.Tests;

/// <summary>039 builder/parser rules: full-reply detection, reply collection, access levels.</summary>
public sealed class SpodesProtocolRulesTests
{
    [Fact]
    public void FullReplyNeedsWholeHdlcFrameWithClosingFlag()
    {
        var protocol = new SpodesProtocol("p", SpodesSettings.ForGuest(AddressSize.Four), NullLogger.Instance);
        // A frame the protocol itself builds serves as a known complete reply.
        byte[] frame = protocol.SNRMRequest(new byte[64]).ToArray();
        // The whole frame is accepted, and the reply spans all of it.
        Assert.True(protocol.IsFullReply(frame, out var reply));
        Assert.Equal(frame.Length, reply.Length);
        // Without its last byte, the closing flag, or when cut to six bytes, the frame counts as
        // incomplete.
        Assert.False(protocol.IsFullReply(frame[..^1], out _));
        Assert.False(protocol.IsFullReply(frame[..6], out _));
        // Replacing the opening flag with zero is also rejected, even though the rest of the frame
        // is whole.
        byte[] noFlag = [0x00, .. frame[1..]];
        Assert.False(protocol.IsFullReply(noFlag, out _));
    }

    private const string AuthenticationKey = "000102030405060708090A0B0C0D0E0F", BlockCipherKey = "101112131415161718191A1B1C1D1E1F";

    /// <summary>
    /// Each case limits the HDLC information field to a few dozen bytes and the PDU to 64, so
    /// replies must be reassembled.
    /// </summary>
    public static TheoryData<string, SpodesSettings> SmallFrames => new()
    {
        { "plain", SpodesSettings.ForConfigurator("87654321", AddressSize.Four, maxTXRXSize: 32, maxPduSize: 64) },
        // A read request goes out in one frame: its ciphered form (35 bytes) needs a larger field.
        { "ciphered", SpodesSettings.ForConfiguratorGMAC(AuthenticationKey, BlockCipherKey, AddressSize.Four, maxTXRXSize: 40, maxPduSize: 64, policy: SecurityPolicy.AuthenticationEncryption) },
    };

    [Theory]
    [MemberData(nameof(SmallFrames))]
    public async Task CollectsRepliesSplitIntoFramesAndBlocks(string apdus, SpodesSettings settings)
    {
        // Small HDLC information fields and a 64-byte PDU: the profile comes in segments and data blocks.
        await using var link = await Link.OpenAsync(settings);
        // The case label only names the run.
        Assert.NotNull(apdus);
        var rows = new List<TableRowReadResult>();
        // Reads attribute 2 of the generic profile object with the given logical name.
        await foreach (var row in link.Driver.ReadTableAsync(SpodesClass.GenericProfile.ToParamId("1.0.99.1.0.255", 2), null, Link.Timeout()))
        {
            rows.Add(row);
        }
        // All six rows of the profile arrive intact across the segmented replies.
        Assert.Equal(6, rows.Count);
        Assert.All(rows, r => Assert.Equal(ReadParamResultCode.Success, r.ReadResult));
        Assert.Equal(120500d, (double)rows[^1].Cells[1].Value);
    }

    [Fact]
    public void AccessLevelsMapToClientAndServerAddresses()
    {
        // Each tuple is client address, logical server address and physical server address.
        Assert.Equal((16, 1, 16383), Addresses(SpodesSettings.ForGuest(AddressSize.Four)));
        // A two-byte address size gives physical address 127, where four bytes give 16383: the
        // largest value each size can hold.
        Assert.Equal((32, 1, 127), Addresses(SpodesSettings.ForReader("1", AddressSize.Two)));
        // The configurator's extra argument sets the physical server address to 5.
        Assert.Equal((48, 1, 5), Addresses(SpodesSettings.ForConfigurator("1", AddressSize.Four, 5)));
        Assert.Equal((100, 1, 16383), Addresses(SpodesSettings.ForAdministrator("1", AddressSize.Four)));
        Assert.Equal((101, 103, 16383), Addresses(SpodesSettings.ForUser("1", AddressSize.Four)));
        Assert.Equal((16, 16, 16383), Addresses(SpodesSettings.ForValneviaGuest(AddressSize.Four)));

        var aes = SpodesSettings.ForConfiguratorAES("1", AddressSize.Four);
        // AES settings use no authentication key.
        Assert.Equal((EncryptionAlgorithm.AES, ""), (aes.EncryptionAlgorithm, aes.AuthenticationKey));
        var gmac = SpodesSettings.ForConfiguratorGMAC("00 11-22", "ab", AddressSize.Four, policy: SecurityPolicy.Authentication);
        // Spaces and dashes are removed from the key, and it is padded with zeros to 32 hex
        // digits.
        Assert.Equal("001122".PadRight(32, '0'), gmac.AuthenticationKey);
        Assert.Equal(SecurityPolicy.Authentication, gmac.SecurityPolicy);
        Assert.Equal(8, gmac.ClientSystemTitle.Length);
    }

    private static (int, int, int) Addresses(SpodesSettings s) => (s.ClientAddress, s.LogicalServerAddress, s.PhysicalServerAddress);

    public static TheoryData<string, SpodesSettings, bool> Associations => new()
    {
        { "guest, no authentication", SpodesSettings.ForGuest(AddressSize.Four), true },
        { "reader, low", SpodesSettings.ForReader("12345678", AddressSize.Four), true },
        { "reader, wrong password", SpodesSettings.ForReader("00000000", AddressSize.Four), false },
        { "configurator, high (AES)", SpodesSettings.ForConfiguratorAES("87654321", AddressSize.Four), true },
        { "configurator, high (GMAC)", SpodesSettings.ForConfiguratorGMAC(AuthenticationKey, BlockCipherKey, AddressSize.Four), true },
        { "configurator, GMAC with authenticated APDUs", SpodesSettings.ForConfiguratorGMAC(AuthenticationKey, BlockCipherKey, AddressSize.Four, policy: SecurityPolicy.Authentication), true },
        { "configurator, GMAC with encrypted APDUs", SpodesSettings.ForConfiguratorGMAC(AuthenticationKey, BlockCipherKey, AddressSize.Four, policy: SecurityPolicy.Encryption), true },
    };

    [Theory]
    [MemberData(nameof(Associations))]
    public async Task AssociatesAtEachAuthenticationLevel(string level, SpodesSettings settings, bool accepted)
    {
        // The session is not opened by the link, so the test opens it itself and can see a
        // refusal.
        await using var link = await Link.OpenAsync(settings, openSession: false);
        var session = await link.Driver.OpenSessionAsync(Link.Timeout());
        // The level name is the failure message, naming the case that went wrong.
        Assert.True(accepted == (session.CommResult == CommunicationResult.Success), level);
        // After an accepted association the driver no longer asks for a session; after a refusal
        // it still does.
        Assert.Equal(accepted, !link.Driver.NeedOpenSession);
        if (accepted)
        {
            // An accepted session must be able to read the meter's own serial number.
            Assert.Equal(link.Meter.SerialNumber, (await link.Driver.ReadSerialNumberAsync(Link.Timeout())).SerialNumber);
        }
    }
}
