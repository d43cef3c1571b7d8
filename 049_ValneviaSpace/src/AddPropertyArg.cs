/*
 * Pairs a property type with its initial value for object creation; the value is stored as given,
 * with no check against the type.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    public class AddPropertyArg
    {
        public AddPropertyArg(PropertyType type, object value)
        {
            Type = type;
            Value = value;
        }

        /// <summary>
        /// Тип свойства
        /// </summary>
        public PropertyType Type { get; }

        /// <summary>
        /// Значение свойства
        /// </summary>
        public object Value { get; }
    }
}
