using System;

namespace Valnevia.Services.Space.HistoricalReplaces;

public static class ReplaceInfoExtensions
{
    /// <summary> The replacement's interval holds the moment: From inclusive, To exclusive </summary>
    public static bool IsAliveFor(this ReplaceInfo info, DateTimeOffset timestamp)
        => info.Interval.From <= timestamp && timestamp < info.Interval.To;
}
