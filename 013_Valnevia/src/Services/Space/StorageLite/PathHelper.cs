/*
 * Builds the path of the database creation script as the application base directory, then the
 * Scripts folder, then create.sqlite.
 */
namespace Valnevia.Services.Space.StorageLite
{
    using System;
    using System.IO;

    internal static class PathHelper
    {
        public const string ScriptsFolder = "Scripts";
        public const string ScriptFile = "create.sqlite";

        public static string GetPathToCreateDbScript() => Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory,
            ScriptsFolder,
            ScriptFile);
    }
}
