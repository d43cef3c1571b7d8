using System.IO;
using System.Windows;

namespace Valnevia.Swift.ViewModel.Utils
{
	/// <summary>
	/// Deals with starting processes from shell.
	/// </summary>
	internal static class Shell
	{
		/// <summary>
		/// Browse to a specific file in explorer.
		/// </summary>
		public static void BrowseToFile(string filePath)
		{
			// A missing file opens nothing and reports nothing.
			if (!File.Exists(filePath))
				return;

			// Quoting keeps paths with spaces as one argument; /select highlights the file in its
			// folder.
			var arguments = $"/select, \"{filePath}\"";
			System.Diagnostics.Process.Start("explorer.exe", arguments);
		}

		/// <summary>
		/// Browse to a specific folder.
		/// </summary>
		public static void BrowseToFolder(string path)
		{
			if (!Directory.Exists(path))
				return;

			var arguments = $"\"{path}\"";
			System.Diagnostics.Process.Start("explorer.exe", arguments);
		}
	}
}
