namespace Valnevia.Swift.Wpf.View.Work.Configuration.Channel
{
	/// <summary>
	/// Логика взаимодействия для SerialPortNameView.xaml
	/// </summary>
	public partial class SerialPortNameView
	{
		/// <summary>
		/// Loads the XAML layout; the view has no code-behind logic beyond this.
		/// </summary>
		public SerialPortNameView()
		{
			this.InitializeComponent();
		}
	}
}
