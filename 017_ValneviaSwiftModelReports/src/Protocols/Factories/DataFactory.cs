/*
 * Turns the state already read from a classic electricity meter into string-filled report DTOs,
 * one public Get method per report section (meter identity, measures, clock, metering,
 * verification, interfaces, GSM, display, tariffs, relays, thresholds, energy, diagnostics). Each
 * method pattern-matches the meter or its measures object against concrete model types and fills
 * only the fields that type has, so fields for other types are left unset. Every device parameter
 * passes through GetString or TryGetBadValue, which turn a bad read into "BAD VALUE" and an
 * uncertain read into "NOT READED" before any formatting converter runs. Tariff and special-day
 * sections also look up the meter's converted tables in the core repository to report stored
 * names. The methods share no state beyond the constant phone placeholder, so they can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Valnevia.Swift.HopeToDevice;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Core.Repos;
using Valnevia.Swift.Model.Helpers;
using Valnevia.Swift.Model.Models.Display;
using Valnevia.Swift.Model.Models.Tariffs.Calendar;
using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.Model.Objects.Devices.Accounting;
using Valnevia.Swift.Model.Objects.Devices.Accounting.DlmsModel;
using Valnevia.Swift.Model.Objects.Devices.Clock.DlmsModel;
using Valnevia.Swift.Model.Objects.Devices.Common;
using Valnevia.Swift.Model.Objects.Devices.DisplayConfigs;
using Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM;
using Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM.Clients.DlmsModel;
using Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM.Server;
using Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM.Sim;
using Valnevia.Swift.Model.Objects.Devices.Measures;
using Valnevia.Swift.Model.Objects.Devices.PowerManagements;
using Valnevia.Swift.Model.Objects.Devices.PowerManagements.Relay;
using Valnevia.Swift.Model.Objects.Devices.Tariffs.Calendars;
using Valnevia.Swift.Model.Objects.Devices.Tariffs.Calendars.DlmsModel;
using Valnevia.Swift.Model.Objects.Devices.Tariffs.SpecialDays;
using Valnevia.Swift.Model.Objects.Enums;
using Valnevia.Swift.Model.Reports.Protocols.DTO;
using Valnevia.Swift.Strings.Properties;
using Valnevia.Swift.Utils.Helpers;

using Svg.Skia;

namespace Valnevia.Swift.Model.Reports.Protocols.Factories
{
    public static class DataFactory
    {
        /// <summary>
        /// Phone numbers equal to this placeholder are treated as not set and printed as "-" by
        /// both GetPhone overloads.
        /// </summary>
        private const string EmptyPhone = "+70000000000";

        /// <summary>
        /// Builds a file-name-like report name from the meter type, serial number and the local
        /// time stamp.
        /// </summary>
        public static string GetReportName(ClassicMeterDevice meter)
        {
            // The stamp has one-second resolution, so two reports for the same meter made within
            // the same second get the same name.
            return $"{meter.ShortTypeName}_{meter.Common.SerialNumber.Value}_{DateTime.Now:yyyyMMdd_HHmmss}";
        }

        /// <summary>
        /// Combines values read from the meter with static device information looked up by serial
        /// number through the Hope singleton.
        /// </summary>
        public static MeterData GetMeterData(ClassicMeterDevice meter)
        {
            string serialNumber = meter.Common.SerialNumber.Value;

            // Accuracy classes, device code and link channels come from this lookup, not from the
            // meter readout, so they reflect the serial number rather than anything the device
            // reported.
            ILorlaVexInfo support = Hope.Instance.GetDeviceInfo(serialNumber);

            string code = support.DeviceCode;

            return new MeterData
            {
                DeviceCode = code,
                SerialNumber = serialNumber,
                SerialNumberAndYear = $"{serialNumber} {SerialNumberUtils.SerialNumberToYear(serialNumber)}г.",
                AccuracyClass = support.GetAccuracyClass(),
                AccuracyClassA = support.AccuracyClassP,
                AccuracyClassR = support.AccuracyClassQ,
                APlus = GetString(meter.Energy.PE),
                AMinus = GetString(meter.Energy.PI),
                RPlus = GetString(meter.Energy.QE),
                RMinus = GetString(meter.Energy.QI),
                DateOfVerification = GetString(meter.ElectricPower.DateOfVerification, date => date.ToString("dd.MM.yyyy")),
                DateOfManufacture = SerialNumberUtils.SerialNumberToDate(serialNumber),
                Interfaces = support.LinkChannels,
                NetworkAddress = GetString(meter.Common.DeviceAddress),
                VersionOfMeteringFirmware = GetString(meter.Common.MetrologicSoftwareVersion),
                VersionOfCommFirmware = GetString(meter.Common.CommunicationSoftwareVersion)
            };
        }

        /// <summary>
        /// The vector diagram is passed in already rendered and is only attached; all other fields
        /// are copied from the meter's measures object.
        /// </summary>
        public static MeasuresData GetMeasuresData(ClassicMeterDevice meter, SKSvg vectorDiagram)
        {
            MeasuresData result = new()
            {
                VectorDiagram = vectorDiagram
            };
            // Frequency exists only on ValneviaMeasures; any other measures type prints "-".
            result.F = meter.Measures is not ValneviaMeasures valneviaMeasures ? "-" : GetString(valneviaMeasures.F.Value);
            // Only the two measures types below fill the per-phase fields; any other measures type
            // leaves them unset and only F is filled.
            switch (meter.Measures)
            {
                // Three-phase layout: each phase current, voltage, power factor and the three
                // phase-to-phase angles go into their own A, B and C fields, plus line voltages,
                // totals and temperature.
                case ValneviaC04C07Measures c04C07Measures:
                    result.IA = GetString(c04C07Measures.Ia.Value);
                    result.IB = GetString(c04C07Measures.Ib.Value);
                    result.IC = GetString(c04C07Measures.Ic.Value);
                    result.AngleAB = GetString(c04C07Measures.UaUbAngle.Value);
                    result.AngleBC = GetString(c04C07Measures.UbUcAngle.Value);
                    result.AngleCA = GetString(c04C07Measures.UcUaAngle.Value);
                    result.CosA = GetString(c04C07Measures.CosA.Value);
                    result.CosB = GetString(c04C07Measures.CosB.Value);
                    result.CosC = GetString(c04C07Measures.CosC.Value);
                    result.UA = GetString(c04C07Measures.Ua.Value);
                    result.UB = GetString(c04C07Measures.Ub.Value);
                    result.UC = GetString(c04C07Measures.Uc.Value);
                    result.UAB = GetString(c04C07Measures.Uab.Value);
                    result.UBC = GetString(c04C07Measures.Ubc.Value);
                    result.UCA = GetString(c04C07Measures.Uca.Value);
                    result.I = GetString(c04C07Measures.I.Value);
                    result.CosA = GetString(c04C07Measures.CosA.Value);
                    result.CosB = GetString(c04C07Measures.CosB.Value);
                    result.CosC = GetString(c04C07Measures.CosC.Value);
                    result.PSum = GetString(c04C07Measures.PowerPE.Value);
                    result.PA = GetString(c04C07Measures.PowerPEa.Value);
                    result.PB = GetString(c04C07Measures.PowerPEb.Value);
                    result.PC = GetString(c04C07Measures.PowerPEc.Value);
                    result.PISum = GetString(c04C07Measures.PowerPI.Value);
                    result.PIA = GetString(c04C07Measures.PowerPIA.Value);
                    result.PIB = GetString(c04C07Measures.PowerPIB.Value);
                    result.PIC = GetString(c04C07Measures.PowerPIC.Value);
                    result.QSum = GetString(c04C07Measures.PowerQE.Value);
                    result.QA = GetString(c04C07Measures.PowerQEA.Value);
                    result.QB = GetString(c04C07Measures.PowerQEB.Value);
                    result.QC = GetString(c04C07Measures.PowerQEC.Value);
                    result.QISum = GetString(c04C07Measures.PowerQI.Value);
                    result.QIA = GetString(c04C07Measures.PowerQIA.Value);
                    result.QIB = GetString(c04C07Measures.PowerQIB.Value);
                    result.QIC = GetString(c04C07Measures.PowerQIC.Value);
                    result.PSSum = GetString(c04C07Measures.PowerS.Value);
                    result.PSA = GetString(c04C07Measures.PowerSA.Value);
                    result.PSB = GetString(c04C07Measures.PowerSB.Value);
                    result.PSC = GetString(c04C07Measures.PowerSC.Value);
                    result.T = GetString(c04C07Measures.T.Value);
                    break;
                // Single-phase layout: the single current, power factor and voltage land in the
                // phase A slots, and the power values only in the Sum fields, so B and C stay
                // unset.
                case ValneviaC05Measures c05Measures:
                    result.IA = GetString(c05Measures.I.Value);
                    result.CosA = GetString(c05Measures.CosFi.Value);
                    result.UA = GetString(c05Measures.Ua.Value);
                    result.PSum = GetString(c05Measures.PowerPE.Value);
                    result.PISum = GetString(c05Measures.PowerPI.Value);
                    result.QSum = GetString(c05Measures.PowerQE.Value);
                    result.QISum = GetString(c05Measures.PowerQI.Value);
                    result.PSSum = GetString(c05Measures.PowerS.Value);
                    result.T = GetString(c05Measures.T.Value);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns true for any meter whose measures are not the three-phase type; otherwise it
        /// returns that object's phase-ordering flag.
        /// </summary>
        public static bool GetWrongPhaseOrderingState(ClassicMeterDevice meter) => meter.Measures is not ValneviaC04C07Measures c04C07Measures || c04C07Measures.IsWrangPhaseOrdering;

        /// <summary>
        /// Falls back to "-" when the measures object is not ValneviaMeasures, the same test used
        /// for frequency in GetMeasuresData.
        /// </summary>
        public static string GetTemperature(ClassicMeterDevice meterDevice)
        {
            return meterDevice.Measures is ValneviaMeasures valneviaMeasures ? GetString(valneviaMeasures.T.Value) : "-";
        }

        /// <summary>
        /// SystemTime is the local PC time at the moment of the call, formatted with the current
        /// culture, so it can be compared by eye with the device time.
        /// </summary>
        public static TimeData GetTimeData(ClassicMeterDevice meter)
        {
            TimeData result = new()
            {
                DeviceTime = GetString(meter.Clock.DeviceTime),
                SystemTime = DateTime.Now.ToString()
            };

            // Custom TimeSpan format strings do not print a sign, so an escaped minus is prepended
            // for negative differences; for example a difference of minus 5.25 seconds prints as
            // "-00.00:00:05.250".
            string differenceFormat = $"{(meter.Clock.Difference < TimeSpan.Zero ? "\\-" : "")}dd\\.hh\\:mm\\:ss\\.fff";
            result.TimeDifference = meter.Clock.Difference.ToString(differenceFormat);
            // The time zone value is read directly, without the bad or uncertain checks that
            // GetString applies.
            int tz = meter.Clock.TimeZone.Value;
            // The stored minutes are negated to form the offset, so a stored value of -180 gives
            // an offset of +03:00; only the offset part of this DateTimeOffset is used afterwards.
            DateTimeOffset offset = new(meter.Clock.DeviceTime.Value.DateTime, TimeSpan.FromMinutes(-tz));
            // The quoted literal keeps "UTC" in the output and zzz adds the signed hours and
            // minutes, e.g. "UTC+03:00".
            result.TimeZone = offset.ToString("\"UTC\"zzz");
            // The converter only runs for a good read, so a failed read still shows the status
            // text instead of yes or no.
            result.TimeZoneTransition = GetString(meter.Clock.DstTransitionEnabled, value => value ? "Да" : "Нет");
            return result;
        }

        /// <summary>
        /// Fills the fields common to every classic meter first, then adds channel, per-phase or
        /// transformer fields depending on the concrete meter type.
        /// </summary>
        public static ElectricityMeteringData GetElectricityMeteringData(ClassicMeterDevice meter)
        {
            // Integer division truncates, so 90 seconds prints as "1" and 59 seconds as "0".
            Func<int, string> secondsToMinutes = sec => (sec / 60).ToString();
            ElectricityMeteringData result = new();
            result.DiscretizationInstant = GetString(meter.ElectricPower.WindowOfVoltAmperAveraging);
            result.IntegrationPeriod = GetString(meter.ElectricPower.IntegrationPeriodBeforeSpodes3);
            result.MeteringByAbsoluteValue = GetString(meter.ElectricPower.ModuloAccount, OnOffToString);
            result.PowerAveragingTime = GetString(meter.ElectricPower.WindowOfPowerAveraging);
            // The first matching case wins, so a C05 never reaches the three-phase branch even if
            // it also matched that type.
            switch (meter)
            {
                case ValneviaC05 valneviaC05:
                    result.AccountingChannel = GetString(valneviaC05.ElectricPower.AccountingChannel, t =>
                    {
                        if (t.AutoDetect)
                        {
                            return "Авто";
                        }

                        // An accounting channel value other than the two known ones throws out of
                        // this method rather than printing a fallback.
                        return t.Channel switch { AccountingChannel.Phase => "Фаза", AccountingChannel.Neutral => "Нейтраль", _ => throw new NotImplementedException("Данный тип канала учёта не поддержан") };
                    });
                    break;
                case ClassicThreePhaseMeterDevice threePhaseMeter:
                    result.IntegrationPeriodA = GetString(threePhaseMeter.ElectricPower.IntegrationPeriodPhaseA, secondsToMinutes);
                    result.IntegrationPeriodB = GetString(threePhaseMeter.ElectricPower.IntegrationPeriodPhaseB, secondsToMinutes);
                    result.IntegrationPeriodC = GetString(threePhaseMeter.ElectricPower.IntegrationPeriodPhaseC, secondsToMinutes);
                    // C04 meters stop after the per-phase integration periods; the scheme and
                    // transformer ratios are filled only for C07.
                    if (meter is ValneviaC04)
                    {
                        break;
                    }

                    if (meter is ValneviaC07 c07)
                    {
                        // Any inclusion scheme other than the two known ones throws
                        // NotImplementedException from the converter.
                        result.SwitchingCircuit = GetString(c07.ElectricPower.InclusionScheme, t => t switch { InclusionScheme.Scheme3Wires => "3 ВаттМ", InclusionScheme.Scheme2Wires => "2 ВаттМ", _ => throw new NotImplementedException("Неизвестная схема включения") });
                        // Numerator and denominator are checked separately, so a partial read
                        // prints for example "5/NOT READED".
                        result.TransormCoefI = $"{GetString(c07.ElectricPower.CoefINumerator)}/{GetString(c07.ElectricPower.CoefIDenominator)}";
                        result.TransormCoefU = $"{GetString(c07.ElectricPower.CoefUNumerator)}/{GetString(c07.ElectricPower.CoefUDenominator)}";
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// The three converters below throw NotImplementedException for enum values they do not
        /// list, and that exception leaves this method; GetString calls them only for good reads.
        /// </summary>
        public static VerifyingData GetVerifyingData(ClassicMeterDevice meter)
        {
            Func<WorkMode, string> getWorkMode = mode => mode switch { WorkMode.Work => "Работа", WorkMode.Testing => "Поверка", _ => throw new NotImplementedException("неизвестный режим работы") };
            Func<EnergyForLED, string> getEnergyType = energy => energy switch { EnergyForLED.Active => "Активная", EnergyForLED.Reactive => "Реактивная", _ => throw new NotImplementedException("Неизвестный тип энергии на дисплей") };
            // Non-disabled phases print the prefix followed by the enum member name, e.g. PhaseA
            // prints "Фаза PhaseA".
            Func<Phase, string> getPhaseType = t => t switch { Phase.Disable => "Откл.", Phase.PhaseA or Phase.PhaseB or Phase.PhaseC or Phase.SuperPhase => @"Фаза " + t, _ => throw new NotImplementedException("Неизвестный тип импульсного выхода") };
            VerifyingData result = new()
            {
                VerificationDate = GetString(meter.ElectricPower.DateOfVerification),
                WorkingMode = GetString(meter.ElectricPower.DeviceVerificationMode, getWorkMode),
                ClockMode = GetString(meter.ElectricPower.ClockVerificationMode, getWorkMode),
            };

            // C04 gets both energy type and pulse output, C05 only the energy type; other meter
            // types leave both unset unless the C07 check below applies.
            switch (meter)
            {
                case ValneviaC04 c04:
                    result.DisplayEnergyType = GetString(c04.ElectricPower.EnergyForLED, getEnergyType);
                    result.PulseOutputs = GetString(c04.ElectricPower.PhaseForOutputAndLED, getPhaseType);
                    break;
                case ValneviaC05 c05:
                    result.DisplayEnergyType = GetString(c05.ElectricPower.EnergyForLED, getEnergyType);
                    break;
            }

            // This check runs after the switch regardless of its outcome, so for a C07 meter its
            // values overwrite anything the switch set.
            if (meter is ValneviaC07 c07)
            {
                result.DisplayEnergyType = GetString(c07.ElectricPower.EnergyForLED, getEnergyType);
                result.PulseOutputs = GetString(c07.ElectricPower.PhaseForOutputAndLED, getPhaseType);
            }

            return result;
        }

        /// <summary>
        /// Reads only the first PLC interface, so AllInterfaces must hold at least one entry for
        /// this method to work.
        /// </summary>
        public static InterfacesData GetInterfacesData(ClassicMeterDevice meter)
        {
            InterfacesData result = new();
            Valnevia.Swift.Model.Objects.Devices.Interfaces.PLC.PlcInterfaceBase interface0 = meter.Interfaces.Plc.AllInterfaces[0];
            // When the network key read failed, both Net and SubNet show the same status text
            // instead of their values.
            if (!TryGetBadValue(interface0.NetKey, out string? plcKey))
            {
                result.PlcKeyNet = interface0.Net.ToString();
                result.PlcKeySubnet = interface0.SubNet.ToString();
            }
            else
            {
                result.PlcKeyNet = plcKey;
                result.PlcKeySubnet = plcKey;
            }

            result.PlcEnabled = GetString(interface0.Enabled, OnOffToString);
            result.PlcVer = GetString(interface0.FirmwareVersion);
            // The "-" default remains for meter types without a handled RS485 interface, such as
            // C05.
            result.Rs485Speed = "-";
            switch (meter)
            {
                case ValneviaC04 valneviaC04:
                    result.Rs485Speed = GetString(valneviaC04.Interfaces.RS485.Interface1.CommSpeed, Rs485SpeedToString);
                    break;
                case ValneviaC07 valneviaC07:
                    result.Rs485Speed = GetString(valneviaC07.Interfaces.RS485.Interface1.CommSpeed, Rs485SpeedToString);
                    break;
            }

            // The ZigBee configuration is read through Value directly, so these three fields never
            // show the bad or uncertain markers that the firmware versions below can.
            result.ZigbeeKey = meter.Interfaces.ZigBee.Config.Value.NetKey.ToString();
            // Lists the numbers of the set channel bits, e.g. a mask of 5 prints "0, 2".
            result.ZigbeeMasks = BitmaskToString(meter.Interfaces.ZigBee.Config.Value.ChannelsMask);
            result.ZigbeeEnabled = OnOffToString(meter.Interfaces.ZigBee.Config.Value.Enabled);
            result.ZigbeeVer = GetString(meter.Interfaces.ZigBee.FirmwareVersion);
            result.RfVer = GetString(meter.Interfaces.RF.FirmwareVersion);
            return result;
        }

        /// <summary>
        /// Copies GSM modem state, both SIM profiles, the server settings and four client
        /// connections into one flat DTO.
        /// </summary>
        public static GsmData GetGsmData(ClassicMeterDevice meter)
        {
            GsmData result = new()
            {
                IsPresent = true
            };
            // IsPresent is set to true just above, so this block runs for every meter.
            if (result.IsPresent)
            {
                GsmC04C05C07 gsm = meter.Interfaces.GSM;
                result.Enabled = GetString(gsm.Enabled, OnOffToString);
                result.Version = GetString(gsm.SoftwareVersion);
                result.IpAdress = GetString(gsm.IPAddress);
                result.SignalStrength = GetString(gsm.SignalStatusData);
                result.WatchdogDelay = GetString(gsm.IdleRestartTimeout);
                // SIM credentials and the IP addresses and ports below are taken from Value
                // directly, without the status checks used for the first five fields.
                result.Sim1Apn = gsm.Sim1.Data.Value.Apn;
                result.Sim1Login = gsm.Sim1.Data.Value.User;
                result.Sim1Pass = gsm.Sim1.Data.Value.Password;
                result.Sim2Apn = gsm.Sim2.Data.Value.Apn;
                result.Sim2Login = gsm.Sim2.Data.Value.User;
                result.Sim2Pass = gsm.Sim2.Data.Value.Password;
                // Mode enums become display text through the enum helpers; each client mode is
                // first reduced to its higher-level state.
                result.SrvTcpMode = ServerConfigModeEnumHelper.Instance.GetDescription(gsm.Server.Mode.Value);
                result.CliServ1Mode = ClientConfigModeEnumHelper.InstanceFull.GetDescription(gsm.Client1.Config.Value.GetHiLevelState());
                result.CliServ2Mode = ClientConfigModeEnumHelper.InstanceFull.GetDescription(gsm.Client2.Config.Value.GetHiLevelState());
                result.CliServ3Mode = ClientConfigModeEnumHelper.InstanceFull.GetDescription(gsm.Client3.Config.Value.GetHiLevelState());
                result.CliServ4Mode = ClientConfigModeEnumHelper.InstanceFull.GetDescription(gsm.Client4.Config.Value.GetHiLevelState());
                result.SrvTcpIp1 = gsm.Server.IpFilterConfig.Value.IpAddress1;
                result.SrvTcpIp2 = gsm.Server.IpFilterConfig.Value.IpAddress2;
                result.CliServ1Ip1 = gsm.Client1.Config.Value.IpAddress;
                result.CliServ2Ip1 = gsm.Client2.Config.Value.IpAddress;
                result.CliServ3Ip1 = gsm.Client3.Config.Value.IpAddress;
                result.CliServ4Ip1 = gsm.Client4.Config.Value.IpAddress;
                // The server phone is the first of its three numbers that differs from the
                // placeholder, while each client has a single number.
                result.SrvTcpTel = GetPhone(gsm.Server.SocketConfig.Value);
                result.CliServ1Tel = GetPhone(gsm.Client1.Config.Value);
                result.CliServ2Tel = GetPhone(gsm.Client2.Config.Value);
                result.CliServ3Tel = GetPhone(gsm.Client3.Config.Value);
                result.CliServ4Tel = GetPhone(gsm.Client4.Config.Value);
                result.SrvTcpPort = gsm.Server.SocketConfig.Value.TCPPort.ToString();
                result.CliServ1Port = gsm.Client1.Config.Value.Port.ToString();
                result.CliServ2Port = gsm.Client2.Config.Value.Port.ToString();
                result.CliServ3Port = gsm.Client3.Config.Value.Port.ToString();
                result.CliServ4Port = gsm.Client4.Config.Value.Port.ToString();
            }

            return result;
        }

        /// <summary>
        /// Produces comma-separated names of the parameters shown in the automatic and manual
        /// display loops.
        /// </summary>
        public static DisplayConfigurationData GetDisplayConfigData(SwiftCore core, ClassicMeterDevice meter)
        {
            DisplayConfigDlms autoProfile = meter.DisplayConfigs.AutoDisplayLoop.Value;
            DisplayConfigDlms manualProfile = meter.DisplayConfigs.ManualDisplayLoop.Value;

            // The same available-parameter list is used to resolve both profiles, so an identifier
            // missing from it is silently omitted from both.
            var availableParameters = AvailableMeasuresC04C05C07.AvailableMeasures.Value;
            IEnumerable<string> autoDisplayParams = GetDisplayConfigParamtersNames(autoProfile, availableParameters);
            IEnumerable<string> manualDisplayParams = GetDisplayConfigParamtersNames(manualProfile, availableParameters);
            return new DisplayConfigurationData()
            {
                Auto = string.Join(", ", autoDisplayParams),
                Manual = string.Join(", ", manualDisplayParams)
            };
        }

        /// <summary>
        /// Converts a device display profile into the model's identifier list and maps each
        /// identifier to the name of the parameter with an equal Address, keeping the profile's
        /// order.
        /// </summary>
        private static IEnumerable<string> GetDisplayConfigParamtersNames(DisplayConfigDlms displayConfigDlmsProfile, IEnumerable<MeasureParameter> availableParamters)
        {
            DisplayConfigBase space = ConverterDisplayC04C05C07.Instance.ToSpace(displayConfigDlmsProfile);
            // Each identifier scans the available list with FirstOrDefault, so with duplicate
            // addresses the first entry wins and unmatched identifiers yield null.
            IEnumerable<MeasureParameter?> paramsData = space.Ids.Select(x => availableParamters.FirstOrDefault(p => p.Address.Equals(x)));
            // Null entries are dropped here, and the whole chain is lazy, running only when
            // string.Join enumerates it.
            IEnumerable<MeasureParameter> validParameters = paramsData.Where(p => p != null)!;
            IEnumerable<string> paramsNames = validParameters.Select(p => p.Name);

            return paramsNames;
        }

        /// <summary>
        /// Reports the current tariff, names of the active and passive calendars and special-days
        /// table found in the repository, activation dates, and the full day, week, season and
        /// special-day breakdown.
        /// </summary>
        public static TariffsData GetTariffData(SwiftCore core, ClassicMeterDevice meter)
        {
            TariffsData result = new()
            {
                CurrentTariff = GetString(meter.Tariffs.CurrentTariffNumber, x => x.Value.ToString())
            };

            // The active day, week and season profiles are converted together into a calendar
            // model and matched against stored calendars; if none matches, ActiveTariffName stays
            // unset rather than getting the fallback.
            if (core.Repository.TariffCalendarClassicRepo.TryFind(CalendarConverter.Instance.Value.ToSpace(new object[] { meter.Tariffs.ActiveTariff.DayProfile.Value, meter.Tariffs.ActiveTariff.WeekProfile.Value, meter.Tariffs.ActiveTariff.SeasonProfile.Value }), out GenericListHolderCore<Models.Tariffs.Calendar.TariffCalendarClassic>? currentCalendar))
            {
                // A stored calendar with a null name still gets the unknown-calendar resource
                // text.
                result.ActiveTariffName = currentCalendar.Name ?? Resources.UnknownTariffCalendar;
            }

            // Same lookup for the passive profiles; an unmatched passive calendar also leaves its
            // name unset.
            if (core.Repository.TariffCalendarClassicRepo.TryFind(CalendarConverter.Instance.Value.ToSpace(new object[] { meter.Tariffs.PassiveTariff.DayProfile.Value, meter.Tariffs.PassiveTariff.WeekProfile.Value, meter.Tariffs.PassiveTariff.SeasonProfile.Value }), out GenericListHolderCore<Models.Tariffs.Calendar.TariffCalendarClassic>? passiveCalendar))
            {
                result.PassiveTarifName = passiveCalendar.Name ?? Resources.UnknownTariffCalendar;
            }

            Models.Tariffs.SpecialDays.SpecialDaysTable specialDaysTable = SpecialDaysConverter.Instance.ToSpace(meter.Tariffs.SpecialDays.Value);
            // The TryFind result is not checked; a failed lookup leaves the holder null, and the
            // next line turns that into the unknown-table text.
            core.Repository.SpecialDaysRepo.TryFind(specialDaysTable, out GenericListHolderCore<Models.Tariffs.SpecialDays.SpecialDaysTable>? holderSpecialDaysTable);

            result.SpecialDaysName = holderSpecialDaysTable?.Name ?? Resources.UnknownSpecialDaysTable;

            result.DateOfLastCalendarActivation = GetString(meter.Tariffs.DateOfLastActivationOfCalendar);
            result.TimeOfSheduleActivation = GetString(meter.Tariffs.PassiveTariff.DateActivatePassiveTariff);

            // The breakdown is built from the stored calendar when one matches, or else from the
            // converted device data, so it is produced even when no name was found.
            TariffCalendarClassic sunriseModel = GetSunriseTariffCalendar(core, meter);
            result.Days = GetTariffDaysData(sunriseModel);
            result.Weeks = GetTariffWeeks(sunriseModel);
            result.Seasons = GetTariffSeasons(sunriseModel);
            result.SpecialDays = GetTariffSpecialDays(core, meter);
            return result;
        }

        /// <summary>
        /// IsEnabed starts true and only the Unmanaged mode clears it, while each listed mode sets
        /// its own Enable and LocalControl texts.
        /// </summary>
        public static PowerManagementRelaysData GetPowerManagementRelaysData(ClassicMeterDevice meter)
        {
            PowerManagementRelaysData result = new()
            {
                IsEnabed = true
            };
            PowerManagementModeEnum mode = meter.PowerManagement.PowerManagementMode.Value;
            // Button control matters only in the manually managed mode; the other listed modes
            // ignore it.
            ControlMode state = meter.PowerManagement.PowerOffByButtonsOfMeter.Value;
            // A mode value not listed below leaves Enable and LocalControl unset.
            switch (mode)
            {
                case PowerManagementModeEnum.Unmanaged:
                    result.IsEnabed = false;
                    result.Enable = Resources.Off;
                    result.LocalControl = Resources.Off;
                    break;
                case PowerManagementModeEnum.ManuallyManaged:
                    result.Enable = Resources.On;
                    result.LocalControl = state == ControlMode.Enable ? Resources.On : Resources.Off;
                    break;
                case PowerManagementModeEnum.AutomaticallyManagedBySchedule:
                    result.Enable = Resources.BySchedule;
                    result.LocalControl = Resources.Off;
                    break;
                case PowerManagementModeEnum.Unknown:
                    result.Enable = Resources.Unknown;
                    result.LocalControl = Resources.Unknown;
                    break;
            }

            // The master relay state is always reported; per-phase states are added only for
            // three-phase meters.
            result.StateABC = RelayHelper.GetRelayStateDescription(meter.PowerManagement.Relays.MasterRelay);
            if (meter is ClassicThreePhaseMeterDevice meter3p)
            {
                // Additional relays are mapped by position: the first three fill A, B and C, and
                // any further relays are ignored.
                List<Valnevia.Swift.Model.Objects.Devices.PowerManagements.Relay.RelayModule> additionalRelays = meter3p.PowerManagement.Relays.AdditionalRelays.ToList();
                for (int i = 0; i < additionalRelays.Count; i++)
                {
                    Valnevia.Swift.Model.Objects.Devices.PowerManagements.Relay.RelayModule relayModule = additionalRelays[i];
                    switch (i)
                    {
                        case 0:
                            result.StateA = RelayHelper.GetRelayStateDescription(relayModule);
                            break;
                        case 1:
                            result.StateB = RelayHelper.GetRelayStateDescription(relayModule);
                            break;
                        case 2:
                            result.StateC = RelayHelper.GetRelayStateDescription(relayModule);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Each handled meter type reports its own set of monitor thresholds; other types return an
        /// object with every field unset.
        /// </summary>
        public static PowerManagementThresholdsData GetPowerManagementThresholdsData(ClassicMeterDevice meter)
        {
            PowerManagementThresholdsData result = new();
            switch (meter)
            {
                case ValneviaC05 c05:
                    Valnevia.Swift.Model.Objects.Devices.PowerManagements.RegisterMonitors.RegisterMonitorsC05 monitorsC05 = c05.PowerManagement.RegisterMonitors;
                    // Passing result lets GetRegisterMonitorValue set IsEnabled as soon as any
                    // monitor has defined actions, so the flag ends up true when at least one
                    // threshold is active.
                    result.Magnetic = GetRegisterMonitorValue(monitorsC05.MagneticImpactDuration, result);
                    result.Ua = GetRegisterMonitorValue(monitorsC05.U, result);
                    result.Idiff = GetRegisterMonitorValue(monitorsC05.IDiff, result);
                    result.PIa = GetRegisterMonitorValue(monitorsC05.PowerActiveDirectInstant, result);
                    result.Pa = GetRegisterMonitorValue(monitorsC05.PowerActiveDirectAverage, result);
                    break;
                case ValneviaC04 c04:
                    Valnevia.Swift.Model.Objects.Devices.PowerManagements.RegisterMonitors.RegisterMonitorsC04C07 monitorsC04C07 = c04.PowerManagement.RegisterMonitors;
                    result.Magnetic = GetRegisterMonitorValue(monitorsC04C07.MagneticImpactDuration, result);
                    result.Pa = GetRegisterMonitorValue(monitorsC04C07.PowerActiveDirectAverageA, result);
                    result.Pb = GetRegisterMonitorValue(monitorsC04C07.PowerActiveDirectAverageB, result);
                    result.Pc = GetRegisterMonitorValue(monitorsC04C07.PowerActiveDirectAverageC, result);
                    result.Psum = GetRegisterMonitorValue(monitorsC04C07.PowerActiveDirectAverageABC, result);
                    result.PIsum = GetRegisterMonitorValue(monitorsC04C07.PowerActiveDirectInstantABC, result);
                    result.PIa = GetRegisterMonitorValue(monitorsC04C07.PowerActiveDirectInstantA, result);
                    result.PIb = GetRegisterMonitorValue(monitorsC04C07.PowerActiveDirectInstantB, result);
                    result.PIc = GetRegisterMonitorValue(monitorsC04C07.PowerActiveDirectInstantC, result);
                    result.Ua = GetRegisterMonitorValue(monitorsC04C07.Ua, result);
                    result.Ub = GetRegisterMonitorValue(monitorsC04C07.Ub, result);
                    result.Uc = GetRegisterMonitorValue(monitorsC04C07.Uc, result);
                    break;
                case ValneviaC07 c07:
                    Valnevia.Swift.Model.Objects.Devices.PowerManagements.RegisterMonitors.RegisterMonitorsC04C07 monitorsC07 = c07.PowerManagement.RegisterMonitors;
                    result.Magnetic = GetRegisterMonitorValue(monitorsC07.MagneticImpactDuration, result);
                    result.Pa = GetRegisterMonitorValue(monitorsC07.PowerActiveDirectAverageA, result);
                    result.Pb = GetRegisterMonitorValue(monitorsC07.PowerActiveDirectAverageB, result);
                    result.Pc = GetRegisterMonitorValue(monitorsC07.PowerActiveDirectAverageC, result);
                    result.Psum = GetRegisterMonitorValue(monitorsC07.PowerActiveDirectAverageABC, result);
                    result.PIsum = GetRegisterMonitorValue(monitorsC07.PowerActiveDirectInstantABC, result);
                    result.PIa = GetRegisterMonitorValue(monitorsC07.PowerActiveDirectInstantA, result);
                    result.PIb = GetRegisterMonitorValue(monitorsC07.PowerActiveDirectInstantB, result);
                    result.PIc = GetRegisterMonitorValue(monitorsC07.PowerActiveDirectInstantC, result);
                    result.Ua = GetRegisterMonitorValue(monitorsC07.Ua, result);
                    result.Ub = GetRegisterMonitorValue(monitorsC07.Ub, result);
                    result.Uc = GetRegisterMonitorValue(monitorsC07.Uc, result);
                    break;
            }

            return result;
        }
        /// <summary>
        /// Converts the energy registers from their stored unit to thousands of that unit, adding
        /// per-phase values only for C04 and C07.
        /// </summary>
        public static EnergyData GetEnergyData(ClassicMeterDevice meter)
        {
            EnergyData result = new();
            // Divides by 1000 and formats with the current culture, e.g. 12345 prints as "12.345"
            // under a culture with a dot separator.
            Func<double, string> tokWh = d => (d / 1000.0).ToString();
            result.Psum = GetString(meter.Energy.PE, tokWh);
            result.PIsum = GetString(meter.Energy.PI, tokWh);
            result.Qsum = GetString(meter.Energy.QE, tokWh);
            result.QIsum = GetString(meter.Energy.QI, tokWh);

            switch (meter)
            {
                case ValneviaC04 c04:
                    result.PA = GetString(c04.Energy.PEPhaseA, tokWh);
                    result.PB = GetString(c04.Energy.PEPhaseB, tokWh);
                    result.PC = GetString(c04.Energy.PEPhaseC, tokWh);
                    result.PIA = GetString(c04.Energy.PIPhaseA, tokWh);
                    result.PIB = GetString(c04.Energy.PIPhaseB, tokWh);
                    result.PIC = GetString(c04.Energy.PIPhaseC, tokWh);
                    break;
                case ValneviaC07 c07:
                    result.PA = GetString(c07.Energy.PEPhaseA, tokWh);
                    result.PB = GetString(c07.Energy.PEPhaseB, tokWh);
                    result.PC = GetString(c07.Energy.PEPhaseC, tokWh);
                    result.PIA = GetString(c07.Energy.PIPhaseA, tokWh);
                    result.PIB = GetString(c07.Energy.PIPhaseB, tokWh);
                    result.PIC = GetString(c07.Energy.PIPhaseC, tokWh);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Both counters are seconds turned into TimeSpan text, e.g. 90061 seconds prints as
        /// "1.01:01:01".
        /// </summary>
        public static DiagnosticsData GetDiagnosticsData(ClassicMeterDevice meter)
        {
            DiagnosticsData result = new()
            {
                WorkingTime = TimeSpan.FromSeconds(meter.State.WorkingTimeLegacy.Value).ToString(),
                TimeFromReset = TimeSpan.FromSeconds(meter.State.SecondsAfterEnergyReset.Value).ToString(),
            };
            // If either register is uncertain, a single fixed message replaces the whole register
            // description list.
            if (meter.State.StatusRegister.IsUncertainValue || meter.State.HardwareFailuresRegister.IsUncertainValue)
            {
                result.MeterState = @"Регистры не прочитаны";
            }
            else
            {
                // Each register description goes on its own line of the state text.
                result.MeterState = string.Join("\n", meter.State.GetRegisterDescriptions());
            }
            return result;
        }

        /// <summary>
        /// A monitor counts as active when its actions are not undefined; then it returns the Hi
        /// threshold and marks the shared result as enabled, otherwise it returns "-".
        /// </summary>
        private static string GetRegisterMonitorValue(Valnevia.Swift.Model.Objects.Devices.RegisterMonitors.RegisterMonitor monitor, PowerManagementThresholdsData result)
        {
            if (!monitor.Actions.Value.IsUndefined)
            {
                result.IsEnabled = true;
                return monitor.Thresholds.Value.Hi.ToString();
            }

            return "-";
        }

        /// <summary>
        /// Seasons are numbered from 1 in list order, and WeekName adds 1 to the zero-based
        /// WeekIndex so it matches the names from GetTariffWeeks: index 0 names "Week 1", the first
        /// week there.
        /// </summary>
        private static List<TariffSeasonsData> GetTariffSeasons(TariffCalendarClassic sunriseModel)
        {
            List<TariffSeasonsData> result = new();
            int i = 1;
            foreach (Season season in sunriseModel.Seasons)
            {
                TariffSeasonsData calendarData = new()
                {
                    Name = $"{Resources.Season} {i++}",
                    StartDate = season.DateOfStart.ToString("dd.MM"),
                    WeekName = $"{Resources.Week} {season.WeekIndex + 1}",
                    WeekIndex = season.WeekIndex
                };
                result.Add(calendarData);
            }

            return result;
        }

        /// <summary>
        /// Prefers the matching repository calendar so stored data is reported, and otherwise falls
        /// back to a model converted straight from the device profiles.
        /// </summary>
        private static TariffCalendarClassic GetSunriseTariffCalendar(SwiftCore core, ClassicMeterDevice meter)
        {
            TariffDayListDlms days = meter.Tariffs.ActiveTariff.DayProfile.Value;
            TariffWeekListDlms weeks = meter.Tariffs.ActiveTariff.WeekProfile.Value;
            TariffSeasonListDlms seasons = meter.Tariffs.ActiveTariff.SeasonProfile.Value;

            // The converter runs twice when no match is found, once for the lookup and once for
            // the fallback result.
            return core.Repository.TariffCalendarClassicRepo.TryFind(CalendarConverter.Instance.Value.ToSpace(new object[] { days, weeks, seasons }), out var foundTariff)
                ? foundTariff.Data
                : CalendarConverter.Instance.Value.ToSpace(new object[] { days, weeks, seasons });
        }

        /// <summary>
        /// Weeks are named by position starting at 1, which is the numbering GetTariffSeasons
        /// relies on for its week references.
        /// </summary>
        private static List<TariffWeeksReportData> GetTariffWeeks(TariffCalendarClassic sunriseModel)
        {
            List<TariffWeeksReportData> result = new();
            int i = 1;
            foreach (Week week in sunriseModel.Weeks)
            {
                TariffWeeksReportData calendarData = new(week) { Name = $"{Resources.Week} {i++}" };
                result.Add(calendarData);
            }

            return result;
        }

        /// <summary>
        /// Days are named by position starting at 1, each carrying its own interval list.
        /// </summary>
        private static List<TariffDaysData> GetTariffDaysData(TariffCalendarClassic sunriseModel)
        {
            List<TariffDaysData> result = new();
            int i = 1;
            foreach (Day day in sunriseModel.Days)
            {
                TariffDaysData calendarData = new(day.Intervals) { Name = $"{Resources.Day} {i++}" };
                result.Add(calendarData);
            }

            return result;
        }

        /// <summary>
        /// Converts the device special-days table anew and lists each day's identifier with its
        /// full date.
        /// </summary>
        private static List<TariffSpecialDayData> GetTariffSpecialDays(SwiftCore core, ClassicMeterDevice meter)
        {
            Models.Tariffs.SpecialDays.SpecialDaysTable table = SpecialDaysConverter.Instance.ToSpace(meter.Tariffs.SpecialDays.Value);
            // Count() enumerates Days once to size the list before the loop enumerates it again.
            List<TariffSpecialDayData> result = new(table.Days.Count());
            foreach (Models.Tariffs.SpecialDays.SpecialDay day in table.Days)
            {
                result.Add(new TariffSpecialDayData
                {
                    DayNumber = day.DayId,
                    Date = day.Date.ToString("dd.MM.yyyy")
                });
            }

            return result;
        }

        /// <summary>
        /// Maps each known serial speed to its baud text; any other value throws
        /// NotImplementedException from GetInterfacesData.
        /// </summary>
        private static string Rs485SpeedToString(SerialSpeed rs485SpeedEnum)
        {
            return rs485SpeedEnum switch
            {
                SerialSpeed.DSS300 => "300",
                SerialSpeed.DSS600 => "600",
                SerialSpeed.DSS1200 => "1200",
                SerialSpeed.DSS2400 => "2400",
                SerialSpeed.DSS4800 => "4800",
                SerialSpeed.DSS9600 => "9600",
                SerialSpeed.DSS19200 => "19200",
                SerialSpeed.DSS38400 => "38400",
                SerialSpeed.DSS57600 => "57600",
                SerialSpeed.DSS115200 => "115200",
                _ => throw new NotImplementedException("Неизвестная скорость RS485")
            };
        }

        /// <summary>
        /// Tests each of the 32 bits from lowest to highest and joins the indices of the set ones;
        /// a zero mask gives an empty string.
        /// </summary>
        private static string BitmaskToString(uint mask)
        {
            var bits = new List<string>(32);

            // The byte counter stops at 32 and covers every bit of a uint.
            for (byte i = 0; i < 32; i++)
            {
                if (!BitHelper.IsBitSet(mask, i))
                {
                    continue;
                }

                bits.Add(i.ToString());
            }

            return string.Join(", ", bits);
        }

        /// <summary>
        /// A bad value is checked before an uncertain one, so a parameter flagged both ways prints
        /// "BAD VALUE"; converters run only on values that passed both checks.
        /// </summary>
        public static string GetString<T>(TypedParameter<T> parameter, Func<T, string>? converter = null)
        {
            if (parameter.IsBadValue)
            {
                return "BAD VALUE";
            }

            if (parameter.IsUncertainValue)
            {
                return "NOT READED";
            }

            if (converter == null)
            {
                // Without a converter the value's own ToString is used, and a null result becomes
                // an empty string.
                return parameter.Value.ToString() ?? string.Empty;
            }

            return converter.Invoke(parameter.Value);
        }

        /// <summary>
        /// Same status handling as the typed overload, but the converter receives the decoded value
        /// type.
        /// </summary>
        private static string GetString<TE, TD>(EncodedParameter<TE, TD> parameter, Func<TD, string>? converter = null)
        {
            if (parameter.IsBadValue)
            {
                return "BAD VALUE";
            }

            if (parameter.IsUncertainValue)
            {
                return "NOT READED";
            }

            if (converter == null)
            {
                return parameter.Value.ToString() ?? string.Empty;
            }

            return converter.Invoke(parameter.Value);
        }

        /// <summary>
        /// Gives the same status texts as GetString and returns true with one of them when the read
        /// failed; the value is never formatted here.
        /// </summary>
        private static bool TryGetBadValue<T>(TypedParameter<T> parameter, [System.Diagnostics.CodeAnalysis.MaybeNullWhen(false)] out string description)
        {
            if (parameter.IsBadValue)
            {
                description = "BAD VALUE";
                return true;
            }

            if (parameter.IsUncertainValue)
            {
                description = "NOT READED";
                return true;
            }

            description = null;
            return false;
        }

        /// <summary>
        /// Uses the localized on and off resource texts.
        /// </summary>
        private static string OnOffToString(bool isOn)
        {
            return isOn ? Resources.On : Resources.Off;
        }

        /// <summary>
        /// A client phone equal to the placeholder prints "-", otherwise the number as stored.
        /// </summary>
        private static string GetPhone(ClientConfigDlms client)
        {
            return client.PhoneNumber == EmptyPhone ? "-" : client.PhoneNumber;
        }

        /// <summary>
        /// Checks the three server numbers in order and returns the first one that is not the
        /// placeholder; "-" only when all three are the placeholder.
        /// </summary>
        private static string GetPhone(ServerConfigDlms server)
        {
            if (server.PhoneNumber1 != EmptyPhone)
            {
                return server.PhoneNumber1;
            }

            if (server.PhoneNumber2 != EmptyPhone)
            {
                return server.PhoneNumber2;
            }

            if (server.PhoneNumber3 != EmptyPhone)
            {
                return server.PhoneNumber3;
            }

            return "-";
        }
    }
}
