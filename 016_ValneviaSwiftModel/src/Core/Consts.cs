/*
 * Names of folders and a driver component, kept as compile-time string constants shared across the
 * project.
 */
namespace Valnevia.Swift.Model.Core
{
	/// <summary>
	/// Константы проекта.
	/// </summary>
	internal static class Consts
	{
		public const string ValneviaFolder = "VALNEVIA";
		public const string SwiftFolder = "Swift";
		public const string LogsFolder = "Logs";
		public const string PluginsFolder = "Plugins";
		public const string ValneviaDrv = "ValneviaDrv";
	}
}
