/*
 * Adds nothing to Base, so its TuneReadingList and TuneWritingList leave address sets unchanged.
 */
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.Interfaces.GSM
{
    public class GSM : Base
    {
        internal GSM(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
            : base(device, properties)
        {
        }
    }
}
