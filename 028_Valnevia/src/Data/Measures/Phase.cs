namespace Valnevia.Data.Measures;

/// <summary>
/// Фаза, к которой относится измерение (MeasuresExtentions.ToPhase; аргумент команд опроса)
/// </summary>
public enum Phase
{
    None,
    A,
    B,
    C,
    N
}
