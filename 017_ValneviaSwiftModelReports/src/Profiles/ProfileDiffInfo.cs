/*
 * Holds a fixed row for a report of profile differences. Identity, season, status, offset and time
 * are copied from a ProfileInfo or BillingProfileInfo row. The four energy values are not taken
 * from that source; the caller supplies them.
 */
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Profile;
using System;

namespace Valnevia.Swift.Model.Reports.Profiles {
    class ProfileDiffInfo {
        MeterDevice _device;
        readonly string _deviceStr;
        readonly int _index;
        readonly string _season;
        readonly string _status;
        readonly string _bias;
        readonly DateTime _time;
        readonly double _aplus;
        readonly double _aminus;
        readonly double _rplus;
        readonly double _rminus;

        /// <summary>
        /// Each source property is read once, so the device name and status text are frozen at
        /// construction. Later changes to the device or record do not show in this row.
        /// </summary>
        public ProfileDiffInfo(MeterDevice device, ProfileInfo src, double aplus, double aminus, double rplus, double rminus) {
            _device = device;
            _deviceStr = src.Device;
            _index = src.Index;
            _season = src.Season;
            _status = src.Status;
            _bias = src.Bias;
            _time = src.Time;
            _aplus = aplus;
            _aminus = aminus;
            _rplus = rplus;
            _rminus = rminus;

        }
        public ProfileDiffInfo(MeterDevice device, BillingProfileInfo src, double aplus, double aminus, double rplus, double rminus) {
            _device = device;
            _deviceStr = src.Device;
            _index = src.Index;
            _season = src.Season;
            // Billing rows carry no cut-state flags, so the status column is left empty.
            _status = string.Empty;
            _bias = src.Bias;
            _time = src.Time;
            _aplus = aplus;
            _aminus = aminus;
            _rplus = rplus;
            _rminus = rminus;
        }

        public string Device => _deviceStr;
        public int Index => _index;
        public string Season => _season;
        public string Status => _status;
        public double APlus => _aplus;
        public double AMinus => _aminus;
        public double RPlus => _rplus;
        public double RMinus => _rminus;
        public string Bias => _bias;
        public DateTime Time => _time;
    }
}
