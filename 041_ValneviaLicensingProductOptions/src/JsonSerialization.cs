using System.Text.Json;

namespace Valnevia.Licensing.ProductOptions;

/// <summary>
/// Writes the licence-limit options as JSON with System.Text.Json.
/// </summary>
internal static class JsonSerialization
{
    internal static string ToJson2<T>(T value) => JsonSerializer.Serialize(value);
}
