/*
 * Checks the catalogue that maps a meter's serial prefix to its type, name, model and details. The
 * catalogue is loaded both from the embedded resource and from the XML file beside the app. The
 * same file is also corrupted on purpose to check that loading rejects it. The serial helpers are
 * checked as well: validation, date, year and running number.
 */
using Valnevia.Swift.HopeToDevice;
using Xunit;

namespace Utils.Tests;

public class HopeToDeviceTests
{
    private const string C04 = "42935923100001", C05 = "43864717050001", C07 = "42635219100001", MK01 = "50000013010001";
    /// <summary>
    /// Shared by every test and read once from the plugin folder of the test output.
    /// </summary>
    private static readonly HopeToDeviceFactory FromFile =
        new(Path.Combine(AppContext.BaseDirectory, "Plugins", "DlmsCosemFiles", "HopeToDevice.xml"));

    [Fact]
    public void Catalogue_loads_from_the_resource_and_the_file_beside_the_app()
    {
        var embedded = new HopeToDeviceFactory();
        // The embedded catalogue holds four entries, and the file must hold the same count.
        Assert.Equal(4, embedded.Count);
        Assert.Equal(embedded.Count, FromFile.Count);
        Assert.Equal(DeviceType.C07, embedded.GetDeviceType(C07));
    }

    [Fact]
    public void Lookup_by_serial_gives_name_type_and_model()
    {
        Assert.Equal(DeviceType.C04, FromFile.GetDeviceType(C04));
        Assert.Equal(DeviceType.C05, FromFile.GetDeviceType(C05));
        Assert.Equal(DeviceType.MK01WithoutA, FromFile.GetDeviceType(MK01));
        Assert.Contains("С-04", FromFile.GetDeviceName(C04));
        Assert.Equal("С-05", FromFile.GetDeviceModelName(C05));
        Assert.True(FromFile.GetDeviceInfo(C05).IsOnePhase());
        Assert.Equal("1 / 2", FromFile.GetDeviceInfo(C04).GetAccuracyClass());
        Assert.Equal(DeviceType.C04, DeviceTypeExtensions.GetTypeByName(FromFile.GetDeviceType(C04).GetShortName()));

        // Unknown prefixes, non-digit characters, null and short serials give default info,
        // DeviceType.None or an empty name rather than an exception.
        Assert.False(FromFile.TryGetDeviceInfo("99999923100001", out var unknown));
        Assert.True(unknown.IsDefault());
        Assert.True(FromFile.GetDeviceInfo("4293592310000A").IsDefault());
        Assert.Equal(DeviceType.None, FromFile.GetDeviceType(null));
        Assert.Equal("", FromFile.GetDeviceName("429359"));
    }

    /// <summary>
    /// Valid cases include the first four constants and the MK01. Invalid cases include a 13-digit
    /// serial and month 13, shown by "42935917130001".
    /// </summary>
    [Theory]
    [InlineData(C04, true), InlineData("42935917050001", true), InlineData("42935918530001", true)]
    [InlineData("42935917130001", false), InlineData("42935918540001", false), InlineData("42935912050001", false)]
    [InlineData("42935911010000", true), InlineData(MK01, true), InlineData("99999923100001", false), InlineData("4293592310000", false)]
    public void Serial_validation_checks_prefix_and_date(string serial, bool valid)
    {
        Assert.Equal(valid, FromFile.IsSerialNumberValid(serial));
    }

    [Fact]
    public void Serial_gives_its_date_year_and_running_number()
    {
        // Older serials give month and year, for example 05.2017. Text that is not a serial, such
        // as "abc", comes back unchanged.
        Assert.Equal("05.2017", SerialNumberUtils.SerialNumberToDate("42935917050001"));
        Assert.Equal("03.2019", SerialNumberUtils.SerialNumberToDate(C07));
        Assert.Equal("2023", SerialNumberUtils.SerialNumberToDate(C04));
        Assert.Equal("abc", SerialNumberUtils.SerialNumberToDate("abc"));
        Assert.Equal("2023", SerialNumberUtils.SerialNumberToYear(C04));
        Assert.Throws<ArgumentException>(() => SerialNumberUtils.SerialNumberToYear("123"));
        // The running number of C04 is 1.
        Assert.True(SerialNumberUtils.TryGetThroughNumber(C04, out var number) && number == 1);
        Assert.False(SerialNumberUtils.IsLikeValneviaSerialNumber("4293592310000A"));
    }

    [Fact]
    public void Catalogue_file_must_be_complete_and_unique()
    {
        var text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Plugins", "DlmsCosemFiles", "HopeToDevice.xml"));
        var path = Path.GetTempFileName();
        try
        {
            // Each copy changes the original text once, so only one fault is checked at a time. If
            // a Replace finds nothing, the file stays valid, no exception is thrown and the
            // assertion fails.
            File.WriteAllText(path, text.Replace("<HasRussianCPU>false</HasRussianCPU>", ""));
            Assert.Throws<FormatException>(() => new HopeToDeviceFactory(path));
            File.WriteAllText(path, text.Replace("<HopeCode>438647</HopeCode>", "<HopeCode>429359</HopeCode>"));
            Assert.Throws<ArgumentException>(() => new HopeToDeviceFactory(path));
            File.WriteAllText(path, text.Replace("<DeviceType>1040004</DeviceType>", "<Colour>red</Colour>"));
            Assert.Throws<KeyNotFoundException>(() => new HopeToDeviceFactory(path));
        }
        finally
        {
            // Runs whether or not an assertion fails, so no temp file is left behind.
            File.Delete(path);
        }
    }
}
