/*
 * Keeps a GSM server's settings in two forms: an encoded byte-array parameter and five typed
 * parameters for connect mode, TCP port and three phone numbers. A GSMServer codec converts
 * between them. A change to the encoded value is decoded into the typed fields, and an edit to a
 * typed field is written back by re-encoding the whole structure. One _changingByModel flag,
 * shared by both handlers, stops each direction from re-triggering the other. The tuning methods
 * redirect requests for the typed fields to the encoded address.
 */
using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
using System.Linq;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM
{
    public class Server : Base
    {
        #region Properies

        public TypedParameter<int> ConnectMode { get; private set; }

        public TypedParameter<int> TCPPort { get; private set; }

        public TypedParameter<string> PhoneNumber { get; private set; }
        
        public TypedParameter<string> PhoneNumber2 { get; private set; }

        public TypedParameter<string> PhoneNumber3 { get; private set; }



        #endregion

        #region Variables

        /// <summary>
        /// The encoded structure that the five typed fields are decoded from and re-encoded into.
        /// </summary>
        protected TypedParameter<byte[]> _data;

        /// <summary>
        /// A reused codec that holds whatever was last decoded or written.
        /// </summary>
        private GSMServer _server;

        /// <summary>
        /// True while either handler is updating values, so the opposite handler returns without
        /// acting.
        /// </summary>
        private bool _changingByModel;


        #endregion

        /// <summary>
        /// _data is registered and subscribed before the fields, so their handlers always find it.
        /// A key missing from properties makes the indexer throw, and construction fails.
        /// </summary>
        public Server(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            _server = new GSMServer();
            _data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.5.5.255;Att=2"]);
            _data.Changed += OnDataChanged;

            ConnectMode = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.5.255;Att=4"]);
            ConnectMode.Changed += OnFakeParameterChanged;

            PhoneNumber = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.5.255;Att=5"]);
            PhoneNumber.Changed += OnFakeParameterChanged;

            PhoneNumber2 = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.5.255;Att=6"]);
            PhoneNumber2.Changed += OnFakeParameterChanged;

            PhoneNumber3 = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.5.255;Att=7"]);
            PhoneNumber3.Changed += OnFakeParameterChanged;

            TCPPort = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.5.255;Att=3"]);
            TCPPort.Changed += OnFakeParameterChanged;
        }


        #region BaseObject

        /// <summary>
        /// Requesting any field address triggers the swap: every field address is removed and the
        /// encoded address is added. A set holding none of them is returned unchanged.
        /// </summary>
        internal override void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
            if (!FakeParameters.Any(p => parameters.Contains(p.Address)))
            {
                return;
            }
            foreach (var fp in FakeParameters)
            {
                parameters.Remove(fp.Address);
            }
            parameters.Add(_data.Address);
        }

        /// <summary>
        /// A write of any single field becomes a write of the whole encoded structure.
        /// </summary>
        internal override void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            TuneReadingList(parameters);
        }

        #endregion

        #region private

        /// <summary>
        /// Sets the guard so the field updates made while parsing are not re-encoded, and clears it
        /// in finally even if parsing throws.
        /// </summary>
        protected void OnDataChanged(object sender, ParameterChangedEventArgs e)
        {
            if (_changingByModel)
            {
                return;
            }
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

        /// <summary>
        /// Ignores model-made changes and changes raised during a parse. Otherwise it rebuilds the
        /// structure from the five typed values and stores it in _data.
        /// </summary>
        protected void OnFakeParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (_changingByModel || e.ChangedByModel)
            {
                return;
            }
            _changingByModel = true;
            try
            {
                // Reassigns every other field while the guard is set, so any change events this
                // raises return early.
                foreach (var fp in FakeParameters.Where(fp => fp != e.Parameter))
                {
                    fp.Value = fp.Value;
                }
                // While _data is still null, the codec keeps its previous contents, and the fields
                // below overwrite them.
                if (_data.Value != null)
                {
                    _server.Deserialize(_data.Value,0);
                }
                _server.PhoneNumber = PhoneNumber.Value;
                _server.PhoneNumber2 = PhoneNumber2.Value;
                _server.PhoneNumber3 = PhoneNumber3.Value;
                // In the default unchecked context, a mode of 256 becomes 0 and a port of 65536
                // becomes 0.
                _server.ConnectMode = (byte)ConnectMode.Value;
                _server.TCPPort = (ushort)TCPPort.Value;
                // If this raises _data.Changed, the guard stops OnDataChanged from decoding it
                // back.
                _data.Value = _server.SerializeWithType();
            }
            finally
            {
                _changingByModel = false;
            }
        }

        /// <summary>
        /// Every field is stamped Quality.Good, and only the timestamp is taken from the source
        /// property; Client.ParseData copies the source quality instead.
        /// </summary>
        protected void ParseData()
        {
            try
            {
                if (_data.IsBadValue) // Если Data битое, то все битое
                {
                    foreach (var fp in FakeParameters.Where(p => p.Address != _data.Address))
                    {
                        fp.SetError(_data.ErrorCode, _data.ErrorMessage);
                    }
                    return;
                }
                _server.Deserialize(_data.Value,0);
                var date = _data.SourceProperty.Timestamp;
                PhoneNumber.SetValue(_server.PhoneNumber, date, Quality.Good);
                PhoneNumber2.SetValue(_server.PhoneNumber2, date, Quality.Good);
                PhoneNumber3.SetValue(_server.PhoneNumber3, date, Quality.Good);
                ConnectMode.SetValue(_server.ConnectMode, date, Quality.Good);
                TCPPort.SetValue(_server.TCPPort, date, Quality.Good);
            }
            catch (Exception ex)
            {
                // On any decode failure, every parameter except _data gets code -1 and the
                // exception message.
                foreach (var parameter in Parameters.Where(p => p.Address != _data.Address))
                {
                    parameter.SetError(-1, ex.Message);
                }
            }
        }
        #endregion
    }
}
