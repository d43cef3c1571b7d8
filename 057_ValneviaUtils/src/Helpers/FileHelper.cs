/*
 * File-name helpers: finding a free name for a copy of an existing file, and replacing the
 * characters the platform forbids in file names with underscores.
 */
using System;
using System.IO;
using System.Text;

namespace Valnevia.Utils.Helpers
{
	public static class FileHelper
	{
		/// <summary>
		/// Returns the path unchanged when no file exists there. Otherwise it inserts the postfix
		/// and a counter starting at 1 before the extension, until the name is free. For example,
		/// with postfix P, a.txt existing and aP1.txt taken, the result is aP2.txt in the same
		/// folder.
		/// </summary>
		public static string GenerateFileNameWithPostfixIfNeed(string sourceFileNamePath, string postfixHead = "_копия")
		{
			if (!File.Exists(sourceFileNamePath))
			{
				return sourceFileNamePath;
			}

			var filePath = Path.GetDirectoryName(sourceFileNamePath);
			var fileName = Path.GetFileNameWithoutExtension(sourceFileNamePath);
			var extension = Path.GetExtension(sourceFileNamePath);

			string postfix = null;
			var postfixNumber = 1;
			string outputFileName = null;
			do
			{
				postfix = postfixHead + postfixNumber++;
				outputFileName = Path.Combine(filePath, fileName + postfix + extension);
				if (postfixNumber == 1)
				{
					throw new OverflowException("Не могу придумать новое имя для " + sourceFileNamePath + ". Слишком много копий.");
				}
			} while (File.Exists(outputFileName));

			return outputFileName;
		}

		public static string GetValidFileName(string filename)
		{
			var sb = new StringBuilder(filename);
			foreach (var c in Path.GetInvalidFileNameChars())
			{
				sb.Replace(c, '_');
			}
			return sb.ToString();
		}
	}
}
