/*
 * Base for GSM interface objects. Its reading and writing list hooks are virtual no-ops, so a
 * derived class that does not override them leaves the sets unchanged.
 */
using System.Collections.Generic;
using Grid;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM
{
    public class Base : BaseObject
    {
        internal Base(Device device, IReadOnlyDictionary<string, IPropertyBase> properties) : base(device.SourceObject)
        {
        }

        internal virtual void TuneReadingList(HashSet<ParameterAddress> parameters)
        {
        }

        internal virtual void TuneWritingList(HashSet<ParameterAddress> parameters)
        {
        }
    }
}
