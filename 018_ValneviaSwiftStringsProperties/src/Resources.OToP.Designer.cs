namespace Valnevia.Swift.Strings.Properties {
    public partial class Resources {

        public static string OddParity {
            get {
                return ResourceManager.GetString("OddParity", resourceCulture);
            }
        }

        public static string OfAccess {
            get {
                return ResourceManager.GetString("OfAccess", resourceCulture);
            }
        }

        public static string OfAmperages {
            get {
                return ResourceManager.GetString("OfAmperages", resourceCulture);
            }
        }

        public static string OfCommunications {
            get {
                return ResourceManager.GetString("OfCommunications", resourceCulture);
            }
        }

        public static string OfConfiguration {
            get {
                return ResourceManager.GetString("OfConfiguration", resourceCulture);
            }
        }

        public static string OfCurrentMeasurements {
            get {
                return ResourceManager.GetString("OfCurrentMeasurements", resourceCulture);
            }
        }

        public static string OfDiagnostics {
            get {
                return ResourceManager.GetString("OfDiagnostics", resourceCulture);
            }
        }

        public static string OfDiscreteSignals {
            get {
                return ResourceManager.GetString("OfDiscreteSignals", resourceCulture);
            }
        }

        public static string OfEvents {
            get {
                return ResourceManager.GetString("OfEvents", resourceCulture);
            }
        }

        public static string Off {
            get {
                return ResourceManager.GetString("Off", resourceCulture);
            }
        }

        public static string OffsetUTC {
            get {
                return ResourceManager.GetString("OffsetUTC", resourceCulture);
            }
        }

        public static string OfImpacts {
            get {
                return ResourceManager.GetString("OfImpacts", resourceCulture);
            }
        }

        public static string OfLoad {
            get {
                return ResourceManager.GetString("OfLoad", resourceCulture);
            }
        }

        public static string OfPowerControl {
            get {
                return ResourceManager.GetString("OfPowerControl", resourceCulture);
            }
        }

        public static string OfPowerQuality {
            get {
                return ResourceManager.GetString("OfPowerQuality", resourceCulture);
            }
        }

        public static string OfPowerQualityByBillingPeriod {
            get {
                return ResourceManager.GetString("OfPowerQualityByBillingPeriod", resourceCulture);
            }
        }

        public static string OfReactivePower {
            get {
                return ResourceManager.GetString("OfReactivePower", resourceCulture);
            }
        }

        public static string OfTangentExitOnPeriod {
            get {
                return ResourceManager.GetString("OfTangentExitOnPeriod", resourceCulture);
            }
        }

        public static string OfTangentInterval {
            get {
                return ResourceManager.GetString("OfTangentInterval", resourceCulture);
            }
        }

        public static string OfTeleMeasurements {
            get {
                return ResourceManager.GetString("OfTeleMeasurements", resourceCulture);
            }
        }

        public static string OfVoltages {
            get {
                return ResourceManager.GetString("OfVoltages", resourceCulture);
            }
        }

        public static string Ohm {
            get {
                return ResourceManager.GetString("Ohm", resourceCulture);
            }
        }

        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }

        public static string OldPassword {
            get {
                return ResourceManager.GetString("OldPassword", resourceCulture);
            }
        }

        public static string On {
            get {
                return ResourceManager.GetString("On", resourceCulture);
            }
        }

        public static string OncePer10Min {
            get {
                return ResourceManager.GetString("OncePer10Min", resourceCulture);
            }
        }

        public static string OncePer30Min {
            get {
                return ResourceManager.GetString("OncePer30Min", resourceCulture);
            }
        }

        public static string OncePerDay {
            get {
                return ResourceManager.GetString("OncePerDay", resourceCulture);
            }
        }

        public static string OncePerHour {
            get {
                return ResourceManager.GetString("OncePerHour", resourceCulture);
            }
        }

        public static string OneOfMoreRecordsHasWrongId {
            get {
                return ResourceManager.GetString("OneOfMoreRecordsHasWrongId", resourceCulture);
            }
        }

        public static string OnOff {
            get {
                return ResourceManager.GetString("OnOff", resourceCulture);
            }
        }

        public static string OnOffAutomaticPasswordHandoutFunction {
            get {
                return ResourceManager.GetString("OnOffAutomaticPasswordHandoutFunction", resourceCulture);
            }
        }

        public static string OnOffRetranslationFunction {
            get {
                return ResourceManager.GetString("OnOffRetranslationFunction", resourceCulture);
            }
        }

        public static string OnOffTSSetting {
            get {
                return ResourceManager.GetString("OnOffTSSetting", resourceCulture);
            }
        }

        public static string OnWithIpFilter {
            get {
                return ResourceManager.GetString("OnWithIpFilter", resourceCulture);
            }
        }

        public static string OpenAddressSpace {
            get {
                return ResourceManager.GetString("OpenAddressSpace", resourceCulture);
            }
        }

        public static string OpenFolder {
            get {
                return ResourceManager.GetString("OpenFolder", resourceCulture);
            }
        }

        public static string OpeningDatabase {
            get {
                return ResourceManager.GetString("OpeningDatabase", resourceCulture);
            }
        }

        public static string OpeningOfTheSession {
            get {
                return ResourceManager.GetString("OpeningOfTheSession", resourceCulture);
            }
        }

        public static string OpeningTerminalCover {
            get {
                return ResourceManager.GetString("OpeningTerminalCover", resourceCulture);
            }
        }

        public static string OpenMeasuringPartCover {
            get {
                return ResourceManager.GetString("OpenMeasuringPartCover", resourceCulture);
            }
        }

        public static string OpenSpace {
            get {
                return ResourceManager.GetString("OpenSpace", resourceCulture);
            }
        }

        public static string OpenXmlSpaceQuestion {
            get {
                return ResourceManager.GetString("OpenXmlSpaceQuestion", resourceCulture);
            }
        }

        public static string OperationApplicableOnlyForClassProfile {
            get {
                return ResourceManager.GetString("OperationApplicableOnlyForClassProfile", resourceCulture);
            }
        }

        public static string OperationCannotBeContinued {
            get {
                return ResourceManager.GetString("OperationCannotBeContinued", resourceCulture);
            }
        }

        public static string OpticalPort {
            get {
                return ResourceManager.GetString("OpticalPort", resourceCulture);
            }
        }

        public static string OptoportSpeedWithUnit {
            get {
                return ResourceManager.GetString("OptoportSpeedWithUnit", resourceCulture);
            }
        }

        public static string Organization {
            get {
                return ResourceManager.GetString("Organization", resourceCulture);
            }
        }

        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }

        public static string OutOfRange {
            get {
                return ResourceManager.GetString("OutOfRange", resourceCulture);
            }
        }

        public static string OvercurrentRelayTrip {
            get {
                return ResourceManager.GetString("OvercurrentRelayTrip", resourceCulture);
            }
        }

        public static string OverTemperatureRelayDisabling {
            get {
                return ResourceManager.GetString("OverTemperatureRelayDisabling", resourceCulture);
            }
        }

        public static string OverThresholdWhenPowerApplied {
            get {
                return ResourceManager.GetString("OverThresholdWhenPowerApplied", resourceCulture);
            }
        }

        public static string Overvoltage {
            get {
                return ResourceManager.GetString("Overvoltage", resourceCulture);
            }
        }

        public static string OvervoltageDurationWithUnit {
            get {
                return ResourceManager.GetString("OvervoltageDurationWithUnit", resourceCulture);
            }
        }

        public static string OvervoltageOfAnyPhase {
            get {
                return ResourceManager.GetString("OvervoltageOfAnyPhase", resourceCulture);
            }
        }

        public static string OvervoltagesResults {
            get {
                return ResourceManager.GetString("OvervoltagesResults", resourceCulture);
            }
        }

        public static string OvervoltageValue {
            get {
                return ResourceManager.GetString("OvervoltageValue", resourceCulture);
            }
        }

        public static string OvervoltageWithUnit {
            get {
                return ResourceManager.GetString("OvervoltageWithUnit", resourceCulture);
            }
        }

        public static string OwnDiDoOfMk01 {
            get {
                return ResourceManager.GetString("OwnDiDoOfMk01", resourceCulture);
            }
        }

        public static string P {
            get {
                return ResourceManager.GetString("P", resourceCulture);
            }
        }

        public static string Pa {
            get {
                return ResourceManager.GetString("Pa", resourceCulture);
            }
        }

        public static string Pabc {
            get {
                return ResourceManager.GetString("Pabc", resourceCulture);
            }
        }

        public static string PabcWithUnit {
            get {
                return ResourceManager.GetString("PabcWithUnit", resourceCulture);
            }
        }

        public static string PAInBillingPeriod {
            get {
                return ResourceManager.GetString("PAInBillingPeriod", resourceCulture);
            }
        }

        public static string PAInBillingPeriodPeakLoad {
            get {
                return ResourceManager.GetString("PAInBillingPeriodPeakLoad", resourceCulture);
            }
        }

        public static string Parameter {
            get {
                return ResourceManager.GetString("Parameter", resourceCulture);
            }
        }

        public static string ParameterMustConsistOfNumbers {
            get {
                return ResourceManager.GetString("ParameterMustConsistOfNumbers", resourceCulture);
            }
        }

        public static string ParameterNotRead {
            get {
                return ResourceManager.GetString("ParameterNotRead", resourceCulture);
            }
        }

        public static string Parameters {
            get {
                return ResourceManager.GetString("Parameters", resourceCulture);
            }
        }

        public static string ParametersActivationTime {
            get {
                return ResourceManager.GetString("ParametersActivationTime", resourceCulture);
            }
        }

        public static string ParametersChannel {
            get {
                return ResourceManager.GetString("ParametersChannel", resourceCulture);
            }
        }

        public static string ParametersDevice {
            get {
                return ResourceManager.GetString("ParametersDevice", resourceCulture);
            }
        }

        public static string ParametersGroupCheckBoxTooltip {
            get {
                return ResourceManager.GetString("ParametersGroupCheckBoxTooltip", resourceCulture);
            }
        }

        public static string ParameterShouldNotContainLeadingZeros {
            get {
                return ResourceManager.GetString("ParameterShouldNotContainLeadingZeros", resourceCulture);
            }
        }

        public static string ParametersNotFound {
            get {
                return ResourceManager.GetString("ParametersNotFound", resourceCulture);
            }
        }

        public static string ParameterWasNotRead {
            get {
                return ResourceManager.GetString("ParameterWasNotRead", resourceCulture);
            }
        }

        public static string ParentAddress {
            get {
                return ResourceManager.GetString("ParentAddress", resourceCulture);
            }
        }

        public static string ParsingCommandArgs {
            get {
                return ResourceManager.GetString("ParsingCommandArgs", resourceCulture);
            }
        }

        public static string PassivePeakHoursCalendar {
            get {
                return ResourceManager.GetString("PassivePeakHoursCalendar", resourceCulture);
            }
        }

        public static string PassiveScheduleActivationTime {
            get {
                return ResourceManager.GetString("PassiveScheduleActivationTime", resourceCulture);
            }
        }

        public static string PassiveTariffCalendar {
            get {
                return ResourceManager.GetString("PassiveTariffCalendar", resourceCulture);
            }
        }

        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }

        public static string PasswordCannotBeEmpty {
            get {
                return ResourceManager.GetString("PasswordCannotBeEmpty", resourceCulture);
            }
        }

        public static string PasswordForCommunication {
            get {
                return ResourceManager.GetString("PasswordForCommunication", resourceCulture);
            }
        }

        public static string PasswordLevelOf {
            get {
                return ResourceManager.GetString("PasswordLevelOf", resourceCulture);
            }
        }

        public static string PasswordOfConfSpodesCannotBeChanged {
            get {
                return ResourceManager.GetString("PasswordOfConfSpodesCannotBeChanged", resourceCulture);
            }
        }

        public static string PasswordResetCompletedSuccessfully {
            get {
                return ResourceManager.GetString("PasswordResetCompletedSuccessfully", resourceCulture);
            }
        }

        public static string PasswordResetWarning {
            get {
                return ResourceManager.GetString("PasswordResetWarning", resourceCulture);
            }
        }

        public static string PasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("PasswordsDoNotMatch", resourceCulture);
            }
        }

        public static string PaWithUnit {
            get {
                return ResourceManager.GetString("PaWithUnit", resourceCulture);
            }
        }

        public static string Pb {
            get {
                return ResourceManager.GetString("Pb", resourceCulture);
            }
        }

        public static string PbWithUnit {
            get {
                return ResourceManager.GetString("PbWithUnit", resourceCulture);
            }
        }

        public static string Pc {
            get {
                return ResourceManager.GetString("Pc", resourceCulture);
            }
        }

        public static string PcWithUnit {
            get {
                return ResourceManager.GetString("PcWithUnit", resourceCulture);
            }
        }

        public static string PdfFilesFilter {
            get {
                return ResourceManager.GetString("PdfFilesFilter", resourceCulture);
            }
        }

        public static string PeakHours {
            get {
                return ResourceManager.GetString("PeakHours", resourceCulture);
            }
        }

        public static string PeakHoursCalendar {
            get {
                return ResourceManager.GetString("PeakHoursCalendar", resourceCulture);
            }
        }

        public static string PeakHoursFilesFilters {
            get {
                return ResourceManager.GetString("PeakHoursFilesFilters", resourceCulture);
            }
        }

        public static string Penultimate {
            get {
                return ResourceManager.GetString("Penultimate", resourceCulture);
            }
        }

        public static string Penultimate_feminine {
            get {
                return ResourceManager.GetString("Penultimate_feminine", resourceCulture);
            }
        }

        public static string PerformPasswordReset {
            get {
                return ResourceManager.GetString("PerformPasswordReset", resourceCulture);
            }
        }

        public static string Period {
            get {
                return ResourceManager.GetString("Period", resourceCulture);
            }
        }

        public static string PeriodFrom {
            get {
                return ResourceManager.GetString("PeriodFrom", resourceCulture);
            }
        }

        public static string PeriodicDataTransfer {
            get {
                return ResourceManager.GetString("PeriodicDataTransfer", resourceCulture);
            }
        }

        public static string PeriodicReading {
            get {
                return ResourceManager.GetString("PeriodicReading", resourceCulture);
            }
        }

        public static string PeriodMin {
            get {
                return ResourceManager.GetString("PeriodMin", resourceCulture);
            }
        }

        public static string PeriodTo {
            get {
                return ResourceManager.GetString("PeriodTo", resourceCulture);
            }
        }

        public static string Permissions {
            get {
                return ResourceManager.GetString("Permissions", resourceCulture);
            }
        }

        public static string PExportWithUnits {
            get {
                return ResourceManager.GetString("PExportWithUnits", resourceCulture);
            }
        }

        public static string PHActive {
            get {
                return ResourceManager.GetString("PHActive", resourceCulture);
            }
        }

        public static string Phase {
            get {
                return ResourceManager.GetString("Phase", resourceCulture);
            }
        }

        public static string Phase_lower_case {
            get {
                return ResourceManager.GetString("Phase_lower_case", resourceCulture);
            }
        }

        public static string PhaseA {
            get {
                return ResourceManager.GetString("PhaseA", resourceCulture);
            }
        }

        public static string PhaseAB {
            get {
                return ResourceManager.GetString("PhaseAB", resourceCulture);
            }
        }

        public static string PhaseAbc {
            get {
                return ResourceManager.GetString("PhaseAbc", resourceCulture);
            }
        }

        public static string PhaseB {
            get {
                return ResourceManager.GetString("PhaseB", resourceCulture);
            }
        }

        public static string PhaseBC {
            get {
                return ResourceManager.GetString("PhaseBC", resourceCulture);
            }
        }

        public static string PhaseC {
            get {
                return ResourceManager.GetString("PhaseC", resourceCulture);
            }
        }

        public static string PhaseCA {
            get {
                return ResourceManager.GetString("PhaseCA", resourceCulture);
            }
        }

        public static string PhaseFailureOrShortCircuitSolidNeutral {
            get {
                return ResourceManager.GetString("PhaseFailureOrShortCircuitSolidNeutral", resourceCulture);
            }
        }

        public static string PhaseVoltage {
            get {
                return ResourceManager.GetString("PhaseVoltage", resourceCulture);
            }
        }

        public static string PHNotActive {
            get {
                return ResourceManager.GetString("PHNotActive", resourceCulture);
            }
        }

        public static string PhoneNumber {
            get {
                return ResourceManager.GetString("PhoneNumber", resourceCulture);
            }
        }

        public static string PhysicalDeviceAddress {
            get {
                return ResourceManager.GetString("PhysicalDeviceAddress", resourceCulture);
            }
        }

        public static string PImportActiveInstant {
            get {
                return ResourceManager.GetString("PImportActiveInstant", resourceCulture);
            }
        }

        public static string PImportAverage_Full {
            get {
                return ResourceManager.GetString("PImportAverage_Full", resourceCulture);
            }
        }

        public static string PImportInstant_Full {
            get {
                return ResourceManager.GetString("PImportInstant_Full", resourceCulture);
            }
        }

        public static string PImportWithUnits {
            get {
                return ResourceManager.GetString("PImportWithUnits", resourceCulture);
            }
        }

        public static string PinForDP01 {
            get {
                return ResourceManager.GetString("PinForDP01", resourceCulture);
            }
        }

        public static string PingWatchdog {
            get {
                return ResourceManager.GetString("PingWatchdog", resourceCulture);
            }
        }

        public static string PlaceInSchema {
            get {
                return ResourceManager.GetString("PlaceInSchema", resourceCulture);
            }
        }

        public static string PLC1 {
            get {
                return ResourceManager.GetString("PLC1", resourceCulture);
            }
        }

        public static string Plc1ZigBeeIntersectionHint {
            get {
                return ResourceManager.GetString("Plc1ZigBeeIntersectionHint", resourceCulture);
            }
        }

        public static string Plc1ZigBeeUnionHint {
            get {
                return ResourceManager.GetString("Plc1ZigBeeUnionHint", resourceCulture);
            }
        }

        public static string PLC2 {
            get {
                return ResourceManager.GetString("PLC2", resourceCulture);
            }
        }

        public static string Plc2RfIntersectionHint {
            get {
                return ResourceManager.GetString("Plc2RfIntersectionHint", resourceCulture);
            }
        }

        public static string Plc2RfUnionHint {
            get {
                return ResourceManager.GetString("Plc2RfUnionHint", resourceCulture);
            }
        }

        public static string PLCFull {
            get {
                return ResourceManager.GetString("PLCFull", resourceCulture);
            }
        }

        public static string PlcG3ChannelConfig {
            get {
                return ResourceManager.GetString("PlcG3ChannelConfig", resourceCulture);
            }
        }

        public static string PlcG3NetId {
            get {
                return ResourceManager.GetString("PlcG3NetId", resourceCulture);
            }
        }

        public static string PlcG3PairingKey {
            get {
                return ResourceManager.GetString("PlcG3PairingKey", resourceCulture);
            }
        }

        public static string PlcInterface {
            get {
                return ResourceManager.GetString("PlcInterface", resourceCulture);
            }
        }

        public static string PlcIsDisabledProblem {
            get {
                return ResourceManager.GetString("PlcIsDisabledProblem", resourceCulture);
            }
        }

        public static string PlcKey {
            get {
                return ResourceManager.GetString("PlcKey", resourceCulture);
            }
        }

        public static string PLCModuleFilesFilters {
            get {
                return ResourceManager.GetString("PLCModuleFilesFilters", resourceCulture);
            }
        }

        public static string PLCModuleFilesFiltersTar {
            get {
                return ResourceManager.GetString("PLCModuleFilesFiltersTar", resourceCulture);
            }
        }

        public static string PlcNetSizeWithoutReserveSolutionDescription {
            get {
                return ResourceManager.GetString("PlcNetSizeWithoutReserveSolutionDescription", resourceCulture);
            }
        }

        public static string PleaseInstallLocalDbMessage {
            get {
                return ResourceManager.GetString("PleaseInstallLocalDbMessage", resourceCulture);
            }
        }

        public static string PLEnergyLosses {
            get {
                return ResourceManager.GetString("PLEnergyLosses", resourceCulture);
            }
        }

        public static string PLEnergyLosses1Table {
            get {
                return ResourceManager.GetString("PLEnergyLosses1Table", resourceCulture);
            }
        }

        public static string PLEnergyLosses2Table {
            get {
                return ResourceManager.GetString("PLEnergyLosses2Table", resourceCulture);
            }
        }

        public static string PLEnergyLosses3Table {
            get {
                return ResourceManager.GetString("PLEnergyLosses3Table", resourceCulture);
            }
        }

        public static string PLEnergyLosses4Table {
            get {
                return ResourceManager.GetString("PLEnergyLosses4Table", resourceCulture);
            }
        }

        public static string PLEnergyLosses5Table {
            get {
                return ResourceManager.GetString("PLEnergyLosses5Table", resourceCulture);
            }
        }

        public static string PLEnergyLosses6Table {
            get {
                return ResourceManager.GetString("PLEnergyLosses6Table", resourceCulture);
            }
        }

        public static string PLEnergyLosses7Table {
            get {
                return ResourceManager.GetString("PLEnergyLosses7Table", resourceCulture);
            }
        }

        public static string PLEnergyLosses8Table {
            get {
                return ResourceManager.GetString("PLEnergyLosses8Table", resourceCulture);
            }
        }

        public static string PluginCreateFailure {
            get {
                return ResourceManager.GetString("PluginCreateFailure", resourceCulture);
            }
        }

        public static string PmaxDayWithUnit {
            get {
                return ResourceManager.GetString("PmaxDayWithUnit", resourceCulture);
            }
        }

        public static string PMaxDuringPeakLoads {
            get {
                return ResourceManager.GetString("PMaxDuringPeakLoads", resourceCulture);
            }
        }

        public static string PMaxMonthAvgWithUnit {
            get {
                return ResourceManager.GetString("PMaxMonthAvgWithUnit", resourceCulture);
            }
        }

        public static string PMaxPeakMonthAvgWithUnit {
            get {
                return ResourceManager.GetString("PMaxPeakMonthAvgWithUnit", resourceCulture);
            }
        }

        public static string PmaxPeakWithUnit {
            get {
                return ResourceManager.GetString("PmaxPeakWithUnit", resourceCulture);
            }
        }

        public static string PMaxPerDay {
            get {
                return ResourceManager.GetString("PMaxPerDay", resourceCulture);
            }
        }

        public static string PMaxWithUnit {
            get {
                return ResourceManager.GetString("PMaxWithUnit", resourceCulture);
            }
        }

        public static string PMinWithUnit {
            get {
                return ResourceManager.GetString("PMinWithUnit", resourceCulture);
            }
        }

        public static string PointDataName {
            get {
                return ResourceManager.GetString("PointDataName", resourceCulture);
            }
        }

        public static string PollChannel {
            get {
                return ResourceManager.GetString("PollChannel", resourceCulture);
            }
        }

        public static string PollChannels {
            get {
                return ResourceManager.GetString("PollChannels", resourceCulture);
            }
        }

        public static string PolledMeterListRS485_1 {
            get {
                return ResourceManager.GetString("PolledMeterListRS485_1", resourceCulture);
            }
        }

        public static string PolledMeterListRS485_2 {
            get {
                return ResourceManager.GetString("PolledMeterListRS485_2", resourceCulture);
            }
        }

        public static string PollingLists {
            get {
                return ResourceManager.GetString("PollingLists", resourceCulture);
            }
        }

        public static string PollingParameter {
            get {
                return ResourceManager.GetString("PollingParameter", resourceCulture);
            }
        }

        public static string PollingPeriod {
            get {
                return ResourceManager.GetString("PollingPeriod", resourceCulture);
            }
        }

        public static string PollingPowerQuallityData {
            get {
                return ResourceManager.GetString("PollingPowerQuallityData", resourceCulture);
            }
        }

        public static string PollingCurrentMeasurements {
            get {
                return ResourceManager.GetString("PollingCurrentMeasurements", resourceCulture);
            }
        }

        public static string PollList {
            get {
                return ResourceManager.GetString("PollList", resourceCulture);
            }
        }

        public static string PollMask {
            get {
                return ResourceManager.GetString("PollMask", resourceCulture);
            }
        }

        public static string PollMaskOfCurrentMeasure {
            get {
                return ResourceManager.GetString("PollMaskOfCurrentMeasure", resourceCulture);
            }
        }

        public static string PollMaskOfMetersIntervalProfile {
            get {
                return ResourceManager.GetString("PollMaskOfMetersIntervalProfile", resourceCulture);
            }
        }

        public static string PollMaskUnknown {
            get {
                return ResourceManager.GetString("PollMaskUnknown", resourceCulture);
            }
        }

        public static string PollOfDiscrete {
            get {
                return ResourceManager.GetString("PollOfDiscrete", resourceCulture);
            }
        }

        public static string PollOfMeterCurrentMeasurement {
            get {
                return ResourceManager.GetString("PollOfMeterCurrentMeasurement", resourceCulture);
            }
        }

        public static string PollOfPowerQualityFromUSPD {
            get {
                return ResourceManager.GetString("PollOfPowerQualityFromUSPD", resourceCulture);
            }
        }

        public static string PollOfPowerQualityFromUSPDLong {
            get {
                return ResourceManager.GetString("PollOfPowerQualityFromUSPDLong", resourceCulture);
            }
        }

        public static string PollParametersByIEC104 {
            get {
                return ResourceManager.GetString("PollParametersByIEC104", resourceCulture);
            }
        }

        public static string PollTimeout {
            get {
                return ResourceManager.GetString("PollTimeout", resourceCulture);
            }
        }

        public static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }

        public static string PortNotSpecified {
            get {
                return ResourceManager.GetString("PortNotSpecified", resourceCulture);
            }
        }

        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }

        public static string Power {
            get {
                return ResourceManager.GetString("Power", resourceCulture);
            }
        }

        public static string PowerActiveExport {
            get {
                return ResourceManager.GetString("PowerActiveExport", resourceCulture);
            }
        }

        public static string PowerActiveImport {
            get {
                return ResourceManager.GetString("PowerActiveImport", resourceCulture);
            }
        }

        public static string PowerAveragingTime {
            get {
                return ResourceManager.GetString("PowerAveragingTime", resourceCulture);
            }
        }

        public static string PowerCenter {
            get {
                return ResourceManager.GetString("PowerCenter", resourceCulture);
            }
        }

        public static string PowerFailure {
            get {
                return ResourceManager.GetString("PowerFailure", resourceCulture);
            }
        }

        public static string PowerInterruption {
            get {
                return ResourceManager.GetString("PowerInterruption", resourceCulture);
            }
        }

        public static string PowerInterruptionMoreThan10Hours {
            get {
                return ResourceManager.GetString("PowerInterruptionMoreThan10Hours", resourceCulture);
            }
        }

        public static string PowerLimit {
            get {
                return ResourceManager.GetString("PowerLimit", resourceCulture);
            }
        }

        public static string PowerLimitExposure {
            get {
                return ResourceManager.GetString("PowerLimitExposure", resourceCulture);
            }
        }

        public static string PowerLineU {
            get {
                return ResourceManager.GetString("PowerLineU", resourceCulture);
            }
        }

        public static string PowerManagement {
            get {
                return ResourceManager.GetString("PowerManagement", resourceCulture);
            }
        }

        public static string PowerManagementMode {
            get {
                return ResourceManager.GetString("PowerManagementMode", resourceCulture);
            }
        }

        public static string PowerManagementModeIsNotSupported {
            get {
                return ResourceManager.GetString("PowerManagementModeIsNotSupported", resourceCulture);
            }
        }

        public static string PowerOffByMeterButton {
            get {
                return ResourceManager.GetString("PowerOffByMeterButton", resourceCulture);
            }
        }

        public static string PowerPEaAverFullName {
            get {
                return ResourceManager.GetString("PowerPEaAverFullName", resourceCulture);
            }
        }

        public static string PowerPEaCurrentFullName {
            get {
                return ResourceManager.GetString("PowerPEaCurrentFullName", resourceCulture);
            }
        }

        public static string PowerPEAverFullName {
            get {
                return ResourceManager.GetString("PowerPEAverFullName", resourceCulture);
            }
        }

        public static string PowerPEbAverFullName {
            get {
                return ResourceManager.GetString("PowerPEbAverFullName", resourceCulture);
            }
        }

        public static string PowerPEbCurrentFullName {
            get {
                return ResourceManager.GetString("PowerPEbCurrentFullName", resourceCulture);
            }
        }

        public static string PowerPEcAverFullName {
            get {
                return ResourceManager.GetString("PowerPEcAverFullName", resourceCulture);
            }
        }

        public static string PowerPEcCurrentFullName {
            get {
                return ResourceManager.GetString("PowerPEcCurrentFullName", resourceCulture);
            }
        }

        public static string PowerPECurrentFullName {
            get {
                return ResourceManager.GetString("PowerPECurrentFullName", resourceCulture);
            }
        }

        public static string PowerQualityAsymmetryCoefficients {
            get {
                return ResourceManager.GetString("PowerQualityAsymmetryCoefficients", resourceCulture);
            }
        }

        public static string PowerQualityByBillingPeriod {
            get {
                return ResourceManager.GetString("PowerQualityByBillingPeriod", resourceCulture);
            }
        }

        public static string PowerQualityDeviationUaNegative {
            get {
                return ResourceManager.GetString("PowerQualityDeviationUaNegative", resourceCulture);
            }
        }

        public static string PowerQualityDeviationUaPositive {
            get {
                return ResourceManager.GetString("PowerQualityDeviationUaPositive", resourceCulture);
            }
        }

        public static string PowerQualityDeviationUbNegative {
            get {
                return ResourceManager.GetString("PowerQualityDeviationUbNegative", resourceCulture);
            }
        }

        public static string PowerQualityDeviationUbPositive {
            get {
                return ResourceManager.GetString("PowerQualityDeviationUbPositive", resourceCulture);
            }
        }

        public static string PowerQualityDeviationUcNegative {
            get {
                return ResourceManager.GetString("PowerQualityDeviationUcNegative", resourceCulture);
            }
        }

        public static string PowerQualityDeviationUcPositive {
            get {
                return ResourceManager.GetString("PowerQualityDeviationUcPositive", resourceCulture);
            }
        }

        public static string PowerQualityF {
            get {
                return ResourceManager.GetString("PowerQualityF", resourceCulture);
            }
        }

        public static string PowerQualityFDeviation {
            get {
                return ResourceManager.GetString("PowerQualityFDeviation", resourceCulture);
            }
        }

        public static string PowerQualityFn {
            get {
                return ResourceManager.GetString("PowerQualityFn", resourceCulture);
            }
        }

        public static string PowerQualityFnb {
            get {
                return ResourceManager.GetString("PowerQualityFnb", resourceCulture);
            }
        }

        public static string PowerQualityFnm {
            get {
                return ResourceManager.GetString("PowerQualityFnm", resourceCulture);
            }
        }

        public static string PowerQualityFTestConclusion {
            get {
                return ResourceManager.GetString("PowerQualityFTestConclusion", resourceCulture);
            }
        }

        public static string PowerQualityFv {
            get {
                return ResourceManager.GetString("PowerQualityFv", resourceCulture);
            }
        }

        public static string PowerQualityIndicatorsJournals {
            get {
                return ResourceManager.GetString("PowerQualityIndicatorsJournals", resourceCulture);
            }
        }

        public static string PowerQualityK0 {
            get {
                return ResourceManager.GetString("PowerQualityK0", resourceCulture);
            }
        }

        public static string PowerQualityK0TestConclusion {
            get {
                return ResourceManager.GetString("PowerQualityK0TestConclusion", resourceCulture);
            }
        }
    }
}
