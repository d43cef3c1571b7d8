/*
 * Limit states; values differ from LimitNumberEnum (UpperEmergency 3 here, EmergencyUp 11 there),
 * so map by name.
 */
namespace Valnevia.Measures.Limits;

public enum ValueLimitState
{
    /// <summary>
    /// Zero, so an unset field reads as Normal.
    /// </summary>
    Normal           = 0
,   UpperWarning     = 1
,   LowerWarning     = 2
,   UpperEmergency   = 3
,   LowerEmergency   = 4
}
