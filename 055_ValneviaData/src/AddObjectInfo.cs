/*
 * Carries everything needed to ask for one new object: an optional parent id, a definition id, an
 * optional name, property values and an object number, all serialized through DataContract fields.
 * Each convenience constructor forwards to the five-argument one and fills what it omits with null
 * and an object number of -1. That makes the five-argument constructor the single place where
 * fields are set.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Space;
using System;

namespace Valnevia.Data
{
    [Serializable]
    [DataContract]
	public class AddObjectInfo
    {
        /// <summary>
        /// Null means no parent was given. The constructors that take only a definition id, with or
        /// without properties, leave it null.
        /// </summary>
        [DataMember]
        private readonly int? _parentId;

        [DataMember]
        private readonly int _definitionId;

        [DataMember]
        private readonly ObjectPropertyInfo[] _properties;

        [DataMember]
        private readonly string _name;

        [DataMember]
        private readonly int _objectNumber;


        public AddObjectInfo()
        {
        }

        public AddObjectInfo(int definitionId) : this(null, definitionId, null, null, -1)
        {
        }

        public AddObjectInfo(int definitionId, IEnumerable<ObjectPropertyInfo> properties)
            : this(null, definitionId, null, properties, -1)
        {
        }

        public AddObjectInfo(int parentId, int definitionId)
            : this(parentId, definitionId, null)
        {
        }

        public AddObjectInfo(int parentId, int definitionId, IEnumerable<ObjectPropertyInfo> properties)
            : this(parentId, definitionId, null, properties, -1)
        {
        }

        /// <summary>
        /// The ObjectConsts overloads cast the enum to its int value and use that as the definition
        /// id.
        /// </summary>
        public AddObjectInfo(int parentId, ObjectConsts definitionId, string name)
            : this(parentId, (int) definitionId, name, null, -1)
        {
        }

        public AddObjectInfo(int parentId, ObjectConsts definitionId, string name, IEnumerable<ObjectPropertyInfo> properties)
            : this(parentId, (int) definitionId, name, properties, -1)
        {
        }

        public AddObjectInfo(int parentId, int definitionId, string name, IEnumerable<ObjectPropertyInfo> properties)
            : this((int?) parentId, definitionId, name, properties, -1)
        {
        }

        public AddObjectInfo(int? parentId, int definitionId, string name, IEnumerable<ObjectPropertyInfo> properties, int objectNumber)
        {
            _parentId = parentId;
            _definitionId = definitionId;
            // ToArray builds a new array here, so later changes to a lazy or mutable source don't
            // reach this object. A null sequence stays null rather than becoming empty.
            _properties = properties?.ToArray();
            _name = name;
            _objectNumber = objectNumber;
        }

        public int? ParentId => _parentId;

        public int DefinitionId => _definitionId;

        public string Name => _name;

        public int ObjectNumber => _objectNumber;

        public ObjectPropertyInfo[] Properties => _properties;
    }
}
