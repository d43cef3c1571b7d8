/*
 * Packs a plugin id and a local id into one long, and splits such a long back into its two ids.
 */
namespace Valnevia.Data.Space.Opc
{
    public static class IdUtils
    {
        /// <summary>
        /// The plugin id goes in the high 32 bits. For example, pluginId 2 and id 5 give
        /// 8589934597, from which GetPluginId returns 2 and GetId returns 5.
        /// </summary>
        public static long GetLongId(int pluginId, int id)
        {
            return ((long) pluginId << 32) + id;
        }

        public static int GetId( long longId)
        {
            // The mask keeps only the low 31 bits; LongIdToIds below uses the same shift and mask.
            return (int)(longId & int.MaxValue);
        }

        public static int GetPluginId(long longId)
        {
            return (int)(longId >> 32);
        }

        public static void LongIdToIds(long longId, out int pluginId, out int id)
        {
            pluginId = (int)(longId >> 32);
            id = (int)(longId & int.MaxValue);
        }
    }
}
