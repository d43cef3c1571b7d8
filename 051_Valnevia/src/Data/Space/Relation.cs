using System;

namespace Valnevia.Data.Space;

/// <summary>
/// Values are persisted and compared numerically; codes of 20000 and above act as behaviour flags
/// rather than plain relation kinds.
/// </summary>
[Serializable]
public enum Relation
{
    /// <summary>
    /// Any is a wildcard for queries, not a relation to store.
    /// </summary>
    Any = -1,
    Contains = 0,
    Balance = 1,
    LinkObject = 4,

    /// <summary>
    /// Используется только для создания OPC тегов без прочих проверок
    /// </summary>
    LinkObjectOPC = 10,

    /// <summary>
    /// Электростатическое соединение
    /// </summary>
    ElecticConnection = 13,
    /// <summary>
    /// Model and ElectricFider continue the numbered relation kinds between objects.
    /// </summary>
    Model = 14,
    ElectricFider = 15,

    /// <summary>
    /// Не создается при селекте
    /// </summary>
    NoCreate = 20000,

    /// <summary>
    /// Наследовать данные вниз по иерархии
    ///  от родителя шаблон топология дочерней иерархии
    /// </summary>
    InheriteProperties = 20001,

    /// <summary>
    /// Автоматически создавать подключенные подобъекты, находящиеся ниже в иерархии
    /// </summary>
    CreateTemplateNodes = 20003,

    /// <summary>
    /// Обязательно должен присутствовать в иерархии объект, для данного
    /// </summary>
    NeededParentObject = 20005,

    /// <summary>
    /// Выбраться по пользовательскому селектору при создании, причем удалить пустые объекты ниже
    /// в иерархии, которые не встретились при Selectются
    /// </summary>
    SelectObject = 20007,

    /// <summary>
    /// Allow to inherit dynamic parameters of the object. Needed for user types
    /// </summary>
    Inherite = 20011,

    /// <summary>
    /// Skip populate to dictionary (as DOP, or prepared object list)
    /// </summary>
    SkipedDictionaryBegin = 30000
    ,None = 30001
    ,Agent = 30006
    ,GENERIC_165 = 165
    // Swift configurator name of the containment relation.
    ,Composition = Contains
    // Plugin space name of the containment relation (sub-objects).
    ,Sub = Contains
    // Space services names: the same relations under the rules' names, then their own.
    ,All = Any, Link = LinkObject, Linking = LinkObject, Incapsulation = Contains, Parent = Contains
    ,Source = 30010, Accompaniment = 30011
    ,BsValuesCommunicationEquipment = 30012
}
