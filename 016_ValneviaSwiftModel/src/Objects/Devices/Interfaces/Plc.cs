/*
 * Presents the packed PLC modem settings in Data as separate typed parameters and keeps both in
 * step. OnDataChanged decodes Data through ParseData and copies each field out with Data's
 * timestamp and quality. OnFakeParameterChanged encodes outside edits into a new Data value. Net
 * and SubNet read and write two four-byte decimal groups of NetKey, and the _changingByModel flag
 * keeps the handlers from triggering each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grid;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using PLC = VELRENIA.Model.DLMS.PLC;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class Plc : BaseObject
    {
        #region Properties

        public TypedParameter<bool> Enabled { get; }

        public TypedParameter<string> FirmwareVersion { get; }

        public TypedParameter<byte[]> NetKey { get; }

        /// <summary>
        /// Net is the number in bytes 0 to 3 of NetKey. Setting it replaces NetKey with a copy
        /// whose first four bytes hold the new value.
        /// </summary>
        public long Net
        {
            get { return GetKey(NetKey.Value, 0); }

            set { NetKey.Value = BuildNetKey(NetKey.Value, 0, value); }
        }

        /// <summary>
        /// Uses bytes 4 to 7 in the same way, so NetKey needs at least eight bytes for both Net and
        /// SubNet.
        /// </summary>
        public long SubNet
        {
            get { return GetKey(NetKey.Value, 4); }
            set { NetKey.Value = BuildNetKey(NetKey.Value, 4, value); }
        }

        public TypedParameter<int> NetSize { get;  }

        public TypedParameter<PlcMode> Mode { get; }

        public TypedParameter<int> RestartOnIdleTimeout { get; }

        public Device Device { get; }

        private TypedParameter<byte[]> Data { get; }

        #endregion

        internal Plc(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            Device = device;

            // Работа модема PLC разрешена
            Enabled = AddParameter<bool>(device, properties["CID=0;LN=0.0.128.0.1.255;Att=5"]);
            Enabled.Changed += OnFakeParameterChanged;

            // FirmwareVersion has no Changed handler, so edits to it are not folded into Data.
            FirmwareVersion = AddParameter<string>(device, properties["CID=1;LN=0.0.128.0.1.255;Att=2"]); // Версия встроенного ПО

            Data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.0.0.255;Att=2"]);// Данные для настроек UART PLC
            Data.Changed += OnDataChanged;

            NetKey = AddParameter<byte[]>(device, properties["CID=0;LN=0.0.128.0.1.255;Att=4"]); // Сетевой ключ
            NetKey.Changed += OnFakeParameterChanged;

            NetSize = AddParameter<int>(device, properties["CID=0;LN=0.0.128.0.1.255;Att=3"]); // Размер сети
            NetSize.Changed += OnFakeParameterChanged;

            Mode = AddParameter<PlcMode>(device, properties["CID=0;LN=0.0.128.0.1.255;Att=2"]); // Режим работы, при котором происходит опрос модемов
            Mode.Changed += OnFakeParameterChanged;

            RestartOnIdleTimeout = AddParameter<int>(device, properties["CID=0;LN=0.0.128.0.1.255;Att=6"]); // Таймаут опроса модемов
            RestartOnIdleTimeout.Changed += OnFakeParameterChanged;
        }

        /// <summary>
        /// Each of the four bytes from pos holds two decimal digits, tens in the high nibble.
        /// Example: 0x12, 0x34, 0x56, 0x78 build 12, 1234, 123456 and then 12345678. The array
        /// needs at least pos + 4 bytes.
        /// </summary>
        public static long GetKey(byte[] netkey, int pos)
        {
            long key = 0;
            for (int i = 0; i < 4; i++)
                key = key * 100 + netkey[pos + i] / 16 * 10 + netkey[pos + i] % 16;

            return key;
        }

        /// <summary>
        /// Works on a copy and writes two-digit groups from the lowest, filling the block from its
        /// last byte backwards. Example: 12345678 at pos 0 gives 0x12, 0x34, 0x56, 0x78; digits
        /// beyond the eighth are dropped.
        /// </summary>
        public static byte[] BuildNetKey(byte[] netkey, int pos, long value)
        {
            var newNetKey = netkey.ToArray();

            for (int i = 0; i < 4; i++)
            {
                var x = (int) (value % 100);
                var val = (byte)(x % 10 + x / 10 * 16);
                newNetKey[pos + 4 - i - 1] = val;
                value /= 100;
            }

            return newNetKey;
        }

        /// <summary>
        /// If any fake address is in the set, all fake addresses are swapped for Data's address;
        /// otherwise the set is left unchanged.
        /// </summary>
        internal void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            if (!FakeParameters.Any(p => parameters.Contains(p.Address))) return;

            foreach (var fakeParameter in FakeParameters)
                parameters.Remove(fakeParameter.Address);

            parameters.Add(Data.Address);
        }

        internal void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            TuneReadingList(parameters);
        }

        private volatile bool _changingByModel;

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
            if (_changingByModel || e.ChangedByModel) return;
            _changingByModel = true;
            try
            {
                foreach (var p in FakeParameters.Where(fp => fp != e.Parameter))
                    p.Value = p.Value;

                // Starts from a new PLC object, which is reloaded from Data when Data has a value,
                // before the mapped fields are overwritten.
                var plc = new PLC();
                if (Data.Value != null)
                    plc.Deserialize(Data.Value, 0);
                // ParseData reads any non-zero ModemControl byte as enabled.
                plc.ModemControl = (byte) (Enabled.Value ? 1 : 0);
                plc.Key.Bytes = NetKey.Value;
                plc.NetSize = (ushort) NetSize.Value;
                plc.Mode = (byte) Mode.Value;
                // The timeout is kept in hours and stored in seconds, so 2 becomes 7200. ParseData
                // divides by 3600, so 5400 seconds read back as 1.
                plc.IdleRestartTimeout = (ushort) (RestartOnIdleTimeout.Value * 3600);
                Data.Value = plc.SerializeWithType();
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
                // A bad Data value passes its error code and message to the fake parameters other
                // than Data, and decoding is skipped.
                if (Data.IsBadValue)
                {
                    foreach (var param in FakeParameters.Where(p => p.Address != Data.Address))
                        param.SetError(Data.ErrorCode, Data.ErrorMessage);
                    return;
                }

                var plc = new PLC();
                plc.Deserialize(Data.Value, 0);

                var t = Data.SourceProperty.Timestamp;
                var q = Data.SourceProperty.Quality;
                Enabled.SetValue(plc.ModemControl != 0, t, q);
                NetKey.SetValue(plc.Key.Bytes, t, q);
                NetSize.SetValue(plc.NetSize, t, q);
                Mode.SetValue(plc.Mode, t, q);
                RestartOnIdleTimeout.SetValue(plc.IdleRestartTimeout/3600, t, q);
            }
            catch (Exception e)
            {
                // Any exception sets code -1 and its message on every parameter except Data,
                // FirmwareVersion included.
                foreach (var param in Parameters.Where(p => p.Address != Data.Address))
                    param.SetError(-1, e.Message);
            }
        }
    }
}
