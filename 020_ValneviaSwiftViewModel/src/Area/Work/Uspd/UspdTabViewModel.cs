/*
 * Shows the status panel for the MK01 communicators among the selected devices. A selection change
 * updates the panel even while the tab is not selected. Show marks the panel selected and
 * refreshes it; Hide only clears the mark.
 */
using System;
using System.Linq;
using Valnevia.Swift.Model.Objects.Devices;
using Valnevia.Swift.ViewModel.Base.Devices;

namespace Valnevia.Swift.ViewModel.Area.Work.Uspd
{
    /// <summary>
    /// The USPD tab: the data status of the meters behind the selected communicators.
    /// </summary>
    public class UspdTabViewModel : TabViewModel
    {
        private readonly StateViewModel _state;

        internal UspdTabViewModel(StateViewModel state)
        {
            _state = state ?? throw new ArgumentNullException(nameof(state));
            // Kept for the tab's whole lifetime; Cleanup removes the handler.
            _state.ChangedSelectedItems += OnSelectionChanged;
            Status = new StatusViewModel();
        }

        public StatusViewModel Status { get; }

        public override void Show()
        {
            Status.IsSelected = true;
            Status.UpdateFor(SelectedCommunicators());
        }

        public override void Hide() => Status.IsSelected = false;

        public override void Cleanup()
        {
            _state.ChangedSelectedItems -= OnSelectionChanged;
            Status.Cleanup();
            base.Cleanup();
        }

        protected override bool CalculateTabIsVisible() => SelectedCommunicators().Any();

        private void OnSelectionChanged()
        {
            RaisePropertyChanged(nameof(IsVisible));
            Status.UpdateFor(SelectedCommunicators());
        }

        /// <summary>
        /// A null SelectedItems counts as empty. A new array is built on each call, so visibility
        /// and the panel update each read the selection separately.
        /// </summary>
        private ValneviaMk01[] SelectedCommunicators() =>
            (_state.SelectedItems ?? Enumerable.Empty<Base.BaseItemViewModel>())
                .OfType<DeviceViewModel>()
                .Select(d => d.GetObject())
                .OfType<ValneviaMk01>()
                .ToArray();
    }
}
