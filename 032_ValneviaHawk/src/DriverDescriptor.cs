/*
 * Holds a driver type with its name, description and developer.
 */
namespace Valnevia.Hawk
{
    public sealed record DriverDescriptor(DriverType Type, string Name, string Description, string Developer);
}
