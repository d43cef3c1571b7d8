/*
 * The default load mode is All, which loads properties, links in both directions and dead objects.
 */
namespace Valnevia.Data.Space
{
    public static class Space3Defaults
    {
        public const LoadMode DefaultLoadMode = LoadMode.All;
    }
}
