/*
 * Code-behind for the add-several-devices view that forwards Enter and Ctrl+Insert pressed in its
 * data grid to the control's matching key-binding commands.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NLog;
using Valnevia.Swift.Wpf.Services.Dialogs.Common;

namespace
	Valnevia.Swift.Wpf.View.Dialogs.Common
{
	/// <summary>
	/// Interaction logic for AddSeveralDevicesView.xaml
	/// </summary>
	public partial class AddSeveralDevicesView : UserControl
	{
		public AddSeveralDevicesView()
		{
			InitializeComponent();
		}

		private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				// Handling the key first stops the grid from applying its own Enter behaviour.
				e.Handled = true;
				var keyBindings = GetKeyBinding(Key.Enter);
				keyBindings?.Command.Execute(null);
			}
			if (e.Key == Key.Insert && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
			{
				e.Handled = true;
				e.Handled = true;
				var keyBindings = GetKeyBinding(Key.Insert);
				keyBindings?.Command.Execute(null);
			}
		}

		private KeyBinding? GetKeyBinding(Key key)
		{
			// Matches by key alone, ignoring modifiers; null when none exists, so the key is
			// swallowed without action.
			return InputBindings.OfType<KeyBinding>().FirstOrDefault(kb => kb.Key == key);
		}

	}
}
