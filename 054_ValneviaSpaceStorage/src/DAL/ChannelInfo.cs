/*
 * Extends the channel triple with an object id. Every field is readonly, so the constructors fix
 * the values, and the parameterless one sets all four to 0.
 */
namespace Valnevia.Space.Storage.DAL
{
	/// <summary>
	/// Class for search channels
	/// </summary>
	public class ChannelInfo : ChannelInfoBase
	{
		public readonly int IdObject;

		public const int AnyObjectId = -1;

		public ChannelInfo() : base(0, 0, 0)
		{
		}

		public ChannelInfo(int idObject, int type, int intervalType, int valueInterpretation) : base(type, intervalType, valueInterpretation)
		{
			IdObject = idObject;
		}
	}
}
