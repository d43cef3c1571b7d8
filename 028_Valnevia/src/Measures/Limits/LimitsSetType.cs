using System.Runtime.Serialization;

namespace Valnevia.Measures.Limits;

/// <summary>
/// Профиль ограничения параметра оператиынй(прогнозный) или долгосрочный
/// </summary>
[DataContract]
public enum LimitsSetType
{
    /// <summary>
    /// Analog 8 
    /// </summary>
    [EnumMember]
    Analog = 56,

    /// <summary>
    /// Alternative 12
    /// </summary>
    [EnumMember]
    Alternative = 60,

    /// <summary>
    /// Cumulative 9
    /// </summary>
    [EnumMember]
    Cumulative = 57
}
