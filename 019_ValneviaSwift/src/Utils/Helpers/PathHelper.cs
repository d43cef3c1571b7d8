namespace Valnevia.Swift.Utils.Helpers
{
    public static class PathHelper
    {
        /// <summary>
        /// Folder of the running application; plug-ins and templates lie beside it.
        /// </summary>
        public static Lazy<string> PathToAppDirectory { get; } = new(() => AppContext.BaseDirectory);
    }
}
