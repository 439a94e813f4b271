/*
 * Value converter that colours a tab by its header text, matching it against the translated tab
 * names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Colt.Base.Properties;

namespace Colt.Base.Converters
{
	public class TabIndexToColorConverter : IValueConverter
	{
		public static readonly IValueConverter Instance = new TabIndexToColorConverter();

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var tabItem = value as TabItem;
			// A null tab or header falls through every comparison and ends up black.
			return new SolidColorBrush((Color)GetColor(tabItem?.Header?.ToString()));
		}

		/// <summary>
		/// Returns object because ColorConverter.ConvertFromString does; the caller casts it to
		/// Color.
		/// </summary>
		private static object GetColor(string tabName)
		{
			if (tabName == Translations.Manual)
			{
				return ColorConverter.ConvertFromString("#41B1E1");
			}
			if (tabName == Translations.AutoTabName)
			{
				return ColorConverter.ConvertFromString("#F3B53B");
			}
			if (tabName == Translations.GARRELOR)
			{
				return ColorConverter.ConvertFromString("Red");
			}
			return Colors.Black;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
