/*
 * Value converter that changes a string's case according to the Case property, defaulting to upper
 * case.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Colt.Base.Converters
{
	public class CaseConverter : IValueConverter
	{
		public CaseConverter()
		{
			Case = CharacterCasing.Upper;
		}

		public CharacterCasing Case { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var s = value as string;
			if (s != null)
			{
				switch (Case)
				{
					case CharacterCasing.Lower:
						// ToLower and ToUpper use the current culture, not the culture passed to
						// Convert.
						return s.ToLower();
					case CharacterCasing.Normal:
						return s;
					case CharacterCasing.Upper:
						return s.ToUpper();
					default:
						return s;
				}
			}
			// Non-string input, null included, becomes an empty string rather than passing
			// through.
			return string.Empty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
