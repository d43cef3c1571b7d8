/*
 * Read-only enum entry that pairs its stored Value text with an OPCValue number, a display
 * description and a ValueController string.
 */
using Valnevia.Data.Space;

namespace Valnevia.Space.Dictionary
{
    public class EnumValue : IEnumValue
    {
        public EnumValue(int id, int opcValue, string valueDescription, string value, string valueController)
        {
            ID = id;
            OPCValue = opcValue;
            ValueDescription = valueDescription;
            Value = value;
            ValueController = valueController;
        }

        public int ID { get; }
        public int OPCValue { get; }
        public string ValueDescription { get; }
        public string Value { get; }
        public string ValueController { get; }
    }
}
