using Valnevia.Data.Space;

namespace Valnevia.Services.Space.Logic;

/// <summary> Бизнес-логика над <see cref="SpaceObject"/>, <see cref="Property"/> и <see cref="Link"/> </summary>
public interface ISpaceLogic : ISpaceLogic<SpaceObject, Property, Link>
{
}

/// <summary> Политика бизнес-логики над <see cref="SpaceObject"/>, <see cref="Property"/> и <see cref="Link"/> </summary>
public interface ISpaceLogicPolicy : ISpaceLogicPolicy<SpaceObject, Property, Link>
{
}
