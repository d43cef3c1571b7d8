using System;
using GalaSoft.MvvmLight;
using Valnevia.Swift.Model.Core;
using Valnevia.Swift.Model.Objects.Display;

namespace Valnevia.Swift.ViewModel.Dialogs.Indicators
{
    /// <summary>
    /// List entry of one stored display configuration, showing its name and staying subscribed to
    /// the configuration until Cleanup.
    /// </summary>
    public class DisplayConfigItemViewModel : ViewModelBase
    {
        public DisplayConfigItemViewModel(ConfigsDisplay config)
        {
            Config = config ?? throw new ArgumentNullException(nameof(config));
            Config.Changed += OnConfigChanged;
        }

        public override void Cleanup()
        {
            Config.Changed -= OnConfigChanged;
            base.Cleanup();
        }

        public string Name
        {
            get => Config.Name;
            set
            {
                if (Config.Name != value)
                {
                    Config.Name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        internal ConfigsDisplay Config { get; }

        void OnConfigChanged(object sender, TypedEventArgs<ConfigsDisplay> e)
        {
            RaisePropertyChanged(nameof(Name));
        }
    }
}
