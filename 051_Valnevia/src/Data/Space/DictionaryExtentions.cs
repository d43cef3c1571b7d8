/*
 * Extension helpers over space dictionary definitions that classify a definition by its Type and
 * tags, and compare or look it up by ObjectConsts values. ObjectConsts values are treated as
 * definition IDs, so GetDefinition, Is, IsAnyOf and AsObjectConsts all rely on the cast between
 * the enum and the numeric ID. IsTypeRecurce climbs the chain of Inherite relations, and IsProfile
 * reuses IsMeasurmentChannel to rule out measurement channels.
 */
using System.Linq;
using Valnevia.Data;
using Valnevia.Data.Space;

namespace Valnevia.Data.Space
{
    public static class DictionaryExtentions
    {
        /// <summary>
        /// A definition counts as a measurement channel when its Type is Measurement, or when it
        /// carries any of the input or output point tags listed below. A definition with another
        /// Type and no such tag gives false.
        /// </summary>
        public static bool IsMeasurmentChannel(this IObjectDefinition Object)
        {
            if (Object.Type == ObjectType.Measurement)
            {
                return true;
            }

            if (Object.Tags.Any(tag =>
            {
                switch (tag.ID)
                {
                    case TagID.AnalogInput:
                    case TagID.IntergalInput:
                    case TagID.CountedInput:
                    case TagID.IUDiscreteInput:
                    case TagID.IUAnalogInput:
                    case TagID.DiscreteInput:
                    case TagID.IUDiscreteOutput:
                    case TagID.DiscreteOutput:
                    case TagID.OperativeInputDiscretePoint:
                    case TagID.OperativeInputAnalogPoint:
                        return true;

                }
                return Object.Type == ObjectType.Measurement;
            }))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up the definition whose ID equals the numeric value of the constant; the result is
        /// whatever GetObjectByID returns for that ID.
        /// </summary>
        public static IObjectDefinition GetDefinition(this ISpaceDictionary dictionary, ObjectConsts objectType)
        {
            return dictionary.GetObjectByID((int)objectType);
        }

        /// <summary>
        /// Stops at the first constant whose value equals the definition's ID; with no constants
        /// passed the loop never runs and the result is false.
        /// </summary>
        public static bool IsAnyOf(this IObjectDefinition @object, params ObjectConsts[] types)
        {
            for (int i = 0; i < types.Length; i++)
            {
                if(@object.Is(types[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool Is(this IObjectDefinition obj, ObjectConsts type)
        {
            return obj.ID == (int)type;
        }

        /// <summary>
        /// Compares only IDs, so two distinct instances with the same ID count as the same type.
        /// </summary>
        public static bool Is(this IObjectDefinition obj, IObjectDefinition type)
        {
            return obj.ID == type.ID;
        }

        public static ObjectConsts AsObjectConsts(this IObjectDefinition definition)
        {
            return (ObjectConsts)definition.ID;
        }

        /// <summary>
        /// The start definition itself is checked first, then the Object of its first Inherite
        /// relation, and so on up the chain. For example, if A inherits B and B inherits C, asking
        /// A for C checks A, then B, then C, and returns true. If a definition in the chain has no
        /// Inherite relation, current becomes null and the result is false.
        /// </summary>
        public static bool IsTypeRecurce(this IObjectDefinition objectDefinition, ObjectConsts type)
        {
            var current = objectDefinition;
            while (current != null && !current.Is(type))
            {
                current = current.Relations.FirstOrDefault(r => r.Type == Relation.Inherite)?.Object;
            }
            return current != null;
        }

        /// <summary>
        /// True when some tag marks an operative output point (discrete or analog) and the
        /// definition is not also a measurement channel, so a Measurement-typed definition is never
        /// a profile.
        /// </summary>
        public static bool IsProfile(this IObjectDefinition Object)
        {
            return Object.Tags.Any(tag =>
            {
                switch (tag.ID)
                {
                    case TagID.OperativeOutputDiscretePoint:
                    case TagID.OperativeOutputAnalogPoint:
                        return true;
                }
                return false;
            }) && !IsMeasurmentChannel(Object);


        }
    }
}
