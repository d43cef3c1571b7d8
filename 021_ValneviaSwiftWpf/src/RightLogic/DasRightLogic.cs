using DASClient;
using Valnevia.Services.Space.Logic;

namespace RightLogic
{
	/// <summary>
	/// The rules of work with the Sunrise server's address space: the space logic (048) over the
	/// remote space, whose changes the server's storage takes.
	/// </summary>
	public class DasRightLogic : SpaceLogic
	{
		public DasRightLogic(DASClient.Space.AddressSpace space, AddressSpaceManagerClient manager) : base(space)
		{
		}
	}
}
