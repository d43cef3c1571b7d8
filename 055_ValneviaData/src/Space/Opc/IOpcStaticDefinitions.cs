/*
 * Integer ids for OPC channels, controllers, inputs, modules, links, object types and plugins,
 * kept as const fields in static classes. Each class numbers its members on its own, so the same
 * number means different things across classes: 0 is Radio, ARK, TS, SubblockTS, Link and Om.
 * Because the fields are const, their values are compiled into each calling assembly, and a change
 * here reaches other assemblies only when they are rebuilt. Within a class the listing order is
 * not numeric order, and some names share a value.
 */
using Valnevia.Data.Measures;

namespace Valnevia.Data.Space.Opc;

public static class OpcChannelUserId
{
    public const int Radio = 0;
    public const int ComPortOM = 1;
    public const int NetBios = 2;
    public const int BA = 3;
    public const int VirtualOM = 4;
    public const int ComPortIEC = 5;
    public const int VirtualIEC = 6;
    public const int SerialPortIU = 7;
    public const int BAIU = 8;
    public const int ComPortTM512 = 9;
    public const int IECNet = 10;
    public const int Gprs = 11;
    public const int VirtualOMAndIEC = 12;
    public const int VirtualIU = 13;
    public const int OMNet = 14;
    public const int IECNetSlave = 15;
    public const int IECComSlave = 16;
    public const int NetIU = 17;
    public const int IECNetMasterSlave = 18;
    /// <summary>
    /// Channel ids 0 to 18 have no gaps; 19 and 20 are unused, and NetIUv2 comes next at 21.
    /// </summary>
    public const int NetIUv2 = 21;
}

/// <summary>
/// Controller ids skip 11 and 14. KPR here is 16, while OpcObjectUserId.KPR is 43, so ids cannot be
/// carried from one class to another.
/// </summary>
public static class OpcControllerUserId
{
    public const int ARK = 0;
    public const int ARK2 = 1;
    public const int ARK2USO = 2;
    public const int USPD = 3;
    public const int ARK2Optim = 4;
    public const int TM512 = 5;
    public const int GroupAddress = 6;
    public const int USPD_CP = 7;
    public const int ModemMC = 8;
    public const int GPP = 9;
    public const int KPP = 10;
    public const int MP4 = 12;
    public const int MP03 = 13;
    public const int IECSlave = 15;
    public const int KPR = 16;
    public const int IECMasterSlave = 17;
}

/// <summary>
/// Input ids are listed out of numeric order. TS is 0, TI 1, TII 2, TIT 3 and TU 4; the optimised
/// and extended variants sit at 15 to 18, and the KT51 and MP02 inputs at 52 to 68.
/// </summary>
public static class OpcInputUserId
{
    public const int TI = 1;
    public const int TII2_Optimization = 17;
    public const int TII = 2;
    public const int TIT = 3;
    public const int TIT2 = 15;
    public const int TS_Optimization = 16;
    public const int TS = 0;
    public const int TS3 = 18;
    public const int TU = 4;
    public const int BuiltInMP02TS = 68;
    public const int TIT_KT51 = 53;
    public const int TS_TII_KT51 = 52;
    public const int TU_KT51_MP01 = 58;
    public const int TS_TII_in_TU_KT51 = 59;
    public const int TS_TII_in_USO_KT51 = 55;
    public const int TU_in_USO_KT51 = 57;
    public const int TIT_in_USO_KT51 = 56;
}

/// <summary>
/// AllLinks at -1 sits below the only concrete link id, 0, so the two never coincide.
/// </summary>
public static class OpcLinkUserId
{
    public const int AllLinks = -1;
    public const int Link = 0;
}

/// <summary>
/// Module ids match OpcInputUserId only for TS, TI, TII and TIT (0 to 3). TIT2 is 4 here but 15
/// there, TU is 5 against 4, TS3 is 11 against 18, and TII2_Optimization is 10 against 17. For
/// those four, a module id cannot be reused as an input id.
/// </summary>
public static class OpcModuleUserId
{
    public const int SubblockTI = 1;
    public const int SubblockTII2_Optimization = 10;
    public const int SubblockTII = 2;
    public const int SubblockTIT = 3;
    public const int SubblockTIT2 = 4;
    public const int SubblockTS = 0;
    public const int SubblockTS3 = 11;
    public const int SubblockTU = 5;
    public const int BuiltInMP02Group = 32;
    public const int TIT_MP02 = 20;
    public const int TS_MP02 = 18;
    public const int TU_MP02 = 19;
    public const int USO_MP02 = 21;
}

/// <summary>
/// Object type ids. Several pairs share a value and are the same number at runtime, so a switch
/// cannot list both as case labels and code cannot tell which name produced a value.
/// </summary>
public static class OpcObjectUserId
{
    /// <summary>
    /// 45 is also IuPeriodsSurveyGroups.
    /// </summary>
    public const int IuInputTS = 45;
    /// <summary>
    /// AllTypes, -1, is the only negative id in this class, so it cannot collide with a concrete
    /// type id.
    /// </summary>
    public const int AllTypes = -1;
    public const int IuInputBit = 105; //учтс/ттс
    public const int IuInputElement = 769;
    public const int BuiltInCP2TSGroup = 162;
    public const int BuiltInCP2TS = 506;
    public const int BuiltInUSPDTSCTSGroup = 508;
    public const int BuiltInUSPDTSCTS = 507;
    public const int BuiltInUSPDTS = 7;
    public const int KPIUGroup = 157;
    public const int KPDataBlock = 198;
    public const int KPPhoenixGroup = 818;
    public const int KPSoevGroup = 256;
    public const int KPIUGroupCascade = 819;
    public const int KPIUGroupDic = 815;

    //из KPLib
    public const int CounterV2 = 393;
    public const int CounterV2Group = 392;
    public const int KPCounterEnergyChannel = 24;
    public const int IuPort = 158;
    public const int IuValneviaC = 391;

    /// <summary>
    /// GroupIEDCatalog and GroupIED repeat KPIUGroupDic (815) and KPIUGroup (157).
    /// </summary>
    public const int GroupIEDCatalog = 815;
    public const int GroupIED = 157;

    public const int KPR = 43;
    public const int KPR_IEC104 = 128;
    /// <summary>
    /// Same value as IuValneviaC.
    /// </summary>
    public const int ValneviaC = 391;

    public const int ValneviaS03 = 634;

    /// <summary>
    /// For Measures, Ts and Parameters, each member id is its group id plus 3 (693→696, 694→697,
    /// 695→698). The Tu pair is 725 and 726, so no single offset covers all of these groups.
    /// </summary>
    public const int DcModbus = 692;
    public const int DcModbusMeasuresGroup = 693;
    public const int DcModbusMeasure = 696;
    public const int DcModbusTsGroup = 694;
    public const int DcModbusTs = 697;
    public const int DcModbusParametersGroup = 695;
    public const int DcModbusParameter = 698;
    public const int DcModbusTuGroup = 725;
    public const int DcModbusTu = 726;

    public const int Set4Tm = 768;

    // MMSUSA
    public const int Iec61850 = 817;
    //IUSet

    /// <summary>
    /// Группа технологических сообщений ПУ
    /// </summary>
    public const int IuTSGroup = 190;

    /// <summary>
    /// Группа коротких технологических сообщений
    /// </summary>
    public const int IuShortTSGroup = 571;

    /// <summary>
    /// Группа измерений
    /// </summary>
    public const int IUMeasureGroup = 25;

    /// <summary>
    /// Группа измерений в протоколе МЭК104
    /// </summary>
    public const int IUMeasureIecGroup = 111;

    /// <summary>
    /// Группа измерений типа same name
    /// </summary>
    public const int IUMeasure112Group = 112;

    /// <summary>
    /// Группа параметров измерений
    /// </summary>
    public const int IUParamAnalog = 50;

    /// <summary>
    /// Группа параметров аналоговых значений
    /// </summary>
    public const int IUParamAnalog113 = 113;

    /// <summary>
    /// Группа параметров состояний
    /// </summary>
    public const int IUParamDiscrete = 49;

    /// <summary>
    /// Группа параметров состояний
    /// </summary>
    public const int IUParamDiscrete159 = 159;

    /// <summary>
    /// Группа параметров датчиков   
    /// </summary>
    public const int IUParamTelecontrol = 47;

    /// <summary>
    /// Состояние ПУ
    /// </summary>
    public const int IUDeviceState = 108;

    /// <summary>
    /// Конфигурация ПУ ТЭР
    /// </summary>
    public const int IUConfig = 44;

    /// <summary>
    /// Параметры
    /// </summary>
    public const int IUParam = 155;

    /// <summary>
    /// Журнал ПКЭ
    /// </summary>
    public const int IuPkeEventLogsInFiles = 579;

    /// <summary>
    /// Журнал каких-то событий
    /// </summary>
    public const int IuEventLog = 580;

    /// <summary>
    /// Гармоники
    /// </summary>
    public const int IuHarmonic = 29;

    /// <summary>
    /// Команды
    /// </summary>
    public const int IuCommands = 106;

    /// <summary>
    /// Группа имен сигналов
    /// </summary>
    public const int IuSignalsNames = 51;

    /// <summary>
    /// Пути журнала
    /// </summary>
    public const int IuPeriodsJournals = 53;

    public const int IuKprConfig = 114;

    /// <summary>
    /// Группа осциллограмм
    /// </summary>
    public const int IuOscillogramsGroup = 39;

    /// <summary>
    /// Осциллограмма, прочитанная с ПУ
    /// </summary>
    public const int IuOscillogram = 41;

    public const int IuValneviaSConfig = 578;

    /// <summary>
    /// Группа параметров ТИ
    /// </summary>
    public const int IuTiParam = 573;

    /// <summary>
    /// Пути опросов
    /// </summary>
    public const int IuPeriodsSurveyGroups = 45;

    /// <summary>
    /// Архив
    /// </summary>
    public const int IUArchiveParameter = 13;

    public const int ConstantForFormula = 744;

    public const int ChannelElectric = 10;

    public const int DebugObject = 244;

    /// <summary>
    /// Электроэнергетика
    /// </summary>
    public const int ElectricGroup = 564;

    /// <summary>
    /// Теплоэнергетика
    /// </summary>
    public const int HeatGroup = 476;

    public const int DcIuGroup = 691; //Модели

    public const int ModemParams = 735;

    public const int Diagnostic = 824;

    /// <summary>
    /// Same value, 244, as DebugObject.
    /// </summary>
    public const int Debug = 244;

    /// <summary>
    /// «Служебные» переменные
    /// </summary>
    public const int YearTable = 139;

    public const int SystemParams = 736;

    public const int Special = 722;

    public const int Expression = 825;

    public const int ArithmeticExpression = 740;

    public const int LogicalExpession = 741;

    public const int MeasureObsolete = 737;

    public const int StateObsolete = 738;

    public const int EventObsolete = 739;

    public const int StatusGroup = 27;

    /// <summary>
    /// The IEC groups 245 to 248 and their items 249 to 252 follow the same order, and each item is
    /// its group plus 4 (IECTsGroup 245, IECTs 249). IECTu at 252 is declared further down.
    /// </summary>
    public const int IECTsGroup = 245;

    public const int IECTitGroup = 246;

    public const int IECTiiGroup = 247;

    public const int IECTuGroup = 248;

    public const int IECTuSettings = 610;

    public const int IECSettingsGroup = 280;

    public const int IECTs = 249;

    public const int IECTit = 250;

    public const int IECTii = 251;

    /// <summary>
    /// МЭК104 Ведомый
    /// </summary>
    public const int IECTs2 = 816;

    public const int IECTuSlave = 720;

    public const int IECTuSlaveGroup = 721;

    public const int Reserve = 103;

    public const int ValneviaSTunnel = 729;

    /// <summary>
    /// Same value, 10, as ChannelElectric.
    /// </summary>
    public const int ChannelIEC104 = 10;

    public const int IECTu = 252;

    public const int IECSettings = 281;

    /// <summary>
    /// Same value, 691, as DcIuGroup.
    /// </summary>
    public const int IPIUGroup = 691;

    /// <summary>
    /// Same value, 476, as HeatGroup.
    /// </summary>
    public const int IPHeatGroup = 476;

    public const int AccountSystemSettings = 833;
}

/// <summary>
/// Plugin ids 0 to 3, numbered independently of the other classes.
/// </summary>
public static class PluginIds
{
    public const int Om = 0; //OmImp
    public const int Sunrise = 1; //SunriseImp
    public const int OmJournal = 2; //OmJournalImp
    public const int OmService = 3; //OmServiceImp
}
