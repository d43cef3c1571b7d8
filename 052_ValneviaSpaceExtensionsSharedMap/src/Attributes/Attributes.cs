/*
 * Three attributes mark up model classes and properties for the mapping code. One tags a class
 * with an ObjectConsts object type, one tags a property with a PropertyType, and one marks a
 * property as holding child objects. Each may appear at most once per target.
 */
using System;
using Valnevia.Data.Space;

namespace Valnevia.Space.Extensions.Shared.MappedModels.Mapping.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SpaceObjectTypeAttribute : Attribute
    {
        private readonly ObjectConsts _type;

        public SpaceObjectTypeAttribute(ObjectConsts type)
        {
            _type = type;
        }

        public ObjectConsts ObjectType => _type;
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class SpacePropertyAttribute : Attribute
    {
        private readonly PropertyType _type;

        public SpacePropertyAttribute(PropertyType type)
        {
            _type = type;
        }

        public PropertyType PropertyType => _type;
    }

    /// <summary>
    /// Carries no data; GetMap only checks whether a property has it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class SpaceChildrenAttribute : Attribute
    {
        public SpaceChildrenAttribute()
        { }
    }
}
