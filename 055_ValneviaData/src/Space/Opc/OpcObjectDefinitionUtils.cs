/*
 * Packs an object type and a 16-bit user id into one int definition id, and extracts both again.
 */
namespace Valnevia.Data.Space.Opc
{
    public static class OpcObjectDefinitionUtils
    {
        /// <summary>
        /// The type takes bits 16 and up and the user id the low 16 bits. For example, type 3 with
        /// user id 5 gives 196613 (0x30005).
        /// </summary>
        public static int BuildDefinitionId(ObjectType type, short userId)
        {
            return ((int)type << 16) | userId;
        }

        public static int BuildDefinitionId(this IOpcObjectDefinition definition)
        {
            return ((int)definition.Type << 16) | definition.UserID;
        }

        /// <summary>
        /// Truncates to int first, so any bits above the low 32 are dropped.
        /// </summary>
        public static ObjectType GetObjectType(long definitionId)
        {
            return GetObjectType((int)definitionId);
        }

        /// <summary>
        /// Reads the 8 bits starting at bit 16: 196613 gives (196613 &gt;&gt; 16) &amp; 0xFF = 3.
        /// </summary>
        public static ObjectType GetObjectType(int definitionId)
        {
            return (ObjectType)((definitionId>>16) & 0xFF);
        }

        public static short GetUserId(long definitionId)
        {
            return GetUserId((int)definitionId);
        }

        /// <summary>
        /// Takes the low 16 bits as a short: 196613 gives 5.
        /// </summary>
        public static short GetUserId(int definitionId)
        {
            return (short)(definitionId & 0xFFFF);
        }
    }
}
