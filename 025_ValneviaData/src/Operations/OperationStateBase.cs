/*
 * Serializable outcome of an operation: id, result, state text and progress. The result enum is
 * exposed through Result, but it is stored and serialized only as the integer ResultAsInt.
 */
using System;
using System.Runtime.Serialization;

namespace Valnevia.Data.Operations;

[DataContract]
public class OperationStateBase
{
    public OperationStateBase()
    {
        
    }

    /// <summary>
    /// Progress defaults to 1 here and in the two-argument constructor, so the state counts as
    /// finished unless a value is given. The parameterless constructor leaves it at 0.
    /// </summary>
    public OperationStateBase(int id, OperationResult result, string stateText, double progress = 1)
    {
        Id = id;
        Result = result;
        StateText = stateText;
        Progress = progress;
    }

    public OperationStateBase(int id, OperationResult result)
    {
        Id = id;
        Result = result;
        Progress = 1;
    }


    public OperationStateBase(OperationStateBase state)
        : this(state.Id, state.Result, state.StateText, state.Progress)
    {
    }

    public override string ToString()
    {
        return $"id={Id}, state={StateText}, progress={Progress}, {Result}";
    }

    [DataMember]
    public int Id { get; set; }

    [DataMember]
    public string StateText { get; set; }

    [DataMember]
    public int ResultAsInt { get; set; }

    public OperationResult Result
    {
        get => (OperationResult)ResultAsInt;
        set => ResultAsInt = (int)value;
    }
    [DataMember]
    public double Progress { get; set; }
}
