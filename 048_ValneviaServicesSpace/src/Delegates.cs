using System;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space;

/// <summary>
/// Обощённые объявления фабрик для создания объектов
/// </summary>
/// <typeparam name="O">Тип объекта в адресном пространстве</typeparam>
/// <typeparam name="P">Тип свойства объекта</typeparam>
/// <typeparam name="L">Тип связи между объектами</typeparam>
public static class Delegates<O, P, L> where O : SpaceObject where P : Property where L : Link
{
    /// <summary>
    /// Фабрика объектов в адресном пространстве
    /// </summary>
    /// <param name="objectInfo">Источник данных объекта</param>
    public delegate O ObjectCreator(ObjectInfo objectInfo);

    /// <summary>
    /// Фабрика свойств объектов
    /// </summary>
    /// <param name="propertyInfo">Источник данных свойства</param>
    /// <param name="owner">Владелец свойств</param>
    public delegate P PropertyCreator(ObjectProperty propertyInfo, O owner);

    /// <summary>
    /// Фабрика связей
    /// </summary>
    public delegate L LinkCreator(LinkObjectFullInfo info, O from, O to, LinkObjectFullInfo[] linkTimes);


    /// <summary>
    /// Фабрика для создания глобальных Id объектом
    /// </summary>
    public delegate Guid GuidCreator();
}
