/*
 * Converts numbers between measurement units, picks a default unit for each measured quantity, and
 * maps units to localized short names and back. Units that can be converted into one another are
 * kept in groups that the static constructor builds once. Each group pairs a list of units with a
 * parallel list of coefficients, and the first unit in a list is the group's standard unit, with
 * coefficient 1.0. Conversion, compatibility and standard-unit lookups all go through
 * GetMeasureUnitGroup, and units outside every group get a one-unit group from a stub table.
 * Parsing uses a dictionary built lazily from each unit's localized names plus hand-written
 * aliases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Valnevia.Data.Measures
{
    /// <summary>
    /// Extension methods on MeasureUnitType and MeasureType. Every member is static and reads only
    /// the fields filled by the static constructor, plus the name dictionary, which is built once
    /// on the first parse.
    /// </summary>
    public static class MeasureUnitUtils
    {
        /// <summary>
        /// One-unit groups indexed by the integer value of MeasureUnitType, used for units that
        /// convert only to themselves. The array is sized by the largest enum value plus one, so
        /// any gap in the enum values leaves a null slot.
        /// </summary>
        private static MeasureUnitsWithK[] _stub;
        /// <summary>
        /// Conversion groups, one per family of units. In each, Coefs[i] is how many Units[i] make
        /// one Units[0]; for example, the watt group holds kW 1.0, W 1000, MW 0.001 and GW
        /// 0.000001.
        /// </summary>
        private static MeasureUnitsWithK _time;
        private static MeasureUnitsWithK _watt;
        private static MeasureUnitsWithK _byte;
        private static MeasureUnitsWithK _bps;
        private static MeasureUnitsWithK _ohm;
        private static MeasureUnitsWithK _frequency;
        private static MeasureUnitsWithK _length;
        private static MeasureUnitsWithK _var;
        private static MeasureUnitsWithK _VA;
        private static MeasureUnitsWithK _V;
        private static MeasureUnitsWithK _Wh;
        private static MeasureUnitsWithK _kvarh;
        private static MeasureUnitsWithK _VAh;
        /// <summary>
        /// Maps a trimmed short name to its unit, whether the name is in either of the two cultures
        /// or is an alias spelling. It is wrapped in Lazy so it is built on the first
        /// TryParseMeasureUnit call rather than in the static constructor.
        /// </summary>
        private static Lazy<Dictionary<string, MeasureUnitType>> _shortNameToUnitDic;
        private static MeasureUnitsWithK _powerCapacity;
        private static MeasureUnitsWithK _volume;

        /// <summary>
        /// Each Init method only assigns its own field, and none calls GetMeasureUnitGroup, so
        /// their order here does not matter. What matters is that all of them finish before any
        /// public method reads the fields, which the static constructor ensures.
        /// </summary>
        static MeasureUnitUtils()
        {
            InitStub();
            InitWatt();
            InitByte();
            InitBps();
            InitOhm();
            InitFrequency();
            InitLength();
            InitVar();
            InitVA();
            InitV();
            InitWh();
            InitKvarh();
            InitVAh();
            InitTime();
            InitPowerCapacity();
            InitVolume();
            // Only the factory is stored here. Building the dictionary calls GetShortName for
            // every enum value in two cultures, so a unit missing from GetShortName's switch shows
            // up as an exception on the first parse, not during type initialization. Lazy<T> in
            // its default mode also caches that exception and rethrows it on later parses.
            _shortNameToUnitDic = new Lazy<Dictionary<string, MeasureUnitType>>(InitShortNameToUnitDic);
        }
        /// <summary>
        /// Returns the Units list of the unit's group, with the standard unit first. For an
        /// ungrouped unit such as A or Percent, this is a one-element list holding just that unit;
        /// a unit absent from GetMeasureUnitGroup's switch throws NotImplementedException.
        /// </summary>
        public static MeasureUnitType[] CompatibleMeasureUnits(this MeasureUnitType measureUnit)
        {
            return measureUnit.GetMeasureUnitGroup().Units;
        }
        /// <summary>
        /// Goes through the quantity's standard unit, so a MeasureType with no standard unit yields
        /// the list holding only NA. For example, any P...Energy type gives kWh, Wh, MWh, GWh in
        /// that order.
        /// </summary>
        public static MeasureUnitType[] CompatibleMeasureUnits(this MeasureType measureType)
        {
            return measureType.StandardMeasureUnit().CompatibleMeasureUnits();
        }
        /// <summary>
        /// Converts through the group's standard unit: dividing by fromK gives the amount in the
        /// standard unit, and multiplying by toK gives the amount in the target unit.
        /// </summary>
        public static double ConvertTo(this double value, MeasureUnitType from, MeasureUnitType to)
        {
            // Returning here lets ungrouped units, NA included, convert to themselves without any
            // coefficient lookup.
            if (from == to)
                return value;

            MeasureUnitsWithK fromTypes = from.GetMeasureUnitGroup();
            MeasureUnitsWithK toTypes = to.GetMeasureUnitGroup();

            // The two group objects must compare equal under MeasureUnitsWithK.Equals; otherwise
            // the call fails with an InvalidOperationException that carries no message.
            if (!fromTypes.Equals(toTypes))
                throw new InvalidOperationException();

            double fromK = GetK(fromTypes, from);
            // fromTypes is used for both lookups because the groups were just found equal. GetK
            // still throws InvalidOperationException if the target unit is not in that list.
            double toK = GetK(fromTypes, to);

            // For example, 2 MW to W has fromK 0.001 and toK 1000, giving 2 * 1000 / 0.001 =
            // 2,000,000. Likewise, 90 Second to Minute gives 90 * (1/60) / 1 = 1.5.
            return (value * toK) / fromK;
        }
        /// <summary>
        /// Returns the first unit of the unit's group, the one with coefficient 1.0. Wh, MWh and
        /// GWh all give kWh; mm and km give m; an ungrouped unit gives itself.
        /// </summary>
        public static MeasureUnitType StandardMeasureUnit(this MeasureUnitType measureUnit)
        {
            // NA returns before any group lookup.
            if (measureUnit == MeasureUnitType.NA)
                return MeasureUnitType.NA;

            return measureUnit.GetMeasureUnitGroup().Units[0];
        }
        /// <summary>
        /// Picks the default unit for a MeasureType; any type not listed falls to NA. A new
        /// MeasureType that has a unit needs a case here, or CompatibleMeasureUnits will offer it
        /// only NA.
        /// </summary>
        public static MeasureUnitType StandardMeasureUnit(this MeasureType measureType)
        {
            switch (measureType)
            {
                // All P...Energy types, including the a, b and c, imbalance and numbered 1 to 4
                // variants, use kWh, the base of the kWh group.
                case MeasureType.PEEnergy:
                case MeasureType.PIEnergy:
                case MeasureType.PEnergy:
                case MeasureType.PEEnergyImbalance:
                case MeasureType.PIEnergyImbalance:
                case MeasureType.PEaEnergy:
                case MeasureType.PIaEnergy:
                case MeasureType.PaEnergy:
                case MeasureType.PEaEnergyImbalance:
                case MeasureType.PIaEnergyImbalance:
                case MeasureType.PEbEnergy:
                case MeasureType.PIbEnergy:
                case MeasureType.PbEnergy:
                case MeasureType.PEbEnergyImbalance:
                case MeasureType.PIbEnergyImbalance:
                case MeasureType.PEcEnergy:
                case MeasureType.PIcEnergy:
                case MeasureType.PcEnergy:
                case MeasureType.PEcEnergyImbalance:
                case MeasureType.PIcEnergyImbalance:

                case MeasureType.PEEnergy1:
                case MeasureType.PIEnergy1:
                case MeasureType.PEnergy1:
                case MeasureType.PEaEnergy1:
                case MeasureType.PIaEnergy1:
                case MeasureType.PEbEnergy1:
                case MeasureType.PIbEnergy1:
                case MeasureType.PEcEnergy1:
                case MeasureType.PIcEnergy1:
                case MeasureType.PEEnergy2:
                case MeasureType.PIEnergy2:
                case MeasureType.PEnergy2:
                case MeasureType.PEaEnergy2:
                case MeasureType.PIaEnergy2:
                case MeasureType.PEbEnergy2:
                case MeasureType.PIbEnergy2:
                case MeasureType.PEcEnergy2:
                case MeasureType.PIcEnergy2:
                case MeasureType.PEEnergy3:
                case MeasureType.PIEnergy3:
                case MeasureType.PEnergy3:
                case MeasureType.PEaEnergy3:
                case MeasureType.PIaEnergy3:
                case MeasureType.PEbEnergy3:
                case MeasureType.PIbEnergy3:
                case MeasureType.PEcEnergy3:
                case MeasureType.PIcEnergy3:
                case MeasureType.PEEnergy4:
                case MeasureType.PIEnergy4:
                case MeasureType.PEnergy4:
                case MeasureType.PEaEnergy4:
                case MeasureType.PIaEnergy4:
                case MeasureType.PEbEnergy4:
                case MeasureType.PIbEnergy4:
                case MeasureType.PEcEnergy4:
                case MeasureType.PIcEnergy4:
                    return MeasureUnitType.kWh;

                // P...Power types use kW, the first unit of the watt group, so their values
                // convert to W, MW or GW.
                case MeasureType.PEPower:
                case MeasureType.PIPower:
                case MeasureType.PPower:
                case MeasureType.PEaPower:
                case MeasureType.PIaPower:
                case MeasureType.PaPower:
                case MeasureType.PEbPower:
                case MeasureType.PIbPower:
                case MeasureType.PbPower:
                case MeasureType.PEcPower:
                case MeasureType.PIcPower:
                case MeasureType.PcPower:
                    return MeasureUnitType.kW;

                // Q...Energy types, imbalance ones and the numbered variants listed below use
                // kvarh, the base of the kvarh group.
                case MeasureType.QEEnergy:
                case MeasureType.QIEnergy:
                case MeasureType.QEnergy:
                case MeasureType.QEEnergyImbalance:
                case MeasureType.QIEnergyImbalance:
                case MeasureType.QEaEnergy:
                case MeasureType.QIaEnergy:
                case MeasureType.QaEnergy:
                case MeasureType.QEaEnergyImbalance:
                case MeasureType.QIaEnergyImbalance:
                case MeasureType.QEbEnergy:
                case MeasureType.QIbEnergy:
                case MeasureType.QbEnergy:
                case MeasureType.QEbEnergyImbalance:
                case MeasureType.QIbEnergyImbalance:
                case MeasureType.QEcEnergy:
                case MeasureType.QIcEnergy:
                case MeasureType.QcEnergy:
                case MeasureType.QEcEnergyImbalance:
                case MeasureType.QIcEnergyImbalance:

                case MeasureType.QEEnergy1:
                case MeasureType.QIEnergy1:
                case MeasureType.QEaEnergy1:
                case MeasureType.QIaEnergy1:
                case MeasureType.QEbEnergy1:
                case MeasureType.QIbEnergy1:
                case MeasureType.QEcEnergy1:
                case MeasureType.QIcEnergy1:

                case MeasureType.QEEnergy2:
                case MeasureType.QIEnergy2:
                case MeasureType.QEaEnergy2:
                case MeasureType.QIaEnergy2:
                case MeasureType.QEbEnergy2:
                case MeasureType.QIbEnergy2:
                case MeasureType.QEcEnergy2:
                case MeasureType.QIcEnergy2:

                case MeasureType.QEEnergy3:
                case MeasureType.QIEnergy3:
                case MeasureType.QEaEnergy3:
                case MeasureType.QIaEnergy3:
                case MeasureType.QEbEnergy3:
                case MeasureType.QIbEnergy3:
                case MeasureType.QEcEnergy3:
                case MeasureType.QIcEnergy3:

                case MeasureType.QEEnergy4:
                case MeasureType.QIEnergy4:
                case MeasureType.QEaEnergy4:
                case MeasureType.QIaEnergy4:
                case MeasureType.QEbEnergy4:
                case MeasureType.QIbEnergy4:
                case MeasureType.QEcEnergy4:
                case MeasureType.QIcEnergy4:
                    return MeasureUnitType.kvarh;

                // Q...Power types use kvar, the first unit of the var group.
                case MeasureType.QEPower:
                case MeasureType.QIPower:
                case MeasureType.QPower:
                case MeasureType.QEaPower:
                case MeasureType.QIaPower:
                case MeasureType.QaPower:
                case MeasureType.QEbPower:
                case MeasureType.QIbPower:
                case MeasureType.QbPower:
                case MeasureType.QEcPower:
                case MeasureType.QIcPower:
                case MeasureType.QcPower:
                    return MeasureUnitType.kvar;

                // BatteryLevel and every imbalance percentage use Percent. Percent belongs to no
                // group, so these values convert only to themselves.
                case MeasureType.BatteryLevel:
                case MeasureType.PEEnergyImbalancePercentage:
                case MeasureType.PIEnergyImbalancePercentage:
                case MeasureType.QEEnergyImbalancePercentage:
                case MeasureType.QIEnergyImbalancePercentage:
                case MeasureType.PEaEnergyImbalancePercentage:
                case MeasureType.PIaEnergyImbalancePercentage:
                case MeasureType.QEaEnergyImbalancePercentage:
                case MeasureType.QIaEnergyImbalancePercentage:
                case MeasureType.PEbEnergyImbalancePercentage:
                case MeasureType.PIbEnergyImbalancePercentage:
                case MeasureType.QEbEnergyImbalancePercentage:
                case MeasureType.QIbEnergyImbalancePercentage:
                case MeasureType.PEcEnergyImbalancePercentage:
                case MeasureType.PIcEnergyImbalancePercentage:
                case MeasureType.QEcEnergyImbalancePercentage:
                case MeasureType.QIcEnergyImbalancePercentage:
                    return MeasureUnitType.Percent;

                // S...Energy types, including the numbered variants, use kVAh, the base of the VAh
                // group.
                case MeasureType.SEnergy:
                case MeasureType.SaEnergy:
                case MeasureType.SbEnergy:
                case MeasureType.ScEnergy:

                case MeasureType.SEnergy1:
                case MeasureType.SEnergy2:
                case MeasureType.SEnergy3:
                case MeasureType.SEnergy4:
                    return MeasureUnitType.kVAh;

                // S...Power types use kVA, the base of the VA group.
                case MeasureType.SPower:
                case MeasureType.SaPower:
                case MeasureType.SbPower:
                case MeasureType.ScPower:
                    return MeasureUnitType.kVA;

                // The U... and voltage types listed here use V, the base of the V group, so their
                // values can also be shown in kV.
                case MeasureType.UPowerSupply:
                case MeasureType.OperationalVoltage:
                case MeasureType.U_3U0PreFault:
                case MeasureType.U_3U0Fault:
                case MeasureType.U_3U1:
                case MeasureType.U_3U1PreFault:
                case MeasureType.U_3U1Fault:
                case MeasureType.U_3U2:
                case MeasureType.U_3U2PreFault:
                case MeasureType.U_3U2Fault:
                case MeasureType.Ua:
                case MeasureType.Ub:
                case MeasureType.Uc:
                case MeasureType.ULineAB:
                case MeasureType.ULineBC:
                case MeasureType.ULineCA:
                case MeasureType.U_3U0:
                    return MeasureUnitType.V;

                // F uses Hz, the base of the frequency group, which holds Hz and MHz.
                case MeasureType.F:
                    return MeasureUnitType.Hz;

                // The I... and current types listed here use A, which is ungrouped, so these
                // values cannot be converted to another unit.
                case MeasureType.WorkCurrent:
                case MeasureType.I0:
                case MeasureType.I0PreFault:
                case MeasureType.IaPreFault:
                case MeasureType.IbPreFault:
                case MeasureType.IcPreFault:
                case MeasureType.IaOnDisconnection:
                case MeasureType.IbOnDisconnection:
                case MeasureType.IcOnDisconnection:
                case MeasureType.I_3I1:
                case MeasureType.I_3I1PreFault:
                case MeasureType.I_3I1Fault:
                case MeasureType.I_3I2:
                case MeasureType.I_3I2PreFault:
                case MeasureType.I_3I2Fault:
                case MeasureType.In:
                case MeasureType.Idiff:
                case MeasureType.Ia:
                case MeasureType.Ib:
                case MeasureType.Ic:
                case MeasureType.Ikz:
                    return MeasureUnitType.A;

                // The temperature types use Celsius, which is also ungrouped.
                case MeasureType.OilTemperature:
                case MeasureType.WindingTemperatureA:
                case MeasureType.WindingTemperatureB:
                case MeasureType.WindingTemperatureC:
                case MeasureType.ConductorTemperature:
                case MeasureType.T:
                case MeasureType.AirTemperature:
                    return MeasureUnitType.Celsius;

                // These memory counters use Byte, the base of the byte group.
                case MeasureType.AllocatedMemoryUsage:
                case MeasureType.PrivateBytes:
                case MeasureType.PrivateWorkingSet:
                    return MeasureUnitType.Byte;

                // These types start in kByte, which is not the base of its group:
                // StandardMeasureUnit(kByte) returns Byte, and ConvertTo(5, kByte, Byte) gives 5 *
                // 1 / (1/1024) = 5120.
                case MeasureType.SendedKBytes:
                case MeasureType.ReceivedKBytes:
                case MeasureType.DiskSize:
                case MeasureType.DiskFree:
                case MeasureType.RamSize:
                case MeasureType.RamFree:
                    return MeasureUnitType.kByte;

                // The counter types listed here use Count, which is ungrouped.
                case MeasureType.NumberOfOutage:
                case MeasureType.NumberOfOutageOvercurrentProtection:
                case MeasureType.NumberOfOutageGroundFault:
                case MeasureType.NumberOfFailureOutage:
                case MeasureType.AverageDiskQueueLength:
                case MeasureType.AverageDiskReadQueueLength:
                case MeasureType.AverageDiskWriteQueueLength:
                case MeasureType.HandlesCount:
                case MeasureType.ThreadsCount:
                case MeasureType.ActivatedCount:
                case MeasureType.DeactivatedCount:
                case MeasureType.DevicesCount:
                case MeasureType.HasConnectionCount:
                case MeasureType.NoConnectionCount:
                case MeasureType.PolledCount:
                case MeasureType.QueriesCount:
                case MeasureType.AnswersCount:
                    return MeasureUnitType.Count;

                // These types use Second, the base of the time group. They convert to us,
                // Millisecond, Minute, Hour and Day, but not to Week, Month or Year, which stand
                // alone.
                case MeasureType.Worktime:
                case MeasureType.TimeDiff:
                case MeasureType.PollCycleTime:
                    return MeasureUnitType.Second;

                // The volume types use m3, whose group holds only m3.
                case MeasureType.ColdWaterVolume:
                case MeasureType.HotWaterVolume:
                case MeasureType.GasVolume:
                    return MeasureUnitType.m3;

                // BatteryCapacity uses mAh, the only unit in its group.
                case MeasureType.BatteryCapacity:
                    return MeasureUnitType.mAh;

                // no standard unit
                default:
                    return MeasureUnitType.NA;
            }
        }
        /// <summary>
        /// Reads a unit's display text from the Strings resources for the given culture, falling
        /// back to the current UI culture when none is passed. ResourceManager.GetString returns
        /// null for a key found in no resource set, and InitShortNameToUnitDic would then fail when
        /// it uses that null as a dictionary key. Every key named here must therefore exist in the
        /// resources.
        /// </summary>
        public static string GetShortName(this MeasureUnitType measureUnit, CultureInfo cultureInfo = null)
        {
            if (cultureInfo == null)
                cultureInfo = CultureInfo.CurrentUICulture;

            switch (measureUnit)
            {
                // NA maps to the empty string, which thereby also becomes a dictionary key.
                // TryParseMeasureUnit never looks that key up, because it rejects blank input
                // first.
                case MeasureUnitType.NA:
                    return string.Empty;
                case MeasureUnitType.Millisecond:
                    return Strings.Properties.Resources.ResourceManager.GetString("MillisecondsUnit", cultureInfo);
                case MeasureUnitType.Second:
                    return Strings.Properties.Resources.ResourceManager.GetString("SecondsUnit", cultureInfo);
                case MeasureUnitType.Minute:
                    return Strings.Properties.Resources.ResourceManager.GetString("MinutesUnit", cultureInfo);
                case MeasureUnitType.Hour:
                    return Strings.Properties.Resources.ResourceManager.GetString("HoursUnit", cultureInfo);
                case MeasureUnitType.Day:
                    return Strings.Properties.Resources.ResourceManager.GetString("DaysUnit", cultureInfo);
                case MeasureUnitType.Week:
                    return Strings.Properties.Resources.ResourceManager.GetString("WeeksUnit", cultureInfo);
                case MeasureUnitType.Month:
                    return Strings.Properties.Resources.ResourceManager.GetString("MonthsUnit", cultureInfo);
                case MeasureUnitType.Year:
                    return Strings.Properties.Resources.ResourceManager.GetString("YearsUnit", cultureInfo);
                case MeasureUnitType.MHz:
                    return Strings.Properties.Resources.ResourceManager.GetString("MHzUnit", cultureInfo);
                case MeasureUnitType.dBm:
                    return Strings.Properties.Resources.ResourceManager.GetString("dBmUnit", cultureInfo);
                case MeasureUnitType.W:
                    return Strings.Properties.Resources.ResourceManager.GetString("WUnit", cultureInfo);
                case MeasureUnitType.kW:
                    return Strings.Properties.Resources.ResourceManager.GetString("kWUnit", cultureInfo);
                case MeasureUnitType.MW:
                    return Strings.Properties.Resources.ResourceManager.GetString("MWUnit", cultureInfo);
                case MeasureUnitType.GW:
                    return Strings.Properties.Resources.ResourceManager.GetString("GWUnit", cultureInfo);
                case MeasureUnitType.var:
                    return Strings.Properties.Resources.ResourceManager.GetString("varUnit", cultureInfo);
                case MeasureUnitType.kvar:
                    return Strings.Properties.Resources.ResourceManager.GetString("kvarUnit", cultureInfo);
                case MeasureUnitType.Mvar:
                    return Strings.Properties.Resources.ResourceManager.GetString("MvarUnit", cultureInfo);
                case MeasureUnitType.Gvar:
                    return Strings.Properties.Resources.ResourceManager.GetString("GvarUnit", cultureInfo);
                case MeasureUnitType.VA:
                    return Strings.Properties.Resources.ResourceManager.GetString("VAUnit", cultureInfo);
                case MeasureUnitType.kVA:
                    return Strings.Properties.Resources.ResourceManager.GetString("kVAUnit", cultureInfo);
                case MeasureUnitType.MVA:
                    return Strings.Properties.Resources.ResourceManager.GetString("MVAUnit", cultureInfo);
                case MeasureUnitType.GVA:
                    return Strings.Properties.Resources.ResourceManager.GetString("GVAUnit", cultureInfo);
                case MeasureUnitType.V:
                    return Strings.Properties.Resources.ResourceManager.GetString("VUnit", cultureInfo);
                case MeasureUnitType.A:
                    return Strings.Properties.Resources.ResourceManager.GetString("AUnit", cultureInfo);
                case MeasureUnitType.kWh:
                    return Strings.Properties.Resources.ResourceManager.GetString("kWhUnit", cultureInfo);
                case MeasureUnitType.kvarh:
                    return Strings.Properties.Resources.ResourceManager.GetString("kvarhUnit", cultureInfo);
                case MeasureUnitType.imp_per_kWh:
                    return Strings.Properties.Resources.ResourceManager.GetString("imp_per_kWhUnit", cultureInfo);
                case MeasureUnitType.imp_per_kvarh:
                    return Strings.Properties.Resources.ResourceManager.GetString("imp_per_kvarhUnit", cultureInfo);
                case MeasureUnitType.kV:
                    return Strings.Properties.Resources.ResourceManager.GetString("kVUnit", cultureInfo);
                case MeasureUnitType.Wh:
                    return Strings.Properties.Resources.ResourceManager.GetString("WhUnit", cultureInfo);
                case MeasureUnitType.MWh:
                    return Strings.Properties.Resources.ResourceManager.GetString("MWhUnit", cultureInfo);
                case MeasureUnitType.GWh:
                    return Strings.Properties.Resources.ResourceManager.GetString("GWhUnit", cultureInfo);
                case MeasureUnitType.varh:
                    return Strings.Properties.Resources.ResourceManager.GetString("varhUnit", cultureInfo);
                case MeasureUnitType.Mvarh:
                    return Strings.Properties.Resources.ResourceManager.GetString("MvarhUnit", cultureInfo);
                case MeasureUnitType.Gvarh:
                    return Strings.Properties.Resources.ResourceManager.GetString("GvarhUnit", cultureInfo);
                case MeasureUnitType.VAh:
                    return Strings.Properties.Resources.ResourceManager.GetString("VAhUnit", cultureInfo);
                case MeasureUnitType.kVAh:
                    return Strings.Properties.Resources.ResourceManager.GetString("kVAhUnit", cultureInfo);
                case MeasureUnitType.MVAh:
                    return Strings.Properties.Resources.ResourceManager.GetString("MVAhUnit", cultureInfo);
                case MeasureUnitType.GVAh:
                    return Strings.Properties.Resources.ResourceManager.GetString("GVAhUnit", cultureInfo);
                case MeasureUnitType.Hz:
                    return Strings.Properties.Resources.ResourceManager.GetString("HzUnit", cultureInfo);
                case MeasureUnitType.Celsius:
                    return Strings.Properties.Resources.ResourceManager.GetString("CelsiusUnit", cultureInfo);
                case MeasureUnitType.Byte:
                    return Strings.Properties.Resources.ResourceManager.GetString("ByteUnit", cultureInfo);
                case MeasureUnitType.kByte:
                    return Strings.Properties.Resources.ResourceManager.GetString("kByteUnit", cultureInfo);
                case MeasureUnitType.MByte:
                    return Strings.Properties.Resources.ResourceManager.GetString("MByteUnit", cultureInfo);
                case MeasureUnitType.GByte:
                    return Strings.Properties.Resources.ResourceManager.GetString("GByteUnit", cultureInfo);
                case MeasureUnitType.bps:
                    return Strings.Properties.Resources.ResourceManager.GetString("bpsUnit", cultureInfo);
                case MeasureUnitType.kbps:
                    return Strings.Properties.Resources.ResourceManager.GetString("kbpsUnit", cultureInfo);
                case MeasureUnitType.mbps:
                    return Strings.Properties.Resources.ResourceManager.GetString("mbpsUnit", cultureInfo);
                case MeasureUnitType.Percent:
                    return Strings.Properties.Resources.ResourceManager.GetString("PercentUnit", cultureInfo);
                case MeasureUnitType.ohm:
                    return Strings.Properties.Resources.ResourceManager.GetString("ohmUnit", cultureInfo);
                case MeasureUnitType.kohm:
                    return Strings.Properties.Resources.ResourceManager.GetString("kohmUnit", cultureInfo);
                case MeasureUnitType.Mohm:
                    return Strings.Properties.Resources.ResourceManager.GetString("MohmUnit", cultureInfo);
                case MeasureUnitType.mT:
                    return Strings.Properties.Resources.ResourceManager.GetString("mTUnit", cultureInfo);
                case MeasureUnitType.m:
                    return Strings.Properties.Resources.ResourceManager.GetString("mUnit", cultureInfo);
                case MeasureUnitType.km:
                    return Strings.Properties.Resources.ResourceManager.GetString("kmUnit", cultureInfo);
                case MeasureUnitType.ohm_per_km:
                    return Strings.Properties.Resources.ResourceManager.GetString("ohm_per_kmUnit", cultureInfo);
                case MeasureUnitType.Count:
                    return Strings.Properties.Resources.ResourceManager.GetString("CountUnit", cultureInfo);
                case MeasureUnitType.mm:
                    return Strings.Properties.Resources.ResourceManager.GetString("mmUnit", cultureInfo);
                case MeasureUnitType.grad:
                    return Strings.Properties.Resources.ResourceManager.GetString("gradUnit", cultureInfo);
                case MeasureUnitType.us:
                    return Strings.Properties.Resources.ResourceManager.GetString("usUnit", cultureInfo);
                // These four keys drop the Unit suffix used above; each name here must match its
                // resource entry exactly as written.
                case MeasureUnitType.MetersPerSecondSquared:
                    return Strings.Properties.Resources.ResourceManager.GetString("MetersPerSecondSquared", cultureInfo);
                case MeasureUnitType.MillimetersPerSecond:
                    return Strings.Properties.Resources.ResourceManager.GetString("MillimetersPerSecond", cultureInfo);
                case MeasureUnitType.mAh:
                    return Strings.Properties.Resources.ResourceManager.GetString("mAh", cultureInfo);
                case MeasureUnitType.m3:
                    return Strings.Properties.Resources.ResourceManager.GetString("m3", cultureInfo);
                // Any enum value without a case throws. Because InitShortNameToUnitDic walks every
                // enum value, one missing case breaks all parsing, not just that unit.
                default:
                    throw new NotImplementedException(measureUnit.ToString());
            }
        }
        /// <summary>
        /// Parses a short name back to a unit through the lazily built dictionary. The match is
        /// exact after trimming and, with the dictionary's default comparer, case-sensitive, so a
        /// name that differs only in letter case does not match.
        /// </summary>
        public static bool TryParseMeasureUnit(string s, out MeasureUnitType measureUnit)
        {
            // Null, empty and whitespace-only input fails at once with NA.
            if (string.IsNullOrWhiteSpace(s))
            {
                measureUnit = MeasureUnitType.NA;
                return false;
            }

            // Only leading and trailing whitespace is removed; inner spaces are kept and must
            // match a key exactly.
            s = s.Trim();

            // On a miss, TryGetValue sets measureUnit to default(MeasureUnitType) and returns
            // false. The first call that gets here builds the dictionary.
            return _shortNameToUnitDic.Value.TryGetValue(s, out measureUnit);
        }
        #region Приватные методы
        /// <summary>
        /// Time group with Second as its base; each coefficient is how many of that unit make one
        /// second. For example, ConvertTo(2, Hour, Minute) = 2 * (1/60) / (1/3600) = 120. The Units
        /// order does not follow size, which is harmless because GetK searches by value.
        /// </summary>
        private static void InitTime()
        {
            _time = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.Second, MeasureUnitType.us, MeasureUnitType.Millisecond, MeasureUnitType.Minute, MeasureUnitType.Hour, MeasureUnitType.Day },
                new double[] { 1.0, 1000000.0, 1000.0, 1.0 / 60.0, 1.0 / 3600.0, 1.0 / 86400.0 }
            );
        }
        /// <summary>
        /// mAh is alone in its group, so it converts only to itself, with coefficient 1.0.
        /// </summary>
        private static void InitPowerCapacity()
        {
            _powerCapacity = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.mAh },
                new double[] { 1.0 }
            );
        }
        /// <summary>
        /// m3 is alone in its group, so it converts only to itself, with coefficient 1.0.
        /// </summary>
        private static void InitVolume()
        {
            _volume = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.m3 },
                new double[] { 1.0 }
            );
        }
        /// <summary>
        /// Byte sizes step by 1024, so 1 MByte to Byte is 1 * 1 / (1/1048576) = 1048576.
        /// </summary>
        private static void InitByte()
        {
            _byte = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.Byte, MeasureUnitType.kByte, MeasureUnitType.MByte, MeasureUnitType.GByte },
                new double[] { 1.0, 1.0 / 1024.0, 1.0 / 1024.0 / 1024.0, 1.0 / 1024.0 / 1024.0 / 1024.0 }
            );
        }
        /// <summary>
        /// The bps group also steps by 1024, so 1 mbps converts to 1048576 bps.
        /// </summary>
        private static void InitBps()
        {
            _bps = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.bps, MeasureUnitType.kbps, MeasureUnitType.mbps },
                new double[] { 1.0, 1.0 / 1024.0, 1.0 / 1024.0 / 1024.0 }
            );
        }
        /// <summary>
        /// The ohm group steps by 1000, so 2.2 kohm to ohm is 2.2 * 1 / 0.001 = 2200.
        /// </summary>
        private static void InitOhm()
        {
            _ohm = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.ohm, MeasureUnitType.kohm, MeasureUnitType.Mohm },
                new double[] { 1.0, 1.0 / 1000.0, 1.0 / 1000.0 / 1000.0 }
            );
        }
        /// <summary>
        /// Only Hz and MHz, a factor of 1,000,000 apart, so 5 MHz converts to 5 * 1 / 0.000001 =
        /// 5,000,000 Hz.
        /// </summary>
        private static void InitFrequency()
        {
            _frequency = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.Hz, MeasureUnitType.MHz },
                new double[] { 1.0, 1.0 / 1000000 }
            );
        }
        /// <summary>
        /// m is the base, with km at 1/1000 and mm at 1000. For example, 2500 mm to km is 2500 *
        /// 0.001 / 1000 = 0.0025.
        /// </summary>
        private static void InitLength()
        {
            _length = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.m, MeasureUnitType.km, MeasureUnitType.mm },
                new double[] { 1.0, 1.0 / 1000, 1000 }
            );
        }
        /// <summary>
        /// kvar, not var, is the base here, so StandardMeasureUnit(var) is kvar, and 1500 var
        /// becomes 1500 * 1 / 1000 = 1.5 kvar.
        /// </summary>
        private static void InitVar()
        {
            _var = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.kvar, MeasureUnitType.var, MeasureUnitType.Mvar, MeasureUnitType.Gvar },
                new double[] { 1.0, 1000.0, 1.0 / 1000.0, 1.0 / 1000.0 / 1000.0 }
            );
        }
        /// <summary>
        /// Same layout as the var group, with kVA as the base: VA 1000, MVA 0.001, GVA 0.000001.
        /// </summary>
        private static void InitVA()
        {
            _VA = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.kVA, MeasureUnitType.VA, MeasureUnitType.MVA, MeasureUnitType.GVA },
                new double[] { 1.0, 1000.0, 1.0 / 1000.0, 1.0 / 1000.0 / 1000.0 }
            );
        }
        /// <summary>
        /// V is the base, with kV at 1/1000, so 10 kV converts to 10 * 1 / 0.001 = 10000 V.
        /// </summary>
        private static void InitV()
        {
            _V = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.V, MeasureUnitType.kV },
                new double[] { 1.0, 1.0 / 1000.0 }
            );
        }
        /// <summary>
        /// kWh is the base, matching StandardMeasureUnit for the energy types; 3 MWh to kWh is 3 *
        /// 1 / 0.001 = 3000.
        /// </summary>
        private static void InitWh()
        {
            _Wh = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.kWh, MeasureUnitType.Wh, MeasureUnitType.MWh, MeasureUnitType.GWh },
                new double[] { 1.0, 1000.0, 1.0 / 1000.0, 1.0 / 1000.0 / 1000.0 }
            );
        }
        /// <summary>
        /// kVAh is the base, with the same coefficients as the kWh group.
        /// </summary>
        private static void InitVAh()
        {
            _VAh = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.kVAh, MeasureUnitType.VAh, MeasureUnitType.MVAh, MeasureUnitType.GVAh },
                new double[] { 1.0, 1000.0, 1.0 / 1000.0, 1.0 / 1000.0 / 1000.0 }
            );
        }
        /// <summary>
        /// kvarh is the base, with the same coefficients as the kWh group.
        /// </summary>
        private static void InitKvarh()
        {
            _kvarh = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.kvarh, MeasureUnitType.varh, MeasureUnitType.Mvarh, MeasureUnitType.Gvarh },
                new double[] { 1.0, 1000.0, 1.0 / 1000.0, 1.0 / 1000.0 / 1000.0 }
            );
        }
        /// <summary>
        /// kW is the base. The two arrays must stay the same length and order, because GetK reads
        /// both with one index.
        /// </summary>
        private static void InitWatt()
        {
            _watt = new MeasureUnitsWithK
            (
                new MeasureUnitType[] { MeasureUnitType.kW, MeasureUnitType.W, MeasureUnitType.MW, MeasureUnitType.GW },
                new double[] { 1.0, 1000.0, 1.0 / 1000.0, 1.0 / 1000.0 / 1000.0 }
            );
        }
        /// <summary>
        /// Builds a separate one-unit group for every MeasureUnitType value, so GetMeasureUnitGroup
        /// can still return a group for a unit that belongs to no conversion group.
        /// </summary>
        private static void InitStub()
        {
            Array measureUnits = Enum.GetValues(typeof(MeasureUnitType));
            // The size comes from the largest integer value, so all enum values must be
            // non-negative; a negative one would make the indexing below throw during type
            // initialization.
            _stub = new MeasureUnitsWithK[measureUnits.Cast<int>().Max() + 1];
            // One coefficient array is shared by every stub group, and its single element keeps
            // the default value. ConvertTo returns before reading it when from equals to.
            double[] coefs = new double[1];
            // Iterating as int visits each enum value; two names with the same number would write
            // the same slot.
            foreach (int measureUnit in measureUnits)
                _stub[measureUnit] = new MeasureUnitsWithK
                (
                    new MeasureUnitType[] { ((MeasureUnitType)measureUnit) },
                    coefs
                );
        }
        /// <summary>
        /// Searches the group's Units linearly and returns the coefficient at the same index in
        /// Coefs.
        /// </summary>
        private static double GetK(MeasureUnitsWithK fromTypes, MeasureUnitType from)
        {
            for (int i = 0, count = fromTypes.Units.Length; i < count; ++i)
                if (fromTypes.Units[i] == from)
                    return fromTypes.Coefs[i];
            // Reached only when the unit is not in the group passed in.
            throw new InvalidOperationException();
        }
        /// <summary>
        /// Получить группу единиц измерения, в которую входит <paramref name="measureUnit"/>. Единицы измерения внутри группы можно конвертировать друг в друга
        /// </summary>
        /// <param name="measureUnit">Единица измерения</param>
        /// <returns>Группа единиц измерения, в которую входит <paramref name="measureUnit"/></returns>
        private static MeasureUnitsWithK GetMeasureUnitGroup(this MeasureUnitType measureUnit)
        {
            // Group membership is fixed here and must agree with the Init methods: a unit listed
            // under a group must appear in that group's Units, or GetK throws. Ungrouped units get
            // their stub entry, and an enum value listed nowhere throws, so a new MeasureUnitType
            // needs a case here as well as in GetShortName.
            return measureUnit switch
            {
                MeasureUnitType.Millisecond or MeasureUnitType.Second or MeasureUnitType.Minute or MeasureUnitType.Hour or MeasureUnitType.Day or MeasureUnitType.us => _time,
                MeasureUnitType.W or MeasureUnitType.kW or MeasureUnitType.MW or MeasureUnitType.GW => _watt,
                MeasureUnitType.Byte or MeasureUnitType.kByte or MeasureUnitType.MByte or MeasureUnitType.GByte => _byte,
                MeasureUnitType.bps or MeasureUnitType.kbps or MeasureUnitType.mbps => _bps,
                MeasureUnitType.ohm or MeasureUnitType.kohm or MeasureUnitType.Mohm => _ohm,
                MeasureUnitType.MHz or MeasureUnitType.Hz => _frequency,
                MeasureUnitType.m or MeasureUnitType.km or MeasureUnitType.mm => _length,
                MeasureUnitType.var or MeasureUnitType.kvar or MeasureUnitType.Mvar or MeasureUnitType.Gvar => _var,
                MeasureUnitType.VA or MeasureUnitType.kVA or MeasureUnitType.MVA or MeasureUnitType.GVA => _VA,
                MeasureUnitType.V or MeasureUnitType.kV => _V,
                MeasureUnitType.kWh or MeasureUnitType.Wh or MeasureUnitType.MWh or MeasureUnitType.GWh => _Wh,
                MeasureUnitType.kvarh or MeasureUnitType.varh or MeasureUnitType.Mvarh or MeasureUnitType.Gvarh => _kvarh,
                MeasureUnitType.kVAh or MeasureUnitType.VAh or MeasureUnitType.MVAh or MeasureUnitType.GVAh => _VAh,
                MeasureUnitType.m3 => _volume,
                MeasureUnitType.mAh => _powerCapacity,
                MeasureUnitType.NA or MeasureUnitType.Week or MeasureUnitType.Month or MeasureUnitType.Year or MeasureUnitType.dBm or MeasureUnitType.A or MeasureUnitType.imp_per_kWh or MeasureUnitType.imp_per_kvarh or MeasureUnitType.Celsius or MeasureUnitType.Percent or MeasureUnitType.mT or MeasureUnitType.ohm_per_km or MeasureUnitType.Count or MeasureUnitType.grad or MeasureUnitType.MetersPerSecondSquared or MeasureUnitType.MillimetersPerSecond => _stub[(int)measureUnit],// не входит ни в одну группу
                _ => throw new NotImplementedException(measureUnit.ToString()),
            };
        }
        /// <summary>
        /// Инициализировать <see cref="_shortNameToUnitDic"/>
        /// </summary>
        /// <returns>Сконструированный словарь</returns>
        private static Dictionary<string, MeasureUnitType> InitShortNameToUnitDic()
        {
            // Later writes replace earlier ones. If two units share a name, the one later in enum
            // order wins, and the hand-written aliases below override any resource name with the
            // same text.
            Dictionary<string, MeasureUnitType> result = new Dictionary<string, MeasureUnitType>();

            // Only these two cultures feed the dictionary, so a name in another UI culture is
            // recognized only if it matches one of them.
            CultureInfo ruRU = CultureInfo.GetCultureInfo("ru-RU");
            CultureInfo enUS = CultureInfo.GetCultureInfo("en-US");

            // Every enum value passes through GetShortName, so this loop throws
            // NotImplementedException if that switch lacks a case.
            foreach (MeasureUnitType measureUnit in Enum.GetValues(typeof(MeasureUnitType)))
            {
                string key;

                key = measureUnit.GetShortName(ruRU);
                // The indexer is used instead of Add, so a name repeated across units or cultures
                // overwrites rather than throws.
                result[key] = measureUnit;

                key = measureUnit.GetShortName(enUS);
                result[key] = measureUnit;
            }


            // Extra spellings accepted besides the resource names, differing in separators and
            // grouping. They are matched character for character as written here.
            result["ВА"] = MeasureUnitType.VA;
            result["кВА"] = MeasureUnitType.kVA;
            result["MВА"] = MeasureUnitType.MVA;
            result["ГВА"] = MeasureUnitType.GVA;

            result["В*А"] = MeasureUnitType.VA;
            result["кВ*А"] = MeasureUnitType.kVA;
            result["MВ*А"] = MeasureUnitType.MVA;
            result["ГВ*А"] = MeasureUnitType.GVA;

            result["ВА·ч"] = MeasureUnitType.VAh;
            result["кВА·ч"] = MeasureUnitType.kVAh;
            result["MВА·ч"] = MeasureUnitType.MVAh;
            result["ГВА·ч"] = MeasureUnitType.GVAh;

            result["В·А*ч"] = MeasureUnitType.VAh;
            result["кВ·А*ч"] = MeasureUnitType.kVAh;
            result["MВ·А*ч"] = MeasureUnitType.MVAh;
            result["ГВ·А*ч"] = MeasureUnitType.GVAh;

            result["ВА*ч"] = MeasureUnitType.VAh;
            result["кВА*ч"] = MeasureUnitType.kVAh;
            result["MВА*ч"] = MeasureUnitType.MVAh;
            result["ГВА*ч"] = MeasureUnitType.GVAh;

            result["Вт*ч"] = MeasureUnitType.Wh;
            result["кВт*ч"] = MeasureUnitType.kWh;
            result["MВт*ч"] = MeasureUnitType.MWh;
            result["ГВт*ч"] = MeasureUnitType.GWh;

            result["ВАр"] = MeasureUnitType.var;
            result["кВАр"] = MeasureUnitType.kvar;
            result["MВАр"] = MeasureUnitType.Mvar;
            result["ГВАр"] = MeasureUnitType.Gvar;

            result["ВАр·ч"] = MeasureUnitType.varh;
            result["кВАр·ч"] = MeasureUnitType.kvarh;
            result["MВАр·ч"] = MeasureUnitType.Mvarh;
            result["ГВАр·ч"] = MeasureUnitType.Gvarh;

            result["ВАр*ч"] = MeasureUnitType.varh;
            result["кВАр*ч"] = MeasureUnitType.kvarh;
            result["MВАр*ч"] = MeasureUnitType.Mvarh;
            result["ГВАр*ч"] = MeasureUnitType.Gvarh;

            // m3 is accepted in both spellings shown.
            result["m3"] = MeasureUnitType.m3;
            result["м3"] = MeasureUnitType.m3;



            // After construction the dictionary is only read, through TryGetValue in
            // TryParseMeasureUnit.
            return result;
        }
        #endregion
    }
}
