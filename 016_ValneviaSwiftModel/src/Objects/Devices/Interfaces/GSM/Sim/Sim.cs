/*
 * Keeps a SIM card's settings in step between one byte-array parameter holding the encoded record
 * and three string parameters for APN, user name and password. When the blob changes, ParseData
 * decodes it into the strings with the blob's timestamp and quality. When a string is edited from
 * outside the model, the blob is decoded, its three fields are overwritten and the record is
 * encoded back into the blob. The _changingByModel flag keeps each direction from feeding back
 * into the other. The reading and writing lists are rewritten so the device is asked for the blob
 * rather than the strings, and SIM1 and SIM2 differ only in the object addresses they bind.
 */
using System;
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;
using System.Linq;
using VELRENIA.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM.Sim
{
    public class SIM : Base
    {
        #region Variables

        /// <summary>
        /// Assigned by the derived constructors; the handlers below dereference it.
        /// </summary>
        protected TypedParameter<byte[]> _data;

        /// <summary>
        /// Decoder reused by both directions; decoding into it before an edit makes the re-encoded
        /// record start from the current blob contents.
        /// </summary>
        private VELRENIA.Model.DLMS.SIM _sim;

        /// <summary>
        /// Set while one handler runs so that changes it causes are ignored by the other handler.
        /// </summary>
        private bool _changingByModel;


        #endregion
        internal SIM(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            _sim = new VELRENIA.Model.DLMS.SIM();
        }

        #region Properties

        public TypedParameter<string> APN { get; protected set; }

        public TypedParameter<string> Password { get; protected set; }

        public TypedParameter<string> User { get; protected set; }

        #endregion

        #region BaseObject

        /// <summary>
        /// If the set names any of FakeParameters, all of them are removed and the blob address is
        /// added; a set naming none is left unchanged.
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

        internal override void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
            TuneReadingList(parameters);
        }

        #endregion

        #region private

        protected void OnDataChanged(object sender, ParameterChangedEventArgs e)
        {
            // Reentry while the flag is set returns at once.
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

        protected void OnFakeParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Changes marked ChangedByModel are skipped, as are any raised while the flag is set.
            if (_changingByModel || e.ChangedByModel)
            {
                return;
            }
            _changingByModel = true;
            try
            {
                foreach (var fp in FakeParameters.Where(fp => fp != e.Parameter))
                {
                    fp.Value = fp.Value;
                }
                // With existing data the record is decoded first so its other content is kept;
                // with none, _sim keeps whatever it last held.
                if (_data.Value != null)
                {
                    _sim.Deserialize(_data.Value,0);
                }
                _sim.APN = APN.Value;
                _sim.Password = Password.Value;
                _sim.UserName = User.Value;
                // Assigning the encoded record may raise _data's Changed; OnDataChanged then
                // returns because the flag is still set.
                _data.Value = _sim.SerializeWithType();
            }
            finally
            {
                _changingByModel = false;
            }
        }

        protected void ParseData()
        {
            try
            {
                // A bad blob marks each fake parameter, other than the blob itself, with the
                // blob's error code and message and leaves their values untouched.
                if (_data.IsBadValue) // Если Data битое, то все битое
                {
                    foreach (var fp in FakeParameters.Where(p => p.Address != _data.Address))
                    {
                        fp.SetError(_data.ErrorCode, _data.ErrorMessage);
                    }
                    return;
                }
                _sim.Deserialize(_data.Value,0);
                // The three strings take the blob's timestamp and quality.
                var date = _data.SourceProperty.Timestamp;
                var quality = _data.SourceProperty.Quality;
                APN.SetValue(_sim.APN, date, quality);
                Password.SetValue(_sim.Password, date, quality);
                User.SetValue(_sim.UserName, date, quality);
            }
            catch (Exception ex)
            {
                // A decoding failure marks every other parameter with code -1 and the exception
                // message.
                foreach (var parameter in Parameters.Where(p => p.Address != _data.Address))
                {
                    parameter.SetError(-1, ex.Message);
                }
            }
        }
        #endregion
    }


    public class SIM1 : SIM
    {
        public SIM1(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            // CID=1 selects the blob attribute; the three strings use CID=0 on the same logical
            // name with attributes 3, 5 and 4. A missing key throws KeyNotFoundException.
            _data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.5.6.255;Att=2"]);
            _data.Changed += OnDataChanged;

            APN = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.6.255;Att=3"]);
            APN.Changed += OnFakeParameterChanged;

            Password = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.6.255;Att=5"]);
            Password.Changed += OnFakeParameterChanged;

            User = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.6.255;Att=4"]);
            User.Changed += OnFakeParameterChanged;
        }
    }

    public class SIM2 : SIM
    {
        public SIM2(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device, properties)
        {
            // Same layout as SIM1 on a different logical name.
            _data = AddParameter<byte[]>(device, properties["CID=1;LN=0.0.128.5.7.255;Att=2"]);
            _data.Changed += OnDataChanged;

            APN = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.7.255;Att=3"]);
            APN.Changed += OnFakeParameterChanged;

            Password = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.7.255;Att=5"]);
            Password.Changed += OnFakeParameterChanged;

            User = AddParameter<string>(device, properties["CID=0;LN=0.0.128.5.7.255;Att=4"]);
            User.Changed += OnFakeParameterChanged;
        }
    }
}
