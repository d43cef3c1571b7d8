/*
 * Reads subscriber rows from every .csv file of one folder, caches them, and checks them against
 * communicators' net maps and settings. All builds the cache on first use by reading each file, in
 * path order, through Read. The FileSystemWatcher drops the cache on any .csv change, so the next
 * call reads the files again, and the watcher exists only if the folder existed at construction.
 * SubscribersForCommunicator selects rows by the communicator's serial number. CheckSubscribers
 * turns each selected row into a result with combined CheckResult flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Valnevia.Swift.Model.Objects.Devices;

namespace Valnevia.Swift.Model.Core.Subscribers
{
    /// <summary>
    /// Subscriber lists: the .csv files of a folder, each with a header row naming the columns
    /// (see <see cref="SubscriberColumns"/>) and one subscriber per row, cells separated by ';'.
    /// The lists are read again when a file of the folder changes.
    /// </summary>
    internal class Subscribers : ISubscribers, IDisposable
    {
        private const char Separator = ';';

        private readonly string _folder;
        private readonly FileSystemWatcher _watcher;
        /// <summary>
        /// Null means not yet read or reset by the watcher; All sets it and OnFolderChanged clears
        /// it.
        /// </summary>
        private List<Subscriber> _subscribers;

        public Subscribers(string folder)
        {
            _folder = folder ?? throw new ArgumentNullException(nameof(folder));
            if (Directory.Exists(_folder))
            {
                // A folder that does not exist yet gets no watcher, so files added later never
                // trigger a reload.
                _watcher = new FileSystemWatcher(_folder, "*.csv") { EnableRaisingEvents = true };
                _watcher.Changed += OnFolderChanged;
                _watcher.Created += OnFolderChanged;
                _watcher.Deleted += OnFolderChanged;
                _watcher.Renamed += OnFolderChanged;
            }
        }

        public event EventHandler Changed;

        public IEnumerable<Subscriber> SubscribersForCommunicator(ValneviaMk01 communicator)
        {
            var serial = communicator?.Common.SerialNumber.Value ?? throw new ArgumentNullException(nameof(communicator));
            // Compares each row's UspdSerialNumber cell with the communicator's serial number and
            // returns a list copy.
            return All().Where(s => s.UspdSerialNumber == serial).ToList();
        }

        /// <summary>
        /// Checks each subscriber of each communicator: its meter must be in the communicator's
        /// PLC net when a PLC key is listed, in its ZigBee net when a ZigBee key is listed, under
        /// the same key and channel, and in no other communicator's net.
        /// </summary>
        public IEnumerable<SubscriberCheckResult> CheckSubscribers(CancellationToken cancellation, params ValneviaMk01[] communicators)
        {
            var results = new List<SubscriberCheckResult>();
            foreach (var communicator in communicators)
            {
                foreach (var subscriber in SubscribersForCommunicator(communicator))
                {
                    cancellation.ThrowIfCancellationRequested();
                    // Every other communicator passed in, used to find the same meter in a foreign
                    // net.
                    var others = communicators.Where(c => c != communicator).ToList();
                    var result = new SubscriberCheckResult(subscriber, communicator)
                    {
                        Meter = communicator.Channel?.Devices.FirstOrDefault(d => d.Common.SerialNumber.Value == subscriber.MeterSerialNumber),
                    };
                    // Flags from the checks below are ORed into this value, so one subscriber can
                    // get several at once.
                    var check = CheckResult.Ok;
                    // PLC checks run only when the row lists a PLC key, so a row with just a
                    // ZigBee key gets no PLC flags.
                    if (subscriber.PlcKey != null)
                    {
                        if (!InPlc(communicator, subscriber))
                            check |= CheckResult.NoInPlc;
                        if (others.Any(o => InPlc(o, subscriber)))
                            check |= CheckResult.InOtherPlc;
                        if (communicator.Interfaces.Plc.Net != subscriber.PlcKey)
                            check |= CheckResult.OtherPlcKey;
                    }
                    if (subscriber.ZigBeeKey != null)
                    {
                        if (!InZigBee(communicator, subscriber))
                            check |= CheckResult.NoInZigBee;
                        if (others.Any(o => InZigBee(o, subscriber)))
                            check |= CheckResult.InOtherZigBee;
                        if (communicator.Interfaces.ZigBee.NetKey.Value != subscriber.ZigBeeKey)
                            check |= CheckResult.OtherZigBeeKey;
                        // A channel of 11 tests bit 1u << 11, that is 0x800, of the communicator's
                        // channel mask, and a clear bit gives OtherZigBeeChannel.
                        if (subscriber.ZigBeeChannel == null)
                            check |= CheckResult.UnknownZigBeeChannel;
                        else if ((communicator.Interfaces.ZigBee.ChannelMask.Value & (1u << subscriber.ZigBeeChannel.Value)) == 0)
                            check |= CheckResult.OtherZigBeeChannel;
                    }
                    // A row with neither key cannot be checked against any net, so both unknown
                    // key flags are set.
                    if (subscriber.PlcKey == null && subscriber.ZigBeeKey == null)
                        check |= CheckResult.UnknownPlcKey | CheckResult.UnknownZigBeeKey;
                    result.Result = check;
                    results.Add(result);
                }
            }
            return results;
        }

        public void Dispose() => _watcher?.Dispose();

        private static bool InPlc(ValneviaMk01 communicator, Subscriber subscriber) =>
            communicator.NetMap.Plc.Devices.Any(d => d.SerialNumber == subscriber.MeterSerialNumber);

        private static bool InZigBee(ValneviaMk01 communicator, Subscriber subscriber) =>
            communicator.NetMap.ZigBee.Devices.Any(d => d.SerialNumber == subscriber.MeterSerialNumber);

        private List<Subscriber> All()
        {
            // Read into a local so that a reset by the watcher thread between the null test and
            // the return cannot make All return null.
            var subscribers = _subscribers;
            if (subscribers != null)
                return subscribers;
            subscribers = new List<Subscriber>();
            if (Directory.Exists(_folder))
            {
                // Files are read in sorted path order, so each file's subscribers stay grouped and
                // the order is the same on every reload.
                foreach (var file in Directory.GetFiles(_folder, "*.csv").OrderBy(f => f))
                    subscribers.AddRange(Read(file));
            }
            return _subscribers = subscribers;
        }

        private static IEnumerable<Subscriber> Read(string file)
        {
            // Blank lines are dropped before the header is taken, so the first non-blank line is
            // the header.
            var lines = File.ReadAllLines(file, Encoding.UTF8).Where(l => !string.IsNullOrWhiteSpace(l)).ToList();
            if (lines.Count == 0)
                yield break;
            var header = lines[0].Split(Separator).Select(h => h.Trim()).ToList();
            // IndexOf gives -1 for a column the header lacks, and Cell turns -1 into an empty
            // string.
            int Column(string name) => header.IndexOf(name);
            var columns = new SubscriberColumns
            {
                Name = Column(SubscriberColumns.NameColumnName),
                Settlement = Column(SubscriberColumns.SettlementColumnName),
                Street = Column(SubscriberColumns.StreetColumnName),
                House = Column(SubscriberColumns.HouseColumnName),
                Flat = Column(SubscriberColumns.FlatColumnName),
                MeterSerialNumber = Column(SubscriberColumns.MeterSerialNumberColumnName),
                UspdSerialNumber = Column(SubscriberColumns.UspdSerialNumberColumnName),
                PlcKey = Column(SubscriberColumns.PlcKeyColumnName),
                ZigBeeKey = Column(SubscriberColumns.ZigBeeKeyColumnName),
                ZigBeeChannel = Column(SubscriberColumns.ZigBeeChannelColumnName),
            };
            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split(Separator);
                // An out of range index, from a missing column or a short row, gives an empty cell
                // instead of an exception.
                string Cell(int index) => index >= 0 && index < cells.Length ? cells[index].Trim() : string.Empty;
                // An empty or non-numeric cell becomes null; for example, a row with a ZigBee key
                // but no ZigBeeChannel cell later gets UnknownZigBeeChannel.
                int? Number(int index) => int.TryParse(Cell(index), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : (int?)null;
                yield return new Subscriber(Cell(columns.Name), Cell(columns.Settlement), Cell(columns.Street), Cell(columns.House),
                    Cell(columns.Flat), Cell(columns.MeterSerialNumber), Cell(columns.UspdSerialNumber),
                    Number(columns.PlcKey), Number(columns.ZigBeeKey), Number(columns.ZigBeeChannel));
            }
        }

        private void OnFolderChanged(object sender, FileSystemEventArgs e)
        {
            // Only drops the cache; the files are read again by the next caller of All, not here.
            _subscribers = null;
            Thread.Utils.EventArgExtensions.Raise(EventArgs.Empty, this, ref Changed);
        }
    }
}
