using Valnevia.Utils;

namespace Valnevia.Swift.Utils.Helpers
{
    public static class FilePathHelper
    {
        /// <summary>
        /// The product's log folder, as PlatformUtils.GetLogFolderPath lays it out.
        /// </summary>
        public static string GetPathToLogDirectory(string productName) => PlatformUtils.GetLogFolderPath(productName);
    }
}
