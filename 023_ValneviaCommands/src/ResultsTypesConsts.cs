/*
 * Enumerates result kinds and result argument kinds with explicit numeric codes, which are the
 * values their integer casts yield.
 */
namespace Valnevia.Commands
{
    public enum ResultType
    {
        BaseCommandResult = 700001,
        CommandState = 700002,
        NetMap = 700006,
        TU = 700009,
        RawData = 700019,
        CommandLineResult = 700028,
        SwiftResult = 700031
    }

    public enum ResultArgType
    {
        Initiator = 1822
    }
}
