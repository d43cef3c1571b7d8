using System.ComponentModel;

namespace VELRENIA.Model.DLMS
{
    /// <summary>
    /// Kinds of DlmsCosem command files.
    /// </summary>
    public static class CommandSerializer
    {
        /// <summary>
        /// Command kind: the number goes into the command's Type attribute, the description is the
        /// name of the command element. The upper case names are the element names themselves.
        /// </summary>
        public enum CommandType
        {
            [Description("NONE")] None = 0,
            [Description("GET")] Get = 1,
            [Description("SET")] Set = 2,
            [Description("ACTION")] Action = 3,
            [Description("SELECTIVE_GET")] GetSelective = 4,
            [Description("IMAGE")] UpdateFirmware = 5,
            [Description("CORRECT_TIME")] CorrectTime = 6,
            [Description("GET")] GET = Get,
            [Description("SET")] SET = Set,
            [Description("ACTION")] ACTION = Action,
            [Description("SELECTIVE_GET")] SELECTIVE_GET = GetSelective,
            [Description("IMAGE")] IMAGE = UpdateFirmware,
            [Description("CORRECT_TIME")] CORRECT_TIME = CorrectTime,
        }
    }

    /// <summary>
    /// Disconnect control mode of a relay (DLMS class 70 control_mode, 1..6); each mode's rules are
    /// in RelayExtentions. The second names tell the same modes by their use in power management.
    /// </summary>
    public enum RelayMode
    {
        Undefined = 0,
        ND = 1,
        ACD = 2,
        CurrentAndSoftLock = 3,
        AD = 4,
        Mode5 = 5,
        Mode6 = 6,
        Disabled = Undefined,
        ExternalEvent = ND,
        LimitPowerControl = ACD,
        Programming = AD,
    }

    /// <summary>
    /// How a disconnected relay is reconnected.
    /// </summary>
    public enum ReconnectMode
    {
        Undefined = 0,
        Button = 1,
    }

    /// <summary>
    /// Device module a firmware image is for (the IMAGE command's Module attribute).
    /// </summary>
    public enum Module
    {
        Meter = 0,
        Plc = 1,
        ZigBee = 2,
        Gsm = 3,
    }
}
