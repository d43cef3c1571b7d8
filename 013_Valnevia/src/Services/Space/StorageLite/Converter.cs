/*
 * Converts between the storage argument and info models and the SQLite row types DbObject, DbLink
 * and DbProperty, in both directions. Incoming arguments become rows for insertion, and rows read
 * back become ObjectInfo, LinkObjectFullInfo and ObjectProperty. The enumerable overloads use
 * yield return, so nothing is converted until the caller enumerates. An exception such as the
 * overflow in ToObjectInfo appears only during that enumeration, after earlier items have already
 * been produced.
 */
using Valnevia.Data.Space;
using Valnevia.Services.Space.StorageLite.Model;
using Valnevia.Space.Storage;

namespace Valnevia.Services.Space.StorageLite;

internal static class Converter
{
    public static DbObject ToDbObject(AddObjectArgs source)
    {
        return new DbObject(source.DefinitionId, source.Name, source.GlobalId);
    }

    /// <summary>
    /// Lazy: each enumeration of the result converts the source again.
    /// </summary>
    public static IEnumerable<DbObject> ToDbObject(IEnumerable<AddObjectArgs> sourceObjects)
    {
        foreach (var sourceObject in sourceObjects)
        {
            yield return ToDbObject(sourceObject);
        }
    }

    /// <summary>
    /// Every produced row gets the same objectOwnerId, and the Quality and Type enums are stored as
    /// their int values.
    /// </summary>
    public static IEnumerable<DbProperty> ToDbProperties(IEnumerable<PropertyArgs> properties, long objectOwnerId)
    {
        foreach (PropertyArgs property in properties)
        {
            yield return new DbProperty
            {
                ObjectOwnerId = objectOwnerId,
                Quality = (int)property.Quality,
                Timestamp = property.Timestamp,
                TypeId = (int) property.Type,
                Value = property.Value,
            };
        }
    }

    internal static DbLink ToDbLink(long from, long to)
    {
        return new DbLink(from, to);
    }

    /// <summary>
    /// Unlike ToDbProperties, the owner comes from each item's ObjectId, and the type id is copied
    /// as an int without an enum cast.
    /// </summary>
    internal static IEnumerable<DbProperty> ToUpdateProperties(IEnumerable<UpdatePropertyArgs> properties)
    {
        foreach (var property in properties)
        {
            yield return new DbProperty
            {
                ObjectOwnerId = property.ObjectId,
                TypeId = property.PropertyTypeId,
                Quality = (int)property.Quality,
                Timestamp = property.Timestamp,
                Value = property.Value,
            };
        }
    }

    internal static IEnumerable<ObjectInfo> ToObjectInfo(IReadOnlyList<DbObject> dbObjects)
    {
        foreach (var dbObject in dbObjects)
        {
            // ObjectInfo.Id is an int, so a RowId such as 2147483648 is rejected here instead of
            // being narrowed to -2147483648.
            if ( dbObject.RowId > Int32.MaxValue )
            {
                throw new OverflowException($"Id объекта {dbObject.RowId}, {dbObject.Name}, {dbObject.DefinitionId}, {dbObject.Guid} переполнилось через Int");
            }
            
            yield return new ObjectInfo
            {
                Id = (int)dbObject.RowId,
                DefinitionId = dbObject.DefinitionId,
                GlobalId = dbObject.Guid,
                IsDeleted = false,
                Name = dbObject.Name,
            };
        }
    }

    internal static DbLink ToDbLink(LinkObjectFullAddArgs link)
    {
        return new DbLink(link.FromId, link.ToId);
    }

    internal static IEnumerable<LinkObjectFullInfo> ToLinks(IReadOnlyList<DbLink> dbLinks)
    {
        foreach (var dbLink in dbLinks)
        {
            yield return new LinkObjectFullInfo
            {
                LinkId = (int)dbLink.Id,
                FromId = (int)dbLink.From,
                ToId = (int)dbLink.To,
                TimeInstall = DateTime.MinValue.ToUniversalTime()
            };
        }
    }

    internal static IEnumerable<ObjectProperty> ToProperties(IReadOnlyList<DbProperty> dbProps)
    {
        foreach ( var dbProp in dbProps )
        {
            yield return new ObjectProperty
            {
                Id = (int)dbProp.RowId,
                DefinitionId = dbProp.TypeId,
                OwnerId = (int)dbProp.ObjectOwnerId,
                Quality = (Quality)(short)dbProp.Quality,
                Timestamp = dbProp.Timestamp,
                Value = dbProp.Value,
            };
        }
    }

    /// <summary>
    /// The owner of each property is taken from its ParentId.
    /// </summary>
    internal static IEnumerable<DbProperty> ToDbProperties(IEnumerable<AddPropertyArgs> properties)
    {
        foreach (var property in properties)
        {
            yield return new DbProperty
            {
                ObjectOwnerId = property.ParentId,
                Quality = (int)property.Quality,
                Timestamp = property.Timestamp,
                TypeId = property.PropertyDefinitionId,
                Value = property.Value,
            };
        }
    }
}
