/*
 * Keeps a GSM client's connection settings in two forms: one encoded byte-array parameter holding
 * the whole structure, and four typed parameters for IP address, TCP port, phone number and
 * connect mode that mirror its fields. When the encoded value changes, ParseData decodes it
 * through a GSMClient and copies each field into its typed parameter. When a typed parameter is
 * edited, OnFakeParameterChanged re-encodes the structure into the byte array. One
 * _changingByModel flag, shared by both handlers, stops each direction from triggering the other.
 * The four subclasses differ only in the property keys they bind.
 */
using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
using System.Linq;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM.Clients
{
    /// <summary>
    /// Subclass constructors must assign _data and the four typed properties and hook their Changed
    /// events; this constructor only creates the codec.
    /// </summary>
    public class Client : Base
    {
        #region Variables

        /// <summary>
        /// The encoded structure that the typed properties are decoded from and written back into.
        /// </summary>
        protected TypedParameter<byte[]> _data;

        /// <summary>
        /// A codec reused for every decode and encode, so it holds whatever was last parsed or
        /// written.
        /// </summary>
        private VELRENIA.Model.DLMS.GSMClient _client;

        /// <summary>
        /// Re-entrancy guard shared by both handlers; it is true while either one is pushing
        /// values, so the other returns at once.
        /// </summary>
        private bool _changingByModel;


        #endregion

        internal Client(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            _client = new VELRENIA.Model.DLMS.GSMClient();
        }

        #region Properies
        public TypedParameter<string> IPAddress { get; protected set; }

        public TypedParameter<int> TCPPort { get; protected set; }

        public TypedParameter<string> PhoneNumber { get; protected set; }

        public TypedParameter<int> ConnectMode { get; protected set; }
        #endregion

        #region BaseObject

        /// <summary>
        /// If any typed field's address is requested, every field address is swapped for the single
        /// encoded address, because the fields are decoded from it. For example, {IPAddress, X}
        /// becomes {X, data}, while {X} is left as it is. The HashSet keeps the encoded address
        /// from appearing twice.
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
        /// A write of any one field becomes a write of the whole encoded structure.
        /// </summary>
        internal override void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            TuneReadingList(parameters);
        }

        #endregion

        #region private

        /// <summary>
        /// The flag is set before parsing so the field updates made by ParseData are not
        /// re-encoded, and finally clears it even if parsing throws.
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
        /// Ignores changes made by the model or during a parse. Otherwise it starts from the
        /// current encoded structure, overwrites the four fields and stores the serialized result
        /// back in _data.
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
                if (_data.Value != null)
                {
                    _client.Deserialize(_data.Value,0);
                }
                _client.IPAddress = IPAddress.Value;
                // In the default unchecked context, a port of 70000 wraps to 4464 and a mode of
                // 300 becomes 44.
                _client.TCPPort = (ushort)TCPPort.Value;
                _client.PhoneNumber = PhoneNumber.Value;
                _client.ConnectMode = (byte)ConnectMode.Value;
                // If this raises _data.Changed, OnDataChanged sees the guard and does not decode
                // the value back.
                _data.Value = _client.SerializeWithType();
            }
            finally
            {
                _changingByModel = false;
            }
        }

        /// <summary>
        /// A bad encoded value passes its error code and message on to the fields. Any exception
        /// while decoding sets code -1 and the exception message on every parameter except _data.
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
                _client.Deserialize(_data.Value,0);
                // All four fields take the encoded parameter's source timestamp and quality.
                var date = _data.SourceProperty.Timestamp;
                var quality = _data.SourceProperty.Quality;
                IPAddress.SetValue(_client.IPAddress, date, quality);
                TCPPort.SetValue(_client.TCPPort, date, quality);
                PhoneNumber.SetValue(_client.PhoneNumber, date, quality);
                ConnectMode.SetValue(_client.ConnectMode, date, quality);
            }
            catch (Exception ex)
            {
                foreach (var parameter in Parameters.Where(p => p.Address != _data.Address))
                {
                    parameter.SetError(-1, ex.Message);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Client1 to Client3 bind the same five attributes, and only one number in each key differs
    /// between them.
    /// </summary>
    public class Client4 : Client
    {
        public Client4(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            // _data is registered before the fields, so it exists by the time a field's Changed
            // handler reads it.
            _data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.5.4.255;Att=2"]);
            _data.Changed += OnDataChanged;

            IPAddress = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.4.255;Att=3"]);
            IPAddress.Changed += OnFakeParameterChanged;

            TCPPort = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.4.255;Att=4"]);
            TCPPort.Changed += OnFakeParameterChanged;

            PhoneNumber = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.4.255;Att=6"]);
            PhoneNumber.Changed += OnFakeParameterChanged;

            ConnectMode = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.4.255;Att=5"]);
            ConnectMode.Changed += OnFakeParameterChanged;
        }

    }

    public class Client3 : Client
    {
        public Client3(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            _data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.5.3.255;Att=2"]);
            _data.Changed += OnDataChanged;

            IPAddress = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.3.255;Att=3"]);
            IPAddress.Changed += OnFakeParameterChanged;

            TCPPort = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.3.255;Att=4"]);
            TCPPort.Changed += OnFakeParameterChanged;

            PhoneNumber = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.3.255;Att=6"]);
            PhoneNumber.Changed += OnFakeParameterChanged;

            ConnectMode = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.3.255;Att=5"]);
            ConnectMode.Changed += OnFakeParameterChanged;
        }

    }

    public class Client2 : Client
    {
        public Client2(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            _data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.5.2.255;Att=2"]);
            _data.Changed += OnDataChanged;

            IPAddress = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.2.255;Att=3"]);
            IPAddress.Changed += OnFakeParameterChanged;

            TCPPort = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.2.255;Att=4"]);
            TCPPort.Changed += OnFakeParameterChanged;

            PhoneNumber = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.2.255;Att=6"]);
            PhoneNumber.Changed += OnFakeParameterChanged;

            ConnectMode = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.2.255;Att=5"]);
            ConnectMode.Changed += OnFakeParameterChanged;
        }

        public Client2(Device device, IReadOnlyDictionary<string, IPropertyBase> properties, Func<Device, IPropertyBase, TypedParameter<object>> addParameter) : this(device, properties)
        {
            this.addParameter = addParameter;
        }

        private Func<Device, IPropertyBase, TypedParameter<object>> addParameter;
    }

    public class Client1 : Client
    {
        public Client1(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            _data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.5.1.255;Att=2"]);
            _data.Changed += OnDataChanged;

            IPAddress = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.1.255;Att=3"]);
            IPAddress.Changed += OnFakeParameterChanged;

            TCPPort = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.1.255;Att=4"]);
            TCPPort.Changed += OnFakeParameterChanged;

            PhoneNumber = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.1.255;Att=6"]);
            PhoneNumber.Changed += OnFakeParameterChanged;

            ConnectMode = AddParameter<int>(device, properties["CID=0;LN=0.0.128.5.1.255;Att=5"]);
            ConnectMode.Changed += OnFakeParameterChanged;
        }

        
    }
}
