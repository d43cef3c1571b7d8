/*
 * Gathers the records of sixteen journals from every supplied device, wraps each raw record in a
 * report record type suited to its sheet, and writes one workbook sheet per journal. Each journal
 * is flattened across devices by its own query and materialized to an array. It is then handed to
 * the matching sheet class, and the resulting sheet array goes to ExcelClosedXmlGenerator together
 * with the target file name. A journal with no records still gets a sheet, built over an empty
 * array.
 */
using System.Collections.Generic;
using System.Linq;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Uspd.Spodus.Records;
using Valnevia.Swift.Model.Objects.Devices.Uspd.SpodusProfiles.Records;
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records;
using Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Sheets;
using Valnevia.Swift.Model.Reports.Mechanisms.SimpleTable;
using CommunicationReportRecord = Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals.Records.CommunicationReportRecord;

namespace Valnevia.Swift.Model.Reports.Impls.Tabs.UspdJournals;

public static class UspdJournalsExporter
{
   /// <summary>
   /// Every device must have each of these journals and their profiles present, since each query
   /// dereferences them without checks. devices is enumerated once per journal, sixteen times in
   /// all, so a lazily built sequence is re-evaluated each time.
   /// </summary>
   public static void Export(IEnumerable<ValneviaMk01A> devices, string fileName)
   {
      // Rows come out device by device, in the order devices yields them, and within a device in
      // the profile's own record order; nothing here sorts or merges them by time. ToArray fixes
      // each result so the sheet constructors receive an IReadOnlyList.
      var diDoJournalRecords = devices.SelectMany(d => d.UspdJournals.DiDoJournal.Profile.Records)
                                      .Select(r => new EventReportRecord(r))
                                      .ToArray();
      var amperageJournalRecords = devices.SelectMany(d => d.UspdJournals.AmperageJournal.Profile.Records)
                                          .Select(r => new EventReportRecord(r))
                                          .ToArray();
      var onOffJournalRecords = devices.SelectMany(d => d.UspdJournals.OnOffJournal.Profile.Records)
                                       .Select(r => new EventReportRecord(r))
                                       .ToArray();
      var impactJournalRecords = devices.SelectMany(d => d.UspdJournals.ImpactJournal.Profile.Records)
                                        .Select(r => new EventReportRecord(r))
                                        .ToArray();
      var selfDiagnosticJournalRecords = devices.SelectMany(d => d.UspdJournals.SelfDiagnosticJournal.Profile.Records)
                                                .Select(r => new EventReportRecord(r))
                                                .ToArray();
      var reactivePowerJournalRecords = devices.SelectMany(d => d.UspdJournals.ReactivePowerJournal.Profile.Records)
                                               .Select(r => new EventReportRecord(r))
                                               .ToArray();
      // From here on, SelectMany names the source record type explicitly, and most journals get
      // their own report record type. The plain event journals above all share EventReportRecord.
      var powerQualityJournalRecords = devices.SelectMany<ValneviaMk01A, BitMaskEventRecord>(d =>
                                                 d.UspdJournals.PowerQualityJournal.Profile.Records)
                                              .Select(r => new PowerQualityReportRecord(r))
                                              .ToArray();
      var accessControlJournalRecords = devices.SelectMany<ValneviaMk01A, CommunicationRecord>(d =>
                                                  d.UspdJournals.AccessControlJournal.Profile.Records)
                                               .Select(r => new CommunicationReportRecord(r))
                                               .ToArray();
      var configJournalRecords = devices.SelectMany<ValneviaMk01A, ConfigRecord>(d =>
                                           d.UspdJournals.ConfigJournal.Profile.Records)
                                        .Select(r => new ConfigReportRecord(r))
                                        .ToArray();
      // The communication and access control journals both hold CommunicationRecord and both
      // become CommunicationReportRecord, so they differ only in the sheet class that lays them
      // out.
      var communicationJournalRecords =
         devices.SelectMany<ValneviaMk01A, CommunicationRecord>(d => d.UspdJournals.CommunicationJournal.Profile.Records)
                .Select(r => new CommunicationReportRecord(r))
                .ToArray();
      var voltageJournalRecords = devices.SelectMany<ValneviaMk01A, VoltageRecord>(d =>
                                              d.UspdJournals.VoltageJournal.Profile.Records)
                                         .Select(r => new VoltageReportRecord(r))
                                         .ToArray();
      var tangentExitOnBillingPeriodJournalRecords =
         devices.SelectMany<ValneviaMk01A, TangentExitOnBillingPeriodRecord>(d =>
                   d.UspdJournals.TangentExitOnBillingPeriodJournal.Profile.Records)
                .Select(r => new TangentExitOnBillingPeriodReportRecord(r))
                .ToArray();
      var timeCorrectionJournalRecords =
         devices.SelectMany<ValneviaMk01A, TimeCorrectionRecord>(d => d.UspdJournals.TimeCorrectionJournal.Profile.Records)
                .Select(r => new TimeCorrectionReportRecord(r))
                .ToArray();
      // Billing-period power quality records and power control records are converted with
      // EventReportRecord rather than a dedicated type, so their rows carry the event record's
      // properties.
      var powerQualityByBillingPeriodRecords =
         devices.SelectMany<ValneviaMk01A, PowerQualityByPeriodRecord>(d =>
                   d.UspdJournals.PowerQualityByBillingPeriod.Profile.Records)
                .Select(r => new EventReportRecord(r))
                .ToArray();
      var powerControlRecords = devices.SelectMany<ValneviaMk01A, PowerControlRecord>(d =>
                                           d.UspdJournals.PowerControl.Profile.Records)
                                       .Select(r => new EventReportRecord(r))
                                       .ToArray();
      var relayLoadBlockerRecords =
         devices.SelectMany<ValneviaMk01A, RelayBlockerRecord>(d => d.UspdJournals.RelayLoadBlockerJournal.Profile.Records)
                .Select(r => new RelayBlockerReportRecord(r))
                .ToArray();

      // Sheets are handed over in this array's order, not in the order of the queries above; for
      // example, voltage comes first here although it is collected eleventh.
      var sheets = new ISheet[]
                   {
                      new VoltageSheet(voltageJournalRecords),
                      new AmperageSheet(amperageJournalRecords),
                      new OnOffSheet(onOffJournalRecords),
                      new ConfigSheet(configJournalRecords),
                      new ImpactSheet(impactJournalRecords),
                      new CommunicationSheet(communicationJournalRecords),
                      new AccessControlSheet(accessControlJournalRecords),
                      new SelfDiagnosticSheet(selfDiagnosticJournalRecords),
                      new TangensSheet(reactivePowerJournalRecords),
                      new PowerQualitySheet(powerQualityJournalRecords),
                      new StateOfDiDoSheet(diDoJournalRecords),
                      new TangentExitByPeriodSheet(tangentExitOnBillingPeriodJournalRecords),
                      new TimeCorrectionSheet(timeCorrectionJournalRecords),
                      new PowerQualityByPeriodSheet(powerQualityByBillingPeriodRecords),
                      new PowerControlSheet(powerControlRecords),
                      new RelayLoadBlockSheet(relayLoadBlockerRecords),
                   };
      // The whole array is written to fileName in one call, and cancellationToken is given as
      // null, so this method gives callers no way to cancel the export.
      ExcelClosedXmlGenerator.Generate(sheets, fileName: fileName, cancellationToken: null);
   }
}
