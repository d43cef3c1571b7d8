/*
 * Exposes a parameter's display state: its name, units, tooltip and message, plus flags for
 * errors, read-only, visibility and value status; only IsSelected can be set.
 */
namespace Valnevia.Swift.ViewModel.Base.Devices.Parameters {
    public interface IParameterStateViewModel {
        bool HasErrors { get; }

        string Message { get; }

        bool ExistsInAll { get; }

        bool IsBadValue { get; }

        bool IsReadOnly { get; }

        bool IsSelected { get; set; }

        bool IsUncertainValue { get; }

        bool IsUserValue { get; }

        bool IsVisible { get; }

        string Name { get; }

        string NameWithUnits { get; }

        bool SameInAll { get; }

        string ToolTip { get; }

        string Units { get; }
    }
}
