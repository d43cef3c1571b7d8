/*
 * Extension methods that translate between device measures and their DLMS parameter addresses, and
 * that turn devices, measures, relays and event-log addresses into display text. ToMeasure and
 * ToParameterAddress are two hand-kept switches over the same address strings, so an address read
 * back as a measure can be rebuilt as the same address. ToValueDefinition then splits an address
 * into its class id, logical name and attribute. GetFullName and GetUnits give label and unit text
 * for the same eighteen measures, and fall back to the enum name or an empty string for all
 * others. The device helpers build names from the serial number or the address, depending on the
 * channel, and the relay helpers check value quality before reading state or mode; none of the
 * methods keeps state.
 */
using Common.Strings.Properties;
using Grid;
using Valnevia.Data.Display;
using VELRENIA.Model;
using VELRENIA.Model.DLMS;
using Valnevia.Swift.Model.DLMS;
using Valnevia.Swift.Model.Objects.Channels;
using Valnevia.Swift.Model.Objects.Devices.Relay;
using System;

namespace Valnevia.Swift.Model.Objects
{
	using Measures = Valnevia.Data.Display.Measures;
    /// <summary>
    /// Расширения классов реализованных в модуле Valnevia.Swift.Model
    /// </summary>
    public static class SwiftExtension
    {
        /// <summary>
        /// True when the device's source object carries the communicator tag; the answer comes
        /// entirely from CheckTag on SourceObject, with nothing cached on the device.
        /// </summary>
        public static bool IsCommunicator(this Device device)
        {
            return device.SourceObject.CheckTag(Tags.IsCommunicator);
        }

		/// <summary>
		/// Reports relay (ТУ) support from the device information found for this device's serial
		/// number rather than from the device object itself, so devices sharing a serial get the
		/// same answer.
		/// </summary>
		public static bool IsSupportTU(this Device device)
		{
			var deviceInfo = VELRENIA.Model.HopeToDevice.GetDeviceInfo(device.Common.SerialNumber.Value);
			// A relay count of zero or less gives false; any positive count, even one, counts as
			// support.
			return deviceInfo.RelayCount > 0;
		}
		/// <summary>
		/// Возвращает измерение на основании адреса DLMS
		/// </summary>
		/// <param name="address">Адрес DLMS</param>
		/// <returns>Измерение</returns>
		public static Measures ToMeasure(this ParameterAddress address)
        {
            // Matching compares the exact text that ToString produces, in the form class id,
            // six-group logical name, attribute, so an address printed in any other layout falls
            // to the default. Example: an address printing as CID=3;LN=1.0.1.8.2.255;Att=2 returns
            // We2, and ToParameterAddress(We2) builds that same text again.
            switch (address.ToString())
            {
                case "CID=3;LN=1.0.9.5.0.255;Att=2":
                    return Measures.UaMin;
                case "CID=3;LN=1.0.29.5.0.255;Att=2":
                    return Measures.UbMin;
                case "CID=3;LN=1.0.49.5.0.255;Att=2":
                    return Measures.UcMin;
                case "CID=3;LN=1.0.69.5.0.255;Att=2":
                    return Measures.UnMin;
                case "CID=3;LN=1.0.32.7.0.255;Att=2":
                    return Measures.Ua;
                case "CID=3;LN=1.0.52.7.0.255;Att=2":
                    return Measures.Ub;
                case "CID=3;LN=1.0.72.7.0.255;Att=2":
                    return Measures.Uc;
                case "CID=3;LN=1.0.31.7.0.255;Att=2":
                    return Measures.Ia;
                case "CID=3;LN=1.0.51.7.0.255;Att=2":
                    return Measures.Ib;
                case "CID=3;LN=1.0.71.7.0.255;Att=2":
                    return Measures.Ic;
                case "CID=3;LN=1.0.13.5.0.255;Att=2":
                    return Measures.PowerFactorPMin;
                case "CID=3;LN=1.0.33.5.0.255;Att=2":
                    return Measures.PowerFactorAMin;
                case "CID=3;LN=1.0.53.5.0.255;Att=2":
                    return Measures.PowerFactorBMin;
                case "CID=3;LN=1.0.73.5.0.255;Att=2":
                    return Measures.PowerFactorCMin;
                case "CID=3;LN=0.0.96.9.0.255;Att=2":
                    return Measures.T;
                case "CID=3;LN=1.0.14.7.0.255;Att=2":
                    return Measures.FreqMin;
                case "CID=3;LN=1.0.1.5.0.255;Att=2":
                    return Measures.PowerPEAverMin;
                case "CID=3;LN=1.0.21.5.0.255;Att=2":
                    return Measures.PowerPeaAverMin;
                case "CID=3;LN=1.0.41.5.0.255;Att=2":
                    return Measures.PowerPebAverMin;
                case "CID=3;LN=1.0.61.5.0.255;Att=2":
                    return Measures.PowerPecAverMin;
                case "CID=3;LN=1.0.2.5.0.255;Att=2":
                    return Measures.PowerQEAverMin;
                case "CID=3;LN=1.0.22.5.0.255;Att=2":
                    return Measures.PowerQeaAverMin;
                case "CID=3;LN=1.0.42.5.0.255;Att=2":
                    return Measures.PowerQebAverMin;
                case "CID=3;LN=1.0.62.5.0.255;Att=2":
                    return Measures.PowerQecAverMin;
                case "CID=3;LN=1.0.3.5.0.255;Att=2":
                    return Measures.PowerSEAverMin;
                case "CID=3;LN=1.0.23.5.0.255;Att=2":
                    return Measures.PowerSeaAverMin;
                case "CID=3;LN=1.0.43.5.0.255;Att=2":
                    return Measures.PowerSebAverMin;
                case "CID=3;LN=1.0.63.5.0.255;Att=2":
                    return Measures.PowerSecAverMin;
                case "CID=3;LN=1.0.4.5.0.255;Att=2":
                    return Measures.PowerPEMin;
                case "CID=3;LN=1.0.24.5.0.255;Att=2":
                    return Measures.PowerPeaMin;
                case "CID=3;LN=1.0.44.5.0.255;Att=2":
                    return Measures.PowerPebMin;
                case "CID=3;LN=1.0.64.5.0.255;Att=2":
                    return Measures.PowerPecMin;
                case "CID=3;LN=1.0.91.7.0.255;Att=2":
                    return Measures.Idiff;
                // Idiff2 differs from the Ia address only in the fifth logical-name group (128
                // instead of 0); because the whole string is compared, the two never collide.
                case "CID=3;LN=1.0.31.7.128.255;Att=2":
                    return Measures.Idiff2;
                // These five entries use class id 4 rather than 3, and the class id is part of the
                // matched text, so the same logical name under class 3 would not match here.
                case "CID=4;LN=1.0.1.6.0.255;Att=2":
                    return Measures.MaxPowerActivePlus;
                case "CID=4;LN=1.0.1.6.1.255;Att=2":
                    return Measures.MaxPowerActivePlusFirstRate;
                case "CID=4;LN=1.0.1.6.2.255;Att=2":
                    return Measures.MaxPowerActivePlusSecondRate;
                case "CID=4;LN=1.0.1.6.3.255;Att=2":
                    return Measures.MaxPowerActivePlusThirdRate;
                case "CID=4;LN=1.0.1.6.4.255;Att=2":
                    return Measures.MaxPowerActivePlusFourthRate;
                // DateTime and Time are class 1 entries, as are MagneticFieldTime and Temp1 to
                // Temp5; ToValueDefinition passes that 1 through as the class id.
                case "CID=1;LN=1.0.0.9.2.255;Att=2":
                    return Measures.DateTime;
                case "CID=1;LN=1.0.0.9.1.255;Att=2":
                    return Measures.Time;
                case "CID=4;LN=1.0.21.6.0.255;Att=2":
                    return Measures.MaxPowerActivePlusA;
                case "CID=4;LN=1.0.41.6.0.255;Att=2":
                    return Measures.MaxPowerActivePlusB;
                case "CID=4;LN=1.0.61.6.0.255;Att=2":
                    return Measures.MaxPowerActivePlusC;
                case "CID=3;LN=1.0.81.7.1.255;Att=2":
                    return Measures.IaAngle;
                case "CID=3;LN=1.0.81.7.12.255;Att=2":
                    return Measures.IbAngle;
                case "CID=3;LN=1.0.81.7.20.255;Att=2":
                    return Measures.IcAngle;
                case "CID=1;LN=0.0.96.8.128.255;Att=2":
                    return Measures.MagneticFieldTime;
                case "CID=3;LN=1.0.1.7.0.255;Att=2":
                    return Measures.PowerPECurrent;
                case "CID=3;LN=1.0.21.7.0.255;Att=2":
                    return Measures.PowerPeaCurrent;
                case "CID=3;LN=1.0.41.7.0.255;Att=2":
                    return Measures.PowerPebCurrent;
                case "CID=3;LN=1.0.61.7.0.255;Att=2":
                    return Measures.PowerPecCurrent;
                // Temp3 and Temp4 take the logical names ending 62.1 and 61.1, in that order, and
                // ToParameterAddress pairs them the same way, so the order must stay matched in
                // both places.
                case "CID=1;LN=1.0.128.59.1.255;Att=2":
                    return Measures.Temp1;
                case "CID=1;LN=1.0.128.60.1.255;Att=2":
                    return Measures.Temp2;
                case "CID=1;LN=1.0.128.62.1.255;Att=2":
                    return Measures.Temp3;
                case "CID=1;LN=1.0.128.61.1.255;Att=2":
                    return Measures.Temp4;
                case "CID=1;LN=1.0.128.63.1.255;Att=2":
                    return Measures.Temp5;
                case "CID=3;LN=1.0.1.8.0.255;Att=2":
                    return Measures.WhEffective;
                case "CID=3;LN=1.0.1.8.1.255;Att=2":
                    return Measures.We1;
                case "CID=3;LN=1.0.1.8.2.255;Att=2":
                    return Measures.We2;
                case "CID=3;LN=1.0.1.8.3.255;Att=2":
                    return Measures.We3;
                case "CID=3;LN=1.0.1.8.4.255;Att=2":
                    return Measures.We4;
                case "CID=3;LN=1.0.2.8.0.255;Att=2":
                    return Measures.WhReactive;
                case "CID=3;LN=1.0.2.8.1.255;Att=2":
                    return Measures.Wq1;
                case "CID=3;LN=1.0.2.8.2.255;Att=2":
                    return Measures.Wq2;
                case "CID=3;LN=1.0.2.8.3.255;Att=2":
                    return Measures.Wq3;
                case "CID=3;LN=1.0.2.8.4.255;Att=2":
                    return Measures.Wq4;
                case "CID=3;LN=1.0.3.8.0.255;Att=2":
                    return Measures.WhApparent;
                case "CID=3;LN=1.0.4.8.0.255;Att=2":
                    return Measures.Wr;
                // The reverse mapping in ToParameterAddress has a matching case for this address.
                // Every pair stays two-way only if both switches are edited together.
                case "CID=3;LN=0.0.128.9.15.255;Att=2":
                    return Measures.IntensityMagneticField;
                default:
                    // Any address not listed, such as one of the class 7 event-log addresses
                    // handled by EventLogName, gives the zero value of Measures rather than an
                    // exception.
                    return 0;
            }
        }

		/// <summary>
		/// Возвращает адрес DLMS на основании измерения
		/// </summary>
		/// <param name="measure">Измерение</param>
		/// <returns>Адрес DLMS</returns>
		public static ParameterAddress ToParameterAddress(this Measures measure)
        {
            // Builds the address by passing the same text that ToMeasure compares against to
            // ParameterFactory.Create, so both switches share one address format.
            switch (measure)
            {
                // Case order differs from ToMeasure (the energy counters come first here), which
                // has no effect because each case returns directly.
                case Measures.WhEffective:
                    return ParameterFactory.Create("CID=3;LN=1.0.1.8.0.255;Att=2");
                case Measures.We1:
                    return ParameterFactory.Create("CID=3;LN=1.0.1.8.1.255;Att=2");
                case Measures.We2:
                    return ParameterFactory.Create("CID=3;LN=1.0.1.8.2.255;Att=2");
                case Measures.We3:
                    return ParameterFactory.Create("CID=3;LN=1.0.1.8.3.255;Att=2");
                case Measures.We4:
                    return ParameterFactory.Create("CID=3;LN=1.0.1.8.4.255;Att=2");
                case Measures.WhReactive:
                    return ParameterFactory.Create("CID=3;LN=1.0.2.8.0.255;Att=2");
                case Measures.Wq1:
                    return ParameterFactory.Create("CID=3;LN=1.0.2.8.1.255;Att=2");
                case Measures.Wq2:
                    return ParameterFactory.Create("CID=3;LN=1.0.2.8.2.255;Att=2");
                case Measures.Wq3:
                    return ParameterFactory.Create("CID=3;LN=1.0.2.8.3.255;Att=2");
                case Measures.Wq4:
                    return ParameterFactory.Create("CID=3;LN=1.0.2.8.4.255;Att=2");
                case Measures.WhApparent:
                    return ParameterFactory.Create("CID=3;LN=1.0.3.8.0.255;Att=2");
                case Measures.Wr:
                    return ParameterFactory.Create("CID=3;LN=1.0.4.8.0.255;Att=2");

                case Measures.UaMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.9.5.0.255;Att=2");
                case Measures.UbMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.29.5.0.255;Att=2");
                case Measures.UcMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.49.5.0.255;Att=2");
                case Measures.UnMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.69.5.0.255;Att=2");
                case Measures.Ua:
                    return ParameterFactory.Create("CID=3;LN=1.0.32.7.0.255;Att=2");
                case Measures.Ub:
                    return ParameterFactory.Create("CID=3;LN=1.0.52.7.0.255;Att=2");
                case Measures.Uc:
                    return ParameterFactory.Create("CID=3;LN=1.0.72.7.0.255;Att=2");
                case Measures.Ia:
                    return ParameterFactory.Create("CID=3;LN=1.0.31.7.0.255;Att=2");
                case Measures.Ib:
                    return ParameterFactory.Create("CID=3;LN=1.0.51.7.0.255;Att=2");
                case Measures.Ic:
                    return ParameterFactory.Create("CID=3;LN=1.0.71.7.0.255;Att=2");
                case Measures.PowerFactorPMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.13.5.0.255;Att=2");
                case Measures.PowerFactorAMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.33.5.0.255;Att=2");
                case Measures.PowerFactorBMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.53.5.0.255;Att=2");
                case Measures.PowerFactorCMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.73.5.0.255;Att=2");
                case Measures.T:
                    return ParameterFactory.Create("CID=3;LN=0.0.96.9.0.255;Att=2");
                case Measures.FreqMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.14.7.0.255;Att=2");

                case Measures.PowerPEAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.1.5.0.255;Att=2");
                case Measures.PowerPeaAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.21.5.0.255;Att=2");
                case Measures.PowerPebAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.41.5.0.255;Att=2");
                case Measures.PowerPecAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.61.5.0.255;Att=2");
                case Measures.PowerQEAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.2.5.0.255;Att=2");
                case Measures.PowerQeaAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.22.5.0.255;Att=2");
                case Measures.PowerQebAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.42.5.0.255;Att=2");
                case Measures.PowerQecAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.62.5.0.255;Att=2");
                case Measures.PowerSEAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.3.5.0.255;Att=2");
                case Measures.PowerSeaAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.23.5.0.255;Att=2");
                case Measures.PowerSebAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.43.5.0.255;Att=2");
                case Measures.PowerSecAverMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.63.5.0.255;Att=2");
                case Measures.PowerPEMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.4.5.0.255;Att=2");
                case Measures.PowerPeaMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.24.5.0.255;Att=2");
                case Measures.PowerPebMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.44.5.0.255;Att=2");
                case Measures.PowerPecMin:
                    return ParameterFactory.Create("CID=3;LN=1.0.64.5.0.255;Att=2");
                case Measures.Idiff:
                    return ParameterFactory.Create("CID=3;LN=1.0.91.7.0.255;Att=2");
                case Measures.Idiff2:
                    return ParameterFactory.Create("CID=3;LN=1.0.31.7.128.255;Att=2");
                case Measures.MaxPowerActivePlus:
                    return ParameterFactory.Create("CID=4;LN=1.0.1.6.0.255;Att=2");
                case Measures.MaxPowerActivePlusFirstRate:
                    return ParameterFactory.Create("CID=4;LN=1.0.1.6.1.255;Att=2");
                case Measures.MaxPowerActivePlusSecondRate:
                    return ParameterFactory.Create("CID=4;LN=1.0.1.6.2.255;Att=2");
                case Measures.MaxPowerActivePlusThirdRate:
                    return ParameterFactory.Create("CID=4;LN=1.0.1.6.3.255;Att=2");
                case Measures.MaxPowerActivePlusFourthRate:
                    return ParameterFactory.Create("CID=4;LN=1.0.1.6.4.255;Att=2");
                case Measures.DateTime:
                    return ParameterFactory.Create("CID=1;LN=1.0.0.9.2.255;Att=2");
                case Measures.Time:
                    return ParameterFactory.Create("CID=1;LN=1.0.0.9.1.255;Att=2");
                case Measures.MaxPowerActivePlusA:
                    return ParameterFactory.Create("CID=4;LN=1.0.21.6.0.255;Att=2");
                case Measures.MaxPowerActivePlusB:
                    return ParameterFactory.Create("CID=4;LN=1.0.41.6.0.255;Att=2");
                case Measures.MaxPowerActivePlusC:
                    return ParameterFactory.Create("CID=4;LN=1.0.61.6.0.255;Att=2");
                case Measures.IaAngle:
                    return ParameterFactory.Create("CID=3;LN=1.0.81.7.1.255;Att=2");
                case Measures.IbAngle:
                    return ParameterFactory.Create("CID=3;LN=1.0.81.7.12.255;Att=2");
                case Measures.IcAngle:
                    return ParameterFactory.Create("CID=3;LN=1.0.81.7.20.255;Att=2");
                case Measures.MagneticFieldTime:
                    return ParameterFactory.Create("CID=1;LN=0.0.96.8.128.255;Att=2");
                case Measures.PowerPECurrent:
                    return ParameterFactory.Create("CID=3;LN=1.0.1.7.0.255;Att=2");
                case Measures.PowerPeaCurrent:
                    return ParameterFactory.Create("CID=3;LN=1.0.21.7.0.255;Att=2");
                case Measures.PowerPebCurrent:
                    return ParameterFactory.Create("CID=3;LN=1.0.41.7.0.255;Att=2");
                case Measures.PowerPecCurrent:
                    return ParameterFactory.Create("CID=3;LN=1.0.61.7.0.255;Att=2");
                case Measures.Temp1:
                    return ParameterFactory.Create("CID=1;LN=1.0.128.59.1.255;Att=2");
                case Measures.Temp2:
                    return ParameterFactory.Create("CID=1;LN=1.0.128.60.1.255;Att=2");
                case Measures.Temp3:
                    return ParameterFactory.Create("CID=1;LN=1.0.128.62.1.255;Att=2");
                case Measures.Temp4:
                    return ParameterFactory.Create("CID=1;LN=1.0.128.61.1.255;Att=2");
                case Measures.Temp5:
                    return ParameterFactory.Create("CID=1;LN=1.0.128.63.1.255;Att=2");
                case Measures.IntensityMagneticField:
                    return ParameterFactory.Create("CID=3;LN=0.0.128.9.15.255;Att=2");
                default:
                    // Measures with no address here, including whatever ToMeasure returns for an
                    // unrecognised address, give null, so callers must check the result before
                    // using it.
                    return null;
            }
        }

        /// <summary>
        /// Возвращает определение  DLMS на основании адреса
        /// </summary>
        /// <param name="address">Адрес DLMS</param>
        /// <returns>Определение значения DLMS</returns>
        public static ValueDefinition ToValueDefinition(this ParameterAddress address)
        {
            // Copies the three parts of the address into a ValueDefinition, cast to the ushort and
            // sbyte types it takes; for the addresses in this file the class ids are 1, 3, 4 or 7
            // and the attribute is 2, which fit both types unchanged.
            return new ValueDefinition(
            (ushort)address.ClassId,
            address.LogicalName.AsString,
            (sbyte)address.Attribute);
        }

        /// <summary>
        /// Возвращает строку с названием сущности
        /// </summary>
        /// <param name="measure">Сущность</param>
        /// <param name="onePhaseMeter">True если прибор однофазный</param>
        /// <returns>Строка с названием</returns>
        public static string GetFullName(this Measures measure, bool onePhaseMeter)
        {
            // Only Ua and Ia depend on onePhaseMeter, returning the name without a phase for
            // single-phase meters; Ub, Uc, Ib and Ic keep their phase names whatever the flag.
            switch (measure)
            {

                case Measures.Ua:
                    if (onePhaseMeter)
                        return Resources.UFullName;
                    else
                        return Resources.UaFullName;
                case Measures.Ub:
                    return Resources.UbFullName;
                case Measures.Uc:
                    return Resources.UcFullName;
                case Measures.PowerPEAverMin:
                    return Resources.PowerPEAverFullName;
                case Measures.PowerPeaAverMin:
                    return Resources.PowerPEaAverFullName;
                case Measures.PowerPebAverMin:
                    return Resources.PowerPEbAverFullName;
                case Measures.PowerPecAverMin:
                    return Resources.PowerPEcAverFullName;
                case Measures.PowerPECurrent:
                    return Resources.PowerPECurrentFullName;
                case Measures.PowerPeaCurrent:
                    return Resources.PowerPEaCurrentFullName;
                case Measures.PowerPebCurrent:
                    return Resources.PowerPEbCurrentFullName;
                case Measures.PowerPecCurrent:
                    return Resources.PowerPEcCurrentFullName;
                case Measures.Ia:
                    if (onePhaseMeter)
                        return Resources.IFullName;
                    else
                        return Resources.IaFullName;
                case Measures.Ib:
                    return Resources.IbFullName;
                case Measures.Ic:
                    return Resources.IcFullName;
                // Idiff2 takes the Idiff label, while Idiff itself has no case here and falls to
                // the default.
                case Measures.Idiff2:
                    return Resources.IdiffFullName;
                case Measures.MagneticFieldTime:
                    return Resources.MagneticFieldTimeFullName;
                case Measures.T:
                    return Resources.TFullName;
                case Measures.IntensityMagneticField:
                    return Resources.IntensityMagneticField;
                default:
                    // Measures without a label fall back to the enum member's own name; for
                    // example We1 gives the text We1.
                    return measure.ToString();
            }
        }

        /// <summary>
        /// Возвращает единицы измерения измерения
        /// </summary>
        /// <param name="measure">сущность</param>
        /// <returns>единицы измерения</returns>
        public static string GetUnits(this Measures measure)
        {
            // Covers exactly the eighteen measures that have labels in GetFullName, so each
            // labelled measure also has a unit; a measure added to one switch needs a matching
            // case in the other.
            switch (measure)
            {
                case Measures.Ua:
                case Measures.Ub:
                case Measures.Uc:
                    return Valnevia.Swift.Strings.Properties.Resources.VoltageUnits;
                case Measures.PowerPEAverMin:
                case Measures.PowerPeaAverMin:
                case Measures.PowerPebAverMin:
                case Measures.PowerPecAverMin:
                case Measures.PowerPECurrent:
                case Measures.PowerPeaCurrent:
                case Measures.PowerPebCurrent:
                case Measures.PowerPecCurrent:
                    return Valnevia.Swift.Strings.Properties.Resources.ActivePowerUnits;
                case Measures.Ia:
                case Measures.Ib:
                case Measures.Ic:
                case Measures.Idiff2:
                    return Valnevia.Swift.Strings.Properties.Resources.CurrentUnits;
                case Measures.T:
                    return Valnevia.Swift.Strings.Properties.Resources.TemperatureUnits;
                case Measures.MagneticFieldTime:
                    return Valnevia.Swift.Strings.Properties.Resources.SecondsUnits;
                case Measures.IntensityMagneticField:
                    return Valnevia.Swift.Strings.Properties.Resources.mTlUnits;
                default:
                    // Measures without units, including the energy counters We1 to Wq4, give an
                    // empty string rather than null, so the result can be concatenated directly.
                    return string.Empty;
            }
        }


        /// <summary>
        /// Возвращает префикс имени устройства
        /// </summary>
        /// <param name="device">Устройство</param>
        /// <returns>Префикс имени устройства</returns>
        public static string NamePrefix(this Device device)
        {
            if (device == null)
            {
                // Checked up front so that a null device gives a named argument error instead of
                // failing on the Channel access.
                throw new ArgumentNullException("device");
            }

            // Devices on an RF channel are named by their serial number; all others are named by
            // their address value.
            if (device.Channel.IsRfChannel())
            {
                try
                {
                    // Keeps the last eight decimal digits of the serial and pads to eight:
                    // 1234567890 % 100000000 = 34567890 gives A-34567890, and serial 42 gives
                    // A-00000042. A negative serial keeps its sign, so -5 prints as A--00000005.
                    long serialNumber = long.Parse(device.SerialNumber.Value) % 100000000;
                    return string.Format("A-{0:D8}", serialNumber);
                }
                catch (Exception)
                {
                    // A serial that is null, not numeric or outside the range of long makes Parse
                    // throw, and the device then gets an empty prefix instead of an exception.
                    return string.Empty;
                }
            }
            else
            {
                // The D5 format pads an integral address to at least five digits: address 7 gives
                // A-00007, and a six-digit address prints in full.
                return string.Format("A-{0:D5}", device.Address.Value);
            }
        }


        /// <summary>
        /// Uses the stored name when it has any non-whitespace text and otherwise the generated
        /// prefix, which can itself be empty for an RF device whose serial does not parse. Unlike
        /// NamePrefix, a null device is not checked here and fails on the Name access.
        /// </summary>
        public static string NameOrAddress(this Device device)
        {
            if (string.IsNullOrWhiteSpace(device.Name))
            {
                return device.NamePrefix();
            }
            return device.Name;
        }
        /// <summary>
        /// Возвращает постфикс имени устройства
        /// </summary>
        /// <param name="device">Устройство</param>
        /// <returns>Постфикс имени устройства</returns>
        public static string NamePostfix(this Device device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Wraps the short type name in parentheses, so a short type name X gives (X) and an
            // empty one gives ().
            return string.Format("({0})", device.ShortTypeName);

        }

        /// <summary>
        /// Возвращает полное имя устройства
        /// </summary>
        /// <param name="device">Устройство</param>
        public static string GetFullName(this Device device)
        {
            // Combines the generated prefix with the stored name rather than using NameOrAddress,
            // so an unnamed device shows as A-00007 () and an RF device with an unparsable serial
            // shows as a space followed by the parenthesised name.
            return string.Format("{0} ({1})", device.NamePrefix(), device.Name);
        }

        /// <summary>
        /// Возвращает имя ТУ
        /// </summary>
        /// <param name="relay">Модуль ТУ</param>
        /// <returns>Имя ТУ</returns>
        public static string GetRelayName(this RelayModule relay)
        {
            if (relay == null)
            {
                throw new ArgumentNullException("relay");
            }
            // Strips the ТУ label for display, so ТУ 1 becomes 1. Replace removes every occurrence
            // of the label, not only the leading one, and a name that does not start with it is
            // returned unchanged.
            if (relay.Name.StartsWith("ТУ "))
            {
                return relay.Name.Replace("ТУ ", string.Empty);
            }
            return relay.Name;
        }


        /// <summary>
        /// Возвращает состояние реле.
        /// </summary>
        /// <param name="relay">Модуль ТУ</param>
        /// <returns>Состояние реле</returns>
        public static string GetRelayState(this RelayModule relay)
        {
            if (relay == null)
            {
                throw new ArgumentNullException("relay");
            }

            // Quality is checked before Value is read, so a bad or uncertain reading shows as no
            // data instead of one of the three states below.
            if (relay.ObjectState.IsBadValue || relay.ObjectState.IsUncertainValue)
            {
                return Resources.NoData;
            }

            // Each known state maps to one text: Connected to the on text, Disconnected to the off
            // text, and ReadyForReconnect to its own text from the Swift resource set.
            switch (relay.ObjectState.Value)
            {
                case RelayObjectState.Connected:
                    return Resources.On;
                case RelayObjectState.Disconnected:
                    return Resources.Off;
                case RelayObjectState.ReadyForReconnect:
                    return Valnevia.Swift.Strings.Properties.Resources.ReadyForReconnect;
                default:
                    // Any other state value throws NotSupportedException, so a new
                    // RelayObjectState member needs a case here before it can be displayed.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Возвращает текст представляющий режим реле.
        /// </summary>
        /// <param name="relay">Модуль ТУ</param>
		/// <returns>Текст режима реле</returns>
		public static string GetModeText(this RelayModule relay)
        {
            if (relay == null)
            {
                throw new ArgumentNullException("relay");
            }


            // Same quality gate as GetRelayState: a bad or uncertain mode gives the no-data text
            // without the mode value being read.
            if (relay.Mode.IsBadValue || relay.Mode.IsUncertainValue)
            {
                return Resources.NoData;
            }

            switch (relay.Mode.Value)
            {
                case RelayMode.Disabled:
                    return Valnevia.Swift.Strings.Properties.Resources.RelayModeDisabled;
                case RelayMode.ExternalEvent:
                    return Valnevia.Swift.Strings.Properties.Resources.RelayModePP;
                // LimitPowerControl and Programming share the same display text, so the two modes
                // cannot be told apart from this string alone.
                case RelayMode.LimitPowerControl:
                    return Valnevia.Swift.Strings.Properties.Resources.RelayModeRRE;
                case RelayMode.Programming:
                    return Valnevia.Swift.Strings.Properties.Resources.RelayModeRRE;
                default:
                    // Unlike GetRelayState, an unlisted mode returns an unknown-mode text instead
                    // of throwing, so a new RelayMode member still displays.
                    return Valnevia.Swift.Strings.Properties.Resources.RelayModeUnknown;
            }
        }

        /// <summary>
        /// Возвращает имя журнала событий на основе его адреса в DLMS
        /// </summary>
        /// <param name="eventLogAddress">Адрес в DLMS</param>
        /// <returns>Имя журнала событий</returns>
        public static string EventLogName(this ParameterAddress eventLogAddress)
        {
            // Matches the exact address text in the same way as ToMeasure; each of the five class
            // 7 addresses names one event log, and any other address, including every measurement
            // address above, yields an empty string.
            switch (eventLogAddress.ToString())
            {
                case "CID=7;LN=0.0.21.0.129.255;Att=2":
                    return Valnevia.Swift.Strings.Properties.Resources.EventLogsTablesConfig;
                case "CID=7;LN=1.0.99.97.0.255;Att=2":
                    return Valnevia.Swift.Strings.Properties.Resources.EventLogsTablesMonitor;
                case "CID=7;LN=1.0.99.98.0.255;Att=2":
                    return Valnevia.Swift.Strings.Properties.Resources.EventLogsTablesRegistry;
                case "CID=7;LN=0.0.21.0.131.255;Att=2":
                    return Valnevia.Swift.Strings.Properties.Resources.EventLogsTablesUneraseble;
                case "CID=7;LN=0.0.21.0.134.255;Att=2":
                    return Valnevia.Swift.Strings.Properties.Resources.EventLogsTablesCommunication;
                default:
                    return string.Empty;
            }
        }
    }
}
