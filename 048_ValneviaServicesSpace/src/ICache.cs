/*
 * Declares a cache of space objects, links and properties. Each kind has a single-item AddOrGet
 * that returns an instance of that type, an array overload that returns nothing, and a Delete.
 * Objects can be looked up by Guid or int id, and links and properties by int id. Properties can
 * also be listed by PropertyType, and Clear is declared.
 */
using System;
using System.Collections.Generic;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space;

/// <summary>
/// Кэш
/// </summary>
/// <typeparam name="O">Тип объекта в кэше</typeparam>
/// <typeparam name="P">Тип свойства в кэше</typeparam>
/// <typeparam name="L">Тип объекта в кэше</typeparam>
public interface ICache<O, P, L>
    where O : SpaceObject
    where P : Property
    where L : Link
{
    #region Links

    L AddOrGet(L link);

    void AddOrGet(L[] links);

    #endregion Links

    #region Objects

    O AddOrGet(O @object);

    void AddOrGet(O[] objects);

    #endregion Objects

    #region Properties

    P AddOrGet(P property);

    void AddOrGet(P[] properties);

    #endregion Properties

    #region Delete objects

    void Delete(L link);

    void Delete(O @object);

    void Delete(P property);

    #endregion

    #region Get

    O GetObject(Guid globalId);

    O GetObject(int objectId);

    L GetLink(int linkId);

    IReadOnlyList<P> GetPropertiesByType(PropertyType propertyType);

    P GetProperty(int propertyId);

    void Clear();

    #endregion
}
