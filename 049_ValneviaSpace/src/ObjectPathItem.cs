/*
 * Identifies one object by id, name and type, serving both as a step of an object's path and as
 * the object's own identity in ObjectData.
 */
using System;
using System.Text.Json.Serialization;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public readonly struct ObjectPathItem
    {
        public readonly string ObjectName;
        public readonly ObjectConsts ObjectType;
        public readonly Guid ObjectId;

        [JsonConstructor]
        public ObjectPathItem(Guid objectId, string objectName, ObjectConsts objectType)
        {
            ObjectId = objectId;
            // Null, empty and whitespace-only names are all rejected.
            if (string.IsNullOrWhiteSpace(objectName))
            {
                throw new ArgumentException(nameof(objectName));
            }

            ObjectName = objectName;
            ObjectType = objectType;
        }
    }
}
