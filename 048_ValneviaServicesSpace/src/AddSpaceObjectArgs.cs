/*
 * Immutable bundle of the inputs for creating one space object: its definition, name, initial
 * property arguments, a numeric K, a time interval and an optional global id.
 */
using Valnevia.Data;
using Valnevia.Data.Space;
using Valnevia.Space.Storage;
using System;

namespace Valnevia.Services.Space
{
    public struct AddSpaceObjectArgs
    {
        public readonly IObjectDefinition What;
        public readonly string Name;
        public readonly PropertyArgs[] Properties;
        public readonly double K;
        public readonly TimeInterval Time;
        public readonly Guid GlobalId;

        public AddSpaceObjectArgs(
            IObjectDefinition what,
            string name,
            PropertyArgs[] properties,
            double k,
            TimeInterval time,
            Guid? globalId = null)
        {
            What = what;
            Name = name;
            Properties = properties;
            K = k;
            Time = time;
            // A null or omitted globalId is stored as Guid.Empty, so an explicit empty Guid looks
            // the same as none.
            GlobalId = globalId ?? Guid.Empty;
        }
    }
}
