namespace Valnevia.Data.Space;

/// <summary>
/// Константы (ID) классов объектов (амальгама ранее удалённых из репо файлов ObjectClass.cs и ObjectConsts.cs)
/// </summary>
[Serializable]
public enum ObjectConsts
{
    /// <summary>
    /// The enum has no declared underlying type, so it is int. The values are class identifiers
    /// that get stored and exchanged as numbers, so changing any value breaks existing data.
    /// Renaming a member is safe for numeric storage, but not for anything that stores or parses
    /// the name.
    /// </summary>
    Podstanovka = 30870,
    RelayA = 500267,
    RelayB = 500268,
    RelayC = 500269,
    /// <summary>
    /// This is a sentinel for "all classes". It sits below the other negative markers so it cannot
    /// clash with a real class identifier.
    /// </summary>
    All = -100,
    /// <summary>
    /// Negative values mark synthetic roots and states, not stored classes. Unknown (-1) is the
    /// fallback when a class cannot be resolved.
    /// </summary>
    SunriseRoot = -2,
    Unknown = -1,
    /// <summary>
    /// PhysicRoot takes the value 0. That is also default(ObjectConsts), so an uninitialised field
    /// of this type reads as PhysicRoot and never as Unknown.
    /// </summary>
    PhysicRoot = 0,
    LogicRoot = 1,
    TemplateRoot = 2,
    ProjectRoot = 3,
    TariffCalendarsRoot = 4,
    ConfigsDisplayRoot = 5,
    DomainModelRoot = 6,
    MeasuresRoot = 7,
    /// <summary>
    /// EnergyRoot and EnergoSystem are both 8. Many members in this enum share a value like this.
    /// C# accepts it, but Enum.ToString and Enum.GetName will return only one of the names, and the
    /// language does not specify which. A switch also cannot have case labels for both names.
    /// </summary>
    EnergyRoot = 8,
    /// <summary>
    /// CommunicationRootOld keeps the value 9. CommunicationRoot uses 34, so both kinds of record
    /// can still be told apart.
    /// </summary>
    CommunicationRootOld = 9,
    CommunicationRoot = 34,
    AdministrateRoot = 10,
    /// <summary>
    /// The Er* family uses the 70000 block. ErProfile (70008) is the same value as MeasuresPointER
    /// further down, so those two names are interchangeable at run time.
    /// </summary>
    ErRoot = 70000,
    ErRegion = 70001,
    ErGroup = 70002,
    ErSubstation = 70003,
    ErCustomer = 70004,
    ErTransformer = 70005,
    ErLine = 70006,
    ErDeliveryPoint = 70007,
    ErProfile = 70008,
    ErTSGroup = 70009,
    ErSchemaState = 70010,  // Открытые и закрытые фидеры в схеме и т.д. (не в КП)
    ErExtDevices = 70016,
    ErManualDevices = 70017,
    ErExtDevicesGroup = 70018,
    ErManualDevicesGroup = 70019,
    ErFreeDevices = 70020,
    EventsJournalRoot = 12,
    SunriseConfigurations = 14,
    YearRelayScheduleRoot = 15,
    SystemParametersRoot = 28,
    TimeSyncParamsGroup = 29,
    QueryParamsGroup = 30,
    /// <summary>
    /// QueryParams (26) is aliased by QueryParameters below. A new value must not be given to one
    /// without the other.
    /// </summary>
    QueryParams = 26,
    AccountingSystemParams = 31,

    MaintenanceParams = 35,
    MaintenanceMeteringsParams = 36,
    MaintenanceEventsParams = 37,
    MigrationsRoot = 49,
    MigrationsVersion = 50,
    Migration = 51,
    Alarms = 52,
    AnalLimits = 53,
    CumulativeLimits = 54,
    AlternativeSets = 55,
    AnalLimitsSet = 56,
    CumulativeLimitsSet = 57,
    AnalLimit = 58,
    CumulativeLimit = 59,
    AlternativeValuesSet = 60,
    AlternativeValue = 61,
    ChannelsGroup = 63,
    TitModuleNoOpcAgent = 73,
    TsTiiModuleNoOpcAgent = 74,
    UsoModuleNoOpcAgent = 75,
    TuModuleNoOpcAgent = 137,
    TitInputOfTitModuleNoOpcAgent = 83,
    TitInputOfUsoModuleNoOpcAgent = 195,
    TsTiiInputOfTsModuleNoOpcAgent = 84,
    TsTiiInputOfTuModuleNoOpcAgent = 141,
    TsTiiInputOfUsoModuleNoOpcAgent = 196,
    TuOutputOfUsoModuleNoOpcAgent = 85,
    TuOutputOfTuModuleNoOpcAgent = 140,
    KpMeterGroup = 88,
    KpMeterAgent = 76,
    /// <summary>
    /// This is a device class placed in the 200000–299999 band. By value it therefore falls inside
    /// PhoenixBeginRange..PhoenixEndRange, although its name does not start with Phoenix.
    /// </summary>
    ValneviaC04OfKpDevice = 200039,
    AgentMP04EmbedTsNoOpcAgent = 138,
    MP04EmbedTsGroup = 139,
    AgentMP04EmbedTuNoOpcAgent = 194,
    SaimanChannel = 97,
    SaimanMeterGroup = 98,
    SaimanUspdAgent = 112,
    SaimanUspd = 113,
    ControllerArk2OptNoOpcAgent = 153,
    ControllerArk2NoOpcAgent = 189,
    SubblockTINoOpcAgent = 155,
    ControllerArk2NoOpc = 156,
    SubblockTINoOpc = 158,
    SubblockTII2NoOpc = 159,
    SubblockTIT2NoOpc = 160,
    SubblockTS2NoOpc = 161,
    SubblockTS3NoOpc = 162,
    SubblockTUNoOpc = 163,
    InputTINoOpc = 164,
    InputTIINoOpc = 165,
    InputTITNoOpc = 166,
    InputTSNoOpc = 167,
    InputTS3NoOpc = 168,
    OutputTUNoOpc = 169,
    /// <summary>
    /// SubblockTII2NoOpcAgent, SubblockTITNoOpcAgent, SubblockTIT2NoOpcAgent, SubblockTSNoOpcAgent,
    /// SubblockTS3NoOpcAgent and SubblockTUNoOpcAgent (171–176) are repeated as
    /// Tii2/Tit/Tit2/TsOpt/Ts3/TuSubblockNoOpcAgent in the ГАММА-300М region. Both sets of names
    /// resolve to the same values.
    /// </summary>
    SubblockTII2NoOpcAgent = 171,
    SubblockTITNoOpcAgent = 172,
    SubblockTIT2NoOpcAgent = 173,
    SubblockTSNoOpcAgent = 174,
    SubblockTS3NoOpcAgent = 175,
    SubblockTUNoOpcAgent = 176,
    InputTINoOpcAgent = 170,
    InputTIINoOpcAgent = 177,
    InputTITNoOpcAgent = 178,
    InputTIT2NoOpcAgent = 179,
    InputTSNoOpcAgent = 180,
    InputTS3NoOpcAgent = 181,
    OutputTUNoOpcAgent = 182,
    KpIuGroupNoOpc = 212,
    KpIuPortNoOpc = 213,
    IuState = 245,
    ValneviaDrvParams = 246,
    CommReserveSettings = 254,
    ElehantSGBAgent = 262,
    ElehantSGBDevice = 263,
    ElehantSGBDAgent = 266,
    ElehantSGBDDevice = 267,
    ElehantSonicAgent = 268,
    ElehantSonicDevice = 269,
    ElehantSVDAgent = 270,
    ElehantSVDDevice = 271,
    ElehantSVTAgent = 272,
    ElehantSVTDevice = 273,
    ServerKCM = 470,
    SchedulesGroup = 501000,
    ScheduleRelay = 501001,
    ScheduleTariff = 501002,
    DeviceTemplatesGroup = 502000,
    DeviceTemplate = 502001,
    /// <summary>
    /// Group and MeasuresGroup are both 600033. A Description or a lookup keyed by member name can
    /// land on either name for this value.
    /// </summary>
    Group = 600033,
    Scheme = 600000,
    Project = 600001,
    GraphicStage = 600002,
    Resourse = 600004,
    CalcLosses = 600016,
    GraphicCircle = 600017,
    GraphicRectangle = 600018,
    GraphicTP = 600020,
    GraphicLine = 600021,
    GraphicFeeder = 600022,
    GraphicConsumer = 600023,
    GraphicAccPoint = 600024,
    GraphicSettlement = 600025,
    GraphicStreet = 600026,
    GraphicCell = 600036,
    GraphicAccPointValues = 600039,
    GraphicTMTN = 600040,
    GraphicTMPoint = 600041,
    GraphicStdContainer = 600042,
    GraphicTMSwitch = 600043,
    GraphicStdLine = 600044,
    GraphicBalanseAccPointValues = 600045,
    /// <summary>
    /// The Dm* entries share the 6000xx block with the Graphic* entries. DmStage (600019) falls
    /// between the Graphic values, so this block cannot be read as a contiguous range per prefix.
    /// </summary>
    DmStage = 600019,
    DmTP = 600027,
    DmFeeder = 600028,
    DmLine = 600029,
    DmAccPoint = 600030,
    Acc04kV = 600032,
    DmCell = 600037,
    /// <summary>
    /// DmGroup (1100005) sits in the middle of the ES* block. ES* range checks across
    /// 1100000–1100008 therefore include it.
    /// </summary>
    DmGroup = 1100005,  // папка групп, в которой хранятся группы (старая "моделс хоум")

    /// <summary>
    /// ESRegion and ASDistrict carry the same Description text, "Регион". Their Description
    /// therefore cannot map back to a unique member.
    /// </summary>
    [System.ComponentModel.Description("Регион")]
    ESRegion = 1100000,
    /// <summary>
    /// ESArea..ESBalanceMinus have the same values as ES_District..ES_BalanceGroupMinus further
    /// down. Only the later set carries Descriptions, so which text is read depends on which name
    /// reflection resolves for the value.
    /// </summary>
    ESArea = 1100001,
    ESCenter = 1100002,
    ESFeeder = 1100003,
    ESTP = 1100004,
    ESBalanceGroup = 1100006,
    ESBalancePlus = 1100007,
    ESBalanceMinus = 1100008,
    /// <summary>
    /// The AS* address hierarchy is 601000–601006, ordered from region down to flat. The
    /// Description attributes hold the display names.
    /// </summary>
    [System.ComponentModel.Description("Регион")]
    ASDistrict = 601000,
    [System.ComponentModel.Description("Область")]
    ASArea = 601001,
    [System.ComponentModel.Description("Район")]
    ASRegion = 601002,
    [System.ComponentModel.Description("Населённый пункт")]
    ASSettlement = 601003,
    [System.ComponentModel.Description("Улица")]
    ASStreet = 601004,
    [System.ComponentModel.Description("Здание")]
    ASBuilding = 601005,
    [System.ComponentModel.Description("Квартира")]
    ASFlat = 601006,
    Subscriber = 602000,
    SubscriberContract = 602001,
    /// <summary>
    /// MeasuresRegionER and MeasuresPointER live in the Er* 70000 block, while
    /// MeasuresRegion/MeasuresGroup live in the 600000 block. MeasuresPointER equals ErProfile.
    /// </summary>
    MeasuresRegionER = 70027,
    MeasuresGroup = 600033,
    MeasuresRegion = 600034,
    MeasuresPointER = 70008,
    ConnectImport = 142,
    ConnectDirectCOM = 1050001,
    ConnectDirectTcpIp = 1050002,
    ConnectMb02 = 1050009,
    /// <summary>
    /// The member is marked Obsolete, so any use raises a compiler warning. The value stays
    /// reserved, and ConnectBLE takes the next number.
    /// </summary>
    [System.Obsolete]
    ConnectBluetooth = 1050012,
    ConnectBLE = 1050013,
    ConnectHDLCCom = 1050017,
    ConnectHDLCTcp = 1050018,
    ConnectTcpIpIec = 67,
    PknOpcServerSettings = 1350000,
    PknOutsideDevices = 1040101,
    /// <summary>
    /// Device classes are 10400xx. Each has a matching agent class at 10410xx with the same low
    /// digits, e.g. ValneviaC04 1040004 → ValneviaC04Agent 1041004. A device added here should keep
    /// that offset of 1000.
    /// </summary>
    ValneviaMK01A = 1040001,
    ValneviaC01 = 1040002,
    ValneviaC03 = 1040003,
    ValneviaC03B = 1040028,
    ValneviaC04 = 1040004,
    ValneviaC05 = 1040005,
    ValneviaC07 = 1040007,
    /// <summary>
    /// The Mb02 pair breaks the 10400xx/10410xx pattern: the device is 500311 and its agent is
    /// 500312.
    /// </summary>
    ValneviaMb02 = 500311,
    ValneviaMobileScanner = 1040008,
    Mercury230 = 1040023,
    Mercury233 = 1040024,
    SET_4TM_03 = 1040009,
    VALNEVIA_C_TCP_Scanner = 1040025,
    SpodesDevice = 1040032,
    SpodusDevice = 1040033,
    SpodesThreePhase = 1040053,
    SpodesOnePhase = 1040054,
    CE102 = 1040056,
    CE301 = 1040057,
    CE303 = 1040058,
    CE304 = 1040059,
    CE6850 = 1040060,
    CE6850M = 1040061,
    CE102M = 1040062,
    Saiman1Phase = 1040063,
    Saiman3Phase = 1040064,
    ValneviaMK01WithoutA = 1040055,
    /// <summary>
    /// UnknownDevice and UnknownDeviceAgent follow the device/agent offset like any real model.
    /// </summary>
    UnknownDevice = 1040065,
    ValneviaC05Milandr = 1040067,
    ValneviaMK01AAgent = 1041001,
    ValneviaC01Agent = 1041002,
    ValneviaC03Agent = 1041003,
    ValneviaC03BAgent = 1041028,
    ValneviaC04Agent = 1041004,
    ValneviaC05Agent = 1041005,
    ValneviaC07Agent = 1041007,
    ValneviaMb02Agent = 500312,
    ValneviaMobileScannerAgent = 1041008,
    Mercury230Agent = 1041023,
    Mercury233Agent = 1041024,
    SET_4TM_03Agent = 1041009,
    VALNEVIA_C_TCP_ScannerAgent = 1041025,
    SpodesDeviceAgent = 1041032,
    SpodusDeviceAgent = 1041033,
    SpodesThreePhaseAgent = 1041053,
    SpodesOnePhaseAgent = 1041054,
    ValneviaMK01WithoutAAgent = 1041055,
    CE102Agent = 1041056,
    CE301Agent = 1041057,
    CE303Agent = 1041058,
    CE304Agent = 1041059,
    CE6850Agent = 1041060,
    CE6850MAgent = 1041061,
    CE102MAgent = 1041062,
    Saiman1PhaseAgent = 1041063,
    Saiman3PhaseAgent = 1041064,
    UnknownDeviceAgent = 1041065,
    ValneviaC05MilandrAgent = 1041067,
    OutsideDevices = 2000001,
    VELRENIAOutsideDevices = 500015,
    VELRENIAConfig = 500163,
    CommunicationConfig = 500068,
    RepositoryOfSpecialDays = 500398,
    SpecialDaysTable = 500399,
    IecRespositories = 500527,
    IecRepositoryOfMeterPollingList = 500528,
    IecRepositoryOfThresholds = 500529,
    IecListOfMeterPolling = 500530,
    IecListOfThresholds = 500531,
    SwiftRepoOfRoutesTables = 500593,
    SwiftRoutesTable = 500594,
    IecRepositoryOfDIPollingList = 500579,
    IecListOfDIPolling = 500580,
    SwiftRepositories = 500584,
    SwiftRepoOfGSMScheduleLists = 500756,
    SwiftGSMScheduleList = 500757,
    SwiftRepoOfMeterLists = 500585,
    SwiftMeterList = 500586,
    SwiftRepoOfAddressAndInterfaceLists = 500587,
    SwiftAddressAndInterfaceList = 500588,
    SwiftRepoOfPollMaskOfGeneric = 500595,
    SwiftPollMaskOfGeneric = 500596,
    SwiftRepoOfPollMaskOfQuallity = 500598,
    SwiftPollMaskOfQuallity = 500599,
    SwiftRepoOfPollMaskOfCurrent = 500600,
    SwiftPollMaskOfCurrent = 500601,
    SwiftRepoOfPollMaskOfDi = 500602,
    SwiftPollMaskOfDi = 500603,
    SwiftRepoOfDisplayConfigC03B = 500653,
    SwiftDisplayConfigC03B = 500654,
    SwiftRepoOfAuthLists = 500655,
    SwiftAuthList = 500656,
    SwiftRepoOfTariffCalendarC03B = 500678,
    SwiftRepoOfSpecialDayC03B = 500679,
    SwiftRepoOfPlcRegistrationList = 500740,
    SwiftPlcRegistrationList = 500741,
    /// <summary>
    /// The Link* values at 1000010–1000016 identify link kinds, not object classes. They share this
    /// enum's number space and must stay distinct from the class values.
    /// </summary>
    LinkParent = 1000010,
    LinkOwner = 1000011,
    LinkTag = 1000012,
    LinkCompanion = 1000013,
    LinkDataSource = 1000014,
    LinkTemplate = 1000015,
    LinkBalance = 1000016,
    Debug = 30100,
    /// <summary>
    /// EventStartId marks the start of the event class block. EventTimeSync (1300016) lies inside
    /// it.
    /// </summary>
    EventStartId = 1300000,
    EventTimeSync = 1300016,
    /// <summary>
    /// VELRENIAServerObjectID (500000) is the same value as the start of the 500000 block that holds
    /// VELRENIA, schedule and repository classes.
    /// </summary>
    VELRENIARoot = 500014,
    VELRENIAServerObjectID = 500000,
    VELRENIATcpServerChan = 500306,
    PhoenixServer = 500,
    /// <summary>
    /// PhoenixRoot has the same value as PhoenixBeginRange, 200000, so the lower bound of the range
    /// is itself a class.
    /// </summary>
    PhoenixRoot = 200000,
    PhoenixDirectConnect = 200017,
    PhoenixOpcConnect = 200018,
    PhoenixTemplates = 200032,
    PhoenixControllerRAY_USPD = 200404,
    PhoenixControllerMP04 = 200020,
    PhoenixControllerCP201 = 200101,
    PhoenixControllerCP202 = 200102,
    PhoenixControllerCP203 = 200103,
    PhoenixControllerUSPD = 200123,
    /// <summary>
    /// PhoenixDeviceKPR01 and PhoenixCAN1 are both 210101. They are indistinguishable at run time,
    /// and a switch cannot use both.
    /// </summary>
    PhoenixDeviceKPR01 = 210101,
    PhoenixModuleTIT = 200025,
    PhoenixModuleTS = 200026,
    PhoenixModuleTU = 200027,
    PhoenixModuleUSO = 200028,
    PhoenixInputTIT = 200029,
    PhoenixInputTSInModTS = 200024,
    PhoenixInputTSInUSO = 200030,
    PhoenixOutputTU31 = 200031,
    PhoenixBuiltInCP2TS = 200081,
    PhoenixInputTIT_MP = 200085,
    PhoenixBuiltInUSPDTSCTS = 200258,
    PhoenixBuiltInUSPDTS = 200127,
    PhoenixOpcMP02Template = 200042,
    PhoenixAccounting = 200358,
    PhoenixPeriodsGroups = 200440,
    PhoenixPeriodsJournals = 200441,
    /// <summary>
    /// PhoenixLAN1_CP201..CP203 (200203–200205) are also exposed as LAN_1_1..LAN_1_3. The MP04 LAN
    /// values 210501–210503 are also exposed as LAN_1..LAN_3.
    /// </summary>
    PhoenixLAN1_CP201 = 200203,
    PhoenixLAN1_CP202 = 200204,
    PhoenixLAN1_CP203 = 200205,
    PhoenixLAN1_USPD = 200206,
    PhoenixLAN1_MP04 = 210501,
    PhoenixLAN2_MP04 = 210502,
    PhoenixLAN3_MP04 = 210503,
    PhoenixLAN1_RAY_USPD = 200413,
    PhoenixLAN2_RAY_USPD = 200414,
    PhoenixLAN3_RAY_USPD = 200415,
    PhoenixLAN4_RAY_USPD = 200416,
    PhoenixIPAddress = 210500,
    ChannelRSSet_4TM02 = 200157,
    ChannelRSPSC_TA = 200267,
    ChannelRSPSC = 200269,
    ChannelRSMercury230 = 200266,
    ChannelRSGAMA300 = 200263,
    ChannelRSEPQS = 200255,
    ChannelRSCE102 = 200264,
    ChannelRSCE = 200265,
    ChannelRSABB = 200262,
    ChannelRSA1xx0 = 200260,
    ChannelRSA1800 = 200261,
    CANChannelValnevia01_02_03 = 200168,
    PhoenixConfIU = 200158,
    PhoenixChanalRsIu = 200159,
    PhoenixChanalHelp = 200200,
    PhoenixChanalRSKPR = 200156,
    PhoenixChanalValnevia03 = 200036,
    PhoenixChanalValnevia0102 = 200155,
    PhoenixChanalRSSet = 200268,
    PhoenixChanalLANIu = 200167,
    PhoenixChanalLANMoxa = 200239,
    PhoenixConfAccount = 200250,
    PhoenixCounterBase = 200252,
    PhoenixCAN1 = 210101,
    PhoenixCAN2 = 210102,
    PhoenixOutsideDevices = 2000500,
    PhoenixKPR = 200144,
    PhoenixIU_PU_Analog = 200278,
    PhoenixTM_PU_TSTU = 200279,
    PhoenixIU_PU_TSTU = 200271,
    PhoenixTM_PU_TIT = 200033,
    /// <summary>
    /// The numeric suffixes in PhoenixAnalog155, PhoenixAnalog50, PhoenixInputTS49,
    /// PhoenixOutputTU47, PhoenixHarmonic29 and PhoenixArhive13 are part of the names only. They do
    /// not match the values.
    /// </summary>
    PhoenixAnalog = 200354,
    PhoenixInputTS = 200352,
    PhoenixOutputTU = 200353,
    PhoenixSpecial = 200357,
    PhoenixAnalog155 = 200403,
    PhoenixAnalog50 = 200401,
    PhoenixInputTS49 = 200402,
    PhoenixOutputTU47 = 200277,
    PhoenixHarmonic29 = 200259,
    PhoenixArhive13 = 200256,
    RelayMonitor = 500154,
    DeviceGroup = 500265,
    /// <summary>
    /// PhoenixBeginRange and PhoenixEndRange are inclusive bounds, 200000–299999, for a range test
    /// on a class value. Their count is 299999 − 200000 + 1 = 100000 possible identifiers.
    /// PhoenixBeginIzm (211000) sits inside that range.
    /// </summary>
    PhoenixBeginRange = 200000,
    /// <summary>
    /// This splits the Phoenix range at 211000. Several Phoenix values lie above it, e.g.
    /// PhoenixOwenTRM200 = 250267 and PhoenixAET3xx = 251554. A test of the form "value &gt;=
    /// PhoenixBeginIzm" therefore includes them.
    /// </summary>
    PhoenixBeginIzm = 211000,
    PhoenixEndRange = 299999,
    PhoenixBuiltInUSPDCaseTS = 200257,
    BuiltInMPInputs = 239,
    PhoenixBuiltInMPTS = 200080,
    PhoenixBuiltInMPTU = 210506,
    PhoenixValneviaS01 = 200139,
    PhoenixValneviaS02 = 200140,
    PhoenixValneviaS03 = 200141,
    PhoenixValneviaS07 = 200053,
    /// <summary>
    /// The 25xxxx device values lie inside PhoenixBeginRange..PhoenixEndRange and above
    /// PhoenixBeginIzm.
    /// </summary>
    PhoenixOwenTRM200 = 250267,
    PhoenixOwenTRM200Modbus = 250270,
    PhoenixUp2h = 250011,
    PhoenixIuXml = 200400,
    PhoenixGroupValnevia = 200248,
    PhoenixGroupCEE = 200171,
    PhoenixGroupIU = 200172,
    PhoenixAET1xx = 250037,
    PhoenixAET3xx = 251554,
    PhoenixAET4xx = 251522,
    PhoenixMiCOMP139 = 252690,
    PhoenixMiCOMP435 = 251555,
    PhoenixMiCOMP63 = 250541,
    PhoenixBEMP = 250273,
    PhoenixPC6806_03 = 250266,
    PhoenixPC6806_03M = 250227,
    PhoenixSirius_PHM1 = 250217,
    PhoenixSet4TM = 200231,
    PhoenixTP101 = 250000,
    PhoenixEcra_Spa = 250403,
    PhoenixEcra_IEC = 250435,
    /// <summary>
    /// IU (200153) is a Phoenix-range value with no Phoenix prefix.
    /// </summary>
    IU = 200153,
    PhoenixSet02 = 200154,
    /// <summary>
    /// The Complectation* values are in the 2000000 block, next to OutsideDevices (2000001), not in
    /// the Phoenix range.
    /// </summary>
    ComplectationMP04 = 2000008,
    ComplectationCP02 = 2000004,
    ComplectationUSPD = 2000009,
    /// <summary>
    /// LAN_1..LAN_3 have the same values as PhoenixLAN1_MP04..PhoenixLAN3_MP04.
    /// </summary>
    LAN_1 = 210501,
    LAN_2 = 210502,
    LAN_3 = 210503,
    /// <summary>
    /// RS232 (210202) is in the same 2102xx/2105xx sub-block as the CAN and LAN ports.
    /// </summary>
    RS232 = 210202,
    /// <summary>
    /// LAN_1_1..LAN_1_3 have the same values as PhoenixLAN1_CP201..PhoenixLAN1_CP203.
    /// </summary>
    LAN_1_1 = 200203,
    LAN_1_2 = 200204,
    LAN_1_3 = 200205,
    TypeStation = 12513,
    MeasuresRepository = 1100009,
    /// <summary>
    /// RelayABC (500266) sits directly before RelayA/B/C (500267–500269), and RelayLine (500270)
    /// sits directly after them.
    /// </summary>
    RelayABC = 500266,
    RelayLine = 500270,
    UserConfigurations = 601016,
    GraphAndMeasuresConfigurations = 601015,
    GraphAndMeasuresConfig = 601018,
    EventsConfigurations = 601019,
    EventsConfiguration = 601020,
    TariffCalendar = 1060000,
    DisplayConfig = 1060001,
    YearRelaySchedule = 1060002,
    Recommutation = 500346,
    VELRENIAValneviaC04 = 500006,
    VELRENIAValneviaC05 = 500156,
    VELRENIAValneviaC07 = 500221,
    VELRENIAValneviaMK01 = 500028,
    JrnlLinks = 24,
    /// <summary>
    /// JrnlRegistrations and JrnlUSPDRegistrations are both 500217.
    /// </summary>
    JrnlRegistrations = 500217,
    JrnlMonitorings = 500218,
    JrnlConfigurations = 500274,
    JrnlNotErasable = 500344,
    /// <summary>
    /// JrnlExceptions is 500352, which is not unique within the 5003xx journal numbers. The USPD
    /// journal range that follows is not contiguous: it runs 500347–500351 and then continues at
    /// 500394.
    /// </summary>
    JrnlExceptions = 500352,
    /// <summary>
    /// The Profile, ProfileDay and ProfileMonth values are not in period order: ProfileMonth
    /// (1500040) is lower than ProfileDay (1500050).
    /// </summary>
    Profile = 1500010,
    ProfileDay = 1500050,
    ProfileMonth = 1500040,
    /// <summary>
    /// VELRENIA profiles come as a total plus per-phase A/B/C classes. The numbering is not uniform: Day
    /// A/B/C are 500241–500243, while Month A/B/C are 500238–500240.
    /// </summary>
    VELRENIAProfile = 500234,
    VELRENIAProfileA = 500244,
    VELRENIAProfileB = 500245,
    VELRENIAProfileC = 500246,
    VELRENIAProfileDay = 500235,
    VELRENIAProfileDayA = 500241,
    VELRENIAProfileDayB = 500242,
    VELRENIAProfileDayC = 500243,
    VELRENIAProfileMonth = 500236,
    VELRENIAProfileMonthA = 500238,
    VELRENIAProfileMonthB = 500239,
    VELRENIAProfileMonthC = 500240,
    JrnlEPCPositiveChanges = 500335,
    JrnlEPCRandomEvents = 500336,
    JrnlEPCStatisticsAboutALastingChange = 500337,
    JrnlEPCOfTheStatisticsOfRandomEvents = 500338,
    JrnlUSPDIndicationOfMonth = 500348,
    JrnlUSPDTimeDifference = 500349,
    JrnlUSPDRegistrations = 500217,
    JrnlUSPDChangeKoef = 500351,
    JrnlUSPDEventsMeters = 500350,
    JrnlUSPDIndicationOfDay = 500347,
    JrnlUSPDIndicationOfIntervals = 500394,

    /// <summary>
    /// This is an alias defined through another member, not a literal. It always follows
    /// QueryParams.
    /// </summary>
    QueryParameters = QueryParams, // 26 
    /// <summary>
    /// TimeSyncParameters (27) and TimeSyncParamsGroup (29) are different classes.
    /// </summary>
    TimeSyncParameters = 27,

    /// <summary> Энергосистема </summary>
    [System.ComponentModel.Description("Энергосистема")]
    EnergoSystem = 8,

    /// <summary> Район </summary>
    [System.ComponentModel.Description("Рaйон")]
    ES_District = 1100001,

    /// <summary> Центр питания </summary>
    [System.ComponentModel.Description("Центр питания")]
    ES_FeedingCenter = 1100002,

    /// <summary> Фидер </summary>
    [System.ComponentModel.Description("Фидер")]
    ES_Feeder = 1100003,

    /// <summary> Трансформаторная подстанция </summary>
    [System.ComponentModel.Description("Трансформаторная подстанция")]
    ES_Substation = 1100004,

    /// <summary> Балансная группа </summary>
    [System.ComponentModel.Description("Балансная группа")]
    ES_BalanceGroup = 1100006,

    /// <summary> Балансная группа + </summary>
    [System.ComponentModel.Description("Балансная группа +")]
    ES_BalanceGroupPlus = 1100007,

    /// <summary> Балансная группа - </summary>
    [System.ComponentModel.Description("Балансная группа -")]
    ES_BalanceGroupMinus = 1100008,

    /// <summary> Точка подключения </summary>
    [System.ComponentModel.Description("Точка подключения")]
    ES_PointConnection = 600035,

    /// <summary>
    /// This value (100138) falls between ProcessesOfObject (100123) and ProcessOfObject (100136) in
    /// the 1001xx production block.
    /// </summary>
    [System.ComponentModel.Description("Описание присоединения точки подключения")]
    PointConnectionDescription = 100138,

    /// <summary> Ячейка ПС </summary>
    [System.ComponentModel.Description("Ячейка ПС")]
    ES_SubstationCell = 1100029,

    /// <summary>
    /// Ручной счетчик
    /// </summary>
    [System.ComponentModel.Description("Ручной счетчик")]
    HandleElectricCounter = 1040027,

    /// <summary>
    /// Ручной счетчик (Агент)
    /// </summary>
    [System.ComponentModel.Description("Ручной счетчик(Агент)")]
    HandleElectricCounterAgent = 1041027,

    /// <summary>
    /// Справочники
    /// </summary>
    [System.ComponentModel.Description("Справочники")]
    Handbooks = 100009,

    #region Производство
    /// <summary>
    /// Regions (folder, 100104) has a higher value than Region (item, 100100). Folder/item pairs in
    /// this block are not ordered by value.
    /// </summary>
    [System.ComponentModel.Description("Месторождения")]
    Regions = 100104,
    [System.ComponentModel.Description("Месторождение")]
    Region = 100100,

    /// <summary> Процессы </summary>
    [System.ComponentModel.Description("Справочник процессов")]
    Processes = 100103,
    /// <summary>
    /// Process (100102) is lower than Processes (100103).
    /// </summary>
    [System.ComponentModel.Description("Процесс в справочнике")]
    Process = 100102,

    /// <summary> Процесс объекта </summary>
    [System.ComponentModel.Description("Процессы объекта")]
    ProcessesOfObject = 100123,
    /// <summary>
    /// ProcessOfObject (100136) sits apart from ProcessesOfObject (100123).
    /// </summary>
    [System.ComponentModel.Description("Процесс объекта")]
    ProcessOfObject = 100136,

    /// <summary> Элетросеть </summary>
    ElectricNets = 101000,
    /// <summary> Подстанция РЭС </summary>
    Substation = 101001,
    /// <summary> Раздел РЭС </summary>
    Section = 101002,
    /// <summary> Уровень напряжения </summary>
    Ulevel = 101003,
    /// <summary> Ввод </summary>
    Vvod = 101004,
    /// <summary> Ячейка </summary>
    Cell = 101006,
    /// <summary>
    /// Tsn (101005) falls between Vvod (101004) and Cell (101006) by value, although it is declared
    /// after them.
    /// </summary>
    Tsn = 101005,

    #region Добыча нефти
    /// <summary> Корневая папка в дереве объектов </summary>
    OilProductionRoot = 100000,
    /// <summary>
    /// OilProdConfiguration and AspdConfigRoot are both 110114.
    /// </summary>
    OilProdConfiguration = 110114,
    #region Калькулятор
    /// <summary> Расчетные модули </summary>
    [System.ComponentModel.Description("Расчетные модули")]
    CalcModulesRoot = 110113,
    /// <summary> Конфигурация модуля</summary>
    [System.ComponentModel.Description("Расчетные модули:Конфигурация модуля")]
    CalcModuleConfig = 110115,
    /// <summary> Алгоритмы</summary>
    [System.ComponentModel.Description("Расчетные модули:Алгоритмы")]
    CalcModuleAlgorithms = 110123,
    /// <summary> Базовый алгоритм </summary>
    [System.ComponentModel.Description("Расчетные модули:Базовый алгоритм")]
    CalcModuleAlgorithmBase = 110127,
    /// <summary> Алгоритм расчёта наработки </summary>
    [System.ComponentModel.Description("Алгоритм расчета наработки")]
    CalcModuleAlgWorktime = 110124,
    /// <summary> Алгоритм расчёта энергии по мощности и наработке </summary>
    [System.ComponentModel.Description("Алгоритм расчета энергии по мощности и наработке")]
    CalcModuleAlgEnergyByPower = 110125,
    /// <summary> Алгоритм расчёта КПД ППД </summary>
    [System.ComponentModel.Description("Алгоритм расчета УРЭ насосов КНС")]
    CalcModuleAlgPpdKnsPumpsEff = 110126,
    /// <summary> Алгоритм расчёта УРЭ насосов ПиТ </summary>
    [System.ComponentModel.Description("Алгоритм расчета УРЭ насосов ПиТ")]
    CalcModuleAlgPitPumpsEff = 110135,
    /// <summary> Алгоритм расчета закачки насоса</summary>
    [System.ComponentModel.Description("Алгоритм расчета закачки насоса по закачке блока(по давлению)")]
    CalcModuleAlgPumpsBlockPumpSupplyByPressure = 110136,
    /// <summary>Алгоритм расчета закачки насоса по закачке блока(по энергии)</summary>
    [System.ComponentModel.Description("Алгоритм расчета закачки насоса по закачке блока(по энергии)")]
    CalcModuleAlgPumpsBlockPumpSupplyByEnergy = 110137,
    /// <summary> Алгоритм расчета э/э насоса по т.п. и ЧРП </summary>
    [System.ComponentModel.Description("Алгоритм расчета э/э насоса по т.п. и ЧРП")]
    CalcModuleAlgPumpsEnergy = 110138,
    /// <summary>Алгоритм расчета  по энергии УРЭ ЭЦН</summary>
    [System.ComponentModel.Description("Алгоритм расчета УРЭ ЭЦН")]
    CalcModuleAlgEspPumpsEff = 110139,
    /// <summary>Алгоритм протяжки данных для дырок в тех.параметрах ЦНС</summary>
    [System.ComponentModel.Description("Алгоритм протяжки данных для дырок в тех.параметрах ЦНС")]
    CalcModuleAlgCnsHollesCorrector = 110145,
    /// <summary> Алгоритм расчета УРЭ компрессора </summary>
    [System.ComponentModel.Description("РМ:Алгоритм расчета УРЭ компрессора")]
    CalcModuleAlgComporessorEff = 100127,
    /// <summary> Алгоритм расчета дебита газа агрегата по дебиту блока с учетом энергии </summary>
    [System.ComponentModel.Description("РМ:Алгоритм расчета дебита газа агрегата по дебиту блока с учетом энергии")]
    CalcModuleAlgBlockDebitGazByEnegry = 130109,
    /// <summary> Алгоритм расчета отклонения факт. КПД от ср. </summary>
    [System.ComponentModel.Description("РМ:Алгоритм расчета отклонения факт. КПД от ср.")]
    CalcModuleAlgEffDeviationByAve = 110146,
    /// <summary> Алгоритм учета СВ наработки + проверка показаний приборов </summary>
    CalcModuleAlgMechWellEnergy = 110142,
    /// <summary> Алгоритм учета СВ наработки + проверка показаний приборов + комментарий c кодом ННС или ВНР (Врем ежим работы N Час) </summary>
    CalcModuleAlgMechWellEnergyVnr = 110143,
    /// <summary> Алгоритм учета СВ наработки + проверка показаний приборов + комментарий c кодом ННС или ВНР (Врем ежим работы N Час) + получасовый почасовой  </summary>
    CalcModuleAlgMechWellEnergyVnrf = 110144,
    /// <summary> Алгоритм расчета энергии по току напряжению и косинусу </summary>
    [System.ComponentModel.Description("РМ:Алгоритм расчета энергии по току напряжению и косинусу")]
    CalcModuleAlgEnergyByIAndUAndCos = 110147,
    /// <summary> Алгоритм расчета "Расчетных каналов" </summary>
    [System.ComponentModel.Description("РМ:Алгоритм расчета 'Расчетных каналов'")]
    CalcModuleAlgCalcChannels = 110149,
    #endregion

    /// <summary> Группа: Структура ППД </summary>
    [System.ComponentModel.Description("Структура ППД")]
    PpdStruct = 100107,

    /// <summary> Группа: Цеха </summary>
    [System.ComponentModel.Description("Цеха")]
    Departments = 100111,

    /// <summary> Цех </summary>
    [System.ComponentModel.Description("Цех")]
    Department = 100112,

    /// <summary> Папка: Кусты </summary>
    [System.ComponentModel.Description("Кусты")]
    Clusters = 100106,

    /// <summary> Группа: Кусты цеха </summary>
    [System.ComponentModel.Description("Кусты цеха")]
    DepartmentClusters = 100117,

    /// <summary> Кустовая площадка </summary>
    [System.ComponentModel.Description("Куст")]
    Cluster = 100101,

    /// <summary> Группа: Энергообъекты цеха </summary>
    [System.ComponentModel.Description("Энергообъекты цеха")]
    EnergyObjectsDepartment = 100137,

    /// <summary> Скважина </summary>
    [System.ComponentModel.Description("Скважина")]
    Well = 100003,

    /// <summary> Станция управления </summary>
    [System.ComponentModel.Description("Станция управления")]
    ControlStation = 100040,

    /// <summary> Станция управления </summary>
    [System.ComponentModel.Description("Станция управления")]
    HeatingControlStation = 100273,

    /// <summary> КНС </summary>
    [System.ComponentModel.Description("КНС")]
    PpdKns = 100108,

    /// <summary> Группа: Оборудование ППД </summary>
    [System.ComponentModel.Description("Оборудование ППД")]
    PpdEquipment = 100019,

    /// <summary> Блок насосов ППД </summary>
    [System.ComponentModel.Description("Блок насосов ППД")]
    PpdKnsBlock = 100023,

    /// <summary> Насос ППД </summary>
    [System.ComponentModel.Description("Насос ППД")]
    PpdKnsAgregate = 100004,

    /// <summary> Папка: Структура ПиТ </summary>
    [System.ComponentModel.Description("Структура ПиТ")]
    PitStruct = 100113,

    /// <summary> Подразделение структуры ПиТ </summary>
    [System.ComponentModel.Description("Подразделение структуры ПиТ")]
    PitStructSubdivision = 100114,

    /// <summary> Блок насосов ПиТ </summary>
    [System.ComponentModel.Description("Блок насосов ПиТ")]
    PitPumpsBlock = 100115,

    /// <summary> Частотно-регулируемый привод </summary>
    [System.ComponentModel.Description("Частотно-регулируемый привод (ЧРП)")]
    VariableFrequencyDrive = 100116,

    /// <summary> Насос ПиТ </summary>
    [System.ComponentModel.Description("Насос ПиТ")]
    PitDnsAgregate = 100022,

    /// <summary> Сбор и транспорт газа </summary>
    [System.ComponentModel.Description("Сбор и транспорт газа")]
    GasCollectAndTransport = 100120,

    /// <summary> Компрессорная станция </summary>
    [System.ComponentModel.Description("Компрессорная станция")]
    CompressorStation = 100121,

    /// <summary> Компрессор </summary>
    [System.ComponentModel.Description("Компрессор")]
    Compressor = 100122,

    /// <summary> Справочник модели компрессоров </summary>
    [System.ComponentModel.Description("Справочник - модели компрессоров")]
    DictionaryComporessors = 100118,

    /// <summary> Модель компрессора </summary>
    [System.ComponentModel.Description("Справочник - модель компрессора")]
    DictionaryComporessorModel = 100119,


    /// <summary> Справочник - модели оборудования насосных станций</summary>
    DictionaryStationsPumps = 100010,
    /// <summary> Справочник - типы насосов ППД и ПИТ (НАСОСЫ ПОРШНЕВЫЕ и др.)</summary>
    [System.ComponentModel.Description("Типы насосов ППД и ПИТ")]
    DictionaryStationsPumps_PumpType = 100005,
    /// <summary> Справочник - производители насосов ППД и ПИТ</summary>
    DicPumpsPpdAndPitManuf = 100014,
    /// <summary> Типы ПЭД (НАСОСЫ ПОРШНЕВЫЕ и др.)</summary>
    DicEnginesManuf = 100017,
    /// <summary> Справочник - модели оборудования ЭЦН</summary>
    DictionaryEsp = 100011,
    /// <summary> Справочник - производители ЭЦН</summary>
    DicEspManuf = 100015,
    /// <summary> Справочник - модели электродвигателей</summary>
    DictionaryEngines = 100016,
    /// <summary> Справочник - типы электродвигателей</summary>
    [System.ComponentModel.Description("Электродвигатели")]
    DictionaryEngines_EngineType = 100018,
    /// <summary> Типы ЭЦН </summary>
    DictionaryEsps_EspType = 100013,
    /// <summary> Справочник - пласты </summary>
    DictionaryLayers = 100020,
    /// <summary> Пласты </summary>
    DictionaryLayers_Layer = 100021,
    /// <summary> Типы скважин </summary>
    DictionaryWellTypes = 100041,
    /// <summary> Тип скважин: Эксплуат., Нагнет. и т.д </summary>
    DictionaryWellType = 100042,
    /// <summary> Виды скважин </summary>
    DictionaryWellStocks = 100043,
    /// <summary> Вид скважин: Фонд., Контр., Оператив. и т.д </summary>
    DictionaryWellStock = 100044,
    #endregion
    #endregion
    #region Добавлено не из рингтона
    /// <summary>
    /// Фильтры
    /// </summary>
    Filters = 110102,
    /// <summary>
    /// Фильтры/По типу объекта
    /// </summary>
    FilterByTypeObject = 110103,
    /// <summary>
    /// Фильтры/По типу родителя и типу объекта любого уровня вложения
    /// </summary>
    FilterByParentTypeObject = 110148,
    /// <summary>
    /// Фильтры/По ID объекта и рекурсивно по дочерним объектам любого типа
    /// </summary>
    FilterByObjectId = 110106,
    /// <summary>
    /// Фильтры/По имени
    /// </summary>
    FilterByNameObject = 110107,
    /// <summary>
    /// Свойство и Значение
    /// </summary>
    FilterByPropertyValue = 110108,
    /// <summary>
    /// По наличию дочерних объектов указанного типа
    /// </summary>
    FilterByHasSubObjectOfType = 130082,
    #region Калькулятор
    #region Конфигурация
    /// <summary> Конфигурация АСПД </summary>
    AspdConfigRoot = 110114,
    /// <summary> Группа конфигурационных параметров </summary>
    ConfigParamsGroup = 110128,
    /// <summary> Опция конфигурационного параметра </summary>
    ConfigParamsOption = 120003,
    /// <summary> Настройки SMTP сервера </summary>
    SmtpConnCfg = 110129,
    /// <summary> Рут подписки на объекты </summary>
    UsersRootCfg = 110130,
    /// <summary> Подписка на изменения </summary>
    UserCfg = 110131,
    /// <summary> Подписка на изменения </summary>
    SubscribesChanges = 110132,
    /// <summary>
    /// ReportSavedConfiguration is in the 1101xx calculator block, while ReportProfile is in the
    /// 2200xxx block.
    /// </summary>
    ReportSavedConfiguration = 110133,
    ReportProfile = 2200067,

    /// <summary> Конфигурация схем АСПД</summary>
    [System.ComponentModel.Description("Конфигурация схем АСПД")]
    SchemeConfiguration = 110140,
    #endregion
    /// <summary> Группа "Шаблоны расчетных каналов" </summary>
    CalcChannelsTemplatesRoot = 110116,
    /// <summary> Подгруппа "Шаблоны расчетных каналов" </summary>
    CalcChannelsTemplatesGroup = 110117,
    /// <summary> Шаблон расчетного канала </summary>
    CalcChannelsTemplate = 110118,
    /// <summary> Модуль расчетных каналов для ReactModule </summary>
    ReactCalcChannelsTemplatesRepo = 130162,
    /// <summary> Группа "Шаблоны расчетных каналов" </summary>
    ReactCalcChannelsTemplatesGroup = 130163,
    /// <summary> Модуль расчетных каналов для ReactModule </summary>
    ReactCalcChannelsTemplate = 130164,
    /// <summary> Расчетные каналы ReactModule </summary>
    ReactCalcChannel = 130165,
    /// <summary> Переменные из дочерних объектов для расчётного канала можуля React </summary>
    ReactCalcChannelVariable = 131000,
    /// <summary> Шкаф телемеханики </summary>
    [System.ComponentModel.Description("Шкаф телемеханики")]
    RemoteControlCabinet = 130172,
    /// <summary> Шкаф оперативного тока </summary>
    [System.ComponentModel.Description("Шкаф оперативного тока")]
    OperatingCurrentCabinet = 130177,
    /// <summary> Бак трансформатора </summary>
    [System.ComponentModel.Description("Бак трансформатора")]
    TransformerTank = 130195,
    /// <summary> Обдув </summary>
    [System.ComponentModel.Description("Обдув")]
    AirBlowing = 130208,
    /// <summary> Охлаждение </summary>
    [System.ComponentModel.Description("Охлаждение")]
    Cooling = 130213,
    /// <summary> Селекторы </summary>
    SubObjectsSelector = 110119,
    /// <summary> Хранилище селекторов </summary>
    SelectorsStorage = 110141,
    /// <summary> Папка: Расчетные каналы</summary>
    CalcChannelsIterator = 110120,
    /// <summary> Папка: Опции кэша для расчётных каналов</summary>
    CalcChannelCacheOptions = 110150,
    /// <summary> Группа: Расчетные каналы</summary>
    CalcChannelsGroup = 110121,
    /// <summary> Конкретный расчетный канал </summary>
    CalcChannel = 110122,
    #region Планировщик
    /// <summary> Корневой объект для планировщика </summary>
    SchedulerTaskRoot = 120000,
    /// <summary> Папка расписаний </summary>
    SchedulerTaskSchedulesGroup = 120001,
    /// <summary> Расписание </summary>
    SchedulerTaskSchedule = 120002,
    /// <summary> Тригтер с переодичностью </summary>
    ScheduleTriggerWithPeriod = 120004,
    /// <summary> Группа заданий планировщика </summary>
    JobsGroup = 120005,
    /// <summary> Конкретное задание планировщика </summary>
    Job = 120006,
    #endregion
    #region Запросы пользователей
    /// <summary> Запросы от пользователей </summary>
    UsersRequestsRoot = 120100,
    /// <summary> Хранилище запросов пользователей </summary>
    UsersRequestsStorage = 120101,
    /// <summary> Запрос пользователя  </summary>
    UsersRequest = 120102,
    /// <summary> Сообщение пользователя  </summary>
    UsersRequestMessage = 120104,
    /// <summary> Файл запроса пользователя  </summary>
    UsersRequestFile = 120105,
    #endregion
    #endregion
    #region Отчеты
    /// <summary> Корневой объект отчетов </summary>
    ReportsRepoRoot = 120200,
    /// <summary> Группа конфигураций отчетов </summary>
    ReportsCfgDescriptorsRoot = 120201,
    /// <summary> Шаблоны отчетов </summary>
    ReportSelectorsTemplate = 120113,
    /// <summary> Конфигурация отчета </summary> 
    ReportCfgDescriptor = 120202,
    /// <summary> Группа кофигураторов контекстов выполнения отчетов </summary>
    ReportsContextsDescriptorsRoot = 120203,
    /// <summary> Группа кофигураторов входных данных отчетов </summary>
    ReportsInputsDescriptorsRoot = 120204,
    /// <summary> Группа кофигураторов результатов отчетов </summary>
    ReportsViewsDescriptorsRoot = 120205,
    /// <summary> Конфигуратор входных данных </summary>
    ReportInputsDescriptor = 120206,
    /// <summary> Кофигуратор вида результата </summary>
    ReportViewDescriptor = 120207,
    /// <summary> Кофигуратор контекста выполнения </summary>
    ReportContextDescriptor = 120208,
    /// <summary> Параметр входных данных отчета </summary>
    ReportInputParameter = 120209,
    /// <summary> Связка вида результата и входных параметров </summary>
    ReportViewInputsDescriptor = 120210,
    /// <summary> Папка группы в дереве конфигураций отчетов </summary>
    ReportsGroup = 120212,
    /// <summary> Папка личных отчетов пользователя </summary>
    UserReportsRoot = 120213,
    /// <summary> Папка пользователя с личными отчетами в дереве личных отчетов </summary>
    UserReportsUserFolder = 120215,
    /// <summary> папка групп конфигураций отчетов приложения "Vision" </summary>
    ReportGroupCfgDescriptors = 120211,
    /// <summary>
    /// ReportInputConfFields (110134) lies in the 1101xx block, not in the report block 1202xx.
    /// </summary>
    ReportInputConfFields = 110134,
    #endregion
    #region ЭСК
    /// <summary> Группа субабонентов </summary>
    [System.ComponentModel.Description("Группа субабонентов")]
    SubAbonentsGroup = 100066,
    /// <summary> СубАбонент </summary>
    [System.ComponentModel.Description("СубАбонент")]
    SubAbonent = 100067,
    /// <summary> Субъект субабонент </summary>
    [System.ComponentModel.Description("Субъект субабонент")]
    SubAbonentSubject = 100068,
    #endregion
    #region Навигация
    /// <summary>
    /// The pipeline classes 100141–100143 continue the 1001xx numbering, directly after
    /// EnergosbytCompanyItem (100140).
    /// </summary>
    PipelineProcessRoot = 100141,
    Pipeline = 100142,
    PipelinePart = 100143,
    #endregion
    #region Карты
    /// <summary> Корневой объект для хранения описаний репозитариев геоинфы </summary>
    MapsRepoRoot = 110151,
    /// <summary> Описание списка источников (репозитариев)  баз-рисовалок для карт</summary>
    MapsRepoBaseLayersList = 110152,
    /// <summary> Описание репозитария (базы-рисовалки) для карт</summary>
    MapsRepoBaseLayer = 110153,
    /// <summary> Описание списка карт формата Aico </summary>
    MapsList = 110155,
    /// <summary> Описание карты формата Aico </summary>
    MapCfg = 110154,
    /// <summary> Описание репозитария (базы-рисовалки) для карт формата Aico</summary>
    MapCfgBaseLayer = 110156,
    #endregion
    #region Конфигурирование УСПД
    /// <summary> Корневой объект для хранения конфигураций ТИ/ТС в УСПД </summary>
    IsueRoot = 13,
    /// <summary> Слой OPC </summary>
    OpcChannel = 3124,
    /// <summary>
    /// IsueController and IecController are both 3126.
    /// </summary>
    IsueController = 3126,
    IsueIU = 3139,
    /// <summary>
    /// DirectConnectAgentMeter (3135) sits between IecTiiInput (3134) and IsueAgentIU (3137).
    /// </summary>
    DirectConnectAgentMeter = 3135,
    IsueAgentIU = 3137,
    /// <summary>
    /// AgentIUValneviaSIU and the STS1–STS8, STU and SObjectTU agents take consecutive values,
    /// 3191–3205. The discrete inputs number 1–8 map to 3192–3199.
    /// </summary>
    AgentIUValneviaSIU = 3191,
    AgentIUValneviaSTS1 = 3192,
    AgentIUValneviaSTS2 = 3193,
    AgentIUValneviaSTS3 = 3194,
    AgentIUValneviaSTS4 = 3195,
    AgentIUValneviaSTS5 = 3196,
    AgentIUValneviaSTS6 = 3197,
    AgentIUValneviaSTS7 = 3198,
    AgentIUValneviaSTS8 = 3199,
    /// <summary>
    /// Each TU output takes two consecutive values, On and then Off: TU1 is 3200/3201 and TU2 is
    /// 3202/3203.
    /// </summary>
    AgentIUValneviaSTU1On = 3200,
    AgentIUValneviaSTU1Off = 3201,
    AgentIUValneviaSTU2On = 3202,
    AgentIUValneviaSTU2Off = 3203,
    AgentIUValneviaSObjectTU1 = 3204,
    AgentIUValneviaSObjectTU2 = 3205,
    /// <summary> Таблица для хранения состояний параметров ТИТ (внутри базы УСПД)/// </summary>
    IsueAgentArchiveParameterIU = 2200059,
    /// <summary> Таблица для хранения состояний параметров ТИТ (внутри базы УСПД)/// </summary>
    IsueAgentParameterIU = 2200056,
    /// <summary> Таблица для хранения состояний ТС (внутри базы УСПД)/// </summary>
    IsueAgentDiscreteParameterIU = 2200057,
    /// <summary> Таблица для хранения состояний  ТИТ (внутри базы УСПД) /// </summary>
    IsueAgentAnalogParameterIU = 2200058,
    /// <summary>
    /// IsueAgentTelecommandIU is 2200060. It follows the parameter tables 2200056–2200059, which
    /// are declared out of numeric order.
    /// </summary>
    IsueAgentTelecommandIU = 2200060,
    #endregion
    #region МЭК

    /// <summary>
    /// Описание энергетической системы
    /// </summary>
    Cim_PowerSystem = 130000,

    /// <summary>
    /// Корень контейнера для словарей выбора ноды CIM объектов из дерева-выбора
    /// </summary>
    Cim_PowerSystemDictionary = 130039,

    /// <summary>
    /// Контейнер с Энергокомпаниями (используется, например, в объектах дерева Регион Эс,
    /// в дочернем объекте Орг структура
    /// </summary>
    EnergosbytCompaniesDictionary = 100139,

    /// <summary>
    /// Объект Энергокомпании (используется, например, в объектах дерева Регион Эс,
    /// в дочернем объекте Орг структура
    /// </summary>
    EnergosbytCompanyItem = 100140,

    /// <summary>
    /// The Cim_* values occupy the 1300xx–1302xx block. They are grouped by topic in the source,
    /// not in numeric order.
    /// </summary>
    Cim_GeographicalRegion = 130001,
    /// <summary>
    /// Cim_PowerSystemDictionary and ES_Dictionaries are both 130039.
    /// </summary>
    Cim_GeographicalSubRegion = 130002,
    Cim_Substation = 130003,
    Cim_IdentityObject = 130004,
    Cim_EquipmentContainer = 130005,
    Cim_PowerSystemResource = 130006,
    Cim_Equipment = 130007,
    Cim_Line = 130009,
    Cim_VoltageLevel = 130010,
    Cim_Bay = 130011,
    Cim_ConductingEquipment = 130012,
    Cim_Terminal = 130013,
    Cim_ConnectivityNodeContainer = 130015,
    Cim_BaseVoltageList = 130030,
    Cim_BaseVoltage = 130031,
    Cim_Topology_ConnectivityNode = 130014,
    Cim_Wires_PowerTransformer = 130016,
    Cim_Wires_Conductor = 130017,
    Cim_Wires_ACLineSegment = 130018,
    Cim_Wires_Connector = 130019,
    Cim_Wires_BusbarSection = 130020,
    Cim_Wires_Switch = 130021,
    Cim_Wires_Disconnector = 130022,
    /// <summary>
    /// Cim_Wires_TransformerWinding is 130023. Ground, ProtectedSwitch and the related values
    /// continue from 130024.
    /// </summary>
    Cim_Wires_TransformerWinding = 130023,

    /// <summary>
    /// This group continues with higher values (1300 7x–9x). Its numbering is separate from the
    /// 1300 1x–2x wires group.
    /// </summary>
    Cim_Door = 130071,
    Cim_Signaling = 130072,
    Cim_Wires_TapChanger = 130079,
    Cim_Wires_PhaseTapChanger = 130080,
    Cim_Wires_RatioTapChanger = 130081,
    Cim_Wires_TapChangerInfo = 130090,
    Cim_Wires_TapChangerPosition = 130093,

    /// <summary>
    /// These values resume the 13002x wires numbering. LoadBreakSwitch and the controls jump to
    /// 13009x.
    /// </summary>
    Cim_Wires_Ground = 130024,
    Cim_Wires_ProtectedSwitch = 130025,
    Cim_Wires_Breaker = 130026,
    Cim_Wires_Fuse = 130027,
    Cim_Wires_GroundDisconnector = 130028,
    Cim_Wires_LoadBreakSwitch = 130095,
    Cim_Wires_RegulatingControl = 130096,
    Cim_Wires_TapChangerControl = 130097,

    /// <summary>
    /// The CurrentTransofmer and PotentialTransofmer spellings are part of the member names and
    /// must be used as written.
    /// </summary>
    Cim_AuxEquip_SurgeArrester = 130032,
    Cim_AuxEquip_CurrentTransofmer = 130033,
    Cim_AuxEquip_MeterElectric = 130053,
    Cim_AuxEquip_PotentialTransofmer = 130058,

    /// <summary>
    /// These Cim_Measure_* status values are not consecutive.
    /// </summary>
    Cim_Measure_StateSwitch = 130059,
    Cim_Measure_IsWork = 130086,
    Cim_Measure_IsFault = 130087,
    Cim_Measure_ModeAuto = 130088,
    Cim_Measure_IsOperatingVoltage = 130094,

    /// <summary>
    /// Cim_Measures_Control (130099) precedes the command values 130102–130106.
    /// </summary>
    Cim_Measures_Control = 130099,

    /// <summary>
    /// Cim_Command_Discrete is the base value, and the On, Off, Up and Down commands follow it
    /// consecutively.
    /// </summary>
    Cim_Command_Discrete = 130102,
    Cim_Measures_Command_On = 130103,
    Cim_Measures_Command_Off = 130104,
    Cim_Measures_Command_Up = 130105,
    Cim_Measures_Command_Down = 130106,

    /// <summary>
    /// The protection values are spread out: 130084, 130085, 130112 and 130113.
    /// </summary>
    Cim_Protection_ProtectionEquipment = 130084,
    Cim_Protection_AVR = 130085,
    Cim_Protection_CurrentRelay = 130112,
    Cim_Protection_RecloseSequence = 130113,
    /// <summary>
    /// CimLimit and CimLimitSet are 130046/130047. The Cim measure classes follow from 130048.
    /// </summary>
    CimLimit = 130046,
    CimLimitSet = 130047,

    /// <summary>
    /// CimMeasure and its subclasses are 130048–130051, plus later additions at 130199, 130215,
    /// 130287 and 130288.
    /// </summary>
    CimMeasure = 130048,
    CimAnalMeasure = 130049,
    CimDiscreteMeasure = 130050,
    CimIntegralDiscreteMeasure = 130215,
    CimProtection = 130287,
    CimDevice = 130288,
    CimLogicalMeasure = 130199,
    CimCumulativeMeasure = 130051,

    /// <summary>
    /// These CIM equipment values (130114–130133) are not consecutive.
    /// </summary>
    CimFireAlarm = 130114,
    CimSecurityAlarm = 130116,
    CimHeating = 130118,
    CimBackupPowerSupply = 130119,
    CimProtectionElecticArc = 130121,
    CimProtectionRelay = 130123,
    CimTemperatureSensor = 130130,
    CimBuilding = 130131,
    CimRolloutTrolley = 130133,

    /// <summary>
    /// PosterBase (130068) has a higher value than the specific posters (130063–130067).
    /// </summary>
    PosterBase = 130068,
    PosterCollection = 130063,
    PosterWorkOnTheLine = 130064,
    PosterGrounded = 130065,
    PosterDontReEnable = 130066,
    PosterTransitIsInterrupted = 130067,

    /// <summary>
    /// CIM_AdditionalSignals is written with a capital CIM, unlike the Cim_ prefix used elsewhere.
    /// </summary>
    CIM_AdditionalSignals = 130069,

    /*"Последняя проигнорированная причина запрета включения" */
    CimLastTurnOffReason = 130224,

    /*"Последняя проигнорированная причина запрета включения" */
    CimLastTurnOnReason = 130225,

    /*PTO */
    CimRemoteProtection1st = 130226,
    /// <summary>
    /// The 2st and 3st suffixes are part of the member names and must be used as written.
    /// </summary>
    CimRemoteProtection2st = 130227,
    /// <summary>
    /// The three remote-protection stages take consecutive values, 130226–130228.
    /// </summary>
    CimRemoteProtection3st = 130228,

    /*"Обнаружен запуск защиты" */
    CimSomeProtectionRun = 130229,

    /*"Отключения выключателя от защиты" */
    CimTurnedOffBySomeProtection = 130230,

    /*"Событие" */
    Event = 130231,

    /*AAVR */
    CimArtFaultProtectionNeighbor = 130232,
    /// <summary>
    /// CimSimpleAutomat and CimAutomat (130233/130235) bracket CimBaseWiresSwitch (130234).
    /// </summary>
    CimSimpleAutomat = 130233,

    /// <summary>
    /// CimBaseWiresSwitch is 130234. It sits apart from the Cim_Wires_* switch values near 130021.
    /// </summary>
    CimBaseWiresSwitch = 130234,
    /// <summary>
    /// This is the last value in the CIM event group that starts at CimLastTurnOffReason (130224).
    /// </summary>
    CimAutomat = 130235,

    /* "Корневой узел для мнемосхемы"  */
    MnemoSchemes_GraphScheme = 140000,
    /*"Узел мнемосхемы. Сертификат связи с прототипом" */
    MnemoSchemes_GraphNode = 140001,
    /*"Коннектор мнемосхемы" */
    MnemoSchemes_GraphConnector = 140002,
    /*"Контейнер мнемосхемы" */
    MnemoSchemes_GraphContainer = 140003,
    /*"Объект мнемосхемы" */
    MnemoSchemes_GraphElement = 140004,
    /*"Корень словарей для CIM объектов" */
    ES_Dictionaries = 130039,
    /// <summary>
    /// The ES_Dics_* values are not consecutive, and ES_Dics_Cable (130055) has the same value as
    /// Tor_TechParams_Cable.
    /// </summary>
    ES_Dics_Manufacturers = 130042,
    /// <summary>
    /// ES_Dics_Manufacturer (130044) has a higher value than ES_Dics_TransModels3 (130043).
    /// </summary>
    ES_Dics_Manufacturer = 130044,
    /// <summary>
    /// ES_Dics_TransModels2 and ES_Dics_TransModel2 are the folder and item pair, 130040 and
    /// 130041.
    /// </summary>
    ES_Dics_TransModels2 = 130040,
    /// <summary>
    /// The item value is the folder value + 1, 130040 → 130041.
    /// </summary>
    ES_Dics_TransModel2 = 130041,
    /// <summary>
    /// Cables and Cable are the folder and item pair, 130054 and 130055.
    /// </summary>
    ES_Dics_Cables = 130054,
    /// <summary>
    /// This value is also Tor_TechParams_Cable.
    /// </summary>
    ES_Dics_Cable = 130055,
    /// <summary>
    /// ES_Dics_TransModels3 (130043) has no matching item value in this enum.
    /// </summary>
    ES_Dics_TransModels3 = 130043,

    #endregion
    #region IecController
    /// <summary>
    /// The Iec*Agent values (3125, 3152–3159) are separate from the Iec* descriptions (3126–3134).
    /// Agent and description do not follow a fixed offset.
    /// </summary>
    IecControllerAgent = 3125,
    /// <summary>
    /// TIT, TII, TS and TU each take a group value and an input value. For agents the group is even
    /// and the input is odd: 3152/3153, 3154/3155, 3156/3157, 3158/3159.
    /// </summary>
    IecTitGroupAgent = 3152,
    IecTitInputAgent = 3153,
    IecTsGroupAgent = 3156,
    IecTsInputAgent = 3157,
    IecTuGroupAgent = 3158,
    IecTuInputAgent = 3159,
    IecTiiGroupAgent = 3154,
    IecTiiInputAgent = 3155,

    /// <summary>
    /// IecController and IsueController are both 3126.
    /// </summary>
    IecController = 3126,

    /// <summary>
    /// For descriptions, the TIT group/input pair is consecutive (3127/3128). The other pairs are
    /// not.
    /// </summary>
    IecTitGroup = 3127,
    IecTitInput = 3128,
    IecTsGroup = 3129,
    /// <summary>
    /// TsInput (3132) and TuInput (3133) have higher values than TuGroup (3130) and TiiGroup
    /// (3131).
    /// </summary>
    IecTsInput = 3132,
    IecTuGroup = 3130,
    IecTuInput = 3133,
    IecTiiGroup = 3131,
    /// <summary>
    /// IecTiiInput (3134) is the highest value among the Iec descriptions.
    /// </summary>
    IecTiiInput = 3134,
    /// <summary>
    /// MpTsInputAgent (3190) directly precedes AgentIUValneviaSIU (3191).
    /// </summary>
    MpTsInputAgent = 3190,
    #endregion
    #region Контроллер ГАММА-300М

    /// <summary>
    /// ControllerMeterAgent (3160) opens the 3160–3173 subblock agent range.
    /// </summary>
    ControllerMeterAgent = 3160,

    /// <summary>
    /// Агент подблока ТИ
    /// </summary>
    TiSubblockAgent = 3162,
    /// <summary>
    /// Агент подблока ТИ для прямого подключения
    /// </summary>
    TiSubblockNoOpcAgent = SubblockTINoOpcAgent,
    /// <summary>
    /// Агент подблока ТИИ 4-х фазное для прямого подключения
    /// </summary>
    TiiSubblockNoOpcAgent = 187,
    /// <summary>
    /// Агент подблока ТИИ 8-ми фазный для прямого подключения
    /// </summary>
    Tii2SubblockNoOpcAgent = 171,
    /// <summary>
    /// Агент подблока T для прямого подключения
    /// </summary>
    TitSubblockNoOpcAgent = 172,
    /// <summary>
    /// Агент подблока T для прямого подключения
    /// </summary>
    Tit2SubblockNoOpcAgent = 173,
    /// <summary>
    /// Агент подблока ТС для прямого подключения
    /// </summary>
    TsOptSubblockNoOpcAgent = 174,
    /// <summary>
    /// Агент подблока ТС 3-х фазного для прямого подключения
    /// </summary>
    Ts3SubblockNoOpcAgent = 175,
    /// <summary>
    /// Агент подблока ТУ  для прямого подключения
    /// </summary>
    TuSubblockNoOpcAgent = 176,
    /// <summary>
    /// Агент входа ТИ
    /// </summary>
    TiSubblockInputAgent = 3168,


    /// <summary>
    /// Агент подблока T
    /// </summary>
    TitSubblockAgent = 3164,
    /// <summary>
    /// Агент входа T
    /// </summary>
    TitSubblockInputAgent = 3170,

    /// <summary>
    /// Агент подблока T
    /// </summary>
    Tit2SubblockAgent = 3165,

    /// <summary>
    /// Агент подблока ТС
    /// </summary>
    TsSubblockAgent = 3166,
    /// <summary>
    /// Агент входа ТС
    /// </summary>
    TsSubblockInputAgent = 3171,

    /// <summary>
    /// Агент подблока ТС 3 фазного
    /// </summary>
    Ts3SubblockAgent = 3167,
    /// <summary>
    /// Агент входа ТС 3 фазного
    /// </summary>
    Ts3SubblockInputAgent = 3173,

    /// <summary>
    /// Агент подблока ТУ
    /// </summary>
    TuSubblockAgent = 3161,
    /// <summary>
    /// Агент выхода ТУ
    /// </summary>
    TuSubblockOutputAgent = 3172,

    /// <summary>
    /// Агент подблока ТИИ
    /// </summary>
    Tii2SubblockAgent = 3163,
    /// <summary>
    /// Агент входа ТИИ
    /// </summary>
    TiiSubblockInputAgent = 3169,

    /// <summary>
    /// Агент контроллера
    /// </summary>
    ControllerCP2Agent = 3142,
    /// <summary>
    /// Подблок ТИТ
    /// </summary>
    TitSubblock = 200115,
    /// <summary>
    /// Параметры канала подблока ТИТ
    /// </summary>
    TitSubblockInput = 200119,
    /// <summary>
    /// Подблок ТС
    /// </summary>
    TsSubblock = 200114,
    /// <summary>
    /// Параметры канала подблока ТС
    /// </summary>
    TsSubblockInput = 200132,

    #endregion

    /// <summary>
    /// Агент для опроса контроллера Конфигуратора АРК-2
    /// </summary>
    ControllerArk2Agent = 3174,
    /// <summary>
    /// Описание контроллера Конфигуратора АРК-2 
    /// </summary>
    ControllerArk2 = 3175,

    #region "КПР-01" (МП-04 + ТМ-401)
    /// <summary>
    /// ControllerMP04Agent (3140) lies in the 31xx agent block.
    /// </summary>
    ControllerMP04Agent = 3140,
    #endregion
    #region КПР-01.М
    /// <summary>
    /// ControllerMP04IECNoOpcAgent (70) uses a small value. The NoOpc agents in this block use
    /// numbers under 300.
    /// </summary>
    ControllerMP04IECNoOpcAgent = 70,
    #region Штатная агентная работа c МЭК
    /// <summary>
    /// Агент контроллера
    /// </summary>
    ControllerIECNoOpcAgent = 197,

    /// <summary>
    /// Агент группы ТИИ
    /// </summary>
    ControllerIECTiiGroupNoOpcAgent = 200,
    /// <summary>
    /// Агент группы ТИТ
    /// </summary>
    ControllerIECTitGroupNoOpcAgent = 202,
    /// <summary>
    /// Агент группы ТС
    /// </summary>
    ControllerIECTsGroupNoOpcAgent = 204,
    /// <summary>
    /// Агент группы ТУ
    /// </summary>
    ControllerIECTuGroupNoOpcAgent = 206,
    #endregion
    /// <summary>
    /// Агент устройства КПР-01.М
    /// </summary>
    Kpr01MIuIec104Agent = 233,
    /// <summary>
    /// Описание контроллера КПР-01.M 
    /// </summary>
    Kpr01M = 234,
    #endregion

    #region УСО/Подблок УСО
    /// <summary>
    /// Агент модуля УСО/подблока УСО
    /// </summary>
    UsoModuleAgent = 3176,
    /// <summary>
    /// Агент входа УСО/подблоке УСО
    /// </summary>
    UsoModuleTitInputAgent = 3178,
    /// <summary>
    /// Агент входа УСО/подблоке УСО
    /// </summary>
    UsoModuleTsTiiInputAgent = 3180,
    /// <summary>
    /// Агент выхода УСО/подблоке УСО
    /// </summary>
    UsoModuleTuOutputAgent = 3181,
    #endregion
    #region Модуль T-103
    /// <summary>
    /// Агент модуля USТ-103
    /// </summary>
    TitModuleAgent = 3182,
    /// <summary>
    /// Агент входа USТ-103
    /// </summary>
    TitModuleInputAgent = 3183,
    #endregion
    #region Модуль TS-103
    /// <summary>
    /// Агент модуля USТ-103
    /// </summary>
    TsTiiModuleAgent = 3184,
    /// <summary>
    /// Агент входа USТ-103
    /// </summary>
    TsTiiModuleInputAgent = 3185,
    #endregion
    #region Модуль TU-103

    /// <summary>
    /// Агент модуля USТ-103
    /// </summary>
    TuModuleAgent = 3189,
    #endregion

    /// <summary>
    /// Параметры последовательной связи
    /// </summary>
    ModemParameters = 3186,
    #region МИР-ДРВ 

    /// <summary>
    /// Агент блока данных
    /// </summary>
    DataBlockAgent = 3206,
    /// <summary>
    /// Блок данных в сети
    /// </summary>
    DataBlock = 3207,
    /// <summary>
    /// Агент устройства
    /// </summary>
    OpcDcModbusAgent = 3208,
    /// <summary>
    /// Описание устройства
    /// </summary>
    DcModbus = 3209,
    /// <summary>
    /// Агент группы измерений
    /// </summary>
    OpcDcModbusMeasuresGroupAgent = 3210,
    /// <summary>
    /// Описание группы измерений
    /// </summary>
    DcModbusMeasuresGroup = 3211,
    /// <summary>
    /// Агент измерений
    /// </summary>
    OpcDcModbusMeasureAgent = 3212,
    /// <summary>
    /// Описание измерений
    /// </summary>
    DcModbusMeasure = 3213,
    /// <summary>
    /// Агент группы параметров
    /// </summary>
    OpcDcModbusParametersGroupAgent = 3214,
    /// <summary>
    /// Описание группы параметров
    /// </summary>
    DcModbusParamatersGroup = 3215,
    /// <summary>
    /// Агент параметра
    /// </summary>
    OpcDcModbusParameterAgent = 3216,
    /// <summary>
    /// Описание параметра
    /// </summary>
    DcModbusParameter = 3217,
    /// <summary>
    /// Агент группы ТС
    /// </summary>
    OpcDcModbusTsGroupAgent = 3218,
    /// <summary>
    /// Описание группы ТС
    /// </summary>
    DcModbusTsGroup = 3219,

    /// <summary>
    /// Агент ТС
    /// </summary>
    OpcDcModbusTsAgent = 3220,
    /// <summary>
    /// Описание ТС
    /// </summary>
    DcModbusTs = 3221,
    /// <summary>
    /// Агент группы ТУ
    /// </summary>
    OpcDcModbusTuGroupAgent = 3222,
    /// <summary>
    /// Описание группы ТУ
    /// </summary>
    DcModbusTuGroup = 3223,
    /// <summary>
    /// Агент ТУ
    /// </summary>
    OpcDcModbusTuAgent = 3224,
    /// <summary>
    /// Описание ТУ
    /// </summary>
    DcModbusTu = 3225,
    #endregion
    #region Диагностика системы
    /// <summary>
    /// Диагностика системы
    /// </summary>
    Diagnostics = 38,
    /// <summary>
    /// Сервер
    /// </summary>
    Server = 39,
    /// <summary>
    /// Диски
    /// </summary>
    Disks = 41,
    /// <summary>
    /// Диск
    /// </summary>
    Disk = 43,
    /// <summary>
    /// Логический диск
    /// </summary>
    LogicDisk = 44,
    /// <summary>
    /// Оперативная память
    /// </summary>
    RAM = 42,
    /// <summary>
    /// Процессор(ы)
    /// </summary>
    CPUs = 40,
    /// <summary>
    /// Процессор
    /// </summary>
    CPU = 45,
    /// <summary>
    /// Ядро процессора
    /// </summary>
    CPUCore = 46,
    /// <summary>
    /// Программы 
    /// </summary>
    Programs = 47,
    /// <summary>
    /// Программа
    /// </summary>
    Program = 48,
    /// <summary>
    /// Команда миру
    /// </summary>
    Commands = 11,
    #endregion
    #region Модель
    /// <summary>
    /// Модель
    /// </summary>
    CIM_Modeling = 130056,
    /// <summary>
    /// Описание статичной модели
    /// </summary>
    CIM_Model = 130057,
    /// <summary>
    /// Созданные вкладки
    /// </summary>
    CreatedTabs = 1210029,
    /// <summary>
    /// Создатель вкладки
    /// </summary>
    TabOwner = 1210031,
    /// <summary>
    /// Вкладка
    /// </summary>
    TabElement = 1210030,
    #endregion
    #region ТПП
    /// <summary>
    /// TPP dictionary: DictionaryTPPSection (100045) has a lower value than DictionaryTPPObject
    /// (100046).
    /// </summary>
    DictionaryTPPObject = 100046,
    DictionaryTPPSection = 100045,

    #endregion
    #region История посещений
    /// <summary>
    /// The visit history classes follow the tab classes consecutively, from 1210032 to 1210034.
    /// </summary>
    VisitorsHistorySection = 1210032,
    Visitor = 1210033,
    VisitorSession = 1210034,
    #endregion

    #region Конфигурация страниц
    /// <summary>
    /// PagesConfuguration is spelled this way in the member name and must be used as written. The
    /// folder and item pair is 100047/100048.
    /// </summary>
    PagesConfuguration = 100047,
    PageConfiguration = 100048,
    #endregion
    #region Перечень задач на отправку на сервер

    /// <summary>
    /// The server sync classes take consecutive values, 2200063–2200066. ReportProfile (2200067)
    /// follows them.
    /// </summary>
    ServSyncRoot = 2200063,
    ServSync = 2200064,
    ServSyncMeasuresSettings = 2200065,
    ServSyncMeasureSettings = 2200066,
    #endregion
    #region История отправки отчетов
    /// <summary>
    /// The report history classes continue the 2200xxx numbering after ReportProfile.
    /// </summary>
    ReportHistoryRoot = 2200068,
    ReportHistoryObject = 2200069,
    #endregion
    #region Запросы супруризера пользователя

    /// <summary>
    /// UserRequestSuperUserRoot (2200070) sits directly before the localization classes
    /// (2200071–2200073).
    /// </summary>
    UserRequestSuperUserRoot = 2200070,
    #endregion
    #region Административные единицы v2

    /// <summary>
    /// Папка с АР. Предпочтительный корневой объект для хранения словаря v2.
    /// Нормальный Enum для класса
    /// <seealso cref="AdministrateRootV2"/>
    /// </summary>
    [System.ComponentModel.Description("Адреса v2")]
    AdministrateRootV2 = 150000,
    /// <summary>
    /// Регион (Область)
    /// Нормальный Enum для класса
    /// <seealso cref="AdministrateRegion"/>
    /// </summary>
    [System.ComponentModel.Description("Регион (Область)")]
    AdministrateRegion = 150001,
    /// <summary>
    /// Субрегион (Район)
    /// Нормальный Enum для класса
    /// <seealso cref="AdministrateSubregion"/>
    /// </summary>
    [System.ComponentModel.Description("Субрегион (Район)")]
    AdministrateSubregion = 150002,
    /// <summary>
    /// Населенный пункт
    /// Нормальный Enum для класса
    /// <seealso cref="AdministrateSettlement"/>
    /// </summary>
    [System.ComponentModel.Description("Населенный пункт")]
    AdministrateSettlement = 150003,
    /// <summary>
    /// Локация
    /// Нормальный Enum для класса
    /// <seealso cref="AdministrateLocation"/>
    /// </summary>
    [System.ComponentModel.Description("Локация")]
    AdministrateLocation = 150004,
    /// <summary>
    /// Улица
    /// Нормальный Enum для класса
    /// <seealso cref="AdministrateStreet"/>
    /// </summary>
    [System.ComponentModel.Description("Улица")]
    AdministrateStreet = 150005,
    #endregion
    #region Локализации объектов
    /// <summary>
    /// База локализаций
    /// </summary>
    [System.ComponentModel.Description("База локализаций")]
    LocalizationStorage = 2200071,
    /// <summary>
    /// Локализация
    /// </summary>
    [System.ComponentModel.Description("Локализация")]
    LocalizationObject = 2200072,
    /// <summary>
    /// Параметр локализации
    /// </summary>
    [System.ComponentModel.Description("Параметр локализации")]
    LocalizationParameter = 2200073,
    #endregion

    #region TOR_MODULE

    /// <summary>
    /// The Tor_ values use the 1001xx–1002xx production block and overlap its number space.
    /// Tor_AssetInfo (130091) and Tor_TechParams_Cable (130055) fall inside the CIM block.
    /// </summary>
    Tor_DomainRoot = 100200,
    Tor_SubdivisionRepo = 100211,
    Tor_Subdivision = 100213,
    Tor_SectorsTree = 100202,
    Tor_Sector = 100215,
    Tor_Asset = 100217,
    Tor_AssetContainer = 100218,
    Tor_References_EquipTypes = 100207,
    Tor_References_EquipType = 100208,
    Tor_Organisation = 100226,
    Tor_OrganisationsList = 100203,
    Tor_AssetOwnerRole = 100223,
    Tor_ManufacturerRole = 100214,
    Tor_References_SectorTypes = 100239,
    Tor_References_SectorType = 100240,
    /// <summary>
    /// Tor_AssetInfo (130091) lies in the CIM range, between Cim_Wires_TapChangerInfo (130090) and
    /// Cim_Wires_TapChangerPosition (130093).
    /// </summary>
    Tor_AssetInfo = 130091,
    Tor_References_EquipModels = 100229,
    Tor_References_EquipModel = 100221,
    Tor_References_AssetGroupingsRoot = 100165,
    Tor_References_AssetGrouping = 100166,
    Tor_ListOfPersonal = 100204,
    Tor_Employee = 100206,
    Tor_OrdersRepo = 100144,
    Tor_OrdersOfSubdivision = 100147,
    Tor_Order = 100145,
    Tor_References_Repairs = 100209,
    Tor_Repairs_LaborCostsList = 100235,
    Tor_Repairs_LaborCosts = 100237,
    Tor_Repairs_LaborCostsValues = 100238,
    Tor_Repairs_RepairSchemaList = 100210,
    Tor_Repairs_RepairSchema = 100236,
    Tor_TechParams_Common = 100233,
    Tor_TechParams_TransCurrent = 100232,
    Tor_TechParams_TransVoltage = 100234,
    Tor_TechParams_GroundingDevice = 100247,
    Tor_TechParams_PowerTrans = 100216,
    Tor_TechParams_PowerTransWinding = 100148,
    Tor_TechParams_ElectricEngine = 100243,
    Tor_TechParams_TurboGenerator = 100248,
    Tor_TechParams_ExcitationSystem = 100249,
    Tor_TechParams_LightningProtection = 100151,
    Tor_TechParams_StaticCapacitorBattery = 100152,
    Tor_TechParams_Capacitor = 100153,
    Tor_TechParams_Disconnector = 100154,
    Tor_TechParams_Switch = 100155,
    Tor_TechParams_ElectricCounter = 100156,
    Tor_TechParams_Feeder = 100157,
    Tor_TechParams_Cell = 100158,
    /// <summary>
    /// This has the same value as ES_Dics_Cable, so the name that reflection returns for 130055 is
    /// not fixed.
    /// </summary>
    Tor_TechParams_Cable = 130055,
    /// <summary>
    /// Tor_Ref_* folder/item pairs are mostly consecutive, e.g. 100149/100150 and 100159/100160.
    /// </summary>
    Tor_Ref_PersonalPermissions = 100149,
    Tor_Ref_PersonalPermissionDesc = 100150,
    Tor_Ref_Exams = 100159,
    Tor_Ref_Exam = 100160,
    Tor_Ref_PersonalPositions = 100168,
    Tor_Ref_PersonalPosition = 100169,
    Tor_Ref_EquipJournalDefRoot = 100170,
    Tor_Ref_EquipJournalDef = 100171,
    Tor_DynForms_Descriptor = 100244,
    Tor_DynForms_Property = 100245,
    Tor_DynForms_Collection = 100246,
    Tor_KindDocs_FilesStruct = 100162,
    Tor_KindDocs_FilesStruct_Folder = 100163,
    Tor_KindDocs_FilesStruct_File = 100164,
    Tor_Personal_Role_Master = 100167,
    Tor_Ref_Kind_ModelParams = 100161,
    Tor_Ref_Fields = 100250,
    Tor_Ref_Field = 100251,
    Tor_Ref_DefectsRoot = 100252,
    Tor_Ref_DefectsGroup = 100253,
    Tor_Ref_DefectsItem = 100254,
    Tor_Warehouse_Root = 100205,
    Tor_Warehouse = 100255,
    Tor_Warehouse_EquipmentContainer = 100256,
    Tor_OilProdution = 100257,
    Tor_Tpp = 100258,
    Tor_Department = 100259,
    Tor_OilObject = 100260,
    Tor_OilAggregate = 100261,
    //Франчайз ЭЭС
    Tor_EnergySystem = 100262,
    /// <summary>
    /// The energy-system Tor_ values run consecutively from 100262 to 100270.
    /// </summary>
    Tor_EnergyRegion = 100263,
    Tor_SubstationGroup = 100264,
    Tor_Substation = 100265,
    Tor_SubstationInput = 100266,
    Tor_Feeder = 100267,
    Tor_Switchgear = 100268,
    Tor_EnergyConsumer = 100269,
    Tor_EnergyConsumerGroup = 100270,
    #endregion

    #region TorServiceCenter

    /// <summary>
    /// Tor_ServiceCenter_Root and Tor_ServiceCenter (100271/100272) continue the Tor_ numbering.
    /// HeatingControlStation (100273) takes the next value.
    /// </summary>
    Tor_ServiceCenter_Root = 100271,
    /// <summary>
    /// This is the last member and carries no trailing comma. A value added after it needs a comma
    /// here.
    /// </summary>
    Tor_ServiceCenter = 100272
    #endregion
    #endregion
    ,AlternativeLimitSets = 2200074
    ,AlternativeLimits = 2200075
    ,AnalogLimitSets = 2200076
    ,AnalogLimits = 2200077
    ,AnalogMeterDeviceAgent = 2200078
    ,CumulativeLimitSets = 2200079
    ,DsdtElement = 2200080
    ,Location = 2200081
    ,RootType = 2200082
    ,Street = 2200083
    ,SymbolGroupStorage = 2200084
    ,SymbolItem = 2200085
    ,SymbolItemStorage = 2200086
    ,G_170_1_26_СКУ = 130110
    // Swift configurator names: the same definitions under the configurator's names, then its own.
    ,RootCommunication = CommunicationRoot, CommunicationsRoot = CommunicationRoot, DisplayConfigsRoot = ConfigsDisplayRoot, YearSchedulesRoot = YearRelayScheduleRoot, SerialChannel = ConnectDirectCOM, TcpIpChannel = ConnectDirectTcpIp, Mb01Channel = ConnectMb02, ModemChannel = ModemParameters, DeviceTemplateVirtualGroup = DeviceTemplatesGroup, MIRC04Dcu = ValneviaC04Agent, MIRC05Dcu = ValneviaC05Agent, MIRC07Dcu = ValneviaC07Agent, VALNEVIAMk01Dcu = ValneviaMK01AAgent, ObjectDefinitionC04 = ValneviaC04, ObjectDefinitionC05 = ValneviaC05, ObjectDefinitionC07 = ValneviaC07, DeviceType_MIRC01 = ValneviaC01, DeviceType_MIRC04 = ValneviaC04, DeviceType_MIRC05 = ValneviaC05, DeviceType_MIRC07 = ValneviaC07, DeviceType_C01 = ValneviaC01, DeviceType_C04 = ValneviaC04, DeviceType_C05 = ValneviaC05, DeviceType_C07 = ValneviaC07, CpuC04Mk01 = ValneviaC04, CpuC05Mk01 = ValneviaC05, CpuC07Mk02 = ValneviaC07, CpuMk01 = ValneviaMK01WithoutA, TariffCalendarSource = TariffCalendar, ConfigsDisplay = DisplayConfig, DisplayConfigsSource = DisplayConfig, YearScheduleSour2 = YearRelaySchedule, IntervalProfile = VELRENIAProfile, DayProfile = VELRENIAProfileDay, MonthProfile = VELRENIAProfileMonth, PhasedIntervalProfile = VELRENIAProfileA, PhaseSIntervalProfile = VELRENIAProfileB, PhaseTIntervalProfile = VELRENIAProfileC, PhasedDayProfile = VELRENIAProfileDayA, PhaseSDayProfile = VELRENIAProfileDayB, PhaseTDayProfile = VELRENIAProfileDayC, PhasedMonthProfile = VELRENIAProfileMonthA, PhaseSMonthProfile = VELRENIAProfileMonthB, PhaseTMonthProfile = VELRENIAProfileMonthC, c24_InfoLog = JrnlUSPDRegistrations, c24_EventsLog = JrnlUSPDEventsMeters, c24_ChargeLogCurPhones = JrnlUSPDIndicationOfIntervals, c24_ChargeLogCounters = JrnlUSPDIndicationOfDay, c24_Rate = JrnlUSPDChangeKoef, c24_ChargeLogAbsPhones = JrnlUSPDIndicationOfMonth
    ,ChannelVirtual = 1049001, Physical6Channel = 1049002, StandardSpace = 1049003, CombinedTariffCalendarsGeneratorsContainer = TariffCalendarsRoot, CombinedDisplayConfigsGeneratorsContainer = ConfigsDisplayRoot, CpuC07Mk01 = 1049006
    // Space services (048 rules and historical replaces) definitions.
    ,GATE = 2200090, SATELLITE = 2200091, MultyAttributeRecord = 2200092, ТочкаУчетаРесурса = 2200093
    ,AddressUnitaryCommunicationEquipment = 2200094, BaseStation = 2200095, Contains_Array = 2200096, trLogin = 2200097, trPhoneNumber = 2200098
    // Sandbox manager name of the channel's reserve settings.
    ,ReserveSettings = CommReserveSettings
    // Sandbox manager names: the top root and the group class, then its own classes.
    ,GeneralRoot = PhysicRoot, ObjectGroup = Group
    ,FunctionControler = 2200099, ControlDevices = 2200100, AssignRzaChannelSettings = 2200101
}
