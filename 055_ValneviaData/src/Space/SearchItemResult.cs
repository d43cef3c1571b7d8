using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.Space
{
    /// <summary>
    /// One search hit. The match indices are a start and an exclusive end: a match of "12" in
    /// "ab12" gives 2 and 4.
    /// </summary>
    [Serializable]
    [DataContract]
    public class SearchItemResult
    {
        /// <summary>
        /// Идентификатор найденного объекта
        /// </summary>
        [DataMember] public int Id { get; set; }
        /// <summary>
        /// Идентификатор определения найденного объекта
        /// </summary>
        [DataMember] public int DefinitionId { get; set; }
        /// <summary>
        /// Отображаемое имя найденного объекта
        /// </summary>
        [DataMember] public string Name { get; set; }
        /// <summary>
        /// Дополнительные данные найденного объекта
        /// </summary>
        [DataMember] public string Info { get; set; }
        /// <summary>
        /// Первый символ подходящего значения в свойстве
        /// </summary>
        [DataMember] public int InfoMatchIndexStart { get; set; }

        /// <summary>
        /// Первый символ после подходящего значения в свойстве
        /// </summary>
        [DataMember] public int InfoMatchIndexEnd { get; set; }
    }

}
