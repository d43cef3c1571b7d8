namespace Valnevia.Services.Space.Opc
{
    /// <summary>
    /// Constants for OPC database.
    /// </summary>
    public static class OpcDbConsts
    {
        /// <summary>
        /// Max length of value.
        /// </summary>
        public const int MaxValueLength = 140;

        /// <summary>
        /// Property table name.
        /// </summary>
        public const string PropertyTableName = "Property";

        /// <summary>
        /// Object table name.
        /// </summary>
        public const string ObjectTableName = "Object";
    }
}
