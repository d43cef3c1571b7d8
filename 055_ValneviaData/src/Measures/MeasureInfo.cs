/*
 * Describes a measurement by its point, a units id and its limits set. MeasurePoint names the
 * point by object id and a measure type stored as an integer. The NoData and NoPoint statics mark
 * the empty case.
 */
using System;
using System.Runtime.Serialization;
using Valnevia.Data.Measures.Limits;
using Valnevia.Measures.Limits;

namespace Valnevia.Data.Measures
{



    [DataContract]
    public class MeasureInfo
    {
        /// <summary>
        /// Built from MeasurePoint.NoPoint, units id -1 and LimitsSetInfo.NoLimits, so IsNoData is
        /// true for it.
        /// </summary>
        public static readonly MeasureInfo NoData = new MeasureInfo(MeasurePoint.NoPoint, -1, LimitsSetInfo.NoLimits);

        public MeasureInfo()
        {
        }

        public MeasureInfo(MeasurePoint measurePoint, int unitsId, LimitsSetInfo limitsSetInfo)
        {
            this.MeasurePoint = measurePoint;
            this.UnitsId = unitsId;
            this.Limits = limitsSetInfo;
        }

        [DataMember]
        public MeasurePoint MeasurePoint { get; set; }

        [DataMember] 
        public int UnitsId { get; set; }

        [DataMember] 
        public LimitsSetInfo Limits { get; set; }

        /// <summary>
        /// Depends only on the point, not on units or limits.
        /// </summary>
        public bool IsNoData => this.MeasurePoint.IsNoPoint;
    }


    [DataContract]
    public class MeasurePoint
    {

        public static readonly MeasurePoint NoPoint = new MeasurePoint(-1, MeasureType.None);

        public MeasurePoint()
        {
        }

        public MeasurePoint(int objectId, MeasureType measureType)
        {
            this.ObjectId = objectId;
            this.Type = measureType;
        }

        [DataMember]
        public int ObjectId { get; set; }
        
        [DataMember]
        public int MeasureTypeId { get; set; }

        /// <summary>
        /// Not serialized itself; it converts to and from MeasureTypeId.
        /// </summary>
        public MeasureType Type
        {
            get => (MeasureType)this.MeasureTypeId;
            set => this.MeasureTypeId = (int) value;
        }

        /// <summary>
        /// Any negative object id counts as no point, not just the -1 that NoPoint uses.
        /// </summary>
        public bool IsNoPoint => this.ObjectId < 0;
    }
}
