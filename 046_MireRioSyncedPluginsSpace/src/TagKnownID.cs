using Valnevia.Data;

namespace MireRio.SyncedPluginsSpace;

/// <summary>
/// Tags the synced plugins space checks, under its own names.
/// </summary>
internal static class TagKnownID
{
    public const TagID Opc = TagID.ForOPC;
    public const TagID NoPluginValueControll = TagID.NoPluginValueControll;
}
