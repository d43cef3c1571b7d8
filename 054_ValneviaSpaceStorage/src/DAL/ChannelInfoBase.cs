/*
 * Holds a channel's type, interval type and value interpretation as readonly ints fixed at
 * construction; each Any* constant gives -1 for the matching field.
 */
namespace Valnevia.Space.Storage.DAL
{
	public class ChannelInfoBase
	{
		public readonly int Type;

		public readonly int IntervalType;

		public readonly int ValueInterpretation;

		public const int AnyTypeId = -1;

		public const int AnyIntervalTypeId = -1;

		public const int AnyValueInterpretationType = -1;

		public ChannelInfoBase(int type, int intervalType, int valueInterpretation)
		{
			Type = type;
			IntervalType = intervalType;
			ValueInterpretation = valueInterpretation;
		}
	}
}
