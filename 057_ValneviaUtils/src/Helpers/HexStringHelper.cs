/*
 * Parses hex text into bytes, two digits per byte, after removing spaces and dashes, so "0A-1B"
 * and "0a 1b" both give two bytes.
 */
namespace Valnevia.Utils.Helpers;

using System;
using System.Linq;

public static class HexStringHelper
{
	public static byte[] ToByteArray(string hex)
	{
		//Remove spaces from the hex string
		hex = hex.Replace(" ", "");

		//Remove dash from the hex string
		hex = hex.Replace("-", "");

		if (!IsHexString(hex))
			throw new ArgumentException("'" + hex + "' is not hex string");

		var buffer = new byte[hex.Length / 2];
		for (int i = 0; i < buffer.Length; i++)
			buffer[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);

		return buffer;
	}

	/// <summary>
	/// Case is ignored, and an empty string passes and yields an empty array.
	/// </summary>
	public static bool IsHexString(string hex)
	{
		return hex.All(c => IsHexChar(c)) && (hex.Length % 2) == 0;
	}

	public static bool IsHexChar(char letter)
	{
		letter = char.ToLower(letter);

		var isValid = letter switch
		{
			>= 'a' and <= 'f' => true,
			_ => char.IsDigit(letter)
		};

		return isValid;
	}
}
