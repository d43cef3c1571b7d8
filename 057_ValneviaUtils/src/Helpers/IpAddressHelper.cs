namespace Valnevia.Utils.Helpers;

using System;
using System.Linq;
using System.Net;

public static class IpAddressHelper
{
	public static string IPv4FromUInt32ToStringDirect(uint ip)
	{
		uint p1 = (ip & 0xFF000000) >> 24;
		uint p2 = (ip & 0x00FF0000) >> 16;
		uint p3 = (ip & 0x0000FF00) >> 8;
		uint p4 = (ip & 0x000000FF);

		return $"{p1}.{p2}.{p3}.{p4}";
	}

	public static uint IPv4FromStringToUInt32Direct(string ipAsString)
	{
		var bytes = IPAddress.Parse(ipAsString).GetAddressBytes();
		// BitConverter reads in machine byte order; on a little-endian machine the reversal makes
		// the first octet the most significant byte.
		Array.Reverse(bytes);

		return BitConverter.ToUInt32(bytes, 0);
	}

	public static string IPv4FromUInt32ToStringReverse(uint ip)
	{
		uint p1 = (ip & 0xFF000000) >> 24;
		uint p2 = (ip & 0x00FF0000) >> 16;
		uint p3 = (ip & 0x0000FF00) >> 8;
		uint p4 = (ip & 0x000000FF);

		return $"{p4}.{p3}.{p2}.{p1}";
	}

	public static uint IPv4FromStringToUInt32Reverse(string ipAsString)
	{
		var bytes = IPAddress.Parse(ipAsString).GetAddressBytes();

		return BitConverter.ToUInt32(bytes, 0);
	}

	public static bool IsIPAddressValid(string ip)
	{
		if (string.IsNullOrEmpty(ip))
			return false;

		var chanks = ip.Split('.').ToArray();

		// Each of the four dot-separated parts must parse as a byte, 0 to 255.
		if (chanks.Length != 4) return false;

		return chanks.All(x => byte.TryParse(x, out _));
	}
}
