namespace Valnevia.Swift.Strings.Properties {
    public partial class Resources {
        
        public static string ElehantMeterModel_Sonic_G_2_5_TK {
            get {
                return ResourceManager.GetString("ElehantMeterModel_Sonic_G_2_5_TK", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_Sonic_G_4 {
            get {
                return ResourceManager.GetString("ElehantMeterModel_Sonic_G_4", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_Sonic_G_4_TK {
            get {
                return ResourceManager.GetString("ElehantMeterModel_Sonic_G_4_TK", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_Sonic_G_6 {
            get {
                return ResourceManager.GetString("ElehantMeterModel_Sonic_G_6", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_Sonic_G_6_TK {
            get {
                return ResourceManager.GetString("ElehantMeterModel_Sonic_G_6_TK", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_SVD_15 {
            get {
                return ResourceManager.GetString("ElehantMeterModel_SVD_15", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_SVD_20 {
            get {
                return ResourceManager.GetString("ElehantMeterModel_SVD_20", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_SVT_15_Cold {
            get {
                return ResourceManager.GetString("ElehantMeterModel_SVT_15_Cold", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_SVT_15_Hot {
            get {
                return ResourceManager.GetString("ElehantMeterModel_SVT_15_Hot", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_SVT_20_Cold {
            get {
                return ResourceManager.GetString("ElehantMeterModel_SVT_20_Cold", resourceCulture);
            }
        }
        
        public static string ElehantMeterModel_SVT_20_Hot {
            get {
                return ResourceManager.GetString("ElehantMeterModel_SVT_20_Hot", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string Empty {
            get {
                return ResourceManager.GetString("Empty", resourceCulture);
            }
        }
        
        public static string empty1 {
            get {
                return ResourceManager.GetString("empty1", resourceCulture);
            }
        }
        
        public static string EmptyTable {
            get {
                return ResourceManager.GetString("EmptyTable", resourceCulture);
            }
        }
        
        public static string EnableAutomatically {
            get {
                return ResourceManager.GetString("EnableAutomatically", resourceCulture);
            }
        }
        
        public static string EnableAutoOnRelayFunction {
            get {
                return ResourceManager.GetString("EnableAutoOnRelayFunction", resourceCulture);
            }
        }
        
        public static string EnableAutoPowerOn {
            get {
                return ResourceManager.GetString("EnableAutoPowerOn", resourceCulture);
            }
        }
        
        public static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        public static string EnabledConnectParam {
            get {
                return ResourceManager.GetString("EnabledConnectParam", resourceCulture);
            }
        }
        
        public static string EnableInterfaceModule {
            get {
                return ResourceManager.GetString("EnableInterfaceModule", resourceCulture);
            }
        }
        
        public static string EnablingTime {
            get {
                return ResourceManager.GetString("EnablingTime", resourceCulture);
            }
        }
        
        public static string EncodeArgsIsNull {
            get {
                return ResourceManager.GetString("EncodeArgsIsNull", resourceCulture);
            }
        }
        
        public static string EncryptionAlgorithm {
            get {
                return ResourceManager.GetString("EncryptionAlgorithm", resourceCulture);
            }
        }
        
        public static string EncryptionKey {
            get {
                return ResourceManager.GetString("EncryptionKey", resourceCulture);
            }
        }
        
        public static string End {
            get {
                return ResourceManager.GetString("End", resourceCulture);
            }
        }
        
        public static string EndpointDevice {
            get {
                return ResourceManager.GetString("EndpointDevice", resourceCulture);
            }
        }
        
        public static string EndTime {
            get {
                return ResourceManager.GetString("EndTime", resourceCulture);
            }
        }
        
        public static string Energy {
            get {
                return ResourceManager.GetString("Energy", resourceCulture);
            }
        }
        
        public static string EnergyActiveDirect_short {
            get {
                return ResourceManager.GetString("EnergyActiveDirect_short", resourceCulture);
            }
        }
        
        public static string EnergyActiveReverse_short {
            get {
                return ResourceManager.GetString("EnergyActiveReverse_short", resourceCulture);
            }
        }
        
        public static string EnergyAPlusAMinus {
            get {
                return ResourceManager.GetString("EnergyAPlusAMinus", resourceCulture);
            }
        }
        
        public static string EnergyAPlusAMinusDaily {
            get {
                return ResourceManager.GetString("EnergyAPlusAMinusDaily", resourceCulture);
            }
        }
        
        public static string EnergyGroupMainTitle {
            get {
                return ResourceManager.GetString("EnergyGroupMainTitle", resourceCulture);
            }
        }
        
        public static string EnergyPowerTestFileNameTemplate {
            get {
                return ResourceManager.GetString("EnergyPowerTestFileNameTemplate", resourceCulture);
            }
        }
        
        public static string EnergyPPlusPMinus {
            get {
                return ResourceManager.GetString("EnergyPPlusPMinus", resourceCulture);
            }
        }
        
        public static string EnergyPPlusPMinusDaily {
            get {
                return ResourceManager.GetString("EnergyPPlusPMinusDaily", resourceCulture);
            }
        }
        
        public static string EnergyReactiveDirect_short {
            get {
                return ResourceManager.GetString("EnergyReactiveDirect_short", resourceCulture);
            }
        }
        
        public static string EnergyReactiveReverse_short {
            get {
                return ResourceManager.GetString("EnergyReactiveReverse_short", resourceCulture);
            }
        }
        
        public static string EnergyReadings {
            get {
                return ResourceManager.GetString("EnergyReadings", resourceCulture);
            }
        }
        
        public static string EnergyType {
            get {
                return ResourceManager.GetString("EnergyType", resourceCulture);
            }
        }
        
        public static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        public static string EnterCurrentMasterKey {
            get {
                return ResourceManager.GetString("EnterCurrentMasterKey", resourceCulture);
            }
        }
        
        public static string EnterFolderName {
            get {
                return ResourceManager.GetString("EnterFolderName", resourceCulture);
            }
        }
        
        public static string EnterProfileNamePrompt {
            get {
                return ResourceManager.GetString("EnterProfileNamePrompt", resourceCulture);
            }
        }
        
        public static string EnterSerialNumberWithExample {
            get {
                return ResourceManager.GetString("EnterSerialNumberWithExample", resourceCulture);
            }
        }
        
        public static string EPC {
            get {
                return ResourceManager.GetString("EPC", resourceCulture);
            }
        }
        
        public static string EPCFilesFilters {
            get {
                return ResourceManager.GetString("EPCFilesFilters", resourceCulture);
            }
        }
        
        public static string EQIPollMask {
            get {
                return ResourceManager.GetString("EQIPollMask", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorImportDevices {
            get {
                return ResourceManager.GetString("ErrorImportDevices", resourceCulture);
            }
        }
        
        public static string ErrorOccured {
            get {
                return ResourceManager.GetString("ErrorOccured", resourceCulture);
            }
        }
        
        public static string ErrorOnAplicatoinStartup {
            get {
                return ResourceManager.GetString("ErrorOnAplicatoinStartup", resourceCulture);
            }
        }
        
        public static string ErrorOpeningPort {
            get {
                return ResourceManager.GetString("ErrorOpeningPort", resourceCulture);
            }
        }
        
        public static string ErrorProcessing {
            get {
                return ResourceManager.GetString("ErrorProcessing", resourceCulture);
            }
        }
        
        public static string ErrorWhileDataDelayAnalizing {
            get {
                return ResourceManager.GetString("ErrorWhileDataDelayAnalizing", resourceCulture);
            }
        }
        
        public static string ErrorWhileLoadingDatabase {
            get {
                return ResourceManager.GetString("ErrorWhileLoadingDatabase", resourceCulture);
            }
        }
        
        public static string EthernetInterface {
            get {
                return ResourceManager.GetString("EthernetInterface", resourceCulture);
            }
        }
        
        public static string EvenParity {
            get {
                return ResourceManager.GetString("EvenParity", resourceCulture);
            }
        }
        
        public static string Event {
            get {
                return ResourceManager.GetString("Event", resourceCulture);
            }
        }
        
        public static string Event_EffectOfHFFieldBegin {
            get {
                return ResourceManager.GetString("Event_EffectOfHFFieldBegin", resourceCulture);
            }
        }
        
        public static string Event_EffectOfHFFieldEnd {
            get {
                return ResourceManager.GetString("Event_EffectOfHFFieldEnd", resourceCulture);
            }
        }
        
        public static string EventCode {
            get {
                return ResourceManager.GetString("EventCode", resourceCulture);
            }
        }
        
        public static string EventlogAccessMessage {
            get {
                return ResourceManager.GetString("EventlogAccessMessage", resourceCulture);
            }
        }
        
        public static string EventLogs {
            get {
                return ResourceManager.GetString("EventLogs", resourceCulture);
            }
        }
        
        public static string EventLogsAccessControl {
            get {
                return ResourceManager.GetString("EventLogsAccessControl", resourceCulture);
            }
        }
        
        public static string EventLogsCommunicationJournal {
            get {
                return ResourceManager.GetString("EventLogsCommunicationJournal", resourceCulture);
            }
        }
        
        public static string EventLogsDataCorrectiion {
            get {
                return ResourceManager.GetString("EventLogsDataCorrectiion", resourceCulture);
            }
        }
        
        public static string EventLogsDiagnostic {
            get {
                return ResourceManager.GetString("EventLogsDiagnostic", resourceCulture);
            }
        }
        
        public static string EventLogsEnergyQuality {
            get {
                return ResourceManager.GetString("EventLogsEnergyQuality", resourceCulture);
            }
        }
        
        public static string EventLogsExportTheEnd {
            get {
                return ResourceManager.GetString("EventLogsExportTheEnd", resourceCulture);
            }
        }
        
        public static string EventLogsExternalInfluences {
            get {
                return ResourceManager.GetString("EventLogsExternalInfluences", resourceCulture);
            }
        }
        
        public static string EventLogsFilesFilters {
            get {
                return ResourceManager.GetString("EventLogsFilesFilters", resourceCulture);
            }
        }
        
        public static string EventLogsSpodes {
            get {
                return ResourceManager.GetString("EventLogsSpodes", resourceCulture);
            }
        }
        
        public static string EventLogsStateOfDiDo {
            get {
                return ResourceManager.GetString("EventLogsStateOfDiDo", resourceCulture);
            }
        }
        
        public static string EventLogsTablesCommunication {
            get {
                return ResourceManager.GetString("EventLogsTablesCommunication", resourceCulture);
            }
        }
        
        public static string EventLogsTablesConfig {
            get {
                return ResourceManager.GetString("EventLogsTablesConfig", resourceCulture);
            }
        }
        
        public static string EventLogsTablesMonitor {
            get {
                return ResourceManager.GetString("EventLogsTablesMonitor", resourceCulture);
            }
        }
        
        public static string EventLogsTablesTrap {
            get {
                return ResourceManager.GetString("EventLogsTablesTrap", resourceCulture);
            }
        }
        
        public static string EventLogsTablesUneraseble {
            get {
                return ResourceManager.GetString("EventLogsTablesUneraseble", resourceCulture);
            }
        }
        
        public static string EventLogsTangens {
            get {
                return ResourceManager.GetString("EventLogsTangens", resourceCulture);
            }
        }
        
        public static string EventlogVoltageMessage {
            get {
                return ResourceManager.GetString("EventlogVoltageMessage", resourceCulture);
            }
        }
        
        public static string EventMarking {
            get {
                return ResourceManager.GetString("EventMarking", resourceCulture);
            }
        }
        
        public static string Events {
            get {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }
        
        public static string EventsComposition {
            get {
                return ResourceManager.GetString("EventsComposition", resourceCulture);
            }
        }
        
        public static string EventThresholdsMessage {
            get {
                return ResourceManager.GetString("EventThresholdsMessage", resourceCulture);
            }
        }
        
        public static string EveryYear {
            get {
                return ResourceManager.GetString("EveryYear", resourceCulture);
            }
        }
        
        public static string ExceedingTheMaximumLengthOfString {
            get {
                return ResourceManager.GetString("ExceedingTheMaximumLengthOfString", resourceCulture);
            }
        }
        
        public static string ExceedingTheMaximumNumberOfRecords {
            get {
                return ResourceManager.GetString("ExceedingTheMaximumNumberOfRecords", resourceCulture);
            }
        }
        
        public static string ExcelFilesFilter {
            get {
                return ResourceManager.GetString("ExcelFilesFilter", resourceCulture);
            }
        }
        
        public static string ExcellentConnection {
            get {
                return ResourceManager.GetString("ExcellentConnection", resourceCulture);
            }
        }
        
        public static string ExcellentConnectQuality {
            get {
                return ResourceManager.GetString("ExcellentConnectQuality", resourceCulture);
            }
        }
        
        public static string ExcelReadErr {
            get {
                return ResourceManager.GetString("ExcelReadErr", resourceCulture);
            }
        }
        
        public static string ExcelRequiredColumnIsInvalid {
            get {
                return ResourceManager.GetString("ExcelRequiredColumnIsInvalid", resourceCulture);
            }
        }
        
        public static string ExcessLoadTangent {
            get {
                return ResourceManager.GetString("ExcessLoadTangent", resourceCulture);
            }
        }
        
        public static string ExchangeAttemptCount {
            get {
                return ResourceManager.GetString("ExchangeAttemptCount", resourceCulture);
            }
        }
        
        public static string ExchangeAttemptCountTooltip {
            get {
                return ResourceManager.GetString("ExchangeAttemptCountTooltip", resourceCulture);
            }
        }
        
        public static string ExchangeWithPu {
            get {
                return ResourceManager.GetString("ExchangeWithPu", resourceCulture);
            }
        }
        
        public static string Execute {
            get {
                return ResourceManager.GetString("Execute", resourceCulture);
            }
        }
        
        public static string Executor {
            get {
                return ResourceManager.GetString("Executor", resourceCulture);
            }
        }
        
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExpandAllGroups {
            get {
                return ResourceManager.GetString("ExpandAllGroups", resourceCulture);
            }
        }
        
        public static string ExpirationDate {
            get {
                return ResourceManager.GetString("ExpirationDate", resourceCulture);
            }
        }
        
        public static string Expired {
            get {
                return ResourceManager.GetString("Expired", resourceCulture);
            }
        }
        
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        public static string Export2 {
            get {
                return ResourceManager.GetString("Export2", resourceCulture);
            }
        }
        
        public static string ExportChannelsFilesFiltersAll {
            get {
                return ResourceManager.GetString("ExportChannelsFilesFiltersAll", resourceCulture);
            }
        }
        
        public static string ExportChannelsFilesFiltersV2 {
            get {
                return ResourceManager.GetString("ExportChannelsFilesFiltersV2", resourceCulture);
            }
        }
        
        public static string ExportDevicesFilesFiltersAll {
            get {
                return ResourceManager.GetString("ExportDevicesFilesFiltersAll", resourceCulture);
            }
        }
        
        public static string ExportDevicesFilesFiltersV2 {
            get {
                return ResourceManager.GetString("ExportDevicesFilesFiltersV2", resourceCulture);
            }
        }
        
        public static string ExportDisplayConfigFailed {
            get {
                return ResourceManager.GetString("ExportDisplayConfigFailed", resourceCulture);
            }
        }
        
        public static string ExportError {
            get {
                return ResourceManager.GetString("ExportError", resourceCulture);
            }
        }
        
        public static string ExportFiles {
            get {
                return ResourceManager.GetString("ExportFiles", resourceCulture);
            }
        }
        
        public static string Exporting {
            get {
                return ResourceManager.GetString("Exporting", resourceCulture);
            }
        }
        
        public static string ExportNetMap {
            get {
                return ResourceManager.GetString("ExportNetMap", resourceCulture);
            }
        }
        
        public static string ExportNotImplementedTemplate {
            get {
                return ResourceManager.GetString("ExportNotImplementedTemplate", resourceCulture);
            }
        }
        
        public static string ExportSpaceChannel {
            get {
                return ResourceManager.GetString("ExportSpaceChannel", resourceCulture);
            }
        }
        
        public static string ExportSpaceDevice {
            get {
                return ResourceManager.GetString("ExportSpaceDevice", resourceCulture);
            }
        }
        
        public static string ExportTariffCalendarFailed {
            get {
                return ResourceManager.GetString("ExportTariffCalendarFailed", resourceCulture);
            }
        }
        
        public static string ExportToExcel {
            get {
                return ResourceManager.GetString("ExportToExcel", resourceCulture);
            }
        }
        
        public static string ExternalAddress {
            get {
                return ResourceManager.GetString("ExternalAddress", resourceCulture);
            }
        }
        
        public static string ExternalInfluences {
            get {
                return ResourceManager.GetString("ExternalInfluences", resourceCulture);
            }
        }
        
        public static string ExtraTime {
            get {
                return ResourceManager.GetString("ExtraTime", resourceCulture);
            }
        }
        
        public static string F {
            get {
                return ResourceManager.GetString("F", resourceCulture);
            }
        }
        
        public static string FactoryInitializeDataBase {
            get {
                return ResourceManager.GetString("FactoryInitializeDataBase", resourceCulture);
            }
        }
        
        public static string FactoryNumber {
            get {
                return ResourceManager.GetString("FactoryNumber", resourceCulture);
            }
        }
        
        public static string Faulty {
            get {
                return ResourceManager.GetString("Faulty", resourceCulture);
            }
        }
        
        public static string FeatureDisabled {
            get {
                return ResourceManager.GetString("FeatureDisabled", resourceCulture);
            }
        }
        
        public static string FieldOutOfRange {
            get {
                return ResourceManager.GetString("FieldOutOfRange", resourceCulture);
            }
        }
        
        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }
        
        public static string FilePathCopiedToClipboard {
            get {
                return ResourceManager.GetString("FilePathCopiedToClipboard", resourceCulture);
            }
        }
        
        public static string FilePathCopy {
            get {
                return ResourceManager.GetString("FilePathCopy", resourceCulture);
            }
        }
        
        public static string FileReadError {
            get {
                return ResourceManager.GetString("FileReadError", resourceCulture);
            }
        }
        
        public static string FileWithUnknownExtension {
            get {
                return ResourceManager.GetString("FileWithUnknownExtension", resourceCulture);
            }
        }
        
        public static string FilmedCounters {
            get {
                return ResourceManager.GetString("FilmedCounters", resourceCulture);
            }
        }
        
        public static string FilmedMeterInfo {
            get {
                return ResourceManager.GetString("FilmedMeterInfo", resourceCulture);
            }
        }
        
        public static string Filter {
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }
        
        public static string FilterMb03Firmware {
            get {
                return ResourceManager.GetString("FilterMb03Firmware", resourceCulture);
            }
        }
        
        public static string FilterOfAuthListExportFile {
            get {
                return ResourceManager.GetString("FilterOfAuthListExportFile", resourceCulture);
            }
        }
        
        public static string FilterOfGSMScheduleExportFile {
            get {
                return ResourceManager.GetString("FilterOfGSMScheduleExportFile", resourceCulture);
            }
        }
        
        public static string FilterOfIecDi {
            get {
                return ResourceManager.GetString("FilterOfIecDi", resourceCulture);
            }
        }
        
        public static string FilterOfIecMeter {
            get {
                return ResourceManager.GetString("FilterOfIecMeter", resourceCulture);
            }
        }
        
        public static string FilterOfIecPollMaskOfCurrent {
            get {
                return ResourceManager.GetString("FilterOfIecPollMaskOfCurrent", resourceCulture);
            }
        }
        
        public static string FilterOfIecPollMaskOfDiDo {
            get {
                return ResourceManager.GetString("FilterOfIecPollMaskOfDiDo", resourceCulture);
            }
        }
        
        public static string FilterOfIecPollMaskOfGeneral {
            get {
                return ResourceManager.GetString("FilterOfIecPollMaskOfGeneral", resourceCulture);
            }
        }
        
        public static string FilterOfIecPollMaskOfQuallity {
            get {
                return ResourceManager.GetString("FilterOfIecPollMaskOfQuallity", resourceCulture);
            }
        }
        
        public static string FilterOfIecRoutingTable {
            get {
                return ResourceManager.GetString("FilterOfIecRoutingTable", resourceCulture);
            }
        }
        
        public static string FilterOfIecThresholdsFile {
            get {
                return ResourceManager.GetString("FilterOfIecThresholdsFile", resourceCulture);
            }
        }
        
        public static string FilterOfMeterListFile {
            get {
                return ResourceManager.GetString("FilterOfMeterListFile", resourceCulture);
            }
        }
        
        public static string FilterOfPlcRegistrationListExportFile {
            get {
                return ResourceManager.GetString("FilterOfPlcRegistrationListExportFile", resourceCulture);
            }
        }
        
        public static string FilterOfSpecDays8TariffExportFile {
            get {
                return ResourceManager.GetString("FilterOfSpecDays8TariffExportFile", resourceCulture);
            }
        }
        
        public static string FilterOfSpecDaysExportFile {
            get {
                return ResourceManager.GetString("FilterOfSpecDaysExportFile", resourceCulture);
            }
        }
        
        public static string FilterOfWhiteListElehantExportFile {
            get {
                return ResourceManager.GetString("FilterOfWhiteListElehantExportFile", resourceCulture);
            }
        }
        
        public static string FilterOfWhiteListExportFile {
            get {
                return ResourceManager.GetString("FilterOfWhiteListExportFile", resourceCulture);
            }
        }
        
        public static string FIO {
            get {
                return ResourceManager.GetString("FIO", resourceCulture);
            }
        }
        
        public static string FirmwareBuildId {
            get {
                return ResourceManager.GetString("FirmwareBuildId", resourceCulture);
            }
        }
        
        public static string FirmwareFileIsDamaged {
            get {
                return ResourceManager.GetString("FirmwareFileIsDamaged", resourceCulture);
            }
        }
        
        public static string FirmwareFilesFilters {
            get {
                return ResourceManager.GetString("FirmwareFilesFilters", resourceCulture);
            }
        }
        
        public static string First {
            get {
                return ResourceManager.GetString("First", resourceCulture);
            }
        }
        
        public static string First_feminine {
            get {
                return ResourceManager.GetString("First_feminine", resourceCulture);
            }
        }
        
        public static string FiveDataBits {
            get {
                return ResourceManager.GetString("FiveDataBits", resourceCulture);
            }
        }
        
        public static string Flat {
            get {
                return ResourceManager.GetString("Flat", resourceCulture);
            }
        }
        
        public static string FMaxWithUnit {
            get {
                return ResourceManager.GetString("FMaxWithUnit", resourceCulture);
            }
        }
        
        public static string FMinWithUnit {
            get {
                return ResourceManager.GetString("FMinWithUnit", resourceCulture);
            }
        }
        
        public static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }
        
        public static string ForcedSpaceMigration {
            get {
                return ResourceManager.GetString("ForcedSpaceMigration", resourceCulture);
            }
        }
        
        public static string ForDeveloper {
            get {
                return ResourceManager.GetString("ForDeveloper", resourceCulture);
            }
        }
        
        public static string Forget {
            get {
                return ResourceManager.GetString("Forget", resourceCulture);
            }
        }
        
        public static string FormatSdCard {
            get {
                return ResourceManager.GetString("FormatSdCard", resourceCulture);
            }
        }
        
        public static string FormatSdCardAttention {
            get {
                return ResourceManager.GetString("FormatSdCardAttention", resourceCulture);
            }
        }
        
        public static string FourTariffs {
            get {
                return ResourceManager.GetString("FourTariffs", resourceCulture);
            }
        }
        
        public static string FrequencyChannel {
            get {
                return ResourceManager.GetString("FrequencyChannel", resourceCulture);
            }
        }
        
        public static string FrequencyDeviationHz {
            get {
                return ResourceManager.GetString("FrequencyDeviationHz", resourceCulture);
            }
        }
        
        public static string FrequencyDeviationJournal {
            get {
                return ResourceManager.GetString("FrequencyDeviationJournal", resourceCulture);
            }
        }
        
        public static string FrequencyDeviationJournal_Short {
            get {
                return ResourceManager.GetString("FrequencyDeviationJournal_Short", resourceCulture);
            }
        }
        
        public static string FrequencyDeviationProfile {
            get {
                return ResourceManager.GetString("FrequencyDeviationProfile", resourceCulture);
            }
        }
        
        public static string FrequencyDeviations {
            get {
                return ResourceManager.GetString("FrequencyDeviations", resourceCulture);
            }
        }
        
        public static string FrequencyReductionMoreThan02 {
            get {
                return ResourceManager.GetString("FrequencyReductionMoreThan02", resourceCulture);
            }
        }
        
        public static string FrequencyReductionMoreThan04 {
            get {
                return ResourceManager.GetString("FrequencyReductionMoreThan04", resourceCulture);
            }
        }
        
        public static string FrequencyRiseMoreThan02 {
            get {
                return ResourceManager.GetString("FrequencyRiseMoreThan02", resourceCulture);
            }
        }
        
        public static string FrequencyRiseMoreThan04 {
            get {
                return ResourceManager.GetString("FrequencyRiseMoreThan04", resourceCulture);
            }
        }
        
        public static string FrequencyWithUnit {
            get {
                return ResourceManager.GetString("FrequencyWithUnit", resourceCulture);
            }
        }
        
        public static string Friday {
            get {
                return ResourceManager.GetString("Friday", resourceCulture);
            }
        }
        
        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }
        
        public static string FromEqualsToErrorMessage {
            get {
                return ResourceManager.GetString("FromEqualsToErrorMessage", resourceCulture);
            }
        }
        
        public static string FromGreaterThanToErrorMessage {
            get {
                return ResourceManager.GetString("FromGreaterThanToErrorMessage", resourceCulture);
            }
        }
        
        public static string FromMeasures {
            get {
                return ResourceManager.GetString("FromMeasures", resourceCulture);
            }
        }
        
        public static string FullDeviceSearchHint {
            get {
                return ResourceManager.GetString("FullDeviceSearchHint", resourceCulture);
            }
        }
        
        public static string FullPower {
            get {
                return ResourceManager.GetString("FullPower", resourceCulture);
            }
        }
        
        public static string FullPowerValue {
            get {
                return ResourceManager.GetString("FullPowerValue", resourceCulture);
            }
        }
        
        public static string FullPowerWithoutUnits {
            get {
                return ResourceManager.GetString("FullPowerWithoutUnits", resourceCulture);
            }
        }
        
        public static string FWithUnit {
            get {
                return ResourceManager.GetString("FWithUnit", resourceCulture);
            }
        }
        
        public static string Generate {
            get {
                return ResourceManager.GetString("Generate", resourceCulture);
            }
        }
        
        public static string GeneratePluginAddressSpace {
            get {
                return ResourceManager.GetString("GeneratePluginAddressSpace", resourceCulture);
            }
        }
        
        public static string GenerateYearScheduleTooltip {
            get {
                return ResourceManager.GetString("GenerateYearScheduleTooltip", resourceCulture);
            }
        }
        
        public static string GenerationProcess {
            get {
                return ResourceManager.GetString("GenerationProcess", resourceCulture);
            }
        }
        
        public static string GenericEditorCantSaveChangesBecauseInvalid {
            get {
                return ResourceManager.GetString("GenericEditorCantSaveChangesBecauseInvalid", resourceCulture);
            }
        }
        
        public static string GenericEditorYouHaveUnsavedChangesQuestion {
            get {
                return ResourceManager.GetString("GenericEditorYouHaveUnsavedChangesQuestion", resourceCulture);
            }
        }
        
        public static string GenericPollAndPeriodicDataTransfer {
            get {
                return ResourceManager.GetString("GenericPollAndPeriodicDataTransfer", resourceCulture);
            }
        }
        
        public static string GetAndSelectiveGetParametersMixingIsNotSupported {
            get {
                return ResourceManager.GetString("GetAndSelectiveGetParametersMixingIsNotSupported", resourceCulture);
            }
        }
        
        public static string Giga {
            get {
                return ResourceManager.GetString("Giga", resourceCulture);
            }
        }
        
        public static string GlobalUnicastKey {
            get {
                return ResourceManager.GetString("GlobalUnicastKey", resourceCulture);
            }
        }
        
        public static string GMAC {
            get {
                return ResourceManager.GetString("GMAC", resourceCulture);
            }
        }
        
        public static string GoneConnectQuality {
            get {
                return ResourceManager.GetString("GoneConnectQuality", resourceCulture);
            }
        }
        
        public static string GoodConnectQuality {
            get {
                return ResourceManager.GetString("GoodConnectQuality", resourceCulture);
            }
        }
        
        public static string GoTo {
            get {
                return ResourceManager.GetString("GoTo", resourceCulture);
            }
        }
        
        public static string GSMInterface {
            get {
                return ResourceManager.GetString("GSMInterface", resourceCulture);
            }
        }
        
        public static string GsmQualityLevel {
            get {
                return ResourceManager.GetString("GsmQualityLevel", resourceCulture);
            }
        }
        
        public static string GsmQualityLevelMax {
            get {
                return ResourceManager.GetString("GsmQualityLevelMax", resourceCulture);
            }
        }
        
        public static string GsmQualityLevelMin {
            get {
                return ResourceManager.GetString("GsmQualityLevelMin", resourceCulture);
            }
        }
        
        public static string GsmRssiLevel1 {
            get {
                return ResourceManager.GetString("GsmRssiLevel1", resourceCulture);
            }
        }
        
        public static string GsmRssiLevel2 {
            get {
                return ResourceManager.GetString("GsmRssiLevel2", resourceCulture);
            }
        }
        
        public static string GsmRssiLevel3 {
            get {
                return ResourceManager.GetString("GsmRssiLevel3", resourceCulture);
            }
        }
        
        public static string GsmRssiLevel4 {
            get {
                return ResourceManager.GetString("GsmRssiLevel4", resourceCulture);
            }
        }
        
        public static string GsmRssiLevel5 {
            get {
                return ResourceManager.GetString("GsmRssiLevel5", resourceCulture);
            }
        }
        
        public static string GsmRssiLevel6 {
            get {
                return ResourceManager.GetString("GsmRssiLevel6", resourceCulture);
            }
        }
        
        public static string GsmRssiLevel7 {
            get {
                return ResourceManager.GetString("GsmRssiLevel7", resourceCulture);
            }
        }
        
        public static string GsmRssiLevel8 {
            get {
                return ResourceManager.GetString("GsmRssiLevel8", resourceCulture);
            }
        }
        
        public static string GSMSchedules {
            get {
                return ResourceManager.GetString("GSMSchedules", resourceCulture);
            }
        }
        
        public static string GsmServer {
            get {
                return ResourceManager.GetString("GsmServer", resourceCulture);
            }
        }
        
        public static string GSMServerWorkingMode {
            get {
                return ResourceManager.GetString("GSMServerWorkingMode", resourceCulture);
            }
        }
        
        public static string GsmSignalNotFound {
            get {
                return ResourceManager.GetString("GsmSignalNotFound", resourceCulture);
            }
        }
        
        public static string GsmTooLongSizeParamConfirmation {
            get {
                return ResourceManager.GetString("GsmTooLongSizeParamConfirmation", resourceCulture);
            }
        }
        
        public static string GSMWorkingMode {
            get {
                return ResourceManager.GetString("GSMWorkingMode", resourceCulture);
            }
        }
        
        public static string gWh {
            get {
                return ResourceManager.GetString("gWh", resourceCulture);
            }
        }
        
        public static string H {
            get {
                return ResourceManager.GetString("H", resourceCulture);
            }
        }
    }
}
