/*
 * Groups per-device capability entries under the single driver type they belong to.
 */
namespace Valnevia.Hawk
{
    public sealed record DriverCaps
    {
        public DriverCaps(DriverType driverType, params DriverDeviceCaps[] caps)
        {
            Driver = driverType;
            // The params array reference is stored as passed, and may be null.
            DeviceCaps = caps;
        }

        public DriverType Driver { get; }
        public DriverDeviceCaps[]? DeviceCaps { get; }
    }
}
