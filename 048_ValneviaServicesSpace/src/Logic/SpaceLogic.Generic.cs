/*
 * Creates, numbers, lists and removes objects in an address space, following the relation rules
 * stored in each object's definition and the choices of a pluggable policy. The public add methods
 * split definitions into two kinds. Plain objects go straight to AddObjectWithSubObjects. Devices
 * and common sets are first created in a physical location found by GetPhisicalLocate and then
 * paired with an agent object placed in the requested owner. Each new object gets its number from
 * Numerator and GetNumberObject, which check the numbers already taken among the owner's links,
 * skip ranges and, where relevant, the whole channel-group tree. Removal widens the set to paired
 * devices or agents before deleting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space;
using Valnevia.Space.Dictionary;
using Valnevia.Space.Extensions;
using Valnevia.Space.Storage;
using PropertyArgs = Valnevia.Space.Storage.PropertyArgs;
using Valnevia.Services.Space.Extensions;

namespace Valnevia.Services.Space.Logic
{
    using IRelation = Valnevia.Data.Space.IObjectRelation;


    /// <inheritdoc cref="ISpaceLogic{O, P, L}"/>
    public partial class SpaceLogic<O, P, L> : ISpaceLogic<O, P, L>
        where O : class, IObject
        where P : class, IReadOnlyProperty
        where L : class, ILink
    {
        /// <inheritdoc cref="ISpaceLogic{O, P, L}.AddAgentForDevice"/>
        public O AddAgentForDevice(O where, O device, int number = -1)
        {
            // Common sets pass this check too. Any other definition that is not a device is
            // rejected before anything is created.
            if (!device.IsDevice() && device.Definition.Type != ObjectType.CommonSet)
            {
                throw new ArgumentException("device не является физическим устройством");
            }
            // The agent definition is the first object of the first incoming Linking relation
            // whose first object is an agent.
            var def = device.Definition.IncomingRelations.FirstOrDefault(r =>
                r.Type == Relation.Linking && r.FirstObject.IsAgent())?.FirstObject;
            // Unlike AddObject, no physical device is created here. The agent goes directly into
            // where and is then linked to the existing device.
            var newObject = AddObjectWithSubObjects(where, def, null, number);
            Space.Link(newObject, device);
            return newObject;
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.AddAgentWithDevice"/>
        public void AddAgentWithDevice(O where, ObjectConsts what, out O agentDevice, out O device, int number = -1)
        {
            // The enum value is cast to int and used as the dictionary ID of the definition.
            var definition = Space.Dictionary.GetObjectByID((int) what);
            if (!definition.IsAgent())
            {
                throw new ArgumentException("what не является типом агента устройства");
            }

            // AddObject with an agent definition normally follows its non-device branch. If where
            // carries the AgentFromDeviceOnly tag, it first switches to the agent's target
            // definition.
            agentDevice = AddObject(where, definition, number);
            device = agentDevice.GetAgentTarget();
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.AddDevice"/>
        public void AddDevice(O where, ObjectConsts what, out O agentDevice, out O device, int number = -1,
            ObjectPropertyInfo[] agentPropertyValues = null)
        {
            // Equipment definitions are accepted here in addition to devices and common sets.
            var definitionDevice = Space.Dictionary.GetObjectByID((int) what);
            if (!definitionDevice.IsDevice() && 
                definitionDevice.Type != ObjectType.CommonSet && 
                definitionDevice.Type != ObjectType.Equipment)
            {
                throw new ArgumentException("what не является типом физического устройства");
            }


            // Passes coef 1, no name and no link dates. The result is the agent when one is
            // created, or else the physical device itself. A null result leaves device null as
            // well.
            agentDevice = AddObjectWithProperties(where, definitionDevice, null, 1, null, null, agentPropertyValues, number);
            device = agentDevice?.GetDevice();
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.AddObject"/>
        public O AddObject(O where, IObjectDefinition definition, int number = -1, ObjectPropertyInfo[] propertyValues = null)
        {
            if (propertyValues != null)
            {
                // Entries with a null Value are dropped so they are never written as property
                // arguments.
                propertyValues = propertyValues.Where(p => p.Value != null).ToArray();
            }
            
            // When the owner only takes agents that come from devices, the agent definition is
            // swapped for its target definition and the call restarts with it.
            if (definition.IsAgent() && where != null && where.CheckTag(TagID.AgentFromDeviceOnly))
            {
                definition = definition.GetAgentTarget();
                return AddObject(where, definition, number, propertyValues);
            }

            // Plain-object branch: definitions that are neither devices nor common sets.
            if (!definition.IsDevice() && 
                definition.Type != ObjectType.CommonSet)
            {
                // Under this policy, definitions tagged as transport or transponder go to
                // AddAgentWithPhysicalObject instead of the generic path.
                if (Policy.IsIsueLogic() && definition.CheckAnyTags(TagID.IsueTransport, TagID.IsTransponder))
                {
                    return AddAgentWithPhysicalObject(where, definition, null, null, number, null, propertyValues);
                }
                else
                {
                    return AddObjectWithSubObjects(where, definition, null, number, propertyValues);
                }
            }

            // Device branch: the device is created and numbered in its physical location, not in
            // where.
            var newObj = CreatePhisicalDevice(where, definition, number);
            
            // A null device means no free number was found in the physical location, so nothing
            // else is added.
            if (newObj == null)
            {
                return null;
            }

            // The agent definition is looked up for the owner's definition, which requires where
            // to be non-null. When there is none, the bare device is the result.
            definition = definition.DefinitionAgentForDevice(where.Definition);
            if (definition == null)
            {
                return newObj;
            }
            O parentObj = null;
            // The new object is linked to the device only when the looked-up definition is an
            // agent. Otherwise it is added unlinked.
            if (definition.IsAgent())
            {
                parentObj = newObj;
            }
        
           return AddObjectWithSubObjects(where, definition, null, number, propertyValues, parentObj);
            
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.AddObjectWithProperties"/>
        public O AddObjectWithProperties(O where, IObjectDefinition definition,
            string name, double coef, DateTime? linkInstall, DateTime? linkUninstall,
            IReadOnlyList<ObjectPropertyInfo> properties, int number = -1, Guid? id = null)
        {
            // Thin wrapper. AddObject2 makes the same call without a property list.
            return AddObjectInternal(where, definition, name, coef, linkInstall, linkUninstall, properties, number, id);
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.AddObject2"/>
        public O AddObject2(O where, IObjectDefinition definition, string name, double coef, DateTime? linkInstall,
            DateTime? linkUninstall, int number = -1, Guid? objectId = null)
        {
            return AddObjectInternal(where,definition,name,coef,linkInstall,linkUninstall,null,number,objectId);
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.AddObjectInternal"/>
        public O AddObjectInternal(O where, IObjectDefinition definition, string name,
            double coef, DateTime? linkInstall, DateTime? linkUninstall,
            IReadOnlyList<ObjectPropertyInfo> properties, int number = -1, Guid? objectId = null)
        {
            if (properties != null)
            {
                // Null-valued entries are dropped into a new list, so the caller's list is left
                // untouched.
                properties = properties.Where(p => p.Value != null).ToList();
            }

            // Same split as AddObject. Here the name, coefficient, link dates and object ID are
            // carried through to whichever path runs.
            if (!definition.IsDevice() &&
                definition.Type != ObjectType.CommonSet)
            {
                if (Policy.IsIsueLogic() && definition.CheckAnyTags(TagID.IsueTransport, TagID.IsTransponder))
                {
                    return AddAgentWithPhysicalObject(where, definition, name, null, number, objectId, properties);
                }
                else
                {
                    return AddObjectWithSubObjects(where, definition, name, number, properties, null, coef, linkInstall,
                        linkUninstall, objectId);
                }
            }

            // The name reaches the device only under this policy. Otherwise the device name comes
            // from the policy naming rule in AddObjectWithSubObjects.
            var newObj = Policy.IsIsueLogic()
                ? CreatePhisicalDevice(where, definition, name, number)
                : CreatePhisicalDevice(where, definition, number);
            if (newObj == null)
            {
                return null;
            }

            // Only the serial-number entry is written to the device, and only the first one if
            // several exist. The full property list goes to the agent below.
            var propSerialNumber = properties?.FirstOrDefault(p => p.Type == PropertyType.DeviceSerialNumber);
            if (propSerialNumber != null)
            {
                // SetProperty does nothing when the device has no property of that type.
                SetProperty(propSerialNumber, newObj);
            }

            // With no agent definition for the owner's definition, the bare device is returned.
            var definitionAgent = definition.DefinitionAgentForDevice(where.Definition);

            if (definitionAgent == null)
            {
                return newObj;
            }

            // The agent is numbered in where, receives all properties and is linked to newObj only
            // if its definition is an agent.
            var agentObj = AddObjectWithSubObjects2(where, definitionAgent, name, coef, linkInstall, linkUninstall,
                number, objectId, properties, newObj);

            if (agentObj == null)
            {
                return null;
            }
        
            return agentObj;
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.AllowedDefinitionsToCreate"/>
        public IEnumerable<IObjectDefinition> AllowedDefinitionsToCreate(O where)
        {
            
            // Lazy iterator: nothing runs until the result is enumerated. A null owner yields an
            // empty sequence.
            if (where != null)
            {
                // The policy first picks which relations of the owner's definition to consider.
                // Each one is then kept only if the policy supports new nodes of it under this
                // owner.
                foreach (var rel in Policy.RelationsForCreateAnalize(where.Definition.Relations))
                {
                    if (Policy.IsSupportNewNodes(where, rel))
                    {
                        yield return rel.Object;
                    }
                }
            }
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.AllowedDefinitionsToCreateSubobjects"/>
        public IEnumerable<IObjectDefinition> AllowedDefinitionsToCreateSubobjects(O where)
        {
          
            // Same pattern as AllowedDefinitionsToCreate, but uses the policy's subobject relation
            // set.
            if (where != null)
            {
                foreach (var rel in Policy.RelationsForCreateSubobjects(where.Definition.Relations))
                {
                    if (Policy.IsSupportNewNodes(where, rel))
                    {
                        yield return rel.Object;
                    }
                }
            }
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.GetAvaibleObjects"/>
        public IEnumerable<O> GetAvaibleObjects(O templates, O selectObject)
        {
            // Builds candidate nodes under templates, one per available device relation of
            // selectObject. Existing template children are reused and renumbered rather than
            // recreated, so templates acts as a persistent scratch owner.
            var ch = Policy.AvailbleRelationsDevice(selectObject);
            var nodesForAdd = new List<O>();
            foreach (var rel in ch)
            {
                var def = rel.Object;
                // A relation that allows a single object is skipped once selectObject already has
                // a child of that definition.
                if (rel.LimitCount == 1 &&
                    selectObject.SubObject(o => o.Definition.ID == def.ID) != null)
                {
                    continue;
                }
                else if (def.CheckTag(TagID.NoMayBeUsedBecauseIsMultiplyElementOnly))
                {
                    // For multiply-only definitions, every existing template child is offered, not
                    // just one.
                    var objs = templates.Children(o => o.Definition.ID == def.ID).ToList();
                    if (objs.Count == 0) //всегда должен быть хоть один узел.
                    {
                        objs.Add(AddObjectWithSubObjects(templates, def, null, 1));
                    }

                    nodesForAdd.AddRange(objs);
                    continue;
                }

                // Searches selectObject for the first free number from MinNumber, with the limit
                // check on. A -3 from skip relations is also below -1, so those relations are
                // dropped as well.
                var num = GetNumberObject(selectObject, rel, rel.MinNumber, false, true);
                if (num < -1) continue; //-1 - номер не нужен, -2 - отсутствие свободных номеров

                // The first template child of this definition is reused and renumbered. A new one
                // is created only when none exists.
                var obj = templates.SubObject(o => o.Definition.ID == def.ID);
                if (obj == null)
                {
                    obj = AddObjectWithSubObjects(templates, def, null, num);
                }
                else
                {
                    Space.SetNumber(obj, num);
                }
                // The name is reset to the definition name, overwriting any name a reused template
                // had.
                obj.Name = obj.Definition.Name;


                // Collects the conjux values already used by ModuleAtd equipment under the device
                // controller. When any exist, the first entry the set enumerates is written to the
                // template.
                if (def.CheckTag(TagID.NotUseInUsoulyShers))
                {
                    var usedValue = new HashSet<int>();
                    foreach (var o in FnController.GetDeviceController(selectObject).Children(
                                 o => o.Definition.Type == ObjectType.Equipment && o.Definition.SubType.ID == ObjectSubtype.ModuleAtd))
                    {
                        var conj = o.FindProperty(PropertyType.ForGenieObjectsConjux, 1);
                        if (conj != null)
                        {
                            usedValue.Add(conj.Get<int>(1));
                        }
                    }

                    if (usedValue.Count > 0)
                    {
                        Space.UpdateProperty(this, obj, PropertyType.ForGenieObjectsConjux, usedValue.First());
                    }
                }

                // Picks the lowest free conjux value. Each equipment child with subtype 1041 or
                // ModuleGeneral contributes the value of its own child of this definition. The
                // property range is then scanned upward from MinValue. Example: range 1..4 with 1
                // and 2 used writes 3. If every value is used, the template keeps its current
                // value.
                if (def.CheckTag(TagID.SimpleChannelUnique))
                {
                    var usedValue = new HashSet<int>();
                    foreach (var o in FnController.GetDeviceController(selectObject).Children(o =>
                                 o.Definition.Type == ObjectType.Equipment &&
                                 ((int) o.Definition.SubType.ID == 1041 ||
                                  o.Definition.SubType.ID == ObjectSubtype.ModuleGeneral)))
                    {
                        var child = o.SubObject(c => c.Definition == def);
                        if (child != null)
                        {
                            usedValue.Add(child.Get<int>(PropertyType.ForGenieObjectsConjux));
                        }
                    }

                    var prop = def.GetProperty(PropertyType.ForGenieObjectsConjux);
                    if (prop != null)
                    {
                        for (var i = prop.MinValue; i <= prop.MaxValue; i++)
                        {
                            if (!usedValue.Contains((int) i))
                            {
                                Space.UpdateProperty(this, obj, PropertyType.ForGenieObjectsConjux, i);
                                break;
                            }
                        }
                    }
                }

                if (def.CheckTag(TagID.NumberForObjWithCount))
                {
                    // The next value is the template's current conjux plus one, capped at
                    // MaxValue. Example: with MaxValue 8, current 7 gives 8, and current 8 also
                    // gives 8.
                    var cnt = obj.Get<int>(PropertyType.ForGenieObjectsConjux) + 1;
                    var prop = def.GetProperty(PropertyType.ForGenieObjectsConjux);
                    if (prop != null &&
                        cnt > prop.MaxValue)
                    {
                        cnt = (int) prop.MaxValue;
                    }

                    Space.UpdateProperty(this, obj,
                        PropertyType.ForGenieObjectsConjux, cnt);
                }

                nodesForAdd.Add(obj);
            }

            // The list is built eagerly, so all template changes happen during this call.
            return nodesForAdd;
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.GetPhisicalLocate"/>
        public O GetPhisicalLocate(O owner, IObjectDefinition definition)
        {
            // Starts at owner. Only devices and common sets can be moved to another location.
            var location = owner;
            if (definition.IsDevice() || definition.Type == ObjectType.CommonSet)
            {
                // Special devices go to the external devices store.
                if (definition.CheckTag(TagID.IsSpecialDevice))
                {
                    location = GetExternalDevices(owner);
                }
                else if (definition.CheckTag(TagID.IsODF))
                {
                    // ODF devices go to the owner's equipment set or device, falling back to owner
                    // when neither exists. This branch returns directly and skips the final
                    // fallback.
                    var odfSet = GetExternalModules(owner);
                    return odfSet ?? owner;
                }
                else if (PairObjects.IsObjectWaitingAgents(owner))
                {
                    // When owner is waiting for agents, an agent owner resolves to its device. Any
                    // other owner uses the external devices store.
                    location = owner.IsAgent() ? owner.GetDevice() : GetExternalDevices(owner);
                }
            }

            // Any null location falls back to the external devices store of owner.
            return location ?? GetExternalDevices(owner);
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.IsAllowDelete"/>
        public bool IsAllowDelete(O @object)
        {
            // A missing object, or one whose definition type is None, cannot be deleted.
            if (@object == null || @object.Definition.Type == ObjectType.None)
            {
                return false;
            }

            // For each incoming link, the source's dictionary relation to this definition is
            // looked up. Deletion is refused when that relation requires objects and this object's
            // number minus MinNumber is below RequiredCount. Example: with MinNumber 1 and
            // RequiredCount 2, numbers 1 and 2 give offsets 0 and 1 and are protected, while
            // number 3 gives 2 and may go.
            var r = @object.IncomingLinks().Select(l => l.From).
                Select(o => Space.Dictionary.RelationBetweenObjects(o.Definition.ID, @object.Definition.ID)).
                FirstOrDefault(rel=> rel != null &&  rel.RequiredCount > 0 &&
                                                  @object.Get<int>(PropertyType.OperationalAttributeNumber, 1) -
                                                  rel.MinNumber < rel.RequiredCount);
            if (r != null)
            {
                return false;
            }

            // A tag on the object itself also blocks deletion, checked after the relation rule.
            if (@object.CheckTag(TagID.CannotBeDeleted))
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.NameObject"/>
        public string NameObject(O @object)
        {
            // A root object keeps its stored name. Others get the policy name built from the
            // parent definition, their own definition and their number.
            var parent = @object.Parent();
            if (parent == null)
            {
                return @object.Name;
            }

            return Policy.NameObject(parent.Definition, @object.Definition, @object.GetNumber(1));
        }

        /// <inheritdoc cref="ISpaceLogic{O, P, L}.RemoveObject"/>
        public void RemoveObject(O @object, bool deleteAlsoDevice = true)
        {
            // When deleteAlsoDevice is set, an agent is replaced by its device if that device has
            // exactly one incoming link from an agent. A device that several agents link to is
            // kept, and only this agent is deleted.
            if ((@object.IsAgent()) & deleteAlsoDevice)
            {
                var device = @object.DeviceForAgent();
                if (device != null && device.AllIncomingLinks.Count(l => l.From.IsAgent()) == 1)
                {
                    @object = device;
                }
            }

            if (@object.IsLogicalChannel() & deleteAlsoDevice)
            {
                // A logical channel first removes its child agents recursively. ToList snapshots
                // them before deletions change the tree.
                foreach (var agent in @object.ChildAgents().ToList())
                {
                    RemoveObject(agent, deleteAlsoDevice);
                }
            }

            // A multi-attribute record removes each of its logical channels the same way, which in
            // turn removes their agents.
            if (@object.Is(ObjectConsts.MultyAttributeRecord) & deleteAlsoDevice)
            {
                foreach (var channel in @object.LogicalChannels())
                {
                    RemoveObject(channel, deleteAlsoDevice);
                }
            }

            if (@object.IsDevice())
            {
                // Before a device is deleted, every agent linked to it is deleted, one Delete call
                // per agent. The array snapshot keeps the link enumeration stable while deleting.
                foreach (var link in @object.IncomingLinks().Where(l => l.From.IsAgent()).ToArray())
                {
                    this.Space.Delete(new[] { (O) link.From });
                }
            }

            this.Space.Delete(new[] { @object });
        }

       
        /// <inheritdoc cref="ISpaceLogic{O, P, L}.RemoveObjects"/>
        public void RemoveObjects(IReadOnlyList<O> objects, bool deleteAlsoDevice = true)
        {
            // Starts from the given objects, adds related ones and then deletes everything in a
            // single Space.Delete call. Unlike RemoveObject, an agent's device is added even when
            // other agents share it, and logical channels or records are not expanded.
            var allObjects = new List<O>(objects);
            foreach (var obj in objects)
            {
                var o = obj;
                if ((o.IsAgent()) & deleteAlsoDevice)
                {
                    var device = o.DeviceForAgent();
                    if (device != null)
                    {
                        o = device;
                    }
                    allObjects.Add(o);
                }

                if (o.IsDevice())
                {
                    foreach (var link in o.IncomingLinks().Where(l => l.From.IsAgent()).ToArray())
                    {
                        // Every agent linked to a device is added, so deleting a device also
                        // deletes its agents.
                        allObjects.Add((O) link.From);
                    }
                }
            }

            Space.Delete(allObjects.ToArray());
        }


        /// <inheritdoc cref="ISpaceLogic{O, P, L}.VisibleTemplateProperty"/>
        public IEnumerable<P> VisibleTemplateProperty(O where, O template, IObjectDefinition subType)
        {
            // Collects the template-tagged properties of the template tree. When a subtype is
            // given, the properties of the template's subobject of that type are appended.
            var listProperts = VisibleTemplateProperty(template);
            if (subType != null)
            {
                var ch = template.SubObjectOfType(subType.ID);
                if (ch != null)
                {
                    //новые свойства при опредлении типа объекта(смена оборудование)
                    listProperts.AddRange(VisibleTemplateProperty(ch));
                }
            }


            // For Access owners, some properties are hidden by subtype. RemoveProperty drops every
            // entry of the given type, not just the first.
            if (where.Definition.Type == ObjectType.Access)
            {
                if (where.Definition.SubType.ID == ObjectSubtype.RTPS)
                {
                    RemoveProperty(listProperts, PropertyType.RTPSSoundCapacity);
                }
                else if (where.Definition.SubType.ID == ObjectSubtype.RTPC ||
                         where.Definition.SubType.ID == ObjectSubtype.RTPT ||
                         where.Definition.SubType.ID == ObjectSubtype.RTPN)

                {
                    RemoveProperty(listProperts, PropertyType.RTPSPhysicalParameters);
                }
            }


            return listProperts;
        }

        /// <summary>
        /// пространство объектов
        /// </summary>
        public IAddressSpace<O, P, L> Space { get; }

        /// <summary>
        /// Политика автоматизации для БД.
        /// </summary>
        public ISpaceLogicPolicy<O, P, L> Policy { get; }

        public SpaceLogic(IAddressSpace<O, P, L> space, ISpaceLogicPolicy<O, P, L> policy = null)
        {
            // space is required. Without a policy, DefaultSpaceLogicPolicy is used, so Policy is
            // never null afterwards.
            this.Space = space ?? throw new ArgumentNullException(nameof(space));
            Policy = policy ?? new DefaultSpaceLogicPolicy<O, P, L>();
        }

        /// <summary>
        /// Возвращает правило включения связи между родителем и наследником
        /// </summary>
        /// <param name="parentDef"></param>
        /// <param name="childDef"></param>
        /// <returns></returns>
        protected IRelation GetIncludeRule(IObjectDefinition parentDef, IObjectDefinition childDef)
        {
            // Returns null when the parent's definition has no relation to the child definition.
            // Numerator treats that case as a forbidden link.
            return parentDef.Relations.FirstOrDefault(r => r.Object.ID == childDef.ID);
        }

        /// <summary>
        /// Определяет номер на основании MinNumber и параметров стратегии автоматизации БД.
        /// </summary>
        /// <param name="parent">родительский объект, необходим, чтобы проверить номера не занятые родительским объектом</param>
        /// <param name="rel">объектное отношение</param>
        /// <param name="beginNumber">начальный номер</param>
        /// <param name="permanent">номер должен быть присвоен.</param>
        /// <param name="checkLimit">необходимо проверка по отношению MaxNumber</param>
        /// <returns></returns>
        protected int GetNumberObject(O parent, IRelation rel, int beginNumber, bool permanent, bool checkLimit)
        {
            // Returns a usable number, -1 when numbering is not needed (GroupID -1), -2 when no
            // free number exists, or -3 for skip relations. A permanent request or a fixed
            // OPCNumber always forces the used-number check.
            var child = rel.Object;
            if (permanent || child.OPCNumber != null)
            {
                checkLimit = true;
            }

            // Skip relations are checked before the GroupID test, so they report -3 even when
            // GroupID is -1.
            if (IsSkipRelation(rel))
            {
                return -3;
            }

            if (rel.GroupID == -1)
            {
                return -1; //skip
            }

            var minNumber = rel.MinNumber;
            var maxNumber = rel.MaxNumber;

            // For a non-permanent request, a start outside the range moves to MinNumber. A start
            // of zero or below also turns the limit check on. Example: MinNumber 1, MaxNumber 10,
            // start 0 becomes 1, with checking.
            if (!permanent)
            {
                if (beginNumber < minNumber || beginNumber > maxNumber)
                {
                    if (beginNumber <= 0)
                    {
                        checkLimit = true;
                    }

                    beginNumber = minNumber;
                }
            }

            var currentNumber = beginNumber;
            // Without the check, or for definitions tagged as having a count, beginNumber is
            // returned as is.
            if (checkLimit && !child.CheckTag(TagID.NoNeedToSearchNumberBecauseHasCount))
            {
                var usedNumbers = UsedNumbers(parent, rel);
                //special case
                if (child.OPCNumber != null)
                {
                    // A fixed OPCNumber is the only candidate: it is returned if free, and -2
                    // otherwise.
                    if (usedNumbers.Contains((int) child.OPCNumber))
                    {
                        return -2;
                    }

                    return child.OPCNumber.Value;
                }

                if (permanent)
                {
                    // A permanent negative start takes no specific slot. It fails with -2 once the
                    // used count reaches MaxNumber, and otherwise returns the negative start
                    // unchanged.
                    if (beginNumber < 0)
                    {
                        if (usedNumbers.Count >= maxNumber)
                        {
                            return -2;
                        }

                        return currentNumber;
                    }
                }

                // Probes upward from the start. A permanent request must get exactly its start, so
                // any collision gives -2.
                while (usedNumbers.Contains(currentNumber))
                {
                    if (permanent)
                    {
                        return -2;
                    }

                    currentNumber++;
                }

                // Past MaxNumber, the search wraps to MinNumber and accepts only a gap below the
                // original start. Example: MinNumber 1, MaxNumber 5, used {1,3,4,5}, start 3. The
                // upward probe reaches 6, the wrap finds 2, and 2 is not above 3, so 2 is
                // returned.
                if (currentNumber > maxNumber)
                {
                    // A search that already began at or below MinNumber has covered the whole
                    // range, so wrapping cannot find anything new.
                    if (beginNumber <= minNumber)
                    {
                        return -2;
                    }

                    currentNumber = minNumber;
                    while (usedNumbers.Contains(currentNumber))
                    {
                        currentNumber++;
                    }

                    if (currentNumber > beginNumber)
                    {
                        return -2;
                    }
                }
            }

            return currentNumber;
        }

        /// <summary>
        /// Определяет является ли отношение пропускным
        /// </summary>
        /// <param name="rel"></param>
        /// <returns></returns>
        protected static bool IsSkipRelation(IRelation rel)
        {
            // Relations with a LimitCount of zero or below, and accompaniment relations, take no
            // number.
            return rel.LimitCount <= 0 || rel.Type == Relation.Accompaniment;
        }

        /// <summary>
        /// создаем физ устройство в переданном родителе . и возвращаем созданное физ устр.
        /// </summary>
        /// <param name="owner">объект в котором нужно искать нужный номер устройства</param>
        /// <param name="defDevice">определение создаваемого устройства</param>
        /// <param name="number">номер новой записи</param>
        /// <returns>созданное физ устройство</returns>
        private O CreatePhisicalDevice(O owner, IObjectDefinition defDevice, int number)
        {
            return CreatePhisicalDevice(owner, defDevice, null, number);
        }

        /// <summary>
        /// создаем физ устройство в переданном родителе . и возвращаем созданное физ устр.
        /// </summary>
        /// <param name="owner">объект в котором нужно искать нужный номер устройства</param>
        /// <param name="defDevice">определение создаваемого устройства</param>
        /// <param name="name">Имя объекта</param>
        /// <param name="number">номер новой записи</param>
        /// <returns>созданное физ устройство</returns>
        private O CreatePhisicalDevice(O owner, IObjectDefinition defDevice, string name, int number)
        {
            // The device is numbered in its physical location, so its number is unique there
            // rather than in owner. A missing location throws, while a missing free number only
            // gives null.
            var physicalLocate = GetPhisicalLocate(owner, defDevice);

            if (physicalLocate == null)
            {
                throw new Exception("Не найдено хранилище для физ. устройств");
            }

            var newObj = AddObjectWithSubObjects(physicalLocate, defDevice, name, number);
            return newObj;
        }

        /// <summary>
        /// Возвращает множество использованных номеров с группами
        /// </summary>
        /// <param name="parent">объект</param>
        /// <param name="relObject">дефинишн объекта отношений</param>
        /// <returns>множество занятых номеров с группами</returns>
        private HashSet<int> UsedNumbers(O parent, IRelation relObject)
        {
            var result = UsedNumbersAndDevices(parent, relObject);
            // When both skip bounds are set, every number in the inclusive range counts as used.
            // Example: skip 5..7 with used {1} yields {1,5,6,7}.
            if (relObject.MinSkipNumber != -1 && relObject.MaxSkipNumber != -1)
            {
                for (var numberSkip = relObject.MinSkipNumber; numberSkip <= relObject.MaxSkipNumber; numberSkip++)
                {
                    result.Add(numberSkip);
                }
            }

            return result;
        }

        /// <summary>
        /// Возвращает множество использованных номеров с группами и устройствами
        /// </summary>
        /// <param name="parent">объект</param>
        /// <param name="relObject">дефинишн объекта отношений</param>
        /// <param name="expandGroups"></param>
        /// <returns>иножество использованных номеров с группами и устройствами</returns>
        private HashSet<int> UsedNumbersAndDevices(O parent, IRelation relObject, bool expandGroups = true)
        {
            var result = new HashSet<int>();
            // Scans parent's outgoing links. For group 0 or 20000, only children of exactly this
            // relation's definition count. For other groups, every child whose include rule has
            // the same GroupID counts, so sibling definitions share one number space.
            var obsk = relObject.GroupID;
            var definitionChild = relObject.Object;

            foreach (var l in parent.Links())
            {
                var child = l.To;
                if (obsk == 0 || obsk == 20000) // ограничение группы
                {
                    if (child.Definition != definitionChild)
                    {
                        continue;
                    }
                }
                else
                {
                    var childRel = GetIncludeRule(parent.Definition, child.Definition);
                    if (childRel == null || childRel.GroupID != obsk)
                    {
                        continue;
                    }
                }

                var num = child.GetNumber(1);
                if (obsk == 30000)
                {
                    // Group 30000 also reserves a mirror number. A child numbered 5 also blocks
                    // 305, and 305 also blocks 5 (305 % 100). Example: 412 blocks 12.
                    result.Add(num >= 300 ? num % 100 : num + 300);
                }

                result.Add(num);
            }

            // When the definition can sit under a multi-attribute record, numbers from the root
            // and from every nested channel group are merged. These inner calls pass false so they
            // do not expand again.
            if (expandGroups)
            {
                if (relObject.Object.IncomingRelations.Any(
                        ir => ir.FirstObject.Is(ObjectConsts.MultyAttributeRecord)))
                {
                    var rootObj = (O) parent.GetRoot();
                    if (rootObj != null)
                    {
                        //add  from root
                        foreach (var num in UsedNumbersAndDevices(rootObj, relObject, false))
                        {
                            result.Add(num);
                        }

                        //add from all groups
                        foreach (var group in GetChannelGroups(rootObj))
                        {
                            foreach (var num in UsedNumbersAndDevices(group, relObject, false))
                            {
                                result.Add(num);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Возвращяет множество групп рекурсивно
        /// </summary>
        /// <param name="root">корневой объект</param>
        /// <returns>групповой объект </returns>
        private IEnumerable<O> GetChannelGroups(O root)
        {
            // Depth-first and lazy: each group is yielded before its own nested groups.
            foreach (var group in root.ChannelsGroup())
            {
                yield return group;
                foreach (var g in GetChannelGroups(group))
                {
                    yield return g;
                }
            }
        }

        /// <summary>
        /// Возвращает множество видимых свойств шаблона
        /// </summary>
        /// <param name="template">шаблон</param>
        /// <returns>видимые свойсва шаблона</returns>
        private List<P> VisibleTemplateProperty(O template)
        {
            if (template == null)
            {
                return null;
            }

            // Takes the template's own properties tagged IsTemplateProperty, then recurses into
            // each linked child whose relation is found and whose GroupID is not 29999. Children
            // without a relation are skipped.
            var properts = template.Properties.Where(p => p.CheckTag(TagID.IsTemplateProperty)).Cast<P>().ToList();

            foreach (var link in template.Links())
            {
                var rel = link.From.FirstRelationByObjectDefinition(link.To.Definition);

                if (rel != null && rel.GroupID != 29999)
                {
                    properts.AddRange(VisibleTemplateProperty((O) link.To));
                }
            }

            return properts;
        }

        /// <summary>
        /// Удаляет свойства
        /// </summary>
        /// <param name="properts">множество свойств</param>
        /// <param name="forDelete">тип свойств для удаления</param>
        private void RemoveProperty(IList<P> properts, PropertyType forDelete)
        {
            // Iterates over an array copy, so removing from the list during the loop is allowed.
            foreach (var prop in properts.ToArray())
            {
                if (prop.Definition.Type == forDelete)
                {
                    properts.Remove(prop);
                }
            }
        }

        /// <summary>
        /// Возвращает внешние устройства
        /// </summary>
        /// <param name="parent">объект</param>
        /// <returns>внешние устройства</returns>
        private O GetExternalDevices(O parent)
        {
            // Space is cast with as, so a space that does not implement ISpace is passed as null.
            return parent.GetExternalDevicesForServer(Space as ISpace);
        }

        /// <summary>
        /// Возвращает внешние модули
        /// </summary>
        /// <param name="parent">объект</param>
        /// <returns>внешние модули</returns>
        private O GetExternalModules(O parent)
        {
            // Returns the device's equipment set when it has one, otherwise the device. With no
            // device the result is null, which GetPhisicalLocate turns into owner.
            var device = parent.GetDevice();
            if (device != null)
            {
                var odfSet = device.GetEquipmentSet();
                if (odfSet != null)
                {
                    device = odfSet;
                }
            }

            return device;
        }

        /// <summary>
        /// Добавление объекта с его дочерними подобъектами
        /// </summary>
        /// <param name="owner">объект</param>
        /// <param name="objectDefinition">определение добавяемого объекта</param>
        /// <param name="name"></param>
        /// <param name="number">номер добавляемого объекта</param>
        /// <param name="propertyValues">массив свойств которые нужно задать при добавлении</param>
        /// <param name="linkWith"></param>
        /// <param name="coef"></param>
        /// <param name="linkInstall"></param>
        /// <param name="linkUninstall"></param>
        /// <returns></returns>
        private O AddObjectWithSubObjects(O owner, IObjectDefinition objectDefinition, string name, int number, IReadOnlyList<ObjectPropertyInfo> propertyValues = null, O linkWith = null, double coef = 1, DateTime? linkInstall = null, DateTime? linkUninstall = null, Guid? objectId = null)
        {
            // A negative number asks Numerator to pick one. If no free number exists, the add
            // returns null without touching the space.
            if (!Numerator(ref number, owner, objectDefinition))
            {
                return null;
            }

            // An explicit name wins. Otherwise the policy builds one from the owner definition
            // (null for a root), the definition and the final number.
            var objectName = name ?? Policy.NameObject(owner?.Definition, objectDefinition, number);

            // The number is always written as OperationalAttributeNumber. It is appended after the
            // caller's properties, so a caller entry of the same type comes earlier in the list.
            var props = new []
            {
                new PropertyArgs(PropertyType.OperationalAttributeNumber, number)
            };
            PropertyArgs[] properts = null;

            if (propertyValues != null)
            {
                properts = propertyValues.Select(p => new PropertyArgs(p.Type, p.Value))
                    .Concat(props).ToArray();
            }
            else
            {
                properts = props;
            }

            // One object is added through the batch API and the first result is taken. A null
            // install date becomes DateTime.MinValue, while the uninstall date is passed as given.
            var obj = this.Space.AddObjects(new[] { new AddSpaceObjectsArgs<O>(owner, 
                    new[] { new AddSpaceObjectArgs(objectDefinition, objectName, properts, coef, new TimeInterval(linkInstall ?? DateTime.MinValue, linkUninstall),objectId)}) })[0];

            if (linkWith != null)
            {
                // linkWith ties a new agent to the device created just before it.
                this.Space.Link(obj, linkWith);
            }

            if (Policy.AddSubObjects())
            {
                // With the policy on, required subobjects are added, which recurses through
                // AddObject for each child.
                AddSubObjects(obj);
            }

            return obj;
        }

        /// <summary>
        /// добавляем необходимый набор подобъектов
        /// </summary>
        /// <param name="instance"></param>
        private void AddSubObjects(O instance)
        {
            // For each encapsulation relation with RequiredCount above zero, that many children
            // are added with number -1, so each gets the next free number. Example: RequiredCount
            // 3 and MinNumber 1 with no existing children gives children 1, 2 and 3.
            var requiredRelations = instance.Definition.Relations
                .Where(r =>
                    r.RequiredCount > 0 &&
                    r.Type == Relation.Incapsulation);
            foreach (var rel in requiredRelations)
            {
                for (var i = 0; i < rel.RequiredCount; i++)
                {
                    AddObject(instance, rel.Object, -1);
                }
            }
        }

        /// <summary>
        /// Определяет номер на основании MinNumber и параметров стратегии автоматизации БД.
        /// </summary>
        /// <param name="number">номер</param>
        /// <param name="owner">объект, в который добавляется новый объект</param>
        /// <param name="objectDefinition">definition of object which main to add</param>
        /// <returns>false, если свободный номер не найден</returns>
        private bool Numerator(ref int number, O owner, IObjectDefinition objectDefinition)
        {
            // Non-negative numbers pass unchanged and unchecked. A negative number becomes 0 when
            // there is no owner. Otherwise the owner's include rule must exist or
            // AddressSpaceException is thrown, and the number is searched from MinNumber.
            if (number < 0)
            {
                if (owner == null)
                {
                    number = 0;
                    return true;
                }

                var rel = GetIncludeRule(owner.Definition, objectDefinition);
                if (rel == null)
                {
                    throw new AddressSpaceException(
                        $"Связь между {owner.Definition} и {objectDefinition} не разрешена");
                }

                number = GetNumberObject(owner, rel, rel.MinNumber, false, true);
                if (number < -1)
                {
                    // Only -2 and -3 fail. A -1 result counts as success, and the object is added
                    // with number -1.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Ставит значение серийного номера на период времени
        /// </summary>
        /// <param name="propSerialNumber">серийный номер объекта</param>
        /// <param name="newObj">агент устройства</param>
        private void SetProperty(ObjectPropertyInfo? propSerialNumber, O newObj)
        {
            // The caller passes a non-null value, since .Value is read here. A device without a
            // property of that type is left as it is.
            var prop = newObj[propSerialNumber.Value.Type];
            if (prop == null)
            {
                return;
            }

            // A missing quality defaults to GOOD, and a missing time to DateTimeOffset.MinValue.
            this.Space.UpdateProperty(this, (P) prop, propSerialNumber.Value.Value,
                propSerialNumber.Value.Quality ?? Quality.GOOD,
                propSerialNumber.Value.Time.HasValue ? propSerialNumber.Value.Time.Value : DateTimeOffset.MinValue);
        }

        /// <summary>
        /// Добавляем объект с его дочерними подобъектами и связывает агента с устройством.
        /// </summary>
        /// <param name="owner">родитель</param>
        /// <param name="objectDefinition">определение добавляемого объекта</param>
        /// <param name="name">Имя объекта</param>
        /// <param name="coef"></param>
        /// <param name="linkInstall">дата время установки связи</param>
        /// <param name="linkUninstall">дата время удаления связи</param>
        /// <param name="number">номер объекта</param>
        /// <param name="propertyValues">свойства добавляемого объекта</param>
        /// <param name="objectId">id объекта</param>
        /// <param name="device">агент устройства</param>
        /// <returns>объект с определением агента</returns>
        private O AddObjectWithSubObjects2(O owner, IObjectDefinition objectDefinition,
            string name, double coef, DateTime? linkInstall, DateTime? linkUninstall,
            int number, Guid? objectId, IReadOnlyList<ObjectPropertyInfo> propertyValues, O device)
        {
            // необходимо определение номера объекта под которым добавят этот объект
            if (!Numerator(ref number, owner, objectDefinition))
            {
                // No free number means nothing is added and null goes back to AddObjectInternal.
                return null;
            }

            // Unlike AddObjectWithSubObjects, owner must not be null, since its Definition is read
            // for the name.
            var agentName = name ?? Policy.NameObject(owner.Definition, objectDefinition, number);

            var props = new []
            {
                new PropertyArgs(PropertyType.OperationalAttributeNumber, number)
            };
            
            PropertyArgs[] properts = null;
            if (propertyValues != null)
            {
                properts = propertyValues.Select(p => new PropertyArgs(p.Type, p.Value))
                    .Concat(props).ToArray();
            }
            else
            {
                properts = props;
            }

            // Same single-object batch add and date handling as AddObjectWithSubObjects.
            var agentObj = this.Space.AddObjects(new[] { new AddSpaceObjectsArgs<O>(owner, 
                    new[] { new AddSpaceObjectArgs(objectDefinition, agentName, properts, coef, 
                        new TimeInterval(linkInstall ?? DateTime.MinValue, linkUninstall),objectId)}) })[0];

            // Links only when the created object is an agent and a device was given. Otherwise it
            // is left unlinked.
            if (agentObj.IsAgent() && device != null)
            {
                this.Space.Link(agentObj, device);
            }

            if (Policy.AddSubObjects())
            {
                // Required subobjects are added to the agent, not to the device created before it.
                AddSubObjects(agentObj);
            }

            return agentObj;
        }
    }
}
