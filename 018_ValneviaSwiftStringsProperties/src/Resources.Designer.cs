namespace Valnevia.Swift.Strings.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или заново постройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valnevia.Swift.Strings.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   подстановок ресурса с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        public static string AccessLevel {
            get {
                return ResourceManager.GetString("AccessLevel", resourceCulture);
            }
        }
        
        public static string AccessPassword {
            get {
                return ResourceManager.GetString("AccessPassword", resourceCulture);
            }
        }
        
        public static string AccessToComPortOnLinuxWarningPart1 {
            get {
                return ResourceManager.GetString("AccessToComPortOnLinuxWarningPart1", resourceCulture);
            }
        }
        
        public static string AccessToComPortOnLinuxWarningPart2 {
            get {
                return ResourceManager.GetString("AccessToComPortOnLinuxWarningPart2", resourceCulture);
            }
        }
        
        public static string AccordsNotAccordsTT {
            get {
                return ResourceManager.GetString("AccordsNotAccordsTT", resourceCulture);
            }
        }
        
        public static string AccountingChannel {
            get {
                return ResourceManager.GetString("AccountingChannel", resourceCulture);
            }
        }
        
        public static string AccountingPointData {
            get {
                return ResourceManager.GetString("AccountingPointData", resourceCulture);
            }
        }
        
        public static string AccuracyClass {
            get {
                return ResourceManager.GetString("AccuracyClass", resourceCulture);
            }
        }
        
        public static string AccuracyClassA {
            get {
                return ResourceManager.GetString("AccuracyClassA", resourceCulture);
            }
        }
        
        public static string AccuracyClassR {
            get {
                return ResourceManager.GetString("AccuracyClassR", resourceCulture);
            }
        }
        
        public static string Achtung {
            get {
                return ResourceManager.GetString("Achtung", resourceCulture);
            }
        }
        
        public static string Actions {
            get {
                return ResourceManager.GetString("Actions", resourceCulture);
            }
        }
        
        public static string ActivateLicense {
            get {
                return ResourceManager.GetString("ActivateLicense", resourceCulture);
            }
        }
        
        public static string ActivatePassiveTariffNow {
            get {
                return ResourceManager.GetString("ActivatePassiveTariffNow", resourceCulture);
            }
        }
        
        public static string ActivationDate {
            get {
                return ResourceManager.GetString("ActivationDate", resourceCulture);
            }
        }
        
        public static string ActiveDirectEnergy {
            get {
                return ResourceManager.GetString("ActiveDirectEnergy", resourceCulture);
            }
        }
        
        public static string ActiveDirectEnergyA {
            get {
                return ResourceManager.GetString("ActiveDirectEnergyA", resourceCulture);
            }
        }
        
        public static string ActiveDirectEnergyB {
            get {
                return ResourceManager.GetString("ActiveDirectEnergyB", resourceCulture);
            }
        }
        
        public static string ActiveDirectEnergyC {
            get {
                return ResourceManager.GetString("ActiveDirectEnergyC", resourceCulture);
            }
        }
        
        public static string ActiveDirectMinusTariff1 {
            get {
                return ResourceManager.GetString("ActiveDirectMinusTariff1", resourceCulture);
            }
        }
        
        public static string ActiveDirectMinusTariff2 {
            get {
                return ResourceManager.GetString("ActiveDirectMinusTariff2", resourceCulture);
            }
        }
        
        public static string ActiveDirectMinusTariff3 {
            get {
                return ResourceManager.GetString("ActiveDirectMinusTariff3", resourceCulture);
            }
        }
        
        public static string ActiveDirectMinusTariff4 {
            get {
                return ResourceManager.GetString("ActiveDirectMinusTariff4", resourceCulture);
            }
        }
        
        public static string ActiveDirectMinusTariffSumm {
            get {
                return ResourceManager.GetString("ActiveDirectMinusTariffSumm", resourceCulture);
            }
        }
        
        public static string ActiveDirectPlusTariff1 {
            get {
                return ResourceManager.GetString("ActiveDirectPlusTariff1", resourceCulture);
            }
        }
        
        public static string ActiveDirectPlusTariff2 {
            get {
                return ResourceManager.GetString("ActiveDirectPlusTariff2", resourceCulture);
            }
        }
        
        public static string ActiveDirectPlusTariff3 {
            get {
                return ResourceManager.GetString("ActiveDirectPlusTariff3", resourceCulture);
            }
        }
        
        public static string ActiveDirectPlusTariff4 {
            get {
                return ResourceManager.GetString("ActiveDirectPlusTariff4", resourceCulture);
            }
        }
        
        public static string ActiveDirectPlusTariffSumm {
            get {
                return ResourceManager.GetString("ActiveDirectPlusTariffSumm", resourceCulture);
            }
        }
        
        public static string ActiveDirectPower {
            get {
                return ResourceManager.GetString("ActiveDirectPower", resourceCulture);
            }
        }
        
        public static string ActivePeakHoursCalendar {
            get {
                return ResourceManager.GetString("ActivePeakHoursCalendar", resourceCulture);
            }
        }
        
        public static string ActivePower {
            get {
                return ResourceManager.GetString("ActivePower", resourceCulture);
            }
        }
        
        public static string ActivePowerConsumption {
            get {
                return ResourceManager.GetString("ActivePowerConsumption", resourceCulture);
            }
        }
        
        public static string ActivePowerDecimalPointPosition {
            get {
                return ResourceManager.GetString("ActivePowerDecimalPointPosition", resourceCulture);
            }
        }
        
        public static string ActivePowerGeneration {
            get {
                return ResourceManager.GetString("ActivePowerGeneration", resourceCulture);
            }
        }
        
        public static string ActivePowerGenerationConsumption {
            get {
                return ResourceManager.GetString("ActivePowerGenerationConsumption", resourceCulture);
            }
        }
        
        public static string ActivePowerUnits {
            get {
                return ResourceManager.GetString("ActivePowerUnits", resourceCulture);
            }
        }
        
        public static string ActivePowerWithoutUnits {
            get {
                return ResourceManager.GetString("ActivePowerWithoutUnits", resourceCulture);
            }
        }
        
        public static string ActiveReactiveEnergyConstant {
            get {
                return ResourceManager.GetString("ActiveReactiveEnergyConstant", resourceCulture);
            }
        }
        
        public static string ActiveReverseEnergy {
            get {
                return ResourceManager.GetString("ActiveReverseEnergy", resourceCulture);
            }
        }
        
        public static string ActiveReverseEnergyA {
            get {
                return ResourceManager.GetString("ActiveReverseEnergyA", resourceCulture);
            }
        }
        
        public static string ActiveReverseEnergyB {
            get {
                return ResourceManager.GetString("ActiveReverseEnergyB", resourceCulture);
            }
        }
        
        public static string ActiveReverseEnergyC {
            get {
                return ResourceManager.GetString("ActiveReverseEnergyC", resourceCulture);
            }
        }
        
        public static string ActiveTariffCalendar {
            get {
                return ResourceManager.GetString("ActiveTariffCalendar", resourceCulture);
            }
        }
        
        public static string ActiveTariffCalendarProcessingFailed {
            get {
                return ResourceManager.GetString("ActiveTariffCalendarProcessingFailed", resourceCulture);
            }
        }
        
        public static string ActiveThreshold {
            get {
                return ResourceManager.GetString("ActiveThreshold", resourceCulture);
            }
        }
        
        public static string ActiveThresholdLimiter {
            get {
                return ResourceManager.GetString("ActiveThresholdLimiter", resourceCulture);
            }
        }
        
        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        public static string AddAll {
            get {
                return ResourceManager.GetString("AddAll", resourceCulture);
            }
        }
        
        public static string AddChannel {
            get {
                return ResourceManager.GetString("AddChannel", resourceCulture);
            }
        }
        
        public static string AddConfigDisplayFailed {
            get {
                return ResourceManager.GetString("AddConfigDisplayFailed", resourceCulture);
            }
        }
        
        public static string AddConfigProfileTooltip {
            get {
                return ResourceManager.GetString("AddConfigProfileTooltip", resourceCulture);
            }
        }
        
        public static string AddDevice {
            get {
                return ResourceManager.GetString("AddDevice", resourceCulture);
            }
        }
        
        public static string AddDeviceErrorOnIncorrectSerialNumber {
            get {
                return ResourceManager.GetString("AddDeviceErrorOnIncorrectSerialNumber", resourceCulture);
            }
        }
        
        public static string AddDeviceParametersToBufferToolTip {
            get {
                return ResourceManager.GetString("AddDeviceParametersToBufferToolTip", resourceCulture);
            }
        }
        
        public static string AddDevices {
            get {
                return ResourceManager.GetString("AddDevices", resourceCulture);
            }
        }
        
        public static string AddDeviceToChannel {
            get {
                return ResourceManager.GetString("AddDeviceToChannel", resourceCulture);
            }
        }
        
        public static string AddedDevices {
            get {
                return ResourceManager.GetString("AddedDevices", resourceCulture);
            }
        }
        
        public static string AddFolder {
            get {
                return ResourceManager.GetString("AddFolder", resourceCulture);
            }
        }
        
        public static string AddFromCommunicator {
            get {
                return ResourceManager.GetString("AddFromCommunicator", resourceCulture);
            }
        }
        
        public static string AddFromFile {
            get {
                return ResourceManager.GetString("AddFromFile", resourceCulture);
            }
        }
        
        public static string AddIndicatorPrompt1 {
            get {
                return ResourceManager.GetString("AddIndicatorPrompt1", resourceCulture);
            }
        }
        
        public static string AddingProfile {
            get {
                return ResourceManager.GetString("AddingProfile", resourceCulture);
            }
        }
        
        public static string AdditionalOptions {
            get {
                return ResourceManager.GetString("AdditionalOptions", resourceCulture);
            }
        }
        
        public static string AdditionalServer {
            get {
                return ResourceManager.GetString("AdditionalServer", resourceCulture);
            }
        }
        
        public static string AddProfileFailed {
            get {
                return ResourceManager.GetString("AddProfileFailed", resourceCulture);
            }
        }
        
        public static string AddRecord {
            get {
                return ResourceManager.GetString("AddRecord", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string AddressSpace {
            get {
                return ResourceManager.GetString("AddressSpace", resourceCulture);
            }
        }
        
        public static string AddressSpaceDbFileFilter {
            get {
                return ResourceManager.GetString("AddressSpaceDbFileFilter", resourceCulture);
            }
        }
        
        public static string AddressSpaceMigration {
            get {
                return ResourceManager.GetString("AddressSpaceMigration", resourceCulture);
            }
        }
        
        public static string AddressStructureSize {
            get {
                return ResourceManager.GetString("AddressStructureSize", resourceCulture);
            }
        }
        
        public static string AddressZigBee {
            get {
                return ResourceManager.GetString("AddressZigBee", resourceCulture);
            }
        }
        
        public static string AddSerialNumber {
            get {
                return ResourceManager.GetString("AddSerialNumber", resourceCulture);
            }
        }
        
        public static string AddSeveralDevices {
            get {
                return ResourceManager.GetString("AddSeveralDevices", resourceCulture);
            }
        }
        
        public static string AddTariffCalendarFailed {
            get {
                return ResourceManager.GetString("AddTariffCalendarFailed", resourceCulture);
            }
        }
        
        public static string AddTariffCalendarPrompt {
            get {
                return ResourceManager.GetString("AddTariffCalendarPrompt", resourceCulture);
            }
        }
        
        public static string AddYearSchedulePrompt {
            get {
                return ResourceManager.GetString("AddYearSchedulePrompt", resourceCulture);
            }
        }
        
        public static string AdminVALNEVIAPassword {
            get {
                return ResourceManager.GetString("AdminVALNEVIAPassword", resourceCulture);
            }
        }
        
        public static string AdminPassword {
            get {
                return ResourceManager.GetString("AdminPassword", resourceCulture);
            }
        }
        
        public static string AdModule {
            get {
                return ResourceManager.GetString("AdModule", resourceCulture);
            }
        }
        
        public static string AdPeriod {
            get {
                return ResourceManager.GetString("AdPeriod", resourceCulture);
            }
        }
        
        public static string AdSettings {
            get {
                return ResourceManager.GetString("AdSettings", resourceCulture);
            }
        }
        
        public static string AES128 {
            get {
                return ResourceManager.GetString("AES128", resourceCulture);
            }
        }
        
        public static string AgentWithOutDeviceError {
            get {
                return ResourceManager.GetString("AgentWithOutDeviceError", resourceCulture);
            }
        }
        
        public static string AggregatedJournals {
            get {
                return ResourceManager.GetString("AggregatedJournals", resourceCulture);
            }
        }
        
        public static string AggregatedProfiles {
            get {
                return ResourceManager.GetString("AggregatedProfiles", resourceCulture);
            }
        }
        
        public static string Agreed {
            get {
                return ResourceManager.GetString("Agreed", resourceCulture);
            }
        }
        
        public static string AlarmAdj {
            get {
                return ResourceManager.GetString("AlarmAdj", resourceCulture);
            }
        }
        
        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }
        
        public static string AllDevicesCount {
            get {
                return ResourceManager.GetString("AllDevicesCount", resourceCulture);
            }
        }
        
        public static string AllIsFine {
            get {
                return ResourceManager.GetString("AllIsFine", resourceCulture);
            }
        }
        
        public static string AllowableDeviation {
            get {
                return ResourceManager.GetString("AllowableDeviation", resourceCulture);
            }
        }
        
        public static string Allowed {
            get {
                return ResourceManager.GetString("Allowed", resourceCulture);
            }
        }
        
        public static string AllRecords {
            get {
                return ResourceManager.GetString("AllRecords", resourceCulture);
            }
        }
        
        public static string AllRecordsByIndex {
            get {
                return ResourceManager.GetString("AllRecordsByIndex", resourceCulture);
            }
        }
        
        public static string AllRightsReserved {
            get {
                return ResourceManager.GetString("AllRightsReserved", resourceCulture);
            }
        }
        
        public static string AMinus1Table {
            get {
                return ResourceManager.GetString("AMinus1Table", resourceCulture);
            }
        }
        
        public static string AMinus2Table {
            get {
                return ResourceManager.GetString("AMinus2Table", resourceCulture);
            }
        }
        
        public static string AMinus3Table {
            get {
                return ResourceManager.GetString("AMinus3Table", resourceCulture);
            }
        }
        
        public static string AMinus4Table {
            get {
                return ResourceManager.GetString("AMinus4Table", resourceCulture);
            }
        }
        
        public static string AMinus5Table {
            get {
                return ResourceManager.GetString("AMinus5Table", resourceCulture);
            }
        }
        
        public static string AMinus6Table {
            get {
                return ResourceManager.GetString("AMinus6Table", resourceCulture);
            }
        }
        
        public static string AMinus7Table {
            get {
                return ResourceManager.GetString("AMinus7Table", resourceCulture);
            }
        }
        
        public static string AMinus8Table {
            get {
                return ResourceManager.GetString("AMinus8Table", resourceCulture);
            }
        }
        
        public static string AMinusA {
            get {
                return ResourceManager.GetString("AMinusA", resourceCulture);
            }
        }
        
        public static string AMinusABC {
            get {
                return ResourceManager.GetString("AMinusABC", resourceCulture);
            }
        }
        
        public static string AMinusB {
            get {
                return ResourceManager.GetString("AMinusB", resourceCulture);
            }
        }
        
        public static string AMinusC {
            get {
                return ResourceManager.GetString("AMinusC", resourceCulture);
            }
        }
        
        public static string AMinusTable {
            get {
                return ResourceManager.GetString("AMinusTable", resourceCulture);
            }
        }
        
        public static string Amount_lower_case {
            get {
                return ResourceManager.GetString("Amount_lower_case", resourceCulture);
            }
        }
        
        public static string AmountOfRetry {
            get {
                return ResourceManager.GetString("AmountOfRetry", resourceCulture);
            }
        }
        
        public static string Amperage {
            get {
                return ResourceManager.GetString("Amperage", resourceCulture);
            }
        }
        
        public static string AmperagePercentFromImax {
            get {
                return ResourceManager.GetString("AmperagePercentFromImax", resourceCulture);
            }
        }
        
        public static string AmperageTransformators {
            get {
                return ResourceManager.GetString("AmperageTransformators", resourceCulture);
            }
        }
        
        public static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }
        
        public static string AngleBetweenPhases {
            get {
                return ResourceManager.GetString("AngleBetweenPhases", resourceCulture);
            }
        }
        
        public static string AngleDeg {
            get {
                return ResourceManager.GetString("AngleDeg", resourceCulture);
            }
        }
        
        public static string AnswerTimeout {
            get {
                return ResourceManager.GetString("AnswerTimeout", resourceCulture);
            }
        }
        
        public static string AnyNetwork {
            get {
                return ResourceManager.GetString("AnyNetwork", resourceCulture);
            }
        }
        
        public static string APlus1Table {
            get {
                return ResourceManager.GetString("APlus1Table", resourceCulture);
            }
        }
        
        public static string APlus2Table {
            get {
                return ResourceManager.GetString("APlus2Table", resourceCulture);
            }
        }
        
        public static string APlus3Table {
            get {
                return ResourceManager.GetString("APlus3Table", resourceCulture);
            }
        }
        
        public static string APlus4Table {
            get {
                return ResourceManager.GetString("APlus4Table", resourceCulture);
            }
        }
        
        public static string APlus5Table {
            get {
                return ResourceManager.GetString("APlus5Table", resourceCulture);
            }
        }
        
        public static string APlus6Table {
            get {
                return ResourceManager.GetString("APlus6Table", resourceCulture);
            }
        }
        
        public static string APlus7Table {
            get {
                return ResourceManager.GetString("APlus7Table", resourceCulture);
            }
        }
        
        public static string APlus8Table {
            get {
                return ResourceManager.GetString("APlus8Table", resourceCulture);
            }
        }
        
        public static string APlusA {
            get {
                return ResourceManager.GetString("APlusA", resourceCulture);
            }
        }
        
        public static string APlusABC {
            get {
                return ResourceManager.GetString("APlusABC", resourceCulture);
            }
        }
        
        public static string APlusB {
            get {
                return ResourceManager.GetString("APlusB", resourceCulture);
            }
        }
        
        public static string APlusC {
            get {
                return ResourceManager.GetString("APlusC", resourceCulture);
            }
        }
        
        public static string APlusTable {
            get {
                return ResourceManager.GetString("APlusTable", resourceCulture);
            }
        }
        
        public static string Apn1 {
            get {
                return ResourceManager.GetString("Apn1", resourceCulture);
            }
        }
        
        public static string Apn2 {
            get {
                return ResourceManager.GetString("Apn2", resourceCulture);
            }
        }
        
        public static string ApplyChangesAndRebootSwift {
            get {
                return ResourceManager.GetString("ApplyChangesAndRebootSwift", resourceCulture);
            }
        }
        
        public static string ApplyParametersFromBufferToDeviceToolTip {
            get {
                return ResourceManager.GetString("ApplyParametersFromBufferToDeviceToolTip", resourceCulture);
            }
        }
        
        public static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        
        public static string ApproverPosition {
            get {
                return ResourceManager.GetString("ApproverPosition", resourceCulture);
            }
        }
        
        public static string ApproverSurname {
            get {
                return ResourceManager.GetString("ApproverSurname", resourceCulture);
            }
        }
        
        public static string Archive {
            get {
                return ResourceManager.GetString("Archive", resourceCulture);
            }
        }
        
        public static string AreYouAgreeToDownloadAndInstallSqlLocalDb {
            get {
                return ResourceManager.GetString("AreYouAgreeToDownloadAndInstallSqlLocalDb", resourceCulture);
            }
        }
        
        public static string AreYouAgreeToInstallSqlLocalDb {
            get {
                return ResourceManager.GetString("AreYouAgreeToInstallSqlLocalDb", resourceCulture);
            }
        }
        
        public static string AssemblyCompanyNameAndAddress {
            get {
                return ResourceManager.GetString("AssemblyCompanyNameAndAddress", resourceCulture);
            }
        }
        
        public static string AsyncMode {
            get {
                return ResourceManager.GetString("AsyncMode", resourceCulture);
            }
        }
        
        public static string Atribute {
            get {
                return ResourceManager.GetString("Atribute", resourceCulture);
            }
        }
        
        public static string AttachCommunicatorsAtTop {
            get {
                return ResourceManager.GetString("AttachCommunicatorsAtTop", resourceCulture);
            }
        }
        
        public static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        
        public static string AtTheEndOfLastBillingPeriod {
            get {
                return ResourceManager.GetString("AtTheEndOfLastBillingPeriod", resourceCulture);
            }
        }
        
        public static string AtThisMoment {
            get {
                return ResourceManager.GetString("AtThisMoment", resourceCulture);
            }
        }
        
        public static string AuthenticationError {
            get {
                return ResourceManager.GetString("AuthenticationError", resourceCulture);
            }
        }
        
        public static string AuthenticationKey {
            get {
                return ResourceManager.GetString("AuthenticationKey", resourceCulture);
            }
        }
        
        public static string AuthLevel {
            get {
                return ResourceManager.GetString("AuthLevel", resourceCulture);
            }
        }
        
        public static string AuthoriazationParametersForDeviceConnecting {
            get {
                return ResourceManager.GetString("AuthoriazationParametersForDeviceConnecting", resourceCulture);
            }
        }
        
        public static string Authorization {
            get {
                return ResourceManager.GetString("Authorization", resourceCulture);
            }
        }
        
        public static string AuthorizationLevelWhenCommunicating {
            get {
                return ResourceManager.GetString("AuthorizationLevelWhenCommunicating", resourceCulture);
            }
        }
        
        public static string AuthorizationList {
            get {
                return ResourceManager.GetString("AuthorizationList", resourceCulture);
            }
        }
        
        public static string AuthorizationLists {
            get {
                return ResourceManager.GetString("AuthorizationLists", resourceCulture);
            }
        }
        
        public static string AuthParam {
            get {
                return ResourceManager.GetString("AuthParam", resourceCulture);
            }
        }
        
        public static string Auto {
            get {
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }
        
        public static string AutoEnabled {
            get {
                return ResourceManager.GetString("AutoEnabled", resourceCulture);
            }
        }
        
        public static string AutoLoop {
            get {
                return ResourceManager.GetString("AutoLoop", resourceCulture);
            }
        }
        
        public static string AutomaticNewPasswordsDistribution {
            get {
                return ResourceManager.GetString("AutomaticNewPasswordsDistribution", resourceCulture);
            }
        }
        
        public static string AutomaticPasswordsChange {
            get {
                return ResourceManager.GetString("AutomaticPasswordsChange", resourceCulture);
            }
        }
        
        public static string AutomaticPasswordsDistributionAttention {
            get {
                return ResourceManager.GetString("AutomaticPasswordsDistributionAttention", resourceCulture);
            }
        }
        
        public static string AutoModeSettings {
            get {
                return ResourceManager.GetString("AutoModeSettings", resourceCulture);
            }
        }
        
        public static string AutoOnRaisingThresholds {
            get {
                return ResourceManager.GetString("AutoOnRaisingThresholds", resourceCulture);
            }
        }
        
        public static string AutoscrollSequence {
            get {
                return ResourceManager.GetString("AutoscrollSequence", resourceCulture);
            }
        }
        
        public static string AutoSelectLanguage {
            get {
                return ResourceManager.GetString("AutoSelectLanguage", resourceCulture);
            }
        }
        
        public static string AutoSwitchOnDailyLimit {
            get {
                return ResourceManager.GetString("AutoSwitchOnDailyLimit", resourceCulture);
            }
        }
        
        public static string AvgOnInterval {
            get {
                return ResourceManager.GetString("AvgOnInterval", resourceCulture);
            }
        }
        
        public static string BackupServer {
            get {
                return ResourceManager.GetString("BackupServer", resourceCulture);
            }
        }
        
        public static string Bad {
            get {
                return ResourceManager.GetString("Bad", resourceCulture);
            }
        }
        
        public static string BadConnectQuality {
            get {
                return ResourceManager.GetString("BadConnectQuality", resourceCulture);
            }
        }
        
        public static string BadNetworkAddress {
            get {
                return ResourceManager.GetString("BadNetworkAddress", resourceCulture);
            }
        }
        
        public static string BasedOnDataFrom {
            get {
                return ResourceManager.GetString("BasedOnDataFrom", resourceCulture);
            }
        }
        
        public static string BaseReserveStation {
            get {
                return ResourceManager.GetString("BaseReserveStation", resourceCulture);
            }
        }
        
        public static string BaseStation {
            get {
                return ResourceManager.GetString("BaseStation", resourceCulture);
            }
        }
        
        public static string BaseStationPriority {
            get {
                return ResourceManager.GetString("BaseStationPriority", resourceCulture);
            }
        }
        
        public static string BatteryChargeWithPercent {
            get {
                return ResourceManager.GetString("BatteryChargeWithPercent", resourceCulture);
            }
        }
        
        public static string BatteryIsLow {
            get {
                return ResourceManager.GetString("BatteryIsLow", resourceCulture);
            }
        }
        
        public static string Begin {
            get {
                return ResourceManager.GetString("Begin", resourceCulture);
            }
        }
        
        public static string BeginningOfIntervalMustBeLessThanItsEnd {
            get {
                return ResourceManager.GetString("BeginningOfIntervalMustBeLessThanItsEnd", resourceCulture);
            }
        }
        
        public static string BigDataDelayTitle {
            get {
                return ResourceManager.GetString("BigDataDelayTitle", resourceCulture);
            }
        }
        
        public static string BillingProfile3Phases {
            get {
                return ResourceManager.GetString("BillingProfile3Phases", resourceCulture);
            }
        }
        
        public static string BinaryInputsStateChanging {
            get {
                return ResourceManager.GetString("BinaryInputsStateChanging", resourceCulture);
            }
        }
        
        public static string BLEBled112 {
            get {
                return ResourceManager.GetString("BLEBled112", resourceCulture);
            }
        }
        
        public static string BLEWinRT {
            get {
                return ResourceManager.GetString("BLEWinRT", resourceCulture);
            }
        }
        
        public static string Bluetooth {
            get {
                return ResourceManager.GetString("Bluetooth", resourceCulture);
            }
        }
        
        public static string BounceSuppressionTime {
            get {
                return ResourceManager.GetString("BounceSuppressionTime", resourceCulture);
            }
        }
        
        public static string BrigadeMemeberPosition {
            get {
                return ResourceManager.GetString("BrigadeMemeberPosition", resourceCulture);
            }
        }
        
        public static string BrigadierPosition {
            get {
                return ResourceManager.GetString("BrigadierPosition", resourceCulture);
            }
        }
        
        public static string BroadcastKey {
            get {
                return ResourceManager.GetString("BroadcastKey", resourceCulture);
            }
        }
        
        public static string BT {
            get {
                return ResourceManager.GetString("BT", resourceCulture);
            }
        }
        
        public static string ByAdditionTime {
            get {
                return ResourceManager.GetString("ByAdditionTime", resourceCulture);
            }
        }
        
        public static string ByAddress {
            get {
                return ResourceManager.GetString("ByAddress", resourceCulture);
            }
        }
        
        public static string ByCall {
            get {
                return ResourceManager.GetString("ByCall", resourceCulture);
            }
        }
        
        public static string ByCallWithIpFilter {
            get {
                return ResourceManager.GetString("ByCallWithIpFilter", resourceCulture);
            }
        }
        
        public static string ByComment {
            get {
                return ResourceManager.GetString("ByComment", resourceCulture);
            }
        }
        
        public static string ByName {
            get {
                return ResourceManager.GetString("ByName", resourceCulture);
            }
        }
        
        public static string ByPowerOn {
            get {
                return ResourceManager.GetString("ByPowerOn", resourceCulture);
            }
        }
        
        public static string ByReason {
            get {
                return ResourceManager.GetString("ByReason", resourceCulture);
            }
        }
        
        public static string BySchedule {
            get {
                return ResourceManager.GetString("BySchedule", resourceCulture);
            }
        }
        
        public static string C03B {
            get {
                return ResourceManager.GetString("C03B", resourceCulture);
            }
        }
        
        public static string C03BConfigDisplay {
            get {
                return ResourceManager.GetString("C03BConfigDisplay", resourceCulture);
            }
        }
        
        public static string C03BDisplayConfigExportFileFilter {
            get {
                return ResourceManager.GetString("C03BDisplayConfigExportFileFilter", resourceCulture);
            }
        }
        
        public static string C03BDisplayConfigImportFileFilter {
            get {
                return ResourceManager.GetString("C03BDisplayConfigImportFileFilter", resourceCulture);
            }
        }
        
        public static string C040507 {
            get {
                return ResourceManager.GetString("C040507", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CancelAll {
            get {
                return ResourceManager.GetString("CancelAll", resourceCulture);
            }
        }
        
        public static string CancelCommand {
            get {
                return ResourceManager.GetString("CancelCommand", resourceCulture);
            }
        }
        
        public static string Canceling {
            get {
                return ResourceManager.GetString("Canceling", resourceCulture);
            }
        }
        
        public static string CantAddDeviceWithSerialByReason {
            get {
                return ResourceManager.GetString("CantAddDeviceWithSerialByReason", resourceCulture);
            }
        }
        
        public static string Change {
            get {
                return ResourceManager.GetString("Change", resourceCulture);
            }
        }
        
        public static string ChangeInervalProfileStructure {
            get {
                return ResourceManager.GetString("ChangeInervalProfileStructure", resourceCulture);
            }
        }
        
        public static string ChangeLanguage {
            get {
                return ResourceManager.GetString("ChangeLanguage", resourceCulture);
            }
        }
        
        public static string ChangeLanguageMessage {
            get {
                return ResourceManager.GetString("ChangeLanguageMessage", resourceCulture);
            }
        }
        
        public static string ChangeoverDateToSummerTime {
            get {
                return ResourceManager.GetString("ChangeoverDateToSummerTime", resourceCulture);
            }
        }
        
        public static string ChangeoverDateToWinterTime {
            get {
                return ResourceManager.GetString("ChangeoverDateToWinterTime", resourceCulture);
            }
        }
        
        public static string ChangeParameter {
            get {
                return ResourceManager.GetString("ChangeParameter", resourceCulture);
            }
        }
        
        public static string ChangeProfileStructureConfirmation {
            get {
                return ResourceManager.GetString("ChangeProfileStructureConfirmation", resourceCulture);
            }
        }
        
        public static string ChangeZigBeeMode {
            get {
                return ResourceManager.GetString("ChangeZigBeeMode", resourceCulture);
            }
        }
        
        public static string Channel {
            get {
                return ResourceManager.GetString("Channel", resourceCulture);
            }
        }
        
        public static string Channel_1 {
            get {
                return ResourceManager.GetString("Channel_1", resourceCulture);
            }
        }
        
        public static string Channel1 {
            get {
                return ResourceManager.GetString("Channel1", resourceCulture);
            }
        }
        
        public static string Channel2 {
            get {
                return ResourceManager.GetString("Channel2", resourceCulture);
            }
        }
        
        public static string ChannelDebug {
            get {
                return ResourceManager.GetString("ChannelDebug", resourceCulture);
            }
        }
        
        public static string ChannelInterfaces {
            get {
                return ResourceManager.GetString("ChannelInterfaces", resourceCulture);
            }
        }
        
        public static string ChannelName {
            get {
                return ResourceManager.GetString("ChannelName", resourceCulture);
            }
        }
        
        public static string ChannelNotAllowMultiplexing {
            get {
                return ResourceManager.GetString("ChannelNotAllowMultiplexing", resourceCulture);
            }
        }
    }
}
