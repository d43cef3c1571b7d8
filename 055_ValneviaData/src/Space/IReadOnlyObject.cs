/*
 * Read-only object with identity by int Id and Guid GlobalId, a definition, outgoing and incoming
 * links, properties and a Changed event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Valnevia.Data.Space;

public interface IReadOnlyObject
{
    int Id { get; }
    Guid GlobalId { get; }
    string Name { get; }
    IObjectDefinition? Definition { get; }
    /// <summary>
    /// Never-browsable members are hidden from debugger variable views, so inspecting an object
    /// does not evaluate these getters.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    IReadOnlyList<IReadOnlyLink> AllLinks { get; }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    IReadOnlyList<IReadOnlyLink> AllIncomingLinks { get; }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    IReadOnlyList<IReadOnlyProperty> Properties { get; }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    IReadOnlyProperty? this[PropertyType property] { get; }
    event EventHandler<ObjectChangedEventArgs> Changed;
}
