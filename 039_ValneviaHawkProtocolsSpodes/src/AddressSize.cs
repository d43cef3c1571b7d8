/*
 * Address widths whose numeric values equal their length in bytes.
 */
namespace Valnevia.Hawk.Protocols.Spodes
{
	public enum AddressSize : byte
	{
		One = 1,
		Two = 2,
		Four = 4,
	}
}
