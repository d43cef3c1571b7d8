/*
 * Builds the concentrator tab UserControl; its constructor only calls InitializeComponent to load
 * the paired XAML markup.
 */
using System.Windows.Controls;
using System.Windows;
using Valnevia.Swift.Wpf.Helpers;

namespace Valnevia.Swift.Wpf.View.Work.Concentrator
{
	/// <summary>
	/// Логика взаимодействия для ConcentratorTabView.xaml
	/// </summary>
	public partial class ConcentratorTabView : UserControl
	{
		public ConcentratorTabView()
		{
			InitializeComponent();
		}
	}
}
