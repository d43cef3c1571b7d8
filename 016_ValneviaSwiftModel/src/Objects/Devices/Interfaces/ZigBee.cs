/*
 * Presents the packed ZigBee module settings in Data as eight typed parameters and keeps both
 * views in step. OnDataChanged decodes Data through ParseData and copies each field out with
 * Data's timestamp and quality, and OnFakeParameterChanged encodes outside edits into a new Data
 * value. TuneReadingList and TuneWritingList make device transfers use Data in place of the
 * separate addresses, and _changingByModel stops the handlers from triggering each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grid;
using VELRENIA.Model.DLMS;
using NLog;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces
{
    public class ZigBee : BaseObject
    {
        #region Properties

        public Device Device { get; }

        public TypedParameter<bool> Enabled { get; }

        public TypedParameter<string> FirmwareVersion { get; }

        public TypedParameter<int> NetKey { get; }

        public TypedParameter<byte[]> EncryptionKey { get; }

        public TypedParameter<bool> UseEncryption { get; }

        public TypedParameter<uint> ChannelMask { get; }


        public TypedParameter<VELRENIA.Model.DLMS.ZigBee.Mode> Mode { get; }

        public TypedParameter<int> Timeout { get; }

        public TypedParameter<bool> SignalAmplification { get; }

        #endregion

        internal ZigBee(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device.DeviceObject)
        {
            Device = device;

            // FirmwareVersion has no Changed handler, so edits to it never reach Data.
            FirmwareVersion = AddParameter<string>(device, properties["CID=1;LN=0.0.128.3.1.255;Att=2"]); // Версия

            Enabled = AddParameter<bool>(device, properties["CID=0;LN=0.0.128.3.0.255;Att=8"]); // Работа в сети ZigBee разрешена
            Enabled.Changed += OnFakeParameterChanged; // Работа в сети ZigBee разрешена

            NetKey = AddParameter<int>(device, properties["CID=0;LN=0.0.128.3.0.255;Att=4"]); // Сетевой ключ
            NetKey.Changed += OnFakeParameterChanged; // Сетевой ключ

            EncryptionKey = AddParameter<byte[]>(device, properties["CID=0;LN=0.0.128.3.0.255;Att=6"]); // Ключ шифрования
            EncryptionKey.Changed += OnFakeParameterChanged; // Ключ шифрования

            UseEncryption = AddParameter<bool>(device, properties["CID=0;LN=0.0.128.3.0.255;Att=9"]); // Использовать шифрование
            UseEncryption.Changed += OnFakeParameterChanged; // Использовать шифрование

            ChannelMask = AddParameter<uint>(device, properties["CID=0;LN=0.0.128.3.0.255;Att=3"]); // Каналы сети ZigBee
            ChannelMask.Changed += OnFakeParameterChanged; // Каналы сети ZigBee

            Mode = AddParameter<VELRENIA.Model.DLMS.ZigBee.Mode>(device, properties["CID=0;LN=0.0.128.3.0.255;Att=7"]); // Режим работы
            Mode.Changed += OnFakeParameterChanged; // Режим работы

            Timeout = AddParameter<int>(device, properties["CID=0;LN=0.0.128.3.0.255;Att=5"]); // Таймаут ответов сети
            Timeout.Changed += OnFakeParameterChanged; // Таймаут ответов сети

            SignalAmplification = AddParameter<bool>(device, properties["CID=0;LN=0.0.128.3.0.255;Att=10"]); // Усиление сигнала
            SignalAmplification.Changed += OnFakeParameterChanged; //Усиление сигнала

            Data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.3.0.255;Att=2"]); // Данные модуля
            Data.Changed += OnDataChanged;
        }

        /// <summary>
        /// If any fake address is in the set, all of them are replaced by Data's address so the
        /// module settings move as one packed value; otherwise the set is left alone.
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

        /// <summary>
        /// Set while a handler runs, so Changed events caused by that handler's own writes return
        /// early.
        /// </summary>
        private bool _changingByModel;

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

        private void ParseData()
        {
            try
            {
                // On a bad Data value each fake parameter other than Data takes Data's error code
                // and message, and nothing is decoded.
                if (Data.IsBadValue)
                {
                    foreach (var param in FakeParameters.Where(p => p.Address != Data.Address))
                        param.SetError(Data.ErrorCode, Data.ErrorMessage);
                    return;
                }

                // A new ZigBee object is made on each call, so nothing carries over from earlier
                // decodes.
                var zigBee = new VELRENIA.Model.DLMS.ZigBee();
                zigBee.Deserialize(Data.Value, 0);

                // All eight parameters share Data's source timestamp and quality.
                var t = Data.SourceProperty.Timestamp;
                var q = Data.SourceProperty.Quality;

                Enabled.SetValue(zigBee.Enabled, t, q);
                NetKey.SetValue(zigBee.NetKey, t, q);
                EncryptionKey.SetValue(zigBee.EncryptionKey.Bytes, t, q);
                UseEncryption.SetValue(zigBee.Encryption, t, q);
                ChannelMask.SetValue(zigBee.ChannelsMask, t, q);
                Mode.SetValue(zigBee.WorkMode, t, q);
                Timeout.SetValue(zigBee.AnswerTimeout, t, q);
                SignalAmplification.SetValue(zigBee.Amplification, t, q);
            }
            catch (Exception e)
            {
                // Any exception marks every parameter except Data, FirmwareVersion included, with
                // code -1 and the message.
                foreach (var param in Parameters.Where(p => p.Address != Data.Address))
                    param.SetError(-1, e.Message);
            }
        }

        /// <summary>
        /// Failures here are logged. Data keeps its old value and the settings are reread from it,
        /// so they do not show a value that was not written.
        /// </summary>
        private void OnFakeParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (_changingByModel || e.ChangedByModel) return;
            _changingByModel = true;
            try
            {
                // Each other fake parameter is assigned its own value again; a failure on one is
                // logged and the rest still run.
                foreach (var fp in FakeParameters.Where(fp => fp != e.Parameter))
                {
                    try
                    {
                        fp.Value = fp.Value;
                    }
                    catch (Exception ex) 
                    {
                        LogManager.GetCurrentClassLogger().Error(ex);
                    }
                }

                // The packed value is rebuilt from the current Data, and then all eight mapped
                // fields are replaced before encoding.
                var zigBee = new VELRENIA.Model.DLMS.ZigBee();
                zigBee.Deserialize(Data.Value, 0);
                zigBee.Enabled = Enabled.Value;
                // NetKey and Timeout are held as int here and cast to ushort when stored.
                zigBee.NetKey = (ushort)NetKey.Value;
                zigBee.EncryptionKey.Bytes = EncryptionKey.Value;
                zigBee.Encryption = UseEncryption.Value;
                zigBee.ChannelsMask = ChannelMask.Value;
                zigBee.WorkMode = Mode.Value;
                zigBee.AnswerTimeout = (ushort)Timeout.Value;
                zigBee.Amplification = SignalAmplification.Value;

                // If this write raises Data.Changed, OnDataChanged returns at once because the
                // flag is still set.
                Data.Value = zigBee.SerializeWithType();
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error(ex);
                // ParseData runs while the flag is still set, so if its writes raise Changed
                // events they do not re-enter this handler.
                ParseData();
            }
            finally
            {
                _changingByModel = false;
            }
        }

        /// <summary>
        /// Declared at the end of the class but assigned in the constructor like the others, and
        /// used only inside this class.
        /// </summary>
        private TypedParameter<byte[]> Data { get; }
    }
}
