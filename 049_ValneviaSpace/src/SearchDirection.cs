namespace Valnevia.Space;

/// <summary>
/// Unlike LinkDirection, Down is zero here.
/// </summary>
public enum SearchDirection
{
    Down = 0, // от предка к потомку
    Up = 1, // от потомка к предку
    UpDown = 2 // во всех направлениях
}
