using Valnevia.Swift.Model;
using NLog;

namespace Valnevia.Swift.Wpf.Crutches;

/// <summary>
/// Device-specific "crutch" (костыль) that applies logger level depending on system settings.
/// </summary>
public static class ApplyLoggerLevel
{
    /// <summary> Device-specific "crutch" (костыль) that applies logger level depending on system settings -- app's side. </summary>
    public static void ApplyAppLoggerLevel()
    {
        // The global threshold overrides per-rule levels for every NLog logger in the process.
        LogManager.GlobalThreshold = Settings.LogLevel;
    }
}
