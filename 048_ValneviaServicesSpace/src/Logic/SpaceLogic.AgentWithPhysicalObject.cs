using System;
using System.Collections.Generic;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Dictionary;

namespace Valnevia.Services.Space.Logic
{
    public partial class SpaceLogic<O, P, L>
    {
        /// <summary>
        /// Adds an agent under where linked to its physical object: the given one, or a new object of the
        /// agent's target kind created in its physical location.
        /// </summary>
        private O AddAgentWithPhysicalObject(O where, IObjectDefinition definition, string name, O physicalObject,
            int number, Guid? objectId, IReadOnlyList<ObjectPropertyInfo> properties)
        {
            var target = definition.GetAgentTarget();
            if (physicalObject == null && target != null)
            {
                physicalObject = CreatePhisicalDevice(where, target, name, number);
            }

            return AddObjectWithSubObjects(where, definition, name, number, properties, physicalObject, 1, null, null, objectId);
        }
    }
}
