namespace Valnevia.Services.Space;

/// <summary> Адресное пространство над <see cref="SpaceObject"/>, <see cref="Property"/> и <see cref="Link"/> </summary>
public interface ISpace : IAddressSpace<SpaceObject, Property, Link>
{
    /// <summary> Задаёт номер объекта </summary>
    void SetNumber(SpaceObject obj, int number);
}
