/*
 * Event arguments that carry a sequence of sandbox object events to handlers, stored as given to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using Valnevia.Data.Space;
using Valnevia.Data.Space.Opc;
using Valnevia.Journal;

namespace MireRio.Manager.Events;

public class ObjectEventsArgsEx : EventArgs
{
    public IEnumerable<SandboxObjectEvent> Events { get; }

    public ObjectEventsArgsEx(IEnumerable<SandboxObjectEvent> events)
    {
        Events = events;
    }
}
