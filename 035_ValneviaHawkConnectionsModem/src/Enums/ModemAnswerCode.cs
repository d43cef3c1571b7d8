/*
 * Values up to NoAnswer equal Hayes numeric result codes, leaving 5 unused.
 */
namespace Valnevia.Hawk.Connections.Modem.Enums
{
    internal enum ModemAnswerCode
    {
        OK,
        Connect,
        Ring,
        NoCarrier,
        Error,
        NoDialTone = 6,
        Busy,
        NoAnswer,
        Unknown = 10,
        None
    }
}
