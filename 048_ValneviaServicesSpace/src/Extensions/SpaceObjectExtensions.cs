using Valnevia.Data.Space;

namespace Valnevia.Services.Space.Extensions;

/// <summary>
/// Helpers over space objects and their links.
/// </summary>
public static class SpaceObjectExtensions
{
}
