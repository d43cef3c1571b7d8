/*
 * Builds a synced plugins address space from a space. After loading the plugins dictionary, it
 * adds each OPC-tagged object reached by a Sub link from the general root and from the
 * communication root. It then walks each object's Sub links depth first to add its descendants.
 * Cancellation is checked before each link.
 */
using Microsoft.Extensions.Logging;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Services.Space.Extensions;

namespace MireRio.SyncedPluginsSpace;

public class SyncedPluginsAddressSpaceFactory
{
    public static SyncedPluginsAddressSpaceStub CreateSpace(ISpace space, int communicationRootTypeId, ILogger logger, CancellationToken cancel = default)
    {
        var res = new SyncedPluginsAddressSpaceStub(space, logger);

        res.Load(space.Dictionary.PluginsDictionary);

        var generalRoot = space.Root(ObjectConsts.GeneralRoot);

        if (generalRoot is not null)
        {
            foreach (var link in generalRoot.Links().Where(l => l.Definitition.Type == Relation.Sub && l.GetDefinition().ForOPC && l.To.CheckTag(TagKnownID.Opc)))
            {
                // ThrowIfCancellationRequested raises OperationCanceledException, so a cancelled
                // build returns no stub.
                cancel.ThrowIfCancellationRequested();
                AddObjectWithSubobjects(link.To, res, cancel);
            }
        }

        // This root may be null, in which case only objects under the general root are added.
        var root = GetRoot(space, communicationRootTypeId);

        if (root is not null)
        {
            foreach (var link in root.Links().Where(l => l.Definitition.Type == Relation.Sub && l.GetDefinition().ForOPC && l.To.CheckTag(TagKnownID.Opc)))
            {
                cancel.ThrowIfCancellationRequested();
                AddObjectWithSubobjects(link.To, res, cancel);
            }
        }

        return res;
    }

    public static void AddObjectWithSubobjects(IObject channel, SyncedPluginsAddressSpaceStub pluginsSpace, CancellationToken cancel = default)
    {
        // Both out values are discarded, and the object is added before its children.
        pluginsSpace.AddObject(channel, out _, out _);

        ProcessObjectLinks(channel, pluginsSpace, cancel);
    }

    private static IObject GetRoot(ISpace space, int communicationRootTypeId)
    {
        // Prefers a root whose own definition ID matches; otherwise it takes the first object
        // linked from any root, by any link type, with that definition ID.
        var root = space.Roots.FirstOrDefault(o => o.Definition.ID == communicationRootTypeId);

        if (root is null)
        {
            foreach (var r in space.Roots)
            {
                var link = r.Links().FirstOrDefault(l => l.To.Definition.ID == communicationRootTypeId);

                if (link is not null)
                {
                    root = link.To;
                    break;
                }
            }
        }

        return root;
    }

    private static void ProcessObjectLinks(IObject originalObject, SyncedPluginsAddressSpaceStub pluginsSpace, CancellationToken cancel)
    {
        // Unlike the root level, descendants need no Opc tag; a Sub link marked ForOPC is enough.
        foreach (var link in originalObject.Links().Where(l => l.Definitition.Type == Relation.Sub && l.GetDefinition().ForOPC))
        {
            cancel.ThrowIfCancellationRequested();
            var to = link.To;

            pluginsSpace.AddObject(to, out _, out _);
            ProcessObjectLinks(to, pluginsSpace, cancel);
        }
    }
}
