/*
 * Code-behind for a resource dictionary that publishes itself as the static Instance and offers
 * typed lookup of its resources. When UIHelper.IsWpf is true, it removes the third setter of the
 * GroupBoxHeader style.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Valnevia.Swift.Wpf.Helpers;

namespace Valnevia.Swift.Wpf;

[SuppressMessage("Style", "IDE0060:Удалите неиспользуемый параметр", Justification = "<Ожидание>")]
[SuppressMessage("Style", "IDE0079:Удалите ненужную подавление", Justification = "<Ожидание>")]
public partial class Styles
{
    public Styles()
    {
        InitializeComponent();
        // Each construction overwrites Instance, so the most recently built dictionary wins.
        Instance = this;
        if (UIHelper.IsWpf.Value) ((Style)this["GroupBoxHeader"]).Setters.RemoveAt(2);
    }

    [SuppressMessage("Style", "IDE0060:Удалите неиспользуемый параметр", Justification = "<Ожидание>")]
    [SuppressMessage("Style", "IDE0079:Удалите ненужную подавление", Justification = "<Ожидание>")]
    public static Styles Instance { get; [param: AllowNull] private set; }

    /// <summary>
    /// A key that maps to a value of another type throws InvalidCastException.
    /// </summary>
    public T GetResource<T>(string key) => (T)this[key];
}
