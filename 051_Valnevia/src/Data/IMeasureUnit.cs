/*
 * A measurement unit with a numeric ID, short name and full name.
 */
namespace Valnevia.Data;

public interface IMeasureUnit
{
    int ID { get; }
    string Name { get; }
    string FullName { get; }
}
