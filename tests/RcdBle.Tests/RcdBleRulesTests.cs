/*
 * Checks the rules the jobs depend on, with no modem or port: MAC and serial-number validation and
 * formatting in Utils, building and parsing DP-01 config frames, and BravivioProtocol's display
 * frame wrapping. It also checks how MyBuffer cuts SLIP-framed modem frames out of bytes that
 * arrive split and with noise in front. Tests that touch configs or serial rules call
 * ModemRig.Init first to set up the dispatcher and HopeToDevice.
 */
using Valnevia.Swift.RCD.BLE.Model;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol;
using Valnevia.Swift.RCD.BLE.Model.Proto;
using Xunit;

namespace RcdBle.Tests;

/// <summary>The checks and frame rules the jobs rest on.</summary>
public class RcdBleRulesTests
{
    /// <summary>
    /// Twelve hex digits pass when bare or with one separator used throughout. Mixed separators, a
    /// non-hex digit, eleven digits or blanks fail.
    /// </summary>
    [Theory]
    [InlineData("AABBCCDDEEFF", true)]
    [InlineData("aa:bb:cc:dd:ee:ff", true)]
    [InlineData("aa-bb-cc-dd-ee-ff", true)]
    [InlineData("aa:bb-cc:dd:ee:ff", false)]
    [InlineData("aa:bb:cc:dd:ee:fg", false)]
    [InlineData("aabbccddeef", false)]
    [InlineData("   ", false)]
    public void Mac_check(string mac, bool valid) => Assert.Equal(valid, Utils.IsMacValid(mac));

    [Fact]
    public void Mac_formatting_and_serial_checks()
    {
        ModemRig.Init();
        Assert.Equal("aa:bb:cc:dd:ee:ff", Utils.FormatMacAddress("aabbccddeeff"));
        Assert.Equal("aa:bb:cc:dd:ee:ff", Utils.FormatMacAddress("aa-bb-cc-dd-ee-ff"));
        // Two bytes become two lower-case hex pairs, and 65536 is one past the largest two-byte
        // value, 0xFFFF.
        Assert.Equal("1a:2b", Utils.FormatTwoBytesOfMac(0x1A2B));
        Assert.False(Utils.IsTwoBytes("65536"));
        Assert.True(Utils.IsMeterSerialNumberValid(ModemRig.MeterSerial));
        // The meter serial passes as a meter serial but not as a DP serial, and thirteen digits
        // are too few for a meter serial.
        Assert.False(Utils.IsDpSerialNumberValid(ModemRig.MeterSerial));
        Assert.True(Utils.IsDpSerialNumberValid("12345624000001"));
        Assert.False(Utils.IsMeterSerialNumberValid("4293592400000"));
    }

    [Fact]
    public void Config_frames_of_the_display()
    {
        ModemRig.Init();
        var config = Dp01ConfigFactory.Create(ModemRig.MeterSerial, 1234);
        var write = Dp01Commands.GetCommandWriteConfig(config);
        Assert.Equal("C04-" + ModemRig.MeterSerial, config.Name);
        // PIN 1234 is 0x04D2, which forms the frame's last two bytes.
        Assert.Equal([0xF8, 0x43], write[..2]);
        Assert.Equal([0xFF, 0xFF, 0x00, 0x00, 0x04, 0xD2], write[19..]);
        Assert.Throws<ValidationException>(() => Dp01ConfigFactory.Create("99999924000001", 1));

        // A 28-byte read response with 0xF9, 0x01 at the start and zeros elsewhere parses as the
        // unconfigured config. Any other second byte, or a 27-byte response, is a FormatException.
        var unconfigured = new byte[28];
        unconfigured[0] = 0xF9;
        unconfigured[1] = 1;
        Assert.Equal(new Dp01Config("C00-00000000000000", 0), Dp01Commands.ParseReadConfigResponse(unconfigured));
        unconfigured[1] = 2;
        Assert.Throws<FormatException>(() => Dp01Commands.ParseReadConfigResponse(unconfigured));
        Assert.Throws<FormatException>(() => Dp01Commands.ParseReadConfigResponse(new byte[27]));
        Assert.False(new Dp01Config("C04-4293592400000X", 1).IsValid());
        Assert.False(new Dp01Config(config.Name, 1000000).IsValid());
    }

    [Fact]
    public void Wrapped_display_frames_check_length_and_crc()
    {
        var wrapped = BravivioProtocol.Wrap([0xFA, 0x00]);
        Assert.Equal([0xFA, 0x00], BravivioProtocol.UnWrap(wrapped));
        // Flipping one bit in the last byte makes UnWrap refuse the frame.
        wrapped[^1] ^= 1;
        Assert.Throws<FormatException>(() => BravivioProtocol.UnWrap(wrapped));
        Assert.Throws<FormatException>(() => BravivioProtocol.UnWrap([0x00, 0x05, 0xFA, 0x00, 0, 0]));
    }

    [Fact]
    public void Modem_frames_are_cut_from_split_and_noisy_serial_bytes()
    {
        // The data holds 0xC0 and 0xDB, SLIP's frame-end and escape bytes, so wrapping has to
        // escape them.
        var frame = new SiLabFrame(CommandCode.BleScanerReport_0x32, [0xC0, 0xDB, 0x01], WirelessProtocol.BLE);
        var slip = SlipWrapper.Wrap(frame).ToArray();
        var buffer = new MyBuffer();

        // Two noise bytes plus the first four SLIP bytes yield no frame yet; the remaining bytes
        // complete exactly one.
        Assert.Empty(buffer.AddToBufferAndGetFrames(new byte[] { 0x55, 0x66 }.Concat(slip[..4]).ToArray()).ToList());
        var parsed = Assert.Single(buffer.AddToBufferAndGetFrames(slip[4..]).ToList());

        Assert.Equal(frame.Data, parsed.Data);
        Assert.Equal((CommandCode.BleScanerReport_0x32, WirelessProtocol.BLE), (parsed.CommandCode, parsed.WirelessProtocol));
        var corrupt = frame.Serialize().ToArray();
        // A corrupted byte in the serialized frame makes the parsing constructor throw.
        corrupt[5] ^= 0xFF;
        Assert.Throws<SiLabFrameException>(() => new SiLabFrame(corrupt));
    }
}
