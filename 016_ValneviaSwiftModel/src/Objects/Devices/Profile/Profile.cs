/*
 * Provides a shared base and a load profile reader for device profile parameters. ProfileBase
 * registers the profile's byte-array parameter on construction and exposes it to subclasses as
 * Data. It re-raises the parameter's change notification as a Changed event carrying the profile,
 * and offers timestamp parsing for row cells. Profile.Records deserializes those bytes into a
 * Table and maps each row to a ProfileRecord, reading voltage columns only for one specific
 * parameter address.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Grid;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;
using VELRENIA.Utils;
using Valnevia.Swift.Model.DLMS;
using Thread.Utils;

namespace Valnevia.Swift.Model.Objects.Devices.Profile
{
    public class ProfileBase : BaseObject
    {
        private readonly TypedParameter<byte[]> _data;

        /// <summary>
        /// data.Owner goes to the base object, while the parameter itself is registered against the
        /// given device. The change handler is attached here, so Changed subscribers hear about
        /// every later change of the parameter.
        /// </summary>
        public ProfileBase(Device device, IPropertyBase data) : base(data.Owner)
        {
            Device = device;
            _data = AddParameter<byte[]>(device, data);
            _data.Changed += OnDataChanged;
        }

        public Device Device { get; }

        public ParameterAddress Address => _data.Address;

        public event EventHandler<Core.TypedEventArgs<ProfileBase>> Changed;

        /// <summary>
        /// The parse's success result is ignored; the timestamp and dst flag are returned as the
        /// extension method leaves them.
        /// </summary>
        protected DateTimeOffset ExtractTimestamp(string timestampString, out bool dst)
        {
            timestampString.TryToDateTimeOffsetWithDstFlag(out var timestamp, out dst);
            return timestamp;
        }

        protected TypedParameter<byte[]> Data => _data;

        private void OnDataChanged(object sender, ParameterChangedEventArgs e)
        {
            // Skips building event arguments when nobody is subscribed.
            if (Changed != null)
            {
                new Core.TypedEventArgs<ProfileBase>(this).Raise(this, ref Changed);
            }
        }
    }

    public class Profile : ProfileBase
    {
        private const int TimestampColumn = 0;
        private const int ProfileStatusColumn = 1;
        private const int APlusColumn = 2;
        private const int AMinusColumn = 3;
        private const int PPlusColumn = 4;
        private const int PMinusColumn = 5;
        private const int UaColumn = 6;
        private const int UbColumn = 7;
        private const int UcColumn = 8;

        public Profile(Device device, IPropertyBase data) : base(device, data) { }

        /// <summary>
        /// Same lazy pattern as BillingProfile.Records: null or empty bytes yield nothing, and each
        /// enumeration deserializes afresh.
        /// </summary>
        public IEnumerable<ProfileRecord> Records()
        {
            if (Data.Value == null || Data.Value.Length == 0)
            {
                yield break;
            }

            using (var stream = new MemoryStream(Data.Value))
            {
                var formatter = new BinaryFormatter { Binder = new TableBinder() };
                var table = (Table) formatter.Deserialize(stream);
                var index = 0;
                foreach (var row in table.Rows)
                {
                    yield return ExtractProfileRecord(index, row);
                    index++;
                }
            }
        }

        private ProfileRecord ExtractProfileRecord(int index, Table.Row row)
        {
            bool dst;

            var timestamp = ExtractTimestamp(row[TimestampColumn], out dst);

            // Status is parsed without an explicit culture and later cast to ProfileCutState by
            // the record constructor.
            var status = Convert.ToInt32(row[ProfileStatusColumn]);

            var aPlus = Convert.ToDouble(row[APlusColumn], CultureInfo.InvariantCulture);
            var aMinus = Convert.ToDouble(row[AMinusColumn], CultureInfo.InvariantCulture);
            // Columns 4 and 5 fill the rPlus and rMinus record values.
            var rPlus = Convert.ToDouble(row[PPlusColumn], CultureInfo.InvariantCulture);
            var rMinus = Convert.ToDouble(row[PMinusColumn], CultureInfo.InvariantCulture);

            // Voltage columns are read only when the address renders exactly as this string. For
            // any other address the row needs only columns 0 to 5, and the shorter constructor
            // sets the voltages to 0.
            if (Address.ToString() == "CID=7;LN=1.0.99.1.0.255;Att=2")
            {
                var ua = Convert.ToDouble(row[UaColumn], CultureInfo.InvariantCulture);
                // For a device whose IsPhaseAccount is false, only Ua is read and Ub and Uc are 0,
                // so such rows may lack columns 7 and 8.
                var ub = Device.IsPhaseAccount ? Convert.ToDouble(row[UbColumn], CultureInfo.InvariantCulture) : 0;
                var uc = Device.IsPhaseAccount ? Convert.ToDouble(row[UcColumn], CultureInfo.InvariantCulture) : 0;
                return new ProfileRecord(Data.Address, index, timestamp, dst, status, aPlus, aMinus, rPlus, rMinus, ua, ub, uc);
            }

            return new ProfileRecord(Data.Address, index, timestamp, dst, status, aPlus, aMinus, rPlus, rMinus);
        }
    }
}
