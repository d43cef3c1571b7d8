/*
 * Extension predicates that classify an object definition by its tags or by its Type, plus a
 * lookup of the device definition that an agent definition points to through a LinkObject
 * relation.
 */
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Space;

namespace Valnevia.Space.Dictionary
{
    public static partial class ObjectDefinitionExtentions
    {
        /// <summary>
        /// True when the definition carries every one of the tags.
        /// </summary>
        public static bool CheckTags(this IObjectDefinition definition, IEnumerable<Data.TagID> tags)
            => tags.All(definition.CheckTag);

        /// <summary>
        /// Any is false for an empty tag list, while CheckTags uses All and is true for an empty
        /// sequence.
        /// </summary>
        public static bool CheckAnyTags(this IObjectDefinition definition, params Data.TagID[] tags)
            => tags.Any(definition.CheckTag);

        public static bool IsDevice(this IObjectDefinition definition)
            => definition.Type == ObjectType.Device;

        /// <summary>
        /// Device, controller and server agents all count; a plain Device does not.
        /// </summary>
        public static bool IsAgent(this IObjectDefinition definition)
            => definition.Type is ObjectType.AgentDevice or ObjectType.AgentController or ObjectType.AgentServer;

        public static bool IsLogicalChannel(this IObjectDefinition definition)
            => definition.Type is ObjectType.LogicChannel or ObjectType.ControllerLogicChannel;

        /// <summary>
        /// The device definition an agent definition links to, or null.
        /// </summary>
        public static IObjectDefinition? GetAgentTarget(this IObjectDefinition agent)
            => agent.Relations.FirstOrDefault(r => r.Type == Relation.LinkObject && r.Object.IsDevice())?.Object;
    }
}
