/*
 * Splits channel objects into groups joined by reserve-setting links, in the way connected
 * components are found. Each channel's reserve settings are found by walking selected child
 * objects, and they name other channels by number. Each valid link puts both channels into one
 * group, and two existing groups are merged when a link joins them. A channel with no valid link,
 * and not pulled into a group by another channel, ends up in group 0. Groups are tracked as
 * channel numbers and mapped back to objects only at the end.
 */
using Microsoft.Extensions.Logging;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;
using Valnevia.Utils.Extensions;

namespace MireRio.Manager.SpaceManagement;

internal class ChannelsGrouper
{
    private readonly ILogger _logger;

    /// <summary>
    /// Группирует каналы по наличию связей с резервированием.
    /// Каждый элемент словаря содержит набор каналов, связанных между собой по резервированию;
    /// группа 0 содержит каналы без таких связей.
    /// </summary>
    /// <param name="channels">Список каналов.</param>
    /// <param name="logger"><see cref="ILogger"/></param>
    public static Dictionary<int, HashSet<SpaceObject>> GroupChannelsByLinksToEachOther(
        IEnumerable<SpaceObject> channels, ILogger logger)
    {
        // Objects that repeat an Id are dropped first. Two distinct objects that return the same
        // GetNumber(1) value make ToDictionary throw, so channel numbers must be unique.
        var channelsByNumber = channels
            .DistinctBy(c => c.Id)
            .ToDictionary(c => c.GetNumber(1));
        // channelsGroup maps a channel number to its current group id, and channelsByGroup is the
        // reverse map. Every step below updates both, so they never disagree.
        var channelsGroup = new Dictionary<int, int>();
        var channelsByGroup = new Dictionary<int, HashSet<int>>
        {
            [0] = [],
        };
        // This set is held so that later links can take a channel back out of group 0 once it
        // turns out to be linked.
        var groupWithoutLinksToOtherChannels = channelsByGroup[0];
        // lastGroup only grows. Ids of merged-away groups are not reused, so the keys of the
        // result can have gaps.
        int lastGroup = 0;
        foreach (var channelPair in channelsByNumber)
        {
            var channelNumber = channelPair.Key;
            var isNeedInsertToZeroGroup = true;
            foreach (int linkedChannelNumber in GetLinkedChannelNumbers(channelPair.Value))
            {
                // A link to a number not among the given channels is logged and ignored. It
                // neither groups the channel nor stops it landing in group 0.
                if (!channelsByNumber.TryGetValue(linkedChannelNumber, out _))
                {
                    if (logger.IsEnabled(LogLevel.Warning))
                        logger.LogWarning(
                            "Резервирование связи в канале {Channel} ссылается на несуществующий канал с номером {Number}",
                            channelPair.Value.FullName(), linkedChannelNumber);
                    continue;
                }

                isNeedInsertToZeroGroup = false;
                // Either channel may have entered group 0 earlier in the loop, so both are removed
                // once a valid link exists.
                _ = groupWithoutLinksToOtherChannels.Remove(linkedChannelNumber);
                _ = groupWithoutLinksToOtherChannels.Remove(channelNumber);
                // If neither channel is grouped, a new group holds both. If only the current
                // channel is grouped, the linked one joins it. Example: channel 1 links to 2,
                // neither is grouped, so lastGroup becomes 1 and group 1 is {1,2}.
                if (!channelsGroup.TryGetValue(linkedChannelNumber, out var groupId))
                {
                    if (!channelsGroup.TryGetValue(channelNumber, out var groupIdByRelatedChannel))
                    {
                        lastGroup++;
                        channelsGroup[linkedChannelNumber] = lastGroup;
                        channelsGroup[channelNumber] = lastGroup;
                        AddToChannelsList(channelsByGroup, lastGroup, channelNumber);
                        AddToChannelsList(channelsByGroup, lastGroup, linkedChannelNumber);
                    }
                    else
                    {
                        channelsGroup[linkedChannelNumber] = groupIdByRelatedChannel;
                        AddToChannelsList(channelsByGroup, groupIdByRelatedChannel, linkedChannelNumber);
                    }

                    continue;
                }

                // The linked channel already has a group. If the current channel has none, it
                // simply joins that group.
                if (!channelsGroup.TryGetValue(channelNumber, out var anotherGroupId))
                {
                    channelsGroup[channelNumber] = groupId;
                    AddToChannelsList(channelsByGroup, groupId, channelNumber);
                    continue;
                }

                // Both are grouped, so the current channel's group is folded into the linked
                // channel's group. Example: 1→2 and 3→4 give group 1 {1,2} and group 2 {3,4}. A
                // later 2→4 merges group 1 into group 2, leaving {1,2,3,4} under key 2.
                MergeGroups(channelsByGroup, channelsGroup, groupId, anotherGroupId);
            }

            // A channel with no valid link of its own may already be grouped because an earlier
            // channel linked to it. The ContainsKey check keeps it out of group 0 in that case.
            if (isNeedInsertToZeroGroup && !channelsGroup.ContainsKey(channelNumber))
                _ = groupWithoutLinksToOtherChannels.Add(channelNumber);
        }

        // Empty groups are dropped before numbers become objects. This includes group 0 when every
        // channel is linked.
        return channelsByGroup
            .Where(g => g.Value.Count != 0)
            .ToDictionary(g => g.Key, g => new HashSet<SpaceObject>(g.Value
                .Select(num => channelsByNumber[num])));
    }

    /// <summary>
    /// Moves each member of sourceGroup into targetGroup, repoints each one in channelsGroup, then
    /// deletes sourceGroup. Returns without change when the two ids are equal or sourceGroup has no
    /// entry.
    /// </summary>
    private static void MergeGroups(Dictionary<int, HashSet<int>> channelsByGroup,
        Dictionary<int, int> channelsGroup, int targetGroup, int sourceGroup)
    {
        if (targetGroup == sourceGroup)
            return;

        if (!channelsByGroup.TryGetValue(sourceGroup, out var channelNumbersToMerge))
            return;

        foreach (int linkedChannelNumber in channelNumbersToMerge)
            channelsGroup[linkedChannelNumber] = targetGroup;
        channelsByGroup[targetGroup].AddRange(channelNumbersToMerge);
        _ = channelsByGroup.Remove(sourceGroup);
    }

    /// <summary>
    /// Creates the group's set on first use. A repeated add is harmless: a channel linking to
    /// itself gets a one-member group.
    /// </summary>
    private static void AddToChannelsList(Dictionary<int, HashSet<int>> channelsByGroup, int groupId,
        int channelNumber)
    {
        if (!channelsByGroup.TryGetValue(groupId, out var channelNumbersInGroup))
        {
            channelNumbersInGroup = [];
            channelsByGroup[groupId] = channelNumbersInGroup;
        }

        _ = channelNumbersInGroup.Add(channelNumber);
    }

    /// <summary>
    /// Reads the target channel number from each reserve setting. Values of zero or below count as
    /// no link, and repeats are removed so each linked number is handled once.
    /// </summary>
    private static IEnumerable<int> GetLinkedChannelNumbers(SpaceObject channel) => GetReserveSettings(channel)
        .Select(rs => rs.Get<int>(PropertyType.AssignNetSettingsChannel))
        .Where(num => num > 0)
        .Distinct();

    /// <summary>
    /// Walks the children lazily. Reserve-setting children are yielded without descending into
    /// them. AssignTechParam and AssignRzaChannelSettings children are searched recursively. Any
    /// other child is skipped together with its subtree.
    /// </summary>
    private static IEnumerable<SpaceObject> GetReserveSettings(SpaceObject obj)
    {
        foreach (var child in obj.Children())
        {
            if (child.Is(ObjectConsts.ReserveSettings))
            {
                yield return child;
            }
            else if (child.Is(ObjectType.AssignTechParam) || child.Is(ObjectConsts.AssignRzaChannelSettings))
            {
                foreach (var rs in GetReserveSettings(child))
                    yield return rs;
            }
        }
    }
}
