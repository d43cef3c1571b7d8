using System;
using System.Collections.Generic;
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space.Logic;

/// <summary>
/// Бизнес-логика <see cref="ISpaceLogic{O, P, L}"/>.
/// </summary>
public interface ISpaceLogicPolicy<O, P, L>
    where O : class, IObject
    where P : class, IReadOnlyProperty
    where L : class, ILink
{
    /// <summary>Создаёт имя для нового объекта.</summary>
    string NameObject(IObjectDefinition def, int number);

    /// <summary>Создаёт имя для нового объекта.</summary>
    string NameObject(IObjectDefinition parent, IObjectDefinition def, int number);
    /// <summary>
    /// Указывает, что нужно добавлять только новые потомки к объекту.
    /// </summary>
    bool IgnoreAdding(O parent, IObjectDefinition child, Relation relation);

    /// <summary>
    /// Создания строки из номеров объекта 
    /// согласно его настройкам формата
    /// </summary>
    /// <param name="child">Поставщик данных для добавления</param>
    /// <param name="numberChild">собственный номер поставщика</param>
    string FormatNumber(IObjectDefinition child, int numberChild);

    /// <summary>
    /// Relations through which devices can be added to the owner.
    /// </summary>
    IEnumerable<IObjectRelation> AvailbleRelationsDevice(O owner);

    bool IsSupportNewNodes(O parent, IObjectRelation rel);

    /// <summary>
    /// Признак необходимости копирования OPCID при замене типа устройства
    /// </summary>
    /// <returns>Признак</returns>
    bool CopyOPCIDforChangeType();

    /// <summary>
    /// Switches from the policy that select which creation branches apply.
    /// </summary>
    bool IsIsueLogic();
    bool AddSubObjects();

    IEnumerable<IObjectRelation> RelationsForCreateAnalize(IEnumerable<IObjectRelation> srcRelations);
    IEnumerable<IObjectRelation> RelationsForCreateSubobjects(IEnumerable<IObjectRelation> srcRelations);
}

public interface ISpaceLogic<O, P, L>
    where O : class, IObject
    where P : class, IReadOnlyProperty
    where L : class, ILink
{
    /// <summary>
    /// Указывает, что объект можно удалить.
    /// </summary>
    /// <param name="object">Проверяемый объект.</param>
    bool IsAllowDelete(O @object);

    /// <summary>
    /// Все допустимые типы объекта.
    /// </summary>
    /// <param name="where">Родительский объект.</param>
    /// <returns>Определения дочерних объектов.</returns>
    IEnumerable<IObjectDefinition> AllowedDefinitionsToCreate(O where);

    IEnumerable<IObjectDefinition> AllowedDefinitionsToCreateSubobjects(O where);

    IEnumerable<O> GetAvaibleObjects(O templates, O selectObject);

    /// <summary>
    /// Доступные на интерфейсе свойства
    /// </summary>
    IEnumerable<P> VisibleTemplateProperty(O where, O template, IObjectDefinition subType);

    /// <summary>Создаёт имя для нового объекта.</summary>
    string NameObject(O @object);

    /// <summary>
    /// Finds the object that physically holds a new object of the given definition under the owner.
    /// </summary>
    O GetPhisicalLocate(O owner, IObjectDefinition definition);

    /// <summary>
    /// Добавляет объект
    /// </summary>
    /// <param name="where">Владелец нового объекта - ОБЯЗАН!!!! быть в <see cref="Space" /></param>
    /// <param name="definition">Определение нового объекта</param>
    /// <param name="number">Собственный номер</param>
    O AddObject(O where, IObjectDefinition definition, int number = (int)TLOutNumber.AutoNumberOpc, ObjectPropertyInfo[] propertyValues = null);

    /// <summary>
    /// Добавляет объект
    /// </summary>
    /// <param name="where">Владелец нового объекта - ОБЯЗАН!!!! быть в <see cref="Space" /></param>
    /// <param name="definition">Определение нового объекта</param>
    /// <param name="name">Имя создаваемого объекта</param>
    /// <param name="coef">Коэффициент связи(влияние)</param>
    /// <param name="linkInstall">Время установки объекта для создаваемой связи</param>
    /// <param name="linkUninstall">Время деинсталяции объекта для создаваемой связи</param>
    /// <param name="number">Собственный номер</param>
    O AddObject2(O where, IObjectDefinition definition, string? name, double coef, DateTime? linkInstall, DateTime? linkUninstall,
                 int number = (int)TLOutNumber.AutoNumberOpc, Guid? objectId = default);

    /// <summary>
    /// Добавляет объект в адресное пространство и устанавливает ему свойства
    /// </summary>
    /// <param name="where">Владелец нового объекта - ОБЯЗАН!!!! быть в <see cref="Space" /></param>
    /// <param name="definition">Определение нового объекта</param>
    /// <param name="name">Имя создаваемого объекта</param>
    /// <param name="coef">Коэффициент связи(влияние)</param>
    /// <param name="linkInstall">Время установки объекта для создаваемой связи</param>
    /// <param name="linkUninstall">Время деинсталяции объекта для создаваемой связи</param>
    /// <param name="properties">Устанавливаемые свойства</param>
    /// <param name="number">Собственный номер</param>
    O AddObjectWithProperties(O where, IObjectDefinition definition, string? name, double coef, DateTime? linkInstall, DateTime? linkUninstall, 
                              IReadOnlyList<ObjectPropertyInfo> properties, int number = (int)TLOutNumber.AutoNumberOpc, Guid? id = default);

    /// <summary>
    /// Adds a device together with its agent and returns both through the out parameters.
    /// </summary>
    void AddDevice(O where, ObjectConsts what, out O agentDevice, out O device, int number = (int)TLOutNumber.AutoNumberOpc, ObjectPropertyInfo[] agentPropertyValues = null);

    /// <summary>
    /// Агент плагин к устройству(агент появлелся в пространстве вслед за устройством под этим агентом)
    /// Добавление агента был в устройство специфическое которому плагин (не симулятор)
    /// </summary>
    O AddAgentForDevice(O where, O device, int number = (int)TLOutNumber.AutoNumberOpc);

    /// <summary>
    /// Аген-устройство
    /// </summary>
    void AddAgentWithDevice(O where, ObjectConsts what, out O agentDevice, out O device, int number = (int)TLOutNumber.AutoNumberOpc);

    /// <summary>
    /// Удаляет объект и всех его дочерних объектов из пространства.
    /// </summary>
    /// <param name="object">Удаляемый объект.</param>
    /// <param name="deleteAlsoDevice">Удалить устройство, если удаляется агент</param>
    void RemoveObject(O @object, bool deleteAlsoDevice = true);

    /// <summary>
    /// Удаляет объекты и всех их дочерних объектов из пространства.
    /// </summary>
    /// <param name="object">Удаляемые объекты.</param>
    /// <param name="deleteAlsoDevice">Удалить устройство, если удаляется агент</param>
    void RemoveObjects(IReadOnlyList<O> @object, bool deleteAlsoDevice = true);

    /// <summary>
    /// Адресное пасторанство в текущем логическом контексте
    /// </summary>
    IAddressSpace<O, P, L> Space { get; }

    /// <summary>
    /// Naming and creation rules that this logic consults.
    /// </summary>
    ISpaceLogicPolicy<O, P, L> Policy { get; }
}
