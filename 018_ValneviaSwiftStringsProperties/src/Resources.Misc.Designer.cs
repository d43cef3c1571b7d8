namespace Valnevia.Swift.Strings.Properties {
    public partial class Resources {
        
        public static string ZigBeeModuleFilesFilters {
            get {
                return ResourceManager.GetString("ZigBeeModuleFilesFilters", resourceCulture);
            }
        }
        
        public static string ZigBeeModuleFilesFiltersTar {
            get {
                return ResourceManager.GetString("ZigBeeModuleFilesFiltersTar", resourceCulture);
            }
        }
        
        public static string ZigBeeRoutes {
            get {
                return ResourceManager.GetString("ZigBeeRoutes", resourceCulture);
            }
        }
        
        public static string ZigbeeUpdateFirmwareAttention {
            get {
                return ResourceManager.GetString("ZigbeeUpdateFirmwareAttention", resourceCulture);
            }
        }
        
        public static string ValueIsInvalid {
            get {
                return ResourceManager.GetString("ValueIsInvalid", resourceCulture);
            }
        }
        
        public static string ValueIsOutOfRange {
            get {
                return ResourceManager.GetString("ValueIsOutOfRange", resourceCulture);
            }
        }
        
        public static string ValueIsTooLong {
            get {
                return ResourceManager.GetString("ValueIsTooLong", resourceCulture);
            }
        }
        
        public static string ValueIsTooShort {
            get {
                return ResourceManager.GetString("ValueIsTooShort", resourceCulture);
            }
        }
        
        public static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        public static string CommandSequenceAlreadyExecuted {
            get {
                return ResourceManager.GetString("CommandSequenceAlreadyExecuted", resourceCulture);
            }
        }
        
        public static string CommunicationRootNotFound {
            get {
                return ResourceManager.GetString("CommunicationRootNotFound", resourceCulture);
            }
        }
        
        public static string CommunicatorNameHeader {
            get {
                return ResourceManager.GetString("CommunicatorNameHeader", resourceCulture);
            }
        }
        
        public static string CommunicatorObjectExpected {
            get {
                return ResourceManager.GetString("CommunicatorObjectExpected", resourceCulture);
            }
        }
        
        public static string CommunicatorSerialNumberHeader {
            get {
                return ResourceManager.GetString("CommunicatorSerialNumberHeader", resourceCulture);
            }
        }
        
        public static string ConnectQuality {
            get {
                return ResourceManager.GetString("ConnectQuality", resourceCulture);
            }
        }
        
        public static string CurrentUnits {
            get {
                return ResourceManager.GetString("CurrentUnits", resourceCulture);
            }
        }
        
        public static string DeviceCommandQueueIsNotEmpty {
            get {
                return ResourceManager.GetString("DeviceCommandQueueIsNotEmpty", resourceCulture);
            }
        }
        
        public static string DeviceSerialNumberHeader {
            get {
                return ResourceManager.GetString("DeviceSerialNumberHeader", resourceCulture);
            }
        }
        
        public static string DifferentIntegrationPeriodsInPhaseProfilesProblem {
            get {
                return ResourceManager.GetString("DifferentIntegrationPeriodsInPhaseProfilesProblem", resourceCulture);
            }
        }
        
        public static string DisconnectedRelayInPPModeProblem {
            get {
                return ResourceManager.GetString("DisconnectedRelayInPPModeProblem", resourceCulture);
            }
        }
        
        public static string EventLogsTablesRegistry {
            get {
                return ResourceManager.GetString("EventLogsTablesRegistry", resourceCulture);
            }
        }
        
        public static string IFullName {
            get {
                return ResourceManager.GetString("IFullName", resourceCulture);
            }
        }
        
        public static string IaFullName {
            get {
                return ResourceManager.GetString("IaFullName", resourceCulture);
            }
        }
        
        public static string IbFullName {
            get {
                return ResourceManager.GetString("IbFullName", resourceCulture);
            }
        }
        
        public static string IcFullName {
            get {
                return ResourceManager.GetString("IcFullName", resourceCulture);
            }
        }
        
        public static string IdiffFullName {
            get {
                return ResourceManager.GetString("IdiffFullName", resourceCulture);
            }
        }
        
        public static string InWorkCount {
            get {
                return ResourceManager.GetString("InWorkCount", resourceCulture);
            }
        }
        
        public static string InsertingRecord {
            get {
                return ResourceManager.GetString("InsertingRecord", resourceCulture);
            }
        }
        
        public static string IntensityMagneticField {
            get {
                return ResourceManager.GetString("IntensityMagneticField", resourceCulture);
            }
        }
        
        public static string LoadingChannelObject {
            get {
                return ResourceManager.GetString("LoadingChannelObject", resourceCulture);
            }
        }
        
        public static string LoadingDeviceObject {
            get {
                return ResourceManager.GetString("LoadingDeviceObject", resourceCulture);
            }
        }
        
        public static string LoadingTariffCalendar {
            get {
                return ResourceManager.GetString("LoadingTariffCalendar", resourceCulture);
            }
        }
        
        public static string LoadingYearSchedule {
            get {
                return ResourceManager.GetString("LoadingYearSchedule", resourceCulture);
            }
        }
        
        public static string LogicErrorInProgram {
            get {
                return ResourceManager.GetString("LogicErrorInProgram", resourceCulture);
            }
        }
        
        public static string MagneticFieldTimeFullName {
            get {
                return ResourceManager.GetString("MagneticFieldTimeFullName", resourceCulture);
            }
        }
        
        public static string ModelPrepared {
            get {
                return ResourceManager.GetString("ModelPrepared", resourceCulture);
            }
        }
        
        public static string ModifingExecutedCommandSequence {
            get {
                return ResourceManager.GetString("ModifingExecutedCommandSequence", resourceCulture);
            }
        }
        
        public static string Net {
            get {
                return ResourceManager.GetString("Net", resourceCulture);
            }
        }
        
        public static string NetKey {
            get {
                return ResourceManager.GetString("NetKey", resourceCulture);
            }
        }
        
        public static string NonUniqueAddressesInPlcProblem {
            get {
                return ResourceManager.GetString("NonUniqueAddressesInPlcProblem", resourceCulture);
            }
        }
        
        public static string NonUniqueAddressesInZigBeeProblem {
            get {
                return ResourceManager.GetString("NonUniqueAddressesInZigBeeProblem", resourceCulture);
            }
        }
        
        public static string ObjectIsNotSupportedDeviceAgent {
            get {
                return ResourceManager.GetString("ObjectIsNotSupportedDeviceAgent", resourceCulture);
            }
        }
        
        public static string ObjectIsNotSupportedLogicalChannel {
            get {
                return ResourceManager.GetString("ObjectIsNotSupportedLogicalChannel", resourceCulture);
            }
        }
        
        public static string RunningSandbox {
            get {
                return ResourceManager.GetString("RunningSandbox", resourceCulture);
            }
        }
        
        public static string ScheduleRecordIsNotNightModeRecord {
            get {
                return ResourceManager.GetString("ScheduleRecordIsNotNightModeRecord", resourceCulture);
            }
        }
        
        public static string ScheduleRecordIsNotPeriodRecord {
            get {
                return ResourceManager.GetString("ScheduleRecordIsNotPeriodRecord", resourceCulture);
            }
        }
        
        public static string SecondsUnits {
            get {
                return ResourceManager.GetString("SecondsUnits", resourceCulture);
            }
        }
        
        public static string SetNotLessRecommendedValueSolutionDescription {
            get {
                return ResourceManager.GetString("SetNotLessRecommendedValueSolutionDescription", resourceCulture);
            }
        }
        
        public static string SetRecommendedValueSolutionTitle {
            get {
                return ResourceManager.GetString("SetRecommendedValueSolutionTitle", resourceCulture);
            }
        }
        
        public static string SetSameAsInOtherDevicesSolutionDescription {
            get {
                return ResourceManager.GetString("SetSameAsInOtherDevicesSolutionDescription", resourceCulture);
            }
        }
        
        public static string SetSameAsInOtherDevicesSolutionTitle {
            get {
                return ResourceManager.GetString("SetSameAsInOtherDevicesSolutionTitle", resourceCulture);
            }
        }
        
        public static string SetSameAsInPhaseABCProfileDescription {
            get {
                return ResourceManager.GetString("SetSameAsInPhaseABCProfileDescription", resourceCulture);
            }
        }
        
        public static string SetSameAsInPhaseABCProfileTitle {
            get {
                return ResourceManager.GetString("SetSameAsInPhaseABCProfileTitle", resourceCulture);
            }
        }
        
        public static string TFullName {
            get {
                return ResourceManager.GetString("TFullName", resourceCulture);
            }
        }
        
        public static string TariffChangePerDayLimitExceeded {
            get {
                return ResourceManager.GetString("TariffChangePerDayLimitExceeded", resourceCulture);
            }
        }
        
        public static string TemperatureUnits {
            get {
                return ResourceManager.GetString("TemperatureUnits", resourceCulture);
            }
        }
        
        public static string UFullName {
            get {
                return ResourceManager.GetString("UFullName", resourceCulture);
            }
        }
        
        public static string UaFullName {
            get {
                return ResourceManager.GetString("UaFullName", resourceCulture);
            }
        }
        
        public static string UbFullName {
            get {
                return ResourceManager.GetString("UbFullName", resourceCulture);
            }
        }
        
        public static string UcFullName {
            get {
                return ResourceManager.GetString("UcFullName", resourceCulture);
            }
        }
        
        public static string UnblockRelaySolutionDescription {
            get {
                return ResourceManager.GetString("UnblockRelaySolutionDescription", resourceCulture);
            }
        }
        
        public static string UnblockRelaySolutionTitle {
            get {
                return ResourceManager.GetString("UnblockRelaySolutionTitle", resourceCulture);
            }
        }
        
        public static string UnexpectedColumnCount {
            get {
                return ResourceManager.GetString("UnexpectedColumnCount", resourceCulture);
            }
        }
        
        public static string UnexpectedNode {
            get {
                return ResourceManager.GetString("UnexpectedNode", resourceCulture);
            }
        }
        
        public static string UnknownDeviceSerialNumber {
            get {
                return ResourceManager.GetString("UnknownDeviceSerialNumber", resourceCulture);
            }
        }
        
        public static string ValneviaC04ShortName {
            get {
                return ResourceManager.GetString("ValneviaC04ShortName", resourceCulture);
            }
        }
        
        public static string ValneviaC05ShortName {
            get {
                return ResourceManager.GetString("ValneviaC05ShortName", resourceCulture);
            }
        }
        
        public static string ValneviaC07ShortName {
            get {
                return ResourceManager.GetString("ValneviaC07ShortName", resourceCulture);
            }
        }
        
        public static string ValneviaMk01ShortName {
            get {
                return ResourceManager.GetString("ValneviaMk01ShortName", resourceCulture);
            }
        }
        
        public static string ValueIsLessThanRecommendedProblem {
            get {
                return ResourceManager.GetString("ValueIsLessThanRecommendedProblem", resourceCulture);
            }
        }
        
        public static string ValueIsNotRecommendedProblem {
            get {
                return ResourceManager.GetString("ValueIsNotRecommendedProblem", resourceCulture);
            }
        }
        
        public static string ValueIsNotSameInChannelProblem {
            get {
                return ResourceManager.GetString("ValueIsNotSameInChannelProblem", resourceCulture);
            }
        }
        
        public static string VoltageUnits {
            get {
                return ResourceManager.GetString("VoltageUnits", resourceCulture);
            }
        }
        
        public static string WrongDeviceType {
            get {
                return ResourceManager.GetString("WrongDeviceType", resourceCulture);
            }
        }
        
        public static string WrongTariffCalendarFormat {
            get {
                return ResourceManager.GetString("WrongTariffCalendarFormat", resourceCulture);
            }
        }
        
        public static string WrongYearScheduleFormat {
            get {
                return ResourceManager.GetString("WrongYearScheduleFormat", resourceCulture);
            }
        }
        
        public static string YearSchedulesRootNotFound {
            get {
                return ResourceManager.GetString("YearSchedulesRootNotFound", resourceCulture);
            }
        }
        
        public static string ZigBeeIsDisabledProblem {
            get {
                return ResourceManager.GetString("ZigBeeIsDisabledProblem", resourceCulture);
            }
        }
        
        public static string mTlUnits {
            get {
                return ResourceManager.GetString("mTlUnits", resourceCulture);
            }
        }
    }
}
