/*
 * Converts between the stored display configuration and its view model. Loading turns each stored
 * id into a parameter address, looks that address up in the given parameter list and keeps the
 * matches in stored order. Saving turns each address back into an id, in list order.
 */
using ConfigDisplay = Valnevia.Data.Display.ConfigDisplay;
using Valnevia.Swift.Model.Objects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Valnevia.Swift.ViewModel.Dialogs.Indicators
{
    public class DisplayConfigConverter
    {
        internal static void ToViewModel(ConfigDisplay configGrid, DisplayConfigViewModel config, IEnumerable<ParameterDisplayConfigViewModel> parameters)
        {
            config.Name = configGrid.Name;

            // Keeps the supplied objects themselves, while the other overload wraps each match in
            // a new view model. Ids that match no parameter are dropped silently.
            config.Parameters = new ObservableCollection<ParameterDisplayConfigViewModel>(
                configGrid.Ids.Select(x => parameters.FirstOrDefault(p => p.Address.Equals(x.ToParameterAddress()))).Where(x => x != null));
        }


        internal static void ToViewModel(ConfigDisplay configGrid, DisplayConfigViewModel config, IEnumerable<MeasureParameter> parameters)
        {
            config.Name = configGrid.Name;

            config.Parameters = new ObservableCollection<ParameterDisplayConfigViewModel>();

            foreach (var item in configGrid.Ids.Select(x => parameters.FirstOrDefault(p => p.Address.Equals(x.ToParameterAddress()))).Where(x => x != null))
            {
                config.Parameters.Add(new ParameterDisplayConfigViewModel(item.Address, item.Name));
            }
        }

        public static ConfigDisplay ToModel(DisplayConfigViewModel configVm)
        {
            return new ConfigDisplay
            {
                Name = configVm.Name,
                Ids = configVm.Parameters.Select(x => x.Address.ToMeasure()).ToArray(),
            };
        }
    }
}
