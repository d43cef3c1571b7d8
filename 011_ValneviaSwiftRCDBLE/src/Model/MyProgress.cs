using Valnevia.Swift.RCD.BLE.Model.Commands;

namespace Valnevia.Swift.RCD.BLE.Model;

/// <summary>
/// Reports a command's state, completion percentage and message. Progress is not range-checked
/// here, so callers keep it within 0–100.
/// </summary>
public class MyProgress
{
    public MyProgress(CommandState state, double progress, string message)
    {
        this.State = state;
        this.Progress = progress;
        this.Message = message;
    }

    public static MyProgress Of(CommandState state, double progress, string message)
    {
        return new MyProgress(state, progress, message);
    }

    /// <summary>
    /// Процент завершения в %.<br/>
    /// То есть прогресс принимает значение от 0 до 100.
    /// </summary>
    public double Progress { get; }

    public string Message { get; }

    public CommandState State { get; }
}
