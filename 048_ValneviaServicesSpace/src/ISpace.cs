using Valnevia.Data.Space;

namespace Valnevia.Services.Space;

/// <summary> Адресное пространство над <see cref="SpaceObject"/>, <see cref="Property"/> и <see cref="Link"/> </summary>
public interface ISpace : IAddressSpace<SpaceObject, Property, Link>, IReadOnlySpace
{
    /// <summary> Задаёт номер объекта </summary>
    void SetNumber(SpaceObject obj, int number);
}

/// <summary> Адресное пространство только для чтения </summary>
public interface IReadOnlySpace : IReadOnlyAddressSpace<SpaceObject, Property, Link>
{
}
