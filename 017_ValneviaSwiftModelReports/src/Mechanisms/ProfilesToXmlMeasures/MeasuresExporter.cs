/*
 * Exports the stored day and month billing profiles of devices into XML measure files, one file
 * per metering device. Export walks the device list. A classic meter yields one XML device from
 * its own profiles, while a communicator yields one XML device for each serial number in its day
 * and month records. Each XML device holds four increment channels per interval (active and
 * reactive, plus and minus) and is converted by XmlDeviceConverter before saving. When several
 * files result, each goes into a timestamped subdirectory under its serial number, and
 * cancellation is checked before each file.
 */
using System.Diagnostics.CodeAnalysis;
using Valnevia.Data.Measures;
using Valnevia.Measures.Storage.Xml;
using Valnevia.Swift.Model.Helpers.ProfilePattern;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Common;
using Valnevia.Swift.Model.Objects.Devices.Profile.Valnevia;
using Valnevia.Swift.Model.Objects.Devices.Uspd.MkProfiles;
using Valnevia.Swift.Utils;
using static Valnevia.Swift.Model.Objects.Devices.Uspd.MkProfiles.LogsRecord;
using Device = Valnevia.Swift.Model.Objects.Devices.Device;

namespace Valnevia.Swift.Model.Reports.Mechanisms.ProfilesToXmlMeasures;

public class MeasuresExporter
{
    private readonly IReadOnlyList<Device> _devices;
    private readonly IProgress<double>? _progress;
    private readonly CancellationToken _token;

    /// <summary>
    /// Convenience entry point that builds a one-shot exporter and runs it; the constructor rejects
    /// a null device list.
    /// </summary>
    public static void ExportMeasures(
        string pathToFile,
        IReadOnlyList<Device> devices,
        IProgress<double>? progress,
        CancellationToken token)
    {
        var measuresExporter = new MeasuresExporter(devices, progress, token);
        measuresExporter.Export(pathToFile);
    }
    
    public MeasuresExporter(
        IReadOnlyList<Device> devices,
        IProgress<double>? progress,
        CancellationToken token)
    {
        _devices = devices ?? throw new ArgumentNullException(nameof(devices));
        _progress = progress;
        _token = token;
    }

    /// <summary>
    /// A null, empty or whitespace-only filename throws ArgumentNullException before anything is
    /// written.
    /// </summary>
    public void Export(string filename)
    {
        if (string.IsNullOrWhiteSpace(filename))
        {
            throw new ArgumentNullException(nameof(filename));
        }

        string? exportDirectoryPath = null;
        // With a single device the file is written exactly at filename; with two or more, each
        // device gets its own file, named by serial number, inside a new subdirectory.
        if (_devices.Count > 1)
        {
            exportDirectoryPath = CreateExportDirectory(filename);
        }

        int devicesProcessed = 0;
        foreach (var device in _devices)
        {
            _token.ThrowIfCancellationRequested();

            var xmlFileName = CreateExportFileName(exportDirectoryPath, filename, device.Common.SerialNumber.Value);
            // Integer division by 60: a TimeZone value of 180 gives 3, while 90 gives 1 because
            // the remainder is dropped. The same shift is used for every file written for this
            // device.
            var gmtShift = device.Clock.TimeZone.Value / 60;
            if (device is ClassicMeterDevice classicMeterDevice)
            {
                // If the meter has no OnePhaseProfiles service, nothing is written for it, but it
                // still counts as processed for progress.
                if (TryGetXmlDevice(classicMeterDevice, out var xmlDevice))
                {
                    using var fileStream = new FileStream(xmlFileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                    Grid.MeteringsStorageXML.XML.Old.MeasuresStorage.Save(XmlDeviceConverter.Convert(xmlDevice, gmtShift),
                        fileStream);
                }
            }
            else if (device is ICommunicatorDevice)
            {
                var uspdDevices = new List<Valnevia.Measures.Storage.Xml.Device>();
                // If the communicator has no UspdProfilesMk01 service, this returns false and
                // nothing is written.
                if (TryGetXmlDevicesFromUspd(device, uspdDevices))
                {
                    string? uspdDeviceExportDirectoryPath = null;
                    // A second-level subdirectory, named after this device's file, is created only
                    // when there is more than one metering device; with exactly one, the file goes
                    // straight to xmlFileName.
                    if (uspdDevices.Count > 1)
                    {
                        uspdDeviceExportDirectoryPath = CreateExportDirectory(xmlFileName);
                    }
                    // Progress inside a communicator, for example with 4 devices, 1 already done
                    // and 2 metering devices: the start is 0.25 and each file adds 1/(4*2) =
                    // 0.125. This gives 0.375 and then 0.5, which matches the 0.5 reported after
                    // this device.
                    var devicesCompletedFraction = (double)devicesProcessed / _devices.Count;
                    var devicesNextPartSize = 1d / (_devices.Count * uspdDevices.Count);
                    var concentratorDevicesProcessed = 0;
                    foreach (var uspdDevice in uspdDevices)
                    {
                        _token.ThrowIfCancellationRequested();
                        var phantomDeviceExportFilePath =
                            CreateExportFileName(uspdDeviceExportDirectoryPath, xmlFileName, uspdDevice.SerialNumber);
                        using var fileStream = new FileStream(phantomDeviceExportFilePath, FileMode.Create, FileAccess.Write, FileShare.Read);
                        Grid.MeteringsStorageXML.XML.Old.MeasuresStorage.Save(XmlDeviceConverter.Convert(uspdDevice, gmtShift),
                            fileStream);
                        
                        concentratorDevicesProcessed++;
                        _progress?.Report(devicesCompletedFraction + 
                                          devicesNextPartSize*concentratorDevicesProcessed);
                    }
                }
            }
            else
            {
                // Only classic meters and communicators are handled; any other device type stops
                // the whole export, and files already written stay on disk.
                throw new InvalidOperationException();
            }
            
            devicesProcessed++;
            // Reported after every device, including meters that produced no file, so after the
            // last device the report is 1.0.
            _progress?.Report((double)devicesProcessed / _devices.Count);
        }
    }

    /// <summary>
    /// Creates, or reuses if it already exists, a folder beside filename. Its name is the file name
    /// without extension, an underscore, then the local day, month, year, hour, minute and second
    /// joined by underscores.
    /// </summary>
    private string CreateExportDirectory(string filename)
    {
        var directoryPath = Path.GetDirectoryName(filename);
        var filenameWtihoutExt = Path.GetFileNameWithoutExtension(filename);
        var newSubDirectoryName = $"{filenameWtihoutExt}_{DateTime.Now.ToString(("dd_MM_yyyy_HH_mm_ss"))}";
        var newSubDirectoryPath = Path.Combine(directoryPath!, newSubDirectoryName);
        Directory.CreateDirectory(newSubDirectoryPath);
        return newSubDirectoryPath;
    }
    
    /// <summary>
    /// With a directory, the result is the serial number plus filename's extension inside that
    /// directory (serial 123 and out.xml give 123.xml there); without one, filename is returned
    /// unchanged.
    /// </summary>
    private string CreateExportFileName(string? exportDirecroryPath, string filename, string deviceSerialNumber) =>
        exportDirecroryPath is not null
            ? Path.Combine(exportDirecroryPath, deviceSerialNumber) + Path.GetExtension(filename)
            : filename;

    private bool TryGetXmlDevicesFromUspd(Device? uspdDevice,
        ICollection<Valnevia.Measures.Storage.Xml.Device> outDevices)
    {
        if (uspdDevice is null) return false;
        if (uspdDevice is not ICommunicatorDevice) return false;
        if (!TryGetProfiles<UspdProfilesMk01>(uspdDevice, out var profiles)) return false;
        
        // Keyed by serial number, so the day pass and the month pass add their channels to the
        // same XML device for a given meter.
        var xmlDevicesBySerialNumbers = new Dictionary<string, Valnevia.Measures.Storage.Xml.Device>();
        
        ConvertDayMonthProfileRecords(profiles.DayProfile.Profile.Records, IntervalType.Day, xmlDevicesBySerialNumbers);
        ConvertDayMonthProfileRecords(profiles.MonthProfile.Profile.Records, IntervalType.Month, xmlDevicesBySerialNumbers);
        
        foreach (var xmlDevice in xmlDevicesBySerialNumbers.Values)
        {
            outDevices.Add(xmlDevice);
        }

        return true;
    }
    
    /// <summary>
    /// Ki, Ku and TypeId are fixed at 1, with EnergyToImpulsesK 5000, divider 1 and Range
    /// 1,000,000; only serial number, meter constant and daylight mode vary. A new Guid is
    /// generated on every call, so each export produces fresh ids.
    /// </summary>
    private Valnevia.Measures.Storage.Xml.Device CreateXmlDevice(
        string serialNumber,       
        int meterConst,
        bool daylightMode) =>
        new()
        {
            Const = meterConst,
            Ki = 1,
            Ku = 1,
            TypeId = 1,
            UIID = Guid.NewGuid(),
            SerialNumber = serialNumber,
            EnergyToImpulsesK = 5000,
            EnergyToImpulsesDivider = 1,
            DaylightMode = daylightMode,
            Range = 1_000_000
        };

    private bool TryGetXmlDevice(ClassicMeterDevice? device, [NotNullWhen(true)] out Valnevia.Measures.Storage.Xml.Device? xmlDevice)
    {
        xmlDevice = default;
        if (device is null) return false;
        if (device is not ClassicMeterDevice meterDevice) return false;
        
        xmlDevice = CreateXmlDevice(meterDevice.Common.SerialNumber.Value, meterDevice.Common.MeterConst.Value, meterDevice.Clock.DstTransitionEnabled.Value);

        // Phase 0 is passed, so channel types stay at their base MeasureType values.
        return TryConvertOnePhaseProfiles(device, xmlDevice.MeasureChannels, 0);
    }

    private bool TryConvertOnePhaseProfiles(Device device, ICollection<Valnevia.Measures.Storage.Xml.MeasureChannel> measures,
        int phaseNumber)
    {
        if (!TryGetProfiles<OnePhaseProfiles>(device, out var valneviaProfiles))
        {
            return false;
        }

        ConvertBillingProfileRecords(valneviaProfiles.DayProfile.Profile.Records, IntervalType.Day, phaseNumber, measures);
        ConvertBillingProfileRecords(valneviaProfiles.MonthProfile.Profile.Records, IntervalType.Month, phaseNumber, measures);

        return true;
    }

    private bool TryGetProfiles<TProfiles>(Device device, [NotNullWhen(true)] out TProfiles? profiles)
    {
        // Profiles are looked up by type in the device's container; a null result tells the caller
        // to skip this device.
        var svc = device.Container.GetService(typeof(TProfiles));
        if (svc is null)
        {
            profiles = default;
            return false;
        }
        profiles = (TProfiles)svc;
        return true;
    }


    private void ConvertBillingProfileRecords(IReadOnlyList<BillingProfileRecord> billingProfileRecords, IntervalType intervalType, int phaseNumber,
        ICollection<MeasureChannel> measures)
    {
        // An empty profile adds no channels at all, so a meter with no month records carries day
        // channels only.
        if (billingProfileRecords.Count == 0)
        {
            return;
        }

        var aPlusChannel = CreateChannel(MeasureType.EnergyPlusActiveSum, 0, phaseNumber, intervalType, ValueInterpretation.Increment);
        measures.Add(aPlusChannel);
        var aMinusChannel = CreateChannel(MeasureType.EnergyMinusActiveSum, 0, phaseNumber, intervalType, ValueInterpretation.Increment);
        measures.Add(aMinusChannel);
        var rPlusChannel = CreateChannel(MeasureType.EnergyPlusReactiveSum, 0, phaseNumber, intervalType, ValueInterpretation.Increment);
        measures.Add(rPlusChannel);
        var rMinusChannel = CreateChannel(MeasureType.EnergyMinusReactiveSum, 0, phaseNumber, intervalType, ValueInterpretation.Increment);
        measures.Add(rMinusChannel);

        // Each record adds one measure to each of the four channels, so the channels have the same
        // length and share timestamps.
        foreach (var r in billingProfileRecords)
        {
            aPlusChannel.RawMeasures.Add(
                CreateXmlMeasure(r, item => item.APlus));
            aMinusChannel.RawMeasures.Add(
                CreateXmlMeasure(r, item => item.AMinus));
            rPlusChannel.RawMeasures.Add(
                CreateXmlMeasure(r, item => item.RPlus));
            rMinusChannel.RawMeasures.Add(
                CreateXmlMeasure(r, item => item.RMinus));
        }
    }

    private void ConvertDayMonthProfileRecords(IReadOnlyList<DayMonthProfileRecord> dayMonthProfileRecords, IntervalType intervalType,
        IDictionary<string, Valnevia.Measures.Storage.Xml.Device> xmlDevices)
    {        
        if (dayMonthProfileRecords.Count == 0)
        {
            return;
        }
        
        // Sorting by serial number puts each meter's records next to each other, so channels are
        // created once per serial and interval. OrderBy is stable, so records keep their input
        // order within a serial.
        var sortedRecords = dayMonthProfileRecords.OrderBy(r => r.SerialNumber);
        var currentSerialNumber = string.Empty;
        MeasureChannel? aPlusChannel = null;
        MeasureChannel? aMinusChannel = null;
        MeasureChannel? rPlusChannel = null;
        MeasureChannel? rMinusChannel = null;
        foreach (var record in sortedRecords)
        {
            if (record.SerialNumber != currentSerialNumber)
            {
                currentSerialNumber = record.SerialNumber;
                // A serial seen in the day pass is found again in the month pass, and its month
                // channels are added to the same device; devices created here use meter constant
                // 5000 and daylight mode off.
                if (!xmlDevices.TryGetValue(record.SerialNumber, out var currentXmlDevice))
                {
                    currentXmlDevice = CreateXmlDevice(record.SerialNumber, 5000, false);
                    xmlDevices.Add(record.SerialNumber, currentXmlDevice);
                }
                
                aPlusChannel = CreateChannel(MeasureType.EnergyPlusActiveSum, 0, 0, intervalType, ValueInterpretation.Increment);
                currentXmlDevice.MeasureChannels.Add(aPlusChannel);
                aMinusChannel = CreateChannel(MeasureType.EnergyMinusActiveSum, 0, 0, intervalType, ValueInterpretation.Increment);
                currentXmlDevice.MeasureChannels.Add(aMinusChannel);
                rPlusChannel = CreateChannel(MeasureType.EnergyPlusReactiveSum, 0, 0, intervalType, ValueInterpretation.Increment);
                currentXmlDevice.MeasureChannels.Add(rPlusChannel);
                rMinusChannel = CreateChannel(MeasureType.EnergyMinusReactiveSum, 0, 0, intervalType, ValueInterpretation.Increment);
                currentXmlDevice.MeasureChannels.Add(rMinusChannel);
            }

            aPlusChannel!.RawMeasures.Add(
                CreateXmlMeasure(record, item => item.ActiveDirectPlusTariffSumm.Value));
            aMinusChannel!.RawMeasures.Add(
                CreateXmlMeasure(record, item => item.ActiveDirectMinusTariffSumm.Value));
            rPlusChannel!.RawMeasures.Add(
                CreateXmlMeasure(record, item => item.ReactiveDirectPlus.Value));
            rMinusChannel!.RawMeasures.Add(
                CreateXmlMeasure(record, item => item.ReactiveDirectMinus.Value));
        }
    }

    /// <summary>
    /// The channel type is the base measure type shifted by tariff and phase through
    /// GetMeasureTypeByPhase.
    /// </summary>
    private MeasureChannel CreateChannel(MeasureType measureBaseType, int tariff, int phaseNumber, IntervalType intervalType, ValueInterpretation valueInterpretation) =>
        new()
        {
            Interval = intervalType,
            Type = (int)GetMeasureTypeByPhase(measureBaseType, tariff, phaseNumber),
            ValueType = valueInterpretation,
        };

    private RawMeasure CreateXmlMeasure<TProfileRecord>(
        TProfileRecord r,
        Func<TProfileRecord, double?> measureValueSelector) 
        where TProfileRecord : BaseRecordWithParser =>
        new RawMeasure()
        {
            // IsDST selects summer time, otherwise winter time; validity is always 0, and a null
            // from the selector is stored as 0.
            Season = r.IsDST ? Season.SummerTime : Season.WinterTime,
            Timestamp = r.Timestamp.DateTime,
            Validity = 0,
            Value = measureValueSelector.Invoke(r) ?? 0,
        };

    /// <summary>
    /// Adds the tariff in thousands and the phase in hundreds to the base value: tariff 2 and phase
    /// 1 add 2*1000 + 1*100 = 2100, while the 0 and 0 used here return the base type unchanged.
    /// </summary>
    private MeasureType GetMeasureTypeByPhase(MeasureType baseType, int tariff, int phaseNumber) =>
        (MeasureType)(((int)baseType) + (tariff * 1000) + (phaseNumber * 100));
}
