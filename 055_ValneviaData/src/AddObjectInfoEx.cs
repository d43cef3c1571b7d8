/*
 * Extends the object-creation request with a coefficient and optional install and uninstall times
 * for the link, passing the shared fields to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Valnevia.Data;

[Serializable]
[DataContract]
public class AddObjectInfoEx : AddObjectInfo
{
    [DataMember] private readonly double _coef;
    /// <summary>
    /// Null means no install time was given; the uninstall time below works the same way.
    /// </summary>
    [DataMember] private readonly DateTime? _linkTimeInstall;
    [DataMember] private readonly DateTime? _linkTimeUninstall;

    /// <summary>
    /// Without an explicit object number, -1 is passed on, as in the base class's shorter
    /// constructors.
    /// </summary>
    public AddObjectInfoEx(int parentId, int definitionId, string name, double coef, DateTime? timeInstall, DateTime? timeUninstall,
        IEnumerable<ObjectPropertyInfo> properties) : this(parentId, definitionId, name, coef, timeInstall, timeUninstall, properties, -1)
    {
    }

    public AddObjectInfoEx(int parentId, int definitionId, string name, double coef, DateTime? timeInstall, DateTime? timeUninstall,
        IEnumerable<ObjectPropertyInfo> properties, int objectNumber) : base(parentId, definitionId, name, properties, objectNumber)
    {
        _linkTimeInstall = timeInstall;
        _linkTimeUninstall = timeUninstall;
        _coef = coef;
    }

    public double Coef => _coef;

    public DateTime? LinkTimeInstall => _linkTimeInstall;

    public DateTime? LinkTimeUninstall => _linkTimeUninstall;
}
