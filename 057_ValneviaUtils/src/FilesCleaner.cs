/*
 * Recursively deletes the files below a start folder that the predicate selects, then removes each
 * subfolder left with no files and no subfolders. It returns the paths it actually removed. The
 * public method only creates the result list that the private recursion fills. Files lying
 * directly in the start folder are never examined, and the start folder itself is never deleted.
 * Removed folders are listed with a trailing separator so they can be told apart from files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Valnevia.Utils
{
	public static class FilesCleaner
	{
		public static IReadOnlyList<string> Clean(string startFolder, Func<string, bool> needClean, CancellationToken cancellation)
		{
			var result = new List<string>();
			Clean(startFolder, needClean, cancellation, result);
			return result;
		}

		private static void Clean(string startFolder, Func<string, bool> needClean, CancellationToken cancellation, List<string> cleanResult)
		{
			if (!Directory.Exists(startFolder))
			{
				return;
			}
			foreach (var folder in Directory.EnumerateDirectories(startFolder))
			{
				if (cancellation.IsCancellationRequested)
				{
					continue;
				}
				foreach (var filePath in Directory.EnumerateFiles(folder).Where(needClean))
				{
					if (cancellation.IsCancellationRequested)
					{
						continue;
					}
					var isOk = false;
					try
					{
						File.Delete(filePath);
						isOk = true;
					}
					catch (Exception)
					{
						// игнорируем
					}
					if (isOk)
					{
						cleanResult.Add(filePath);
					}
				}

				Clean(folder, needClean, cancellation, cleanResult);

				var isDeleted = false;
				// A folder is removed only after its own files and its whole subtree have been
				// processed. If the delete fails, the error is swallowed and the folder is not
				// reported.
				if (!Directory.EnumerateFiles(folder).Any() && !Directory.EnumerateDirectories(folder).Any())
				{
					try
					{
						Directory.Delete(folder);
						isDeleted = true;
					}
					catch (Exception)
					{
						// игнорируем
					}
				}
				if (isDeleted)
				{
					cleanResult.Add(folder + Path.DirectorySeparatorChar);
				}
			}
		}
	}
}
