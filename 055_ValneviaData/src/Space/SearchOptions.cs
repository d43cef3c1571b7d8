/*
 * Serializable search criteria for objects. SearchByStringParams holds a text pattern with case
 * and contains flags. Its subclasses add a property type, an object type or a category.
 * SearchOptions combines a result limit with an array of such criteria, and CreateForAbonents
 * builds one from flags. SearchObjectsParams groups categories, types, per-property and name
 * criteria with a default limit.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Valnevia.Data.Space
{
    /// <summary>
    /// Параметры поиска объектов по имени или свойству
    /// </summary>
    [DataContract]
    [KnownType(typeof(SearchByObjectTypeNameParam))]
    [KnownType(typeof(SearchByPropertyParams))]
    [KnownType(typeof(SearchBySerialNumber))]
    public class SearchByStringParams
    {
        [DataMember] public string Pattern { get; set; }
        [DataMember] public bool IsCaseSensitive { get; set; }
        /// <summary>
        /// Starts as true in every instance created in code, subclasses included.
        /// DataContractSerializer does not run initializers when deserializing, so a missing member
        /// arrives as false.
        /// </summary>
        [DataMember] public bool IsContains { get; set; } = true;
    }

    /// <summary>
    /// Параметры поиска объектов по значению свойства
    /// </summary>
    [DataContract]
    public class SearchByPropertyParams : SearchByStringParams
    {
        [DataMember] public int PropertyType { get; set; }
    }

    [DataContract]
    public class SearchObjectsParams
    {
        [DataMember]
        public string[] ObjectCategories { get; set; }
        [DataMember] public int[] ObjectTypes { get; set; }
        /// <summary>
        /// Defaults to 10 here, while SearchOptions.MaxCount has no initializer and starts at 0.
        /// </summary>
        [DataMember] public int MaxCount { get; set; } = 10;
        [DataMember] public SearchByPropertyParams[] ByProperties { get; set; }
        [DataMember] public SearchByStringParams ByName { get; set; }
    }
    
    /// <summary>
    /// Параметры поиска объектов по серийному номеру
    /// </summary>
    [DataContract]
    public class SearchBySerialNumber : SearchByStringParams
    {
        /// <summary>
        /// The category enum is stored and serialized as this int field, and the Categories
        /// property converts it on each access.
        /// </summary>
        [DataMember]
        private int _categories;

        public ObjectCategory Categories
        {
            get => (ObjectCategory)_categories;
            set => _categories = (int)value;
        }
    }

     /// <summary>
    /// Параметры поиска объектов по типу объекта и его имени
    /// </summary>
    [DataContract]
    public class SearchByObjectTypeNameParam : SearchByStringParams
    {
        /// <summary>
        /// Same pattern as above: the object type is serialized as an int and converted by the
        /// ObjectType property.
        /// </summary>
        [DataMember]
        private int _objectType;

        public ObjectConsts ObjectType
        {
            get => (ObjectConsts)_objectType;
            set => _objectType = (int)value;
        }

    }

    /// <summary>
    /// Params is declared with the base type; the KnownType list on SearchByStringParams lets the
    /// data contract serializer accept its three subclasses here.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SearchOptions
    {
        /// <summary>
        /// Максимальное количество результатов
        /// </summary>
        [DataMember] public int MaxCount { get; set; }
        /// <summary>
        /// Параметры поиска
        /// </summary>
        [DataMember]
        public SearchByStringParams[] Params { get; set; }

        /// <summary>
        /// Создание параметров поиска среди абонентов
        /// </summary>
        public static SearchOptions CreateForAbonents(string pattern, int maxCount, bool byStreet, bool byAbonentFIO, bool bySN)
        {
            // Criteria are added in a fixed order: Subscriber names, then ASStreet names, then
            // serial numbers. Each is a case-insensitive contains match on the same pattern. With
            // all three flags false, Params is an empty array.
            List<SearchByStringParams> paramsList = new List<SearchByStringParams>();
            if(byAbonentFIO)
                paramsList.Add(new SearchByObjectTypeNameParam { Pattern = pattern, IsContains = true, IsCaseSensitive = false, ObjectType = ObjectConsts.Subscriber });
            if (byStreet)
                paramsList.Add(new SearchByObjectTypeNameParam { Pattern = pattern, IsContains = true, IsCaseSensitive = false, ObjectType = ObjectConsts.ASStreet });
            // For example, byStreet and bySN true with byAbonentFIO false give two criteria: the
            // ASStreet one, then the serial number one limited to MetersElectric.
            if(bySN)
                paramsList.Add(new SearchBySerialNumber { Pattern = pattern, IsContains = true, IsCaseSensitive = false, Categories = ObjectCategory.MetersElectric });

            return new SearchOptions
            {
                MaxCount = maxCount,
                Params = paramsList.ToArray()
            };
        }

    }
}
