/*
 * Names one place where a search expression is matched: an object's name, or the value of one
 * property type. Instances are usually built through the two factories, which pick the matching
 * enum value.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public sealed class SearchObjectWhereArg
    {
        /// <summary>
        /// PropertyType is only meaningful for PropertyValue searches; name searches keep
        /// PropertyType.NoProperty.
        /// </summary>
        public SearchObjectWhereArg(SearchObjectWhereEnum type, PropertyType propertyType = PropertyType.NoProperty)
        {
            Type = type;
            PropertyType = propertyType;
        }

        /// <summary>
        /// Same as new SearchObjectWhereArg(SearchObjectWhereEnum.Name).
        /// </summary>
        public static SearchObjectWhereArg ByName()
        {
            return new(SearchObjectWhereEnum.Name);
        }

        public static SearchObjectWhereArg ByProperty(PropertyType t)
        {
            return new SearchObjectWhereArg(SearchObjectWhereEnum.PropertyValue, t);
        }

        public SearchObjectWhereEnum Type { get; }
        public PropertyType PropertyType { get; }
    }
}
