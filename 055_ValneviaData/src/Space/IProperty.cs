/*
 * Adds writing, where Set defaults quality to Good and timestamp to null.
 */
using System;

namespace Valnevia.Data.Space;

public interface IProperty : IReadOnlyProperty
{
    void Set(object? sender, object? value, Quality quality = Quality.Good, DateTimeOffset? timestamp = null);
}
