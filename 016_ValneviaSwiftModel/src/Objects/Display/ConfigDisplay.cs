/*
 * Holds a display name and parameter addresses; ToList copies the sequence once, so later changes
 * to the source are not seen.
 */
using System.Collections.Generic;
using System.Linq;
using Valnevia.Data.Display;
using Valnevia.Swift.Model.DLMS;

namespace Valnevia.Swift.Model.Objects.Display
{
    public class ConfigDisplay
    {
        public ConfigDisplay(string name, IEnumerable<ParameterAddress> parameters)
        {
            this.Name = name;
            this.Parameters = parameters.ToList();
        }

        public string Name { get; }
        public List<ParameterAddress> Parameters { get; }
    }
}
