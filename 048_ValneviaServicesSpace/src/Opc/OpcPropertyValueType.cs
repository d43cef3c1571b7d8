using Valnevia.Data.Space;

namespace Valnevia.Services.Space.Opc
{
    /// <summary> OPC names of property value types </summary>
    public static class OpcPropertyValueType
    {
        /// <summary> A list of strings kept as a byte array </summary>
        public const PropertyValueType String_List = PropertyValueType.Array;
    }
}
