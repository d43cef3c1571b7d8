using System;

namespace Valnevia.Hawk;

/// <summary>
/// Качество значения тега
/// </summary>
[Flags]
public enum ValueQuality : uint {
    /// <summary>
    /// Zero means no quality bits are set; any set bit marks a degraded value.
    /// </summary>
    Ok = 0,
}
