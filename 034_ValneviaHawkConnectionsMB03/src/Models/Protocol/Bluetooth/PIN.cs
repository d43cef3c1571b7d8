/*
 * Fixed four-byte inline buffer for a Bluetooth PIN, indexable like a span.
 */
using System.Runtime.CompilerServices;

namespace Valnevia.Hawk.Connections.MB03.Models.Protocol.Bluetooth
{
	[InlineArray(4)]
    struct PIN { private byte _element0; } // uint8_t PIN[4]
}
