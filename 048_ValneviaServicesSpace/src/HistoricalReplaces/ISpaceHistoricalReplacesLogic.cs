using System;
using System.Collections.Generic;
using Valnevia.Data.Space;
using Valnevia.Space;
using Valnevia.Space.Replaces;

namespace Valnevia.Services.Space.HistoricalReplaces;

public interface ISpaceHistoricalReplacesLogic
{
    /// <summary>
    /// Получить историю исторических замен
    /// </summary>
    /// <param name="owner">Владелец интересующий связей</param>
    /// <param name="specification">Определение интересующей истории</param>
    List<ReplaceInfo> GetReplaces(SpaceObject owner, ReplaceSpecification specification);

    /// <summary>
    /// Удалить интервал историчекой замены
    /// </summary>
    /// <param name="owner">Владелец интересующий связей</param>
    /// <param name="target">Замененный объект</param>
    /// <param name="timestamp">Метка времени совпадающаяя с началом интервала истории</param>
    /// <param name="specification">Определение интересующей истории</param>
    DeleteReplaceResult DeleteReplace(SpaceObject owner, SpaceObject target, DateTimeOffset timestamp, ReplaceSpecification specification);

    /// <param name="owner">Владелец интересующий связей</param>
    /// <param name="typeToCreateTarget">Типо создоваемого объекта</param>
    /// <param name="timestamp">Метка времени с которой производится замена</param>
    /// <param name="specification">Определение интересующей истории</param>
    SpaceObject MakeReplaceWithCreate(SpaceObject owner, ObjectConsts typeToCreateTarget, DateTimeOffset timestamp, ReplaceSpecification specification);

    /// <summary>
    /// Создать замену с текущим объектом будет действительно в течении бесконечности
    /// </summary>
    /// <param name="owner">Владелец интересующий связей</param>
    /// <param name="target">На кого меняем</param>
    /// <param name="timestamp">Метка времени с которой производится замена</param>
    /// <param name="specification">Определение интересующей истории</param>
    void MakeReplace(SpaceObject owner, SpaceObject target, DateTimeOffset timestamp, ReplaceSpecification specification);
}
