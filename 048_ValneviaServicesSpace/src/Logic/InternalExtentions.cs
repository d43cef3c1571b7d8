/*
 * Shorthand checks that compare an object's definition type, or its definition's subtype ID, with
 * a given value.
 */
using Valnevia.Data.Space;

namespace Valnevia.Services.Space.Logic
{
    internal static class InternalExtentions
    {
        internal static bool EqualType(this IReadOnlyObject Object, ObjectType type) 
            => Object.Definition.Type == type;

        internal static bool EqualSubType(this IReadOnlyObject Object, ObjectSubtype subtype)
            => Object.Definition.SubType.ID == subtype;
    }
}
