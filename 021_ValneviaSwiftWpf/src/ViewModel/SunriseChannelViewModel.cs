using System;
using GalaSoft.MvvmLight;
using Grid;

namespace Valnevia.Swift.Wpf.ViewModel
{
	/// <summary>
	/// Описание одного канала ПК ЗАРЯ для представления в формах ввода параметров.
	/// </summary>
	public class SunriseChannelViewModel : ViewModelBase
	{
		public SunriseChannelViewModel(IObjectBase channel)
		{
			// channel must not be null, and channel.Definition is read as well.
			if (channel == null)
			{
				throw new ArgumentNullException("channel");
			}

			Name = channel.Name;
			Id = channel.Id;
			TypeName = channel.Definition.Name;
		}

		public string Name { get; }

		public int Id { get; }

		public string TypeName { get; }
	}
}
