/*
 * Tests for byte-order converters, week-to-date arithmetic, IPv4 parsing, bit masks, noun
 * declension by count and array filling, each calling static helpers with fixed inputs and
 * expected outputs.
 */
using Valnevia.Swift.Utils;
using Valnevia.Swift.Utils.Helpers;
using Valnevia.Swift.Utils.ValueObjects;
using Xunit;

namespace Utils.Tests;

public class SwiftUtilsTests
{
    [Fact]
    public void Converters_write_and_read_both_byte_orders()
    {
        var buffer = new byte[10];
        // Writes the eight bytes most significant first from offset 1 and returns the offset after
        // them, 9. Bytes 0 and 9 stay zero.
        Assert.Equal(9, ConverterBigEndian.ToArray(buffer, 1, 0x0102030405060708UL));
        Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 0 }, buffer);
        var offset = 1;
        // Reading advances offset by the bytes consumed. A little-endian read of four bytes at 1
        // gives 0x04030201.
        Assert.Equal(0x0102030405060708UL, ConverterBigEndian.ToUInt64(buffer, ref offset));
        Assert.Equal(9, offset);
        offset = 1;
        Assert.Equal(0x04030201u, ConverterLittleEndian.ToUInt32(buffer, ref offset));

        // A 4-byte write at offset 7 would need bytes 7..10 of a 10-byte buffer, so it throws, and
        // buffer[8] still holding 8 shows nothing was written first. A read at offset 8 needs
        // bytes 8..11 and fails with IndexOutOfRangeException instead.
        Assert.Throws<InsufficientMemoryException>(() => ConverterBigEndian.ToArray(buffer, 7, 0xFFFFFFFFu));
        Assert.Equal(8, buffer[8]);
        offset = 8;
        Assert.Throws<IndexOutOfRangeException>(() => ConverterLittleEndian.ToUInt32(buffer, ref offset));
    }

    [Fact]
    public void DateTimeHelper_maps_weeks_to_dates_and_months()
    {
        // Week 1 of 2019 starts on 1 January, a Tuesday, while week 2 starts on Monday 7 January,
        // so the first week begins at the year's start. 1 January 2022 is a Saturday, so the first
        // Thursday is the 6th.
        Assert.Equal(new DateTime(2019, 1, 1), DateTimeHelper.WeekOfYearToDateTime(2019, 1));
        Assert.Equal(new DateTime(2019, 1, 7), DateTimeHelper.WeekOfYearToDateTime(2019, 2));
        Assert.Equal(new DateTime(2022, 1, 6), DateTimeHelper.GetFirstThursdayOfYear(2022));
        Assert.Equal(3, DateTimeHelper.GetMonthByWeek(2019, 10));
        Assert.Equal(12, DateTimeHelper.GetMonthByWeek(2019, 53));
    }

    [Fact]
    public void Ip_address_parses_to_its_number()
    {
        var ip = ReadOnlyIpAddressV4.Parse("127.0.0.1");
        Assert.True(ip.IsLoopback);
        Assert.True(ReadOnlyIpAddressV4.TryParse("255.255.255.255", out var broadcast) && broadcast.IsBroadcast);
        // The struct's default value counts as the any address.
        Assert.True(default(ReadOnlyIpAddressV4).IsAny);
        // An octet above 255 and a three-part address both make TryParse return false without
        // throwing, while Parse on null throws ArgumentException.
        Assert.False(ReadOnlyIpAddressV4.TryParse("256.1.1.1", out _));
        Assert.False(ReadOnlyIpAddressV4.TryParse("1.2.3", out _));
        Assert.Throws<ArgumentException>(() => ReadOnlyIpAddressV4.Parse(null));
    }

    [Fact]
    public void BitHelper_sets_reads_and_expands_bits()
    {
        Assert.True(BitHelper.IsBitSet((byte)0b100, 2));
        // 0b1010 has bits 1 and 3 set, giving indexes 1 and 3 and values 2 and 8. The repeated 3
        // collapses into the same bit, and index 32 lies outside a 32-bit mask.
        Assert.Equal(0b1010u, BitHelper.SetBit(0b0010u, 3, true));
        Assert.Equal(new[] { 1, 3 }, BitHelper.ExpandBitMaskToBitIndexes(0b1010));
        Assert.Equal(new uint[] { 2, 8 }, BitHelper.ExpandBitMask(0b1010));
        Assert.Equal(0b1010u, BitHelper.CollapseBitIndexesToBitMask(new[] { 1, 3, 3 }));
        // 0x0101 is the same in both bytes, so this round trip checks bit packing but not byte
        // order.
        Assert.Equal(new byte[] { 0x01, 0x01 }, BitHelper.ConvertBoolArrayToByteArray(BitHelper.ConvertToBoolArray((ushort)0x0101)));
        Assert.Throws<ArgumentException>(() => BitHelper.CollapseBitIndexesToBitMask(new[] { 32 }));
    }

    [Theory]
    [InlineData(1, "счётчик"), InlineData(21, "счётчик"), InlineData(3, "счётчика"), InlineData(42, "счётчика")]
    [InlineData(0, "счётчиков"), InlineData(5, "счётчиков"), InlineData(12, "счётчиков")]
    public void Declension_follows_the_count(int count, string expected)
    {
        // Counts ending in 1 (1, 21) take the first form, those ending in 2 to 4 (3, 42) the
        // second, and 0, 5 and 12 the third.
        Assert.Equal(expected, DeclensionHelper.GetDeclensionOfNoun(count, "счётчик", "счётчика", "счётчиков"));
    }

    [Fact]
    public void ArrayHelper_fills_and_rejects_negative_size()
    {
        // Size 0 gives an empty array, while a negative size is refused with ArgumentException.
        Assert.Equal(new[] { 7, 7, 7 }, ArrayHelper.CreateAndFill(7, 3));
        Assert.Empty(ArrayHelper.CreateAndFill(7, 0));
        Assert.Throws<ArgumentException>(() => ArrayHelper.CreateAndFill(7, -1));
    }
}
