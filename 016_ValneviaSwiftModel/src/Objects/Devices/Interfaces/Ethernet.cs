/*
 * Presents one packed Ethernet settings attribute, Data, as nine separate typed parameters and
 * keeps both views in step. When Data changes, ParseData decodes it into _ethernet and copies each
 * field out with Data's timestamp and quality. When one of the nine is edited from outside the
 * model, OnFakeParameterChanged folds all nine back into _ethernet and writes a re-encoded Data.
 * TuneReadingList and TuneWritingList make device transfers use Data in place of the separate
 * addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grid;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class Ethernet : BaseObject
    {
        public TypedParameter<string> DefaultGateway { get; private set; }
        public TypedParameter<ushort> IdleTimeout { get; private set; }

        public TypedParameter<string> IPAddress { get; private set; }

        public TypedParameter<bool> Activity { get; private set; }

        public TypedParameter<string> NetMask { get; private set; }

        public TypedParameter<ushort> Port1 { get; private set; }

        public TypedParameter<ushort> Port2 { get; private set; }

        public TypedParameter<ushort> Port3 { get; private set; }

        public TypedParameter<ushort> Port4 { get; private set; }

        private TypedParameter<byte[]> Data { get; }

        /// <summary>
        /// Kept between calls, so when Data has no value both handlers work from whatever it last
        /// held.
        /// </summary>
        private readonly VELRENIA.Model.DLMS.Ethernet _ethernet;

        /// <summary>
        /// Set while either handler runs so that Changed events caused by its own writes return at
        /// once instead of starting the opposite conversion.
        /// </summary>
        private bool _changingByModel;

        internal Ethernet(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            _ethernet = new VELRENIA.Model.DLMS.Ethernet();

            // Data is the only key here with CID=1; the nine others use CID=0. The dictionary
            // indexer throws KeyNotFoundException on a missing key, so every key must be in the
            // map.
            Data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.6.0.255;Att=2"]);
            Data.Changed += OnDataChanged;

            Activity = AddParameter<bool>(device, properties["CID=0;LN=0.0.128.6.0.255;Att=4"]);
            Activity.Changed += OnFakeParameterChanged;

            DefaultGateway = AddParameter<string>(device, properties["CID=0;LN=0.0.128.6.0.255;Att=6"]);
            DefaultGateway.Changed += OnFakeParameterChanged;

            IdleTimeout = AddParameter<ushort>(device, properties["CID=0;LN=0.0.128.6.0.255;Att=7"]);
            IdleTimeout.Changed += OnFakeParameterChanged;

            IPAddress = AddParameter<string>(device, properties["CID=0;LN=0.0.128.6.0.255;Att=3"]);
            IPAddress.Changed += OnFakeParameterChanged;

            NetMask = AddParameter<string>(device, properties["CID=0;LN=0.0.128.6.0.255;Att=5"]);
            NetMask.Changed += OnFakeParameterChanged;

            Port1 = AddParameter<ushort>(device, properties["CID=0;LN=0.0.128.6.0.255;Att=8"]);
            Port1.Changed += OnFakeParameterChanged;

            Port2 = AddParameter<ushort>(device, properties["CID=0;LN=0.0.128.6.0.255;Att=9"]);
            Port2.Changed += OnFakeParameterChanged;

            Port3 = AddParameter<ushort>(device, properties["CID=0;LN=0.0.128.6.0.255;Att=10"]);
            Port3.Changed += OnFakeParameterChanged;

            Port4 = AddParameter<ushort>(device, properties["CID=0;LN=0.0.128.6.0.255;Att=11"]);
            Port4.Changed += OnFakeParameterChanged;

        }

        /// <summary>
        /// If the set holds any fake parameter's address, all fake addresses are removed and Data's
        /// is added, so the device exchanges the one packed value; a set with none of them stays as
        /// it is.
        /// </summary>
        internal void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            if (!FakeParameters.Any(p => parameters.Contains(p.Address))) return;

            foreach (var fakeParameter in FakeParameters)
                parameters.Remove(fakeParameter.Address);

            parameters.Add(Data.Address);
        }

        /// <summary>
        /// Writes get the same substitution, so changing one field sends the whole rebuilt packed
        /// value.
        /// </summary>
        internal void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            TuneReadingList(parameters);
        }

        private void OnDataChanged(object sender, ParameterChangedEventArgs e)
        {
            if (_changingByModel) return;
            _changingByModel = true;
            try
            {
                ParseData();
            }
            finally
            {
                _changingByModel = false;
            }
        }

        private void OnFakeParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Changes marked as made by the model are ignored, so only outside edits are encoded
            // back into Data.
            if (_changingByModel || e.ChangedByModel) return;
            _changingByModel = true;
            try
            {
                // Each other fake parameter is assigned its own current value through its setter
                // before the values are gathered.
                foreach (var fp in FakeParameters.Where(fp => fp != e.Parameter))
                    fp.Value = fp.Value;

                // When Data holds a value, _ethernet is first reloaded from it, and then the nine
                // fields below are replaced before re-encoding.
                if (Data.Value != null)
                    _ethernet.Deserialize(Data.Value, 0);

                _ethernet.Activity = Activity.Value;
                _ethernet.IdleTimeout = IdleTimeout.Value;
                _ethernet.IPAddress.AsString = IPAddress.Value;
                _ethernet.NetMask.AsString = NetMask.Value;
                _ethernet.DefaultGateway.AsString = DefaultGateway.Value;
                _ethernet.Port1 = Port1.Value;
                _ethernet.Port2 = Port2.Value;
                _ethernet.Port3 = Port3.Value;
                _ethernet.Port4 = Port4.Value;

                // If this write raises Data.Changed, OnDataChanged returns at once because the
                // flag is still set.
                Data.Value = _ethernet.SerializeWithType();
            }
            finally
            {
                _changingByModel = false;
            }
        }

        private void ParseData()
        {
            try
            {
                // A bad Data value passes its error code and message to each fake parameter other
                // than Data, and no decoding is tried.
                if (Data.IsBadValue)
                {
                    foreach (var param in FakeParameters.Where(p => p.Address != Data.Address))
                        param.SetError(Data.ErrorCode, Data.ErrorMessage);

                    return;
                }

                if (Data.Value != null)
                    _ethernet.Deserialize(Data.Value, 0);

                // All nine parameters take Data's source timestamp and quality.
                var t = Data.SourceProperty.Timestamp;
                var q = Data.SourceProperty.Quality;
                Activity.SetValue(_ethernet.Activity, t, q);
                IdleTimeout.SetValue(_ethernet.IdleTimeout, t, q);
                IPAddress.SetValue(_ethernet.IPAddress.AsString, t, q);
                NetMask.SetValue(_ethernet.NetMask.AsString, t, q);
                DefaultGateway.SetValue(_ethernet.DefaultGateway.AsString, t, q);
                Port1.SetValue(_ethernet.Port1, t, q);
                Port2.SetValue(_ethernet.Port2, t, q);
                Port3.SetValue(_ethernet.Port3, t, q);
                Port4.SetValue(_ethernet.Port4, t, q);
            }
            catch (Exception e)
            {
                // Any failure while decoding or copying marks every parameter except Data with
                // code -1 and the exception message, not only the fake ones.
                foreach (var param in Parameters.Where(p => p.Address != Data.Address))
                    param.SetError(-1, e.Message);
            }
        }
    }
}
