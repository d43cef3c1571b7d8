/*
 * Wraps a ulong device number in a struct compared by value.
 */
namespace Valnevia.Hawk
{
    public readonly record struct DeviceId(ulong Id)
    {
        public static readonly DeviceId Self = new DeviceId(0);
    }
}
