using Valnevia.Data.Strings;
using System.ComponentModel;

namespace Valnevia.Data.Measures.CIM;

/// <summary>
/// Достоверность пришедшего значения.
/// </summary>
public enum Validity
{
    /// <summary>
    /// Хорошая.
    /// </summary>
    [Description("Хорошая")]
    GOOD,
        
    /// <summary>
    /// Сомнительная.
    /// </summary>
    [Description("Сомнительная")]
    QUESTIONABLE,

    /// <summary>
    /// Недействительная.
    /// </summary>
    [Description("Недействительная")]
    INVALID
}
