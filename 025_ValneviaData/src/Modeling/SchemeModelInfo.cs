/*
 * Extends ModelInfo with the id of the scheme the model belongs to, serialized as one more data
 * member.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.Modeling;

[DataContract, KnownType(typeof(DateTimeOffset))]
public class SchemeModelInfo : ModelInfo
{
    /// <summary>
    /// Shared zero-length array returned as an empty result, so no new one is allocated each time.
    /// </summary>
    public static readonly SchemeModelInfo[] NoModels = new SchemeModelInfo[0];

    public SchemeModelInfo()
    {

    }

    /// <summary>
    /// schemeId comes second here, unlike the base order.
    /// </summary>
    public SchemeModelInfo(int modelId, int schemeId, string modelName, string modelDescription, Guid createdByUserId, DateTimeOffset creationTime, DateTimeOffset beginDate, DateTimeOffset endDate)
        : base (modelId, modelName, modelDescription, createdByUserId, creationTime, beginDate, endDate)
    {
        SchemeId = schemeId;
    }

    [DataMember]
    public int SchemeId { get; set; }
}
