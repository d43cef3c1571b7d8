/*
 * Covers two areas of the measures library. The unit tests drive extension methods that convert
 * between units of one family, name and parse units in English and Russian, map statuses to CIM
 * qualities and measure types to phases, and merge several qualities into one. The XML tests
 * round-trip an old-format device through a temporary file and load the import format from memory
 * streams. They check how device attributes, channel names and row times are read, and which
 * inputs are refused.
 */
using System.Globalization;
using System.Text;
using Valnevia.Data.Measures;
using Valnevia.Data.Measures.CIM;
using Valnevia.Measures.Storage.Xml;
using Xunit;
using OldDevice = Grid.MeteringsStorageXML.XML.Old.Device;
using OldChannel = Grid.MeteringsStorageXML.XML.Old.Channel;
using OldRow = Grid.MeteringsStorageXML.XML.Old.Row;
using Validity = Valnevia.Data.Measures.Validity;

namespace Commands.Tests;

public class MeasureUnitsTests
{
    [Fact]
    public void Units_convert_within_a_family_and_parse_short_names_of_both_cultures()
    {
        // 1500 W divided by a thousand gives 1.5 kW. The third argument makes the comparison exact
        // to nine decimal places.
        Assert.Equal(1.5, 1500.0.ConvertTo(MeasureUnitType.W, MeasureUnitType.kW), 9);
        Assert.Equal(120.0, 2.0.ConvertTo(MeasureUnitType.Minute, MeasureUnitType.Second), 9);
        // The standard unit for MW is kW, not W.
        Assert.Equal(MeasureUnitType.kW, MeasureUnitType.MW.StandardMeasureUnit());
        Assert.Contains(MeasureUnitType.GW, MeasureUnitType.W.CompatibleMeasureUnits());
        Assert.Equal("кВт", MeasureUnitType.kW.GetShortName(CultureInfo.GetCultureInfo("ru-RU")));
        // Surrounding spaces are trimmed before matching, and both Russian and English short names
        // parse.
        Assert.True(MeasureUnitUtils.TryParseMeasureUnit(" кВтч ", out var ru));
        Assert.Equal(MeasureUnitType.kWh, ru);
        Assert.True(MeasureUnitUtils.TryParseMeasureUnit("kvarh", out var en));
        Assert.Equal(MeasureUnitType.kvarh, en);
    }

    [Fact]
    public void Units_of_different_families_do_not_convert_and_blank_names_do_not_parse()
    {
        // Watts and volts belong to different families, so conversion throws instead of returning
        // a number.
        Assert.Throws<InvalidOperationException>(() => 1.0.ConvertTo(MeasureUnitType.W, MeasureUnitType.V));
        // A failed parse still sets the out value, to NA.
        Assert.False(MeasureUnitUtils.TryParseMeasureUnit("  ", out var na));
        Assert.Equal(MeasureUnitType.NA, na);
        Assert.False(MeasureUnitUtils.TryParseMeasureUnit("furlong", out _));
    }

    [Fact]
    public void Statuses_map_to_cim_qualities_and_measure_types_to_phases()
    {
        // Default maps to the Defaulted source and back, and Damaged maps to CalculatedWithAnalog
        // and back. A fresh Quality reads as Ok.
        var q = Validity.Default.ToCimQuality();
        Assert.Equal(SourceScada.Defaulted, q.Source);
        Assert.Equal(Validity.Default, q.ToStatus());
        Assert.Equal(SourceScada.CalculatedWithAnalog, Validity.Damaged.ToCimQuality().Source);
        Assert.Equal(Validity.Damaged, Validity.Damaged.ToCimQuality().ToStatus());
        Assert.Equal(Validity.Ok, new Quality().ToStatus());
        // Line quantities take the phase of their first letter, so BC gives B. The a-suffixed
        // energy gives phase A.
        Assert.Equal(Phase.B, MeasureType.ULineBC.ToPhase());
        Assert.Equal(Phase.A, MeasureType.PEaEnergy.ToPhase());
        Assert.True(MeasureType.PEEnergy.IsEnergy());
        // Tariff 2 of PEEnergy is PEEnergy2. PEaEnergy has no old type id, so asking for one
        // throws.
        Assert.Equal(MeasureType.PEEnergy2, MeasureType.PEEnergy.ToTarifedEnergy(2));
        Assert.Throws<ArgumentException>(() => MeasureType.PEaEnergy.ToOldTypeId());
    }

    [Fact]
    public void Aggregated_quality_keeps_the_most_severe_flag_and_turns_partial_no_data_into_not_all_data()
    {
        // The aggregator starts from the flags it is built with, here Aggregated, and these stay
        // in the result.
        var agg = new QualityAggregator(QualityInternal.Aggregated);
        agg.AddToAggregation(new Quality());
        agg.AddToAggregation(new Quality(QualityInternal.NoData, SourceScada.Process));
        agg.AddToAggregation(new Quality(QualityInternal.Suspect, SourceScada.Process));
        // One input has data and one has none, so NoData becomes NotAllData. NotAllData outranks
        // the Suspect input, which leaves no trace in the result.
        Assert.Equal(QualityInternal.NotAllData | QualityInternal.Aggregated, agg.GetResultAsQualityInternal());

        // With no Ok input, NoData is kept as it is and outranks Damaged.
        var onlyMissing = new QualityAggregator(QualityInternal.Ok);
        onlyMissing.AddToAggregation(new Quality(QualityInternal.NoData, SourceScada.Process));
        onlyMissing.AddToAggregation(new Quality(QualityInternal.Damaged, SourceScada.Process));
        Assert.Equal(QualityInternal.NoData, onlyMissing.GetResultAsQualityInternal());
    }

    [Fact]
    public void An_aggregated_failed_quality_set_back_to_ok_is_ok_and_stays_aggregated()
    {
        var q = new Quality(QualityInternal.Aggregated | QualityInternal.Failure, SourceScada.Process);
        // Assigning Ok clears Failure but leaves Aggregated set, so the result equals Aggregated
        // and Ok is still true.
        q.InternalQuality = QualityInternal.Ok;
        Assert.Equal(QualityInternal.Aggregated, q.InternalQuality);
        Assert.True(q.Ok);
    }
}

public class XmlMeasuresTests
{
    /// <summary>
    /// .NET does not provide code-page encodings by default. Registering the provider once for this
    /// class lets the XML code resolve non-Unicode encodings.
    /// </summary>
    static XmlMeasuresTests() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

    [Fact]
    public void A_device_saved_to_a_file_loads_back_with_its_rows()
    {
        // A fresh name in the temp folder keeps parallel runs apart, and the finally block deletes
        // the file.
        var path = Path.Combine(Path.GetTempPath(), $"dev-{Guid.NewGuid():N}.xml");
        var id = Guid.NewGuid();
        // The Cyrillic name and the leading-zero serial check that text survives the encoding
        // round trip unchanged.
        var device = new OldDevice { Name = "Счётчик 1", SerialNumber = "0042", Id = id, Ki = 5 };
        var channel = new OldChannel { Type = 1, Name = "A+", Begin = new DateTime(2024, 1, 1), End = new DateTime(2024, 1, 2) };
        channel.Data.Rows.Add(new OldRow { Timestamp = new DateTime(2024, 1, 1, 0, 30, 0), Period = 30, Impulses = 0.25, Indication = 30.5 });
        device.Channels.Add(channel);
        try
        {
            XmlMeasuresStorage.Save(device, path);
            // Saving again to an existing file throws IOException instead of overwriting it.
            Assert.Throws<IOException>(() => XmlMeasuresStorage.Save(device, path));
            var loaded = Assert.Single(XmlMeasuresStorage.Load(path));
            Assert.Equal(("Счётчик 1", "0042", id, 5), (loaded.Name, loaded.SerialNumber, loaded.Id, loaded.Ki));
            var row = Assert.Single(Assert.Single(loaded.Channels).Data.Rows);
            Assert.Equal((new DateTime(2024, 1, 1, 0, 30, 0), 0.25, 30.5), (row.Timestamp, row.Impulses, row.Indication));
            // A saved channel carries these seven metadata fields in this order.
            Assert.Equal(["TIME", "PERIOD", "VALUE", "VALUE_UNIT", "VALUE_INDICATION", "FLAG", "WINTER_SUMMER"], loaded.Channels[0].Data.MetaData.Fields.Select(f => f.Name));
        }
        finally { File.Delete(path); }
    }

    [Fact]
    public void An_energy_sphere_import_loads_as_old_devices()
    {
        // In the import format, Device carries CoefI and CoefU, which are read into Ki and Ku.
        // Each row gives an End time, a Value, a Period and an Indication.
        const string xml = """
            <Import>
              <Device Name="ПС-1" SerialNumber="777" CoefI="10" CoefU="100">
                <Channel Type="Активная обратная">
                  <Row End="20130201T03:30:00:00000" Value="0.0233" Period="30" Indication="16.5663"/>
                  <Row End="20130201T04:00:00:00000" Value="0.0300" Period="30" Indication="16.5963"/>
                </Channel>
              </Device>
            </Import>
            """;
        var devices = XmlMeasuresStorage.Load(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        var d = Assert.Single(devices);
        Assert.Equal(("ПС-1", "777", 10, 100), (d.Name, d.SerialNumber, d.Ki, d.Ku));
        var c = Assert.Single(d.Channels);
        // The channel name maps to type 2. The channel's Begin is the End time of its first row,
        // and each row's Value becomes Impulses.
        Assert.Equal(2, c.Type);
        Assert.Equal(new DateTime(2013, 2, 1, 3, 30, 0), c.Begin);
        Assert.Equal(new[] { 0.0233, 0.03 }, c.Data.Rows.Select(r => r.Impulses));
    }

    [Fact]
    public void Row_times_with_three_fractional_digits_as_in_the_old_schema_sample_load()
    {
        // The part after the seconds may have three digits instead of five, and 250 reads as 250
        // milliseconds.
        var xml = "<Import><Device Name=\"x\"><Channel Type=\"Активная обратная\"><Row End=\"20060101T00:30:00:250\" Value=\"1\"/></Channel></Device></Import>";
        var row = Assert.Single(Assert.Single(Assert.Single(XmlMeasuresStorage.Load(new MemoryStream(Encoding.UTF8.GetBytes(xml)))).Channels).Data.Rows);
        Assert.Equal(new DateTime(2006, 1, 1, 0, 30, 0, 250), row.Timestamp);
    }

    [Fact]
    public void Other_roots_and_unknown_channel_names_are_refused()
    {
        // A root other than Import, or a channel name outside the known set, both throw
        // NotSupportedException.
        Assert.Throws<NotSupportedException>(() => XmlMeasuresStorage.Load(new MemoryStream(Encoding.UTF8.GetBytes("<Other/>"))));
        var xml = "<Import><Device Name=\"x\"><Channel Type=\"Ток\"><Row End=\"20130201\" Value=\"1\"/></Channel></Device></Import>";
        Assert.Throws<NotSupportedException>(() => XmlMeasuresStorage.Load(new MemoryStream(Encoding.UTF8.GetBytes(xml))));
    }
}
