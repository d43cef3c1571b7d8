namespace MireRio;

// Pieces of the Slice-generated code that the other generated files and SandboxConnection use and
// that the tree lacks: the servant interfaces and the enumerations shared with the sandbox.

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public partial interface Sandbox : Ice.Object, SandboxOperations_
{
}

[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public partial interface SandboxCallback : Ice.Object, SandboxCallbackOperations_
{
}

/// <summary>
/// Service command codes of the sandbox; the cancel code is the dictionary id of the cancel command.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public enum SBCommands : int
{
    CommandCancel = 700003
}

/// <summary>
/// Kind of an OnCommandResult notice: a final result or a progress report.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public enum SandboxResultType : int
{
    Result,
    Progress
}

/// <summary>
/// Oscillogram format values with a meaning of their own for the sandbox.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public static class SandboxOscillogramFormat
{
    /// <summary>No content format: the sandbox only reports that a recording exists.</summary>
    public const OscillogramFormat sofDefault = OscillogramFormat.ofNA;
}

/// <summary>
/// Command codes of the CIM control commands handled by plugins; they share the dictionary ids of
/// the CIM turn-on/turn-off commands.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("slice2cs", "3.7.10")]
public static class CimCommandsPlugin
{
    public enum CimCommandType : int
    {
        DigitalOn = 130103,
        DigitalOff = 130104
    }
}
