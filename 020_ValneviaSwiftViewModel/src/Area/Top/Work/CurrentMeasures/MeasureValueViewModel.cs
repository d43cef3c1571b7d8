using Valnevia.Swift.Model.Objects;
using Valnevia.Swift.Model.Objects.Devices.Measures.MonitorMeasures;
using Valnevia.Swift.ViewModel.Base.Devices.Parameters;

namespace Valnevia.Swift.ViewModel.Area.Top.Work.CurrentMeasures
{
    /// <summary>
    /// A measure's value as the current measures show it: the register's value times its scaler
    /// (10^scaler, 1 until the scaler is read).
    /// </summary>
    public class MeasureValueViewModel : TypedParameterViewModel<double>
    {
        private readonly Measure _measure;

        internal MeasureValueViewModel(Measure measure) : base(measure.Value)
        {
            _measure = measure;
            _measure.DotPosition.Changed += OnScalerChanged;
        }

        /// <summary>In decimal, so that 2305 with the scaler -1 gives 230.5, not 230.50000000000003.</summary>
        public double ScaledValue => (double)((decimal)TypedValue * (decimal)_measure.DotPosition.Value);

        public override void Cleanup()
        {
            _measure.DotPosition.Changed -= OnScalerChanged;
            base.Cleanup();
        }

        protected override void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(ScaledValue));
            base.OnParameterChanged(sender, e);
        }

        private void OnScalerChanged(object sender, ParameterChangedEventArgs e) => RaisePropertyChanged(nameof(ScaledValue));
    }
}
