/*
 * Extracts the first or last run of digits from text as a number, cuts strings to a maximum
 * length, and shortens long strings in the middle with an ellipsis.
 */
namespace Valnevia.Utils.Helpers;

using System;
using System.Globalization;
using System.Linq;
using System.Text;

public static class StringHelper
{
	#region Public methods

	/// <summary>
	/// Takes only the first digit run, so "ab12cd34" gives 12 and "-5" gives 5, and a run too large
	/// for int gives null.
	/// </summary>
	public static int? FirstOrDefaultInt(this string input)
	{
		if (string.IsNullOrEmpty(input)) return null;
		var numstr = new StringBuilder();
		foreach (var ch in input)
		{
			if (char.IsDigit(ch))
				numstr.Append(ch);
			else
			{
				if (numstr.Length > 0) break;
			}
		}

		if (numstr.Length <= 0) return null;

		return ToIntSafe(numstr);
	}

	private static int? ToIntSafe(StringBuilder numstr)
	{
		if (!int.TryParse(numstr.ToString(), out int num))
			return null;
		return num;
	}

	/// <summary>
	/// Scans from the end and reverses the collected digits, so "ab12cd34" gives 34.
	/// </summary>
	public static int? LastOrDefaultInt(this string input)
	{
		if (string.IsNullOrEmpty(input)) return null;
		var numstr = new StringBuilder();
		for (int index = input.Length - 1; index >= 0; index--)
		{
			if (char.IsDigit(input[index]))
				numstr.Append(input[index]);
			else
			{
				if (numstr.Length > 0) break;
			}
		}
		if (numstr.Length <= 0) return null;

		var numchanel = Convert.ToInt32(new string(numstr.ToString().Reverse().ToArray()));
		return numchanel;
	}

	public static string SubstringSafe(this string input, int count)
	{
		int lenForSubstring = Math.Min(input.Length, count);
		return input.Substring(0, lenForSubstring);
	}

	/// <summary>
	/// Dots count as part of the number and are parsed as the decimal separator: "v1.5x" gives 1.5,
	/// while "1.2.3" fails to parse and gives null.
	/// </summary>
	public static double? FirstOrDefaultDouble(this string input)
	{
		if (string.IsNullOrEmpty(input)) return null;
		var numstr = new StringBuilder();
		foreach (var ch in input)
		{
			if (char.IsDigit(ch) || ch == '.')
				numstr.Append(ch);
			else
			{
				if (numstr.Length > 0) break;
			}
		}

		var provider = new NumberFormatInfo
		{
			NumberDecimalSeparator = "."
		};
		if (numstr.Length <= 0) return null;

		if (!double.TryParse(numstr.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, provider, out double num))
			return null;
		return num;
	}

	public static string ShortenString(string source, int newLength)
	{
		var ellipsis = "…";
		if (newLength < 3) throw new ArgumentException("length is small", nameof(newLength));
		if (source.Length <= newLength) return source;

		// For "abcdefghij" cut to 5, resultLength is 6, so three characters are removed on each
		// side of the middle at 5, leaving "ab", the ellipsis and "ij", five characters in all.
		var resultLength = source.Length - newLength + ellipsis.Length;
		var charsToRemove = resultLength / 2;
		var charsToSpare = charsToRemove + (resultLength % 2);
		var middle = source.Length / 2;

		var stringBuilder = new StringBuilder();
		var startSubstring = source.Substring(0, middle - charsToRemove);
		var endSubstring = source.Substring(middle + charsToSpare, source.Length - middle - charsToSpare);
		stringBuilder.Append(startSubstring);
		stringBuilder.Append(ellipsis);
		stringBuilder.Append(endSubstring);
		return stringBuilder.ToString();
	}

	#endregion
}
