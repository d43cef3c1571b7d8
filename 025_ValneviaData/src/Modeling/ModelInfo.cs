/*
 * Serializable description of a model: numeric id, name, description, the creating user's Guid,
 * creation time and a begin/end window. Only members marked DataMember take part in data-contract
 * serialization. The full constructor assigns each argument to its property and checks none of
 * them, and the empty constructor leaves every property at its default.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.Modeling;

[DataContract, KnownType(typeof(DateTimeOffset))]
public class ModelInfo
{
    public ModelInfo()
    {

    }

    public ModelInfo(int modelId, string modelName, string modelDescription, Guid createdByUserId, DateTimeOffset creationTime, DateTimeOffset beginDate, DateTimeOffset endDate)
    {
        ModelId = modelId;
        ModelName = modelName;
        ModelDescription = modelDescription;
        CreatedByUserId = createdByUserId;
        CreationTime = creationTime;
        BeginDate = beginDate;
        EndDate = endDate;
    }

    [DataMember]
    public int ModelId { get; set; }

    [DataMember]
    public string ModelName { get; set; }
    [DataMember]
    public string ModelDescription { get; set; }

    [DataMember]
    public Guid CreatedByUserId { get; set; }

    [DataMember]
    public DateTimeOffset CreationTime { get; set; }

    [DataMember]
    public DateTimeOffset BeginDate { get; set; }

    [DataMember]
    public DateTimeOffset EndDate { get; set; }
}
