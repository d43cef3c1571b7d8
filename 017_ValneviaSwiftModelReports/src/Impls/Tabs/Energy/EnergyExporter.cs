/*
 * Builds an energy workbook from a set of meter devices. Each device's energy object is matched by
 * its concrete type, and its readings become rows in one of three lists, which become three
 * sheets. C05 and C04/C07 readings go to the current-values list and can also supply a last-period
 * block. C03b readings go to their own, wider list. All lists are filled in one pass over the
 * devices and are handed to ExcelClosedXmlGenerator.Generate, with the file name, only after the
 * loop ends.
 */
using System.Collections.Generic;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Energy;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Records;
using Valnevia.Swift.Model.Reports.Impls.Tabs.Energy.Sheets;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.Energy;

/// <summary>
/// Stateless: Export is its one method and keeps no data between calls.
/// </summary>
public static class EnergyExporter
{
    /// <summary>
    /// Rows follow the order in which devices are enumerated, one block per device. A device whose
    /// energy type is unmatched, or whose PE reading is not present, adds no rows to any sheet.
    /// With no devices, the three sheets are still generated, each from an empty list.
    /// </summary>
    public static void Export(IEnumerable<ClassicMeterDevice> devices, string fileName)
    {
        // Three row lists, one per sheet, each growing by whole device blocks.
        var energyRecords = new List<EnergyReportRecord>();
        var energyByLastPeriodRecords = new List<EnergyReportRecord>();
        var energyC03Records = new List<EnergyC03ReportRecord>();
        foreach (var device in devices)
        {
            // Name or address that fills the first column of every row this device produces.
            var deviceName = device.GetNameOrAddress();
            // Stays null unless the C05 or C04/C07 case matches, so only those two types can add
            // last-period rows.
            EnergyByLastPeriod? byLastPeriod = null;
            // Each case requires PE.IsPresent to be exactly true. A false or null flag skips the
            // device, just as an unlisted energy type does.
            switch (device.Energy)
            {
                // C05 gives four rows (PE, PI, QE, QI), each with a total and four tariff values,
                // then a blank separator row.
                case ValneviaC05Energy energyC05 when energyC05.PE.IsPresent == true:
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC05.PE.Name, energyC05.PE.Value, energyC05.PE1.Value, energyC05.PE2.Value, energyC05.PE3.Value, energyC05.PE4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC05.PI.Name, energyC05.PI.Value, energyC05.PI1.Value, energyC05.PI2.Value, energyC05.PI3.Value, energyC05.PI4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC05.QE.Name, energyC05.QE.Value, energyC05.QE1.Value, energyC05.QE2.Value, energyC05.QE3.Value, energyC05.QE4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC05.QI.Name, energyC05.QI.Value, energyC05.QI1.Value, energyC05.QI2.Value, energyC05.QI3.Value, energyC05.QI4.Value));
                    // The parameterless record leaves every cell null, which puts an empty line
                    // between device blocks.
                    energyRecords.Add(new EnergyReportRecord());
                    byLastPeriod = energyC05.ByLastPeriod;
                    break;
                // C04/C07 gives sixteen rows, then a blank row: for each of PE, PI, QE and QI, the
                // total row followed by phases A, B and C.
                case ValneviaC04C07Energy energyC04C07 when energyC04C07.PE.IsPresent == true:
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.PE.Name, energyC04C07.PE.Value, energyC04C07.PE1.Value, energyC04C07.PE2.Value, energyC04C07.PE3.Value, energyC04C07.PE4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.PEPhaseA.Name, energyC04C07.PEPhaseA.Value, energyC04C07.PEPhaseA1.Value, energyC04C07.PEPhaseA2.Value, energyC04C07.PEPhaseA3.Value, energyC04C07.PEPhaseA4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.PEPhaseB.Name, energyC04C07.PEPhaseB.Value, energyC04C07.PEPhaseB1.Value, energyC04C07.PEPhaseB2.Value, energyC04C07.PEPhaseB3.Value, energyC04C07.PEPhaseB4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.PEPhaseC.Name, energyC04C07.PEPhaseC.Value, energyC04C07.PEPhaseC1.Value, energyC04C07.PEPhaseC2.Value, energyC04C07.PEPhaseC3.Value, energyC04C07.PEPhaseC4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.PI.Name, energyC04C07.PI.Value, energyC04C07.PI1.Value, energyC04C07.PI2.Value, energyC04C07.PI3.Value, energyC04C07.PI4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.PIPhaseA.Name, energyC04C07.PIPhaseA.Value, energyC04C07.PIPhaseA1.Value, energyC04C07.PIPhaseA2.Value, energyC04C07.PIPhaseA3.Value, energyC04C07.PIPhaseA4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.PIPhaseB.Name, energyC04C07.PIPhaseB.Value, energyC04C07.PIPhaseB1.Value, energyC04C07.PIPhaseB2.Value, energyC04C07.PIPhaseB3.Value, energyC04C07.PIPhaseB4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.PIPhaseC.Name, energyC04C07.PIPhaseC.Value, energyC04C07.PIPhaseC1.Value, energyC04C07.PIPhaseC2.Value, energyC04C07.PIPhaseC3.Value, energyC04C07.PIPhaseC4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.QE.Name, energyC04C07.QE.Value, energyC04C07.QE1.Value, energyC04C07.QE2.Value, energyC04C07.QE3.Value, energyC04C07.QE4.Value));
                    // The reactive per-phase rows use the three-argument constructor, so only the
                    // total cell is filled and the tariff cells stay null.
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.QEPhaseA.Name, energyC04C07.QEPhaseA.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.QEPhaseB.Name, energyC04C07.QEPhaseB.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.QEPhaseC.Name, energyC04C07.QEPhaseC.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.QI.Name, energyC04C07.QI.Value, energyC04C07.QI1.Value, energyC04C07.QI2.Value, energyC04C07.QI3.Value, energyC04C07.QI4.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.QIPhaseA.Name, energyC04C07.QIPhaseA.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.QIPhaseB.Name, energyC04C07.QIPhaseB.Value));
                    energyRecords.Add(new EnergyReportRecord(deviceName, energyC04C07.QIPhaseC.Name, energyC04C07.QIPhaseC.Value));
                    energyRecords.Add(new EnergyReportRecord());
                    byLastPeriod = energyC04C07.ByLastPeriod;
                    break;
                // C03b gives four rows of the wider record, each with eight tariff values and
                // three phase values. No last-period block is read for this type.
                case ValneviaC03bEnergy energyC03B when energyC03B.PE.IsPresent == true:
                    energyC03Records.Add(new EnergyC03ReportRecord(deviceName, energyC03B.PE.Name, energyC03B.PE.Value, energyC03B.PE1.Value, energyC03B.PE2.Value, energyC03B.PE3.Value, energyC03B.PE4.Value, energyC03B.PE5.Value, energyC03B.PE6.Value, energyC03B.PE7.Value, energyC03B.PE8.Value, energyC03B.PEPhaseA.Value, energyC03B.PEPhaseB.Value, energyC03B.PEPhaseC.Value));
                    energyC03Records.Add(new EnergyC03ReportRecord(deviceName, energyC03B.PI.Name, energyC03B.PI.Value, energyC03B.PI1.Value, energyC03B.PI2.Value, energyC03B.PI3.Value, energyC03B.PI4.Value, energyC03B.PI5.Value, energyC03B.PI6.Value, energyC03B.PI7.Value, energyC03B.PI8.Value, energyC03B.PIPhaseA.Value, energyC03B.PIPhaseB.Value, energyC03B.PIPhaseC.Value));
                    energyC03Records.Add(new EnergyC03ReportRecord(deviceName, energyC03B.QE.Name, energyC03B.QE.Value, energyC03B.QE1.Value, energyC03B.QE2.Value, energyC03B.QE3.Value, energyC03B.QE4.Value, energyC03B.QE5.Value, energyC03B.QE6.Value, energyC03B.QE7.Value, energyC03B.QE8.Value, energyC03B.QEPhaseA.Value, energyC03B.QEPhaseB.Value, energyC03B.QEPhaseC.Value));
                    energyC03Records.Add(new EnergyC03ReportRecord(deviceName, energyC03B.QI.Name, energyC03B.QI.Value, energyC03B.QI1.Value, energyC03B.QI2.Value, energyC03B.QI3.Value, energyC03B.QI4.Value, energyC03B.QI5.Value, energyC03B.QI6.Value, energyC03B.QI7.Value, energyC03B.QI8.Value, energyC03B.QIPhaseA.Value, energyC03B.QIPhaseB.Value, energyC03B.QIPhaseC.Value));
                    energyC03Records.Add(new EnergyC03ReportRecord());
                    break;
            }
            // The null-conditional makes a null byLastPeriod compare as not true, so the block is
            // skipped. The block also needs PE to be present in the last-period data itself.
            if (byLastPeriod?.PE.IsPresent == true)
            {
                energyByLastPeriodRecords.Add(new EnergyReportRecord(deviceName, byLastPeriod.PE.Name, byLastPeriod.PE.Value, byLastPeriod.PE1.Value, byLastPeriod.PE2.Value, byLastPeriod.PE3.Value, byLastPeriod.PE4.Value));
                energyByLastPeriodRecords.Add(new EnergyReportRecord(deviceName, byLastPeriod.PI.Name, byLastPeriod.PI.Value, byLastPeriod.PI1.Value, byLastPeriod.PI2.Value, byLastPeriod.PI3.Value, byLastPeriod.PI4.Value));
                energyByLastPeriodRecords.Add(new EnergyReportRecord(deviceName, byLastPeriod.QE.Name, byLastPeriod.QE.Value, byLastPeriod.QE1.Value, byLastPeriod.QE2.Value, byLastPeriod.QE3.Value, byLastPeriod.QE4.Value));
                energyByLastPeriodRecords.Add(new EnergyReportRecord(deviceName, byLastPeriod.QI.Name, byLastPeriod.QI.Value, byLastPeriod.QI1.Value, byLastPeriod.QI2.Value, byLastPeriod.QI3.Value, byLastPeriod.QI4.Value));
                // Blank separator row, as in the current-values sheet.
                energyByLastPeriodRecords.Add(new EnergyReportRecord());
            }
        }

        // The sheets are passed in this order: current values, last period, then C03b.
        ExcelClosedXmlGenerator.Generate(
            [
                new EnergySheet(energyRecords),
                new EnergyByLastPeriodSheet(energyByLastPeriodRecords),
                new EnergyC03Sheet(energyC03Records)
            ],
            fileName
        );
    }
}
