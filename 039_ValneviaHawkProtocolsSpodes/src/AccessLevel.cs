/*
 * Byte-sized access levels, numbered from Guest 0 up to Configurator 2.
 */
namespace Valnevia.Hawk.Protocols.Spodes
{
	public enum AccessLevel : byte
	{
		Guest = 0,
		Reader = 1,
		Configurator = 2,
	}
}
