/*
 * Static entry points that open modal dialogs. Each one creates the window, attaches a new view
 * model where needed, and blocks in ShowDialog until the dialog closes. Only the channel options
 * dialog gets the main window as its owner.
 */
using LiteDB;
using Valnevia.Swift.RCD.BLE.Model;
using System.Windows;
using System.Windows.Controls;
using Valnevia.Swift.RCD.BLE.View.Windows;
using Valnevia.Swift.RCD.BLE.ViewModel.Windows;
using CommunityToolkit.Mvvm.Messaging;
using Valnevia.Swift.RCD.BLE.CrutchMessages;
using Valnevia.Swift.RCD.BLE.View;

namespace Valnevia.Swift.RCD.BLE.ViewModel
{
	public static class Actions
	{
		public static void ShowConnectionStringOptionsWindow()
		{
			var window = new OptionsWindow();
			window.DataContext = new OptionsViewModel();
			window.ShowDialog();
		}

		public static void ShowAboutWindow()
		{
			var window = new AboutWindow();
			window.ShowDialog();
		}
		public static void ShowChannelOptions()
        {
			var window = new ChannelOptionsWindow();
			window.DataContext = new ChannelOptionsViewModel();
			window.Owner = MainWindow.Instance;
			window.ShowDialog();
		}

		/// <summary>
		/// Walks up the logical parents until it finds a Window. It returns null once a parent is
		/// neither a Window nor a FrameworkElement.
		/// </summary>
		private static Window GetParentWindow(object parent)
		{
			var result = parent as Window;
			if (result != null)
				return result;

			var parent2 = parent as FrameworkElement;
			return parent2 != null ? GetParentWindow(parent2.Parent) : null;
		}
	}
}
