/*
 * Decides whether a property type counts as a blob: String, ChannelT, DocumentT and Blob do, and
 * every other type does not.
 */
using System;
using Valnevia.Data.Space;

namespace Valnevia.Space.Storage
{
	public static class StorageExtentions
	{
		public static bool IsBlob(this IPropertyDefinition p) => IsBlob(p.Type);

		public static bool IsBlob(this PropertyType t)
		{
			switch (t)
			{
				case PropertyType.String:
				case PropertyType.ChannelT:
				case PropertyType.DocumentT:
				case PropertyType.Blob: return true;
				default: return false;
			}
		}
	}
}
