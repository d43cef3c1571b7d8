/*
 * Bit flags for measure reading: current values and interval reads.
 */
namespace Valnevia.Hawk;

[Flags]
public enum MeasuresReadingCaps
{
    None = 0,

    Read = 0x0000_0001,

    ReadInterval = 0x0000_0002
}
