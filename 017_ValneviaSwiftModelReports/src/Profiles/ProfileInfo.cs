/*
 * Wraps one load profile record of a meter as a report row. It exposes energy values divided by
 * 1000, phase voltages as stored, the season text, the timestamp split into clock time and offset,
 * and a status text built from the record's cut-state flags. ProfileDiffInfo copies these values
 * into difference rows.
 */
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Profile;
using Valnevia.Swift.Model.Reports.Profiles;
using Valnevia.Swift.Strings.Properties;
using System;

namespace Valnevia.Swift.Model.Reports.Profiles {
    class ProfileInfo {
        MeterDevice _device;
        ProfileRecord _record;

        public ProfileInfo(MeterDevice device, ProfileRecord record) {
            _device = device;
            _record = record;
        }

        public string Device => _device.NameOrAddress();
        public int Index => _record.Index;
        public string Season => _record.Summer ? Common.Strings.Properties.Resources.Summer : Common.Strings.Properties.Resources.Winter;
        /// <summary>
        /// The status text is rebuilt from the flags on every read and is not cached.
        /// </summary>
        public string Status => GetStatus();
        public double APlus => _record.APlus / 1000;
        public double AMinus => _record.AMinus / 1000;
        public double RPlus => _record.RPlus / 1000;
        public double RMinus => _record.RMinus / 1000;
        /// <summary>
        /// Voltages are passed through without the 1000 divisor that is applied to energy.
        /// </summary>
        public double Ua => _record.Ua;
        public double Ub => _record.Ub;
        public double Uc => _record.Uc;
        public string Bias => $"{_record.Timestamp:zzz}";
        public DateTime Time => _record.Timestamp.DateTime;

        /// <summary>
        /// Returns an empty string when the status is Ok. Otherwise it joins the resource text of
        /// each checked flag that is set, separated by ", ", in the fixed order below, whatever the
        /// bit order. For example, PowerOn together with TimeChanged gives the time-correction
        /// text, then ", ", then the power-on text. If none of the checks match, the result is also
        /// empty.
        /// </summary>
        string GetStatus() {
            if (_record.Status == ProfileCutState.Ok) {
                return string.Empty;
            }
            string ret = string.Empty;
            // The separator stays empty until the first match, so the result never starts with ",
            // ".
            string separator = string.Empty;
            if (_record.Status.HasFlag(ProfileCutState.TimeChanged)) {
                ret += separator + Strings.Properties.Resources.ProfileCutStateTimeCorr;
                separator = ", ";
            }
            if (_record.Status.HasFlag(ProfileCutState.PowerOff)) {
                ret += separator + Strings.Properties.Resources.ProfileCutStatePowerOff;
                separator = ", ";
            }
            if (_record.Status.HasFlag(ProfileCutState.PowerOn)) {
                ret += separator + Strings.Properties.Resources.ProfileCutStatePowerOn;
                separator = ", ";
            }
            if (_record.Status.HasFlag(ProfileCutState.ConnectionError)) {
                ret += separator + Strings.Properties.Resources.ProfileCutStateConnectionError;
                separator = ", ";
            }
            if (_record.Status.HasFlag(ProfileCutState.TemperatureChipFailure)) {
                ret += separator + Strings.Properties.Resources.ProfileCutStateTemperatureChipFailure;
                separator = ", ";
            }
            if (_record.Status.HasFlag(ProfileCutState.WrongCoefCrc)) {
                ret += separator + Strings.Properties.Resources.ProfileCutStateWrongCoefCrc;
                separator = ", ";
            }
            if (_record.Status.HasFlag(ProfileCutState.Reset)) {
                ret += separator + Strings.Properties.Resources.ProfileCutStateReset;
                separator = ", ";
            }
            if (_record.Status.HasFlag(ProfileCutState.Neutral)) {
                ret += separator + Strings.Properties.Resources.ProfileCutStateNeutral;
                separator = ", ";
            }

            return ret;
        }
    }
}
