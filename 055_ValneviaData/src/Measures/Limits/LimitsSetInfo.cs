/*
 * Describes one set of limits: a database id, a type, a name and the limits themselves. The type
 * is kept only through the serialized DefinitionId integer. NoLimits is a shared marker for the
 * absence of a set.
 */
using System;
using System.Runtime.Serialization;
using Valnevia.Data.Space;
using Valnevia.Measures.Limits;

namespace Valnevia.Data.Measures.Limits
{

    /// <summary>
    /// Информация набора пределов
    /// </summary>
    [DataContract]
    public class LimitsSetInfo
    {
        /// <summary>
        /// Has Id -1 and, since no limits reach the params array, an empty Limits array.
        /// IsNoLimitsSet is true for it and for any other set whose Id is -1.
        /// </summary>
        public static readonly LimitsSetInfo NoLimits = new LimitsSetInfo(-1,(LimitsSetType)56,string.Empty);

        public const int NoLimitsId = -1;

        public LimitsSetInfo()
        {
        }

        public LimitsSetInfo(int id, LimitsSetType type, string name, params LimitInfo[] limits)
        {
            this.Id = id;
            Type = type;
            this.Name = name;
            this.Limits = limits;
        }

        /// <summary>
        /// Уникальный идентификатор набора пределов определённого измерения в БД
        /// </summary>
        [DataMember] 
        public int Id { get; set; }

        [DataMember] 
        public int DefinitionId { get; set; }

        /// <summary>
        /// Not a data member: it reads and writes DefinitionId, so the type survives serialization
        /// only as that integer.
        /// </summary>
        public LimitsSetType Type
        {
            get => (LimitsSetType)DefinitionId;
            set => DefinitionId = (int) value;
        }

        /// <summary>
        /// Название набора пределов (пока не используется)
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        [DataMember] 
        public LimitInfo[] Limits { get; set; }

        /// <summary>
        /// Computed on each access from Type by MeasuresExtentions.GetLimitObjectTypeForSet.
        /// </summary>
        public ObjectConsts LimitObjectType => MeasuresExtentions.GetLimitObjectTypeForSet(Type);

        public bool IsNoLimitsSet => this.Id == -1;
    }

}
