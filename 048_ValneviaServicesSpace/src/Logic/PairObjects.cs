/*
 * Pairing rules that decide from tags and object kinds whether a parent object and a child
 * definition belong together. The overloads that take a child object just check its definition.
 */
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Logic
{
    
    internal static class PairObjects
    {
        public static bool IsLinkedLogicChannelAndDevice(IReadOnlyObject parent, IObjectDefinition def)
            => parent.IsLogicalChannel() && def.IsDevice();
            
        public static bool IsLinkedLogicChannelAndDevice(IReadOnlyObject parent, IReadOnlyObject child)
            => IsLinkedLogicChannelAndDevice(parent, child.Definition);
         
        public static bool IsLinkedLogicChannelAndAgent(IReadOnlyObject parent, IObjectDefinition def)
           => parent.IsLogicalChannel() && def.IsAgent();

        public static bool IsLinkedLogicChannelAndAgent(IReadOnlyObject parent, IReadOnlyObject child)
           => IsLinkedLogicChannelAndAgent(parent, child.Definition);
                
        /// <summary>
        /// True for a logical channel or for any object tagged LogicalChannelRootSettings.
        /// </summary>
        public static bool IsObjectWaitingAgents(IReadOnlyObject parent)
            => parent.IsLogicalChannel() || parent.CheckTag(TagID.LogicalChannelRootSettings);

        /// <summary>
        /// For a parent tagged ConnectableExtensions, only the child's PairedObjectLicenseFactory
        /// tag decides. Otherwise the parent needs ConnectableObject and the child needs
        /// PairedObjectApplication.
        /// </summary>
        public static bool IsLinkedConnectableDevices(IReadOnlyObject parent, IObjectDefinition child)
            => parent.CheckTag(TagID.ConnectableExtensions) ? child.CheckTag(TagID.PairedObjectLicenseFactory) : 
                parent.CheckTag(TagID.ConnectableObject) && child.CheckTag(TagID.PairedObjectApplication);
    }
}
