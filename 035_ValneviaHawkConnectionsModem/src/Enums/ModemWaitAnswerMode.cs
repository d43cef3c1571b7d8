/*
 * Labels which kind of modem reply a wait is for.
 */
namespace Valnevia.Hawk.Connections.Modem.Enums
{
    internal enum ModemWaitAnswerMode
    {
        Init,
        Close,
        Connect,
        Ring,
        Reset
    }
}
