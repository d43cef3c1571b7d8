/*
 * Serializable pair of an object id and a label; the parameterless constructor leaves Id at 0 and
 * Label null.
 */
using System;
using System.Runtime.Serialization;

namespace Grid;

[Serializable]
[DataContract]
public class ObjectLabel
{
    [DataMember] private readonly int _id;
    [DataMember] private readonly string _label;

    public ObjectLabel()
    {
    }

    public ObjectLabel(int id, string label)
    {
        this._id = id;
        this._label = label;
    }

    public int Id => _id;
    public string Label => _label;
}
