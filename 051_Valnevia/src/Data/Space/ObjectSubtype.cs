// ReSharper disable InconsistentNaming
namespace Valnevia.Data.Space;

/// <summary>
/// Many names share a value: AnySubtype and Autonumerate_OPCSync are -1, Modem and Device_Modem are
/// 32, each Channel kind has a short alias such as RS485, and NoNumber, GRP1_NoNumber and
/// GRP_KPJournal are all 20000. Enum.ToString may return any of the names for a shared value, and a
/// switch cannot list two of them as cases. MaxEnum is 30001, yet the space-services subtypes from
/// RTPC (31001) to ModuleGeneral (31031) lie above it.
/// </summary>
public enum ObjectSubtype
{
    /// <summary>
    /// Default subType of ISpaceDictionary.SupportedObjects.
    /// </summary>
    AnySubtype = -1,
    /// <summary>
    /// Equal to AnySubtype, so a caller passing this to SupportedObjects passes exactly the
    /// default, and no code can tell the two apart.
    /// </summary>
    Autonumerate_OPCSync = -1,
    /// <summary>
    /// As the value 0, GRP_Unique is what default(ObjectSubtype) and an unset field hold.
    /// </summary>
    GRP_Unique = 0,
    /// <summary>
    /// Digits1 to Digits5 carry the number in their name as their value.
    /// </summary>
    Digits1 = 1,
    Digits2 = 2,
    Digits3 = 3,
    Digits4 = 4,
    Digits5 = 5,
    /// <summary>
    /// Values 6 and 7 are unassigned; numbering resumes at 8 after Digits5.
    /// </summary>
    ControllerConnection = 8,
    DirectConnection = 9
    ,Controller_USPD_01_00 = 10
    ,Controller_OM_ARK = 11
    ,Controller_OM_CP_2_01 = 21
    ,Controller_OM_CP_2_02 = 22
    ,Controller_OM_CP_2_03 = 23
    ,Device_RadioWatch = 30
    ,Device_OperatorPanel = 31
    ,Modem = 32
    ,Device_Modem = 32
    ,Controller_RayUSPD = 39
    ,Controller_MP_02 = 42
    ,Controller_MP_03 = 43
    ,Controller_MP_04 = 44
    , TU = 50
    , TS = 51
    , Special = 52
    , PKE = 53
    , Subbloks = 60
    , Subblok_API = 61
    , Module_MP = 70
    , Module_USO = 71
    , Module_TS = 81
    , Module_TIT = 82
    , Module_TII = 83
    , Module_TU = 84
    , Module_TI = 85
    , Input_TS = 86
    , Module_TS3 = 87
    , Module_TU3 = 88
    , ChannelMain = 90
    , ChannelReserve = 91
    , ChannelExtra = 92
    , ChannelHDLC = 93
    , ChannelIEC101 = 94
    , ChannelIEC104 = 95
    , ChannelCAN = 100
    , CAN = ChannelCAN

    , ChannelRS232 = 200
    , RS232 = ChannelRS232
    , ChannelOptoport = 300
    , Optoport = ChannelOptoport
    , ChannelRS485 = 400
    , RS485 = ChannelRS485
    , ChannelEthernet = 500
    , Ethernet = ChannelEthernet
    , ChannelZigBee = 600
    , ZigBee = ChannelZigBee
    , ChannelMoxa = 700
    , Moxa = ChannelMoxa
    , ChannelI41 = 1041
    , I41 = ChannelI41
    , GRP_Controller = 2001
    , GRP_DeviceCEE = 2002
    , GRP_DeviceTeplo = 2003
    , GRP_DeviceIU = 2004
    , GRP_Server = 2005
    , GRP_Concentrator = 2006
    , LOG_Point = 3012	//Точка логического узла
    , GRP_LogicNode = 3000	//Логический узел
    , NoNumber = 20000//объект без номера
    , GRP1_NoNumber = NoNumber
    , GRP_KPJournal  = NoNumber// Нумератор для Журнала событий КП
    , GRP_KPService = 20001	// Нумератор для Задач сервиса КП
    , GRP_KPArchive = 20002  // Нумератор для Протоколов задач КАП
    , GRP100_NoNumber = 20100// объект без номера
    ,Template = 29999//Объект предназначен для шаблонов
    ,GRP_TSTII_USPD = 30000
    ,MaxEnum = 30001
    // Space services (048 rules) subtypes.
    ,RTPC = 31001, RTPN = 31002, RTPS = 31003, RTPT = 31004, OBJ_CHANNEL_KP = 31005, OBJ_CHANNEL_TP_485_SERVER3 = 31006
    ,OBJ_CONTROLLER_KP_2 = 31007, OBJ_CONTROLLER_KP_2_M = 31008, OBJ_CONTROLLER_KP_2_P = 31009, OBJ_CONTROLLER_MP = 31010
    ,OBJ_CONTROLLER_MP_MINIUSPD = 31011, OBJ_CONTROLLER_RAY_USPD = 31012, OBJ_CONTROLLER_USPD = 31013
    ,OBJ_DEVICE_NET_DEPRECATED_SERIAL_CONNECT = 31014, OBJ_DEVICE_NET_DEPRECATED_SERIAL_LOST = 31015, OBJ_MODULE_TM_90 = 31016
    ,OBJ_MODULE_TM_DK = 31017, OBJ_MODULE_TM_IA = 31018, OBJ_MODULE_TM_IC = 31019, OBJ_MODULE_TM_IK220 = 31020, OBJ_MODULE_TM_IK80 = 31021
    ,OBJ_MODULE_TM_IKM = 31022, OBJ_MODULE_TM_IKV4 = 31023, OBJ_OPERATOR_PANEL_CHANNEL_KP = 31024, OBJ_RADIOWATCH_CHANNEL_KP = 31025
    ,OBJ_TWISTED_PAIR_CHANNEL_RS485_TO_SERVER = 31026, OBJ_TWISTED_PAIR_CHANNEL_RS485_TO_SERVER2 = 31027
    ,OBJ_TWISTED_PAIR_CHANNEL_RS_FOR_CONFIG_MODEM = 31028, OBJ_UN_SIGNAL = 31029
    ,ModuleAtd = 31030, ModuleGeneral = 31031
}
