/*
 * Builds a long hash over GUIDs by summing every byte of each one; addition ignores order,
 * duplicates count twice, and no ids gives 0.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Data.PubSub;

public static class PubSubUtils
{
	public static long CalculateHash(IEnumerable<Guid> ids)
	{
		long hash = 0;

		foreach (var id in ids)
		{
			hash = CombineHash(hash, id);
		}

		return hash;
	}

	public static long CombineHash(long hash, Guid id)
	{
		var val = CalculateHash(id);
		return hash + val;
	}

	public static long CalculateHash(this Guid id)
	{
		long hash = 0;
		
		var buffer = id.ToByteArray();
		var length = buffer.Length;
		// Each of the 16 bytes adds 0 to 255, so one GUID contributes 0 to 4080.
		for (int j = 0; j < length; j++)
		{
			hash += buffer[j];
		}

		return hash;
	}
}
