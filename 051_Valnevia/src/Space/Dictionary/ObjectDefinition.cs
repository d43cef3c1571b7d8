/*
 * Holds one object definition of the space dictionary: its identity and naming, property
 * definitions split into static and non-static lists, tags, and relations to other definitions.
 * The constructor fixes the identity fields and may add OPC id properties. AddTag, AddProperty and
 * AddRelation then fill the collections, and SortProperties orders both property lists by property
 * Type. Adding an outgoing relation also registers it as incoming on its target when that target
 * is an ObjectDefinition, so relation lists stay paired across definitions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using ObjectType = Valnevia.Data.Space.ObjectType;
using Valnevia.Services.Space;

namespace Valnevia.Space.Dictionary
{
    public class ObjectDefinition : IObjectDefinition
    {
        /// <summary>
        /// Holds definitions for which IsStaticDefinition is false; the static ones live in
        /// _staticProperties, and AddProperty keeps that split.
        /// </summary>
        private readonly List<IPropertyDefinition> _properties;
        private readonly List<IPropertyDefinition> _staticProperties;
        private readonly List<ITag> _tags;
        /// <summary>
        /// Filled by AddRelation and exposed as Relations. _originalRelations is a separate list
        /// filled only by AddOriginalRelations, which does no duplicate check.
        /// </summary>
        private readonly List<IObjectRelation> _outRelations;
        private readonly List<IObjectRelation> _incomingRelations;
        private readonly List<IObjectRelation> _originalRelations;
        internal bool? IsDiscreteMeasurementResult;
        internal bool? IsDiscreteLogicalMeasurementResult;
        internal bool? IsAnalogMeasurementResult;
        internal bool? IsIntegralMeasurementResult;
        internal bool? IsIntegralDiscreteMeasurementResult;
        internal bool? IsIntegralAnalogMeasurementResult;

        public ObjectDefinition(int id, string name, ObjectType type, IObjectSubtypeDefinition subType, List<IPropertyDefinition> properties, string defaultInstanceName, IOpcObjectDefinition opcParentObject, IOpcObjectDefinition opcObject, int? opcNumber, int sortGroup, string description)
        {
            ID = id;
            Name = name;
            Type = type;
            SubType = subType;
            // Splits the given list by IsStaticDefinition into the two property lists.
            _properties = properties.Where(p => !p.IsStaticDefinition()).ToList();
            _staticProperties = properties.Where(p => p.IsStaticDefinition()).ToList();
            DefaultInstanceName = defaultInstanceName;
            // Name is stored when the description equals it, otherwise the given description; name
            // must not be null because Equals is called on it.
            Description = name.Equals(description) ? Name : description;
            _tags = new List<ITag>();
            PropertiesLoaded = false;
            SortGroup = sortGroup;
            _outRelations = new List<IObjectRelation>();
            _incomingRelations = new List<IObjectRelation>();
            _originalRelations = new List<IObjectRelation>();
            // When OPC objects are given, synthetic static I4 properties with ID and BaseID 0
            // carry their IDs as default values, under the OpcObjectId and OpcObjectParentId
            // property types.
            if (opcObject != null)
            {
                _staticProperties.Add(new PropertyDefinition(0, 0, PropertyType.OpcObjectId.ToString(), PropertyType.OpcObjectId.ToString(), PropertyType.OpcObjectId, typeof(int), PropertyValueType.I4, opcObject.ID, PropertyValueCategory.SignedInteger, null, null, "", AccessRight.None, null, null, 0));
            }
            if (opcParentObject != null)
            {
                _staticProperties.Add(new PropertyDefinition(0, 0, PropertyType.OpcObjectParentId.ToString(), PropertyType.OpcObjectParentId.ToString(), PropertyType.OpcObjectParentId, typeof(int), PropertyValueType.I4, opcParentObject.ID, PropertyValueCategory.SignedInteger, null, null, "", AccessRight.None, null, null, 0));
            }

            OPCNumber = opcNumber;
        }

        public override string ToString()
        {
            return $"{Name}, Тип = {Type}";
        }

        public int ID { get; }
        public string Name { get; }
        public ObjectType Type { get; }
        public IObjectSubtypeDefinition SubType { get; }
        public IReadOnlyList<IPropertyDefinition> Properties => _properties;
        public IReadOnlyList<IPropertyDefinition> PropertiesStatic => _staticProperties;
        public string DefaultInstanceName { get; }
        public string Description { get; }
        public int? OPCNumber { get; }
        public IReadOnlyList<ITag> Tags => _tags;
        /// <summary>
        /// False after construction; this class never sets it again.
        /// </summary>
        public bool PropertiesLoaded { get; set; }
        public int SortGroup { get; }
        public IReadOnlyList<IObjectRelation> Relations => _outRelations;
        public IReadOnlyList<IObjectRelation> OriginalRelations => _originalRelations;
        public IReadOnlyList<IObjectRelation> IncomingRelations => _incomingRelations;

        /// <summary>
        /// Skips a tag already in the list; Contains compares Tag instances by reference since Tag
        /// does not override Equals.
        /// </summary>
        public void AddTag(ITag tag)
        {
            if (!_tags.Contains(tag))
            {
                _tags.Add(tag);
            }
        }

        /// <summary>
        /// Puts the property into the static or non-static list according to IsStaticDefinition.
        /// With update true, the first existing property with the same BaseID in that list is
        /// removed, so the new one replaces it; with update false, duplicates can accumulate. The
        /// new property goes at the end, so SortProperties must run again to restore order.
        /// </summary>
        public void AddProperty(IPropertyDefinition property, bool update)
        {
            List<IPropertyDefinition> lp;
            if (property.IsStaticDefinition())
            {
                lp = _staticProperties;
            }
            else
            {
                lp = _properties;
            }

            if (update)
            {
                var pd = lp.Find(p => p.BaseID == property.BaseID);
                if (pd != null)
                {
                    lp.Remove(pd);
                }
            }

            lp.Add(property);
        }

        /// <summary>
        /// A relation is a duplicate when one with the same FirstObject and Object already exists,
        /// whatever its Type. The first one added wins, and the target's incoming list is updated
        /// only for new relations.
        /// </summary>
        public void AddRelation(IObjectRelation relation)
        {
            if (_outRelations.Any(r => r.FirstObject == relation.FirstObject && r.Object == relation.Object))
            {
                return;
            }

            _outRelations.Add(relation);
            (relation.Object as ObjectDefinition)?.AddIncomingRelation(relation);
        }

        internal void AddIncomingRelation(IObjectRelation relation)
        {
            if (_incomingRelations.Any(r => r.FirstObject == relation.FirstObject && r.Object == relation.Object))
            {
                return;
            }

            _incomingRelations.Add(relation);
        }

        public void AddOriginalRelations(IObjectRelation relation)
        {
            _originalRelations.Add(relation);
        }

        /// <summary>
        /// Sorts each list by the numeric PropertyType. List.Sort is unstable, so properties
        /// sharing a Type may change relative order.
        /// </summary>
        public void SortProperties()
        {
            _properties.Sort(PropertyComparator);
            _staticProperties.Sort(PropertyComparator);
        }

        private static int PropertyComparator(IPropertyDefinition x, IPropertyDefinition y)
        {
            return Comparer<int>.Default.Compare((int)x.Type, (int)y.Type);
        }
    }
}
