/*
 * Builds TextBlock styles whose Background is bound to the block's own Text through a
 * number-to-brush converter. A text such as "3" or "Tariff 3" then colours its own cell. Each
 * style is created once, on first access.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Valnevia.Swift.Wpf.View.Dialogs.Tariffs.Converters;

internal static class Styles
{
	private static Style CreateStyle(IValueConverter converter)
	{ 
		var style = new Style(typeof(TextBlock));

		// RelativeSource.Self makes the binding read this TextBlock's Text, so no DataContext is
		// needed.
		style.Setters.Add(new Setter(TextBlock.BackgroundProperty, new Binding("Text")
		{
			RelativeSource = RelativeSource.Self,
			Converter = converter
		}));
		
		return style;
	}

	public static Lazy<Style> ColouredTariffStyle { get; } = new (() => CreateStyle(NumberToColorOfTariffConverter.Instance.Value));
	public static Lazy<Style> ColouredDayNameStyle { get; } = new (() => CreateStyle(NumberToColorOfDayConverter.Instance.Value));
}
