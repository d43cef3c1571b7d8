/*
 * Byte-sized command codes, numbered explicitly from 1 to 10 and implicitly after that.
 */
#nullable enable

namespace Valnevia.Hawk;

/// <summary>


/// Коды команд, исключительно для разработчика


/// </summary>


public enum CommandType : byte {
    OpenSession = 1,
    CloseSession = 2,

    Init = 3,

    ReadSerialNumber = 4,

    ReadTime = 5,

    SyncTime = 6,
    SetTime = 7,

    ReadCfg = 8,
    WriteCfg = 9,

    ReadMeasures = 10,

    /// <summary>
    /// ReadProfile gets 11 by implicit numbering; later members follow up to StartOscWriting at 22.
    /// </summary>
    ReadProfile,

    ReadHourProfile,
    ReadDayProfile,
    ReadMonthProfile,

    ReadJournal,

    RebootDevice,

    SendFirmware,

    Telecontrol,

    ReadNetMap,

    ReadOscList,
    ReadOsc,
    StartOscWriting
}
