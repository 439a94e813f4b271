/*
 * Value converter that builds a list of LocalizedSymbolInfo items from a symbol list, naming each
 * from the dictionary passed as the converter parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Colt.Base.Data;
using Colt.Base.Properties;
using JetBrains.Annotations;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Converters
{
	internal class LocalizebleSymbolInfoConverter : IValueConverter
	{
		public static readonly IValueConverter Instance = new LocalizebleSymbolInfoConverter();

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var symbolInfoCollection = value as IList<SymbolInfo>;
			if (symbolInfoCollection == null)
			{
				// Input that is not a symbol list, or a parameter that is not a dictionary, passes
				// through unchanged.
				return value;
			}

			var symbolsLocalization = parameter as IDictionary<string, string>;
			if (symbolsLocalization == null)
			{
				return value;
			}

			IList<SymbolInfo> localizedSymbols = new List<SymbolInfo>();
			foreach (var symbolInfo in symbolInfoCollection)
			{
				string localizedSymbolName;
				var foundLocalizationForSymbol = symbolsLocalization.TryGetValue(symbolInfo.Configuration.Name, out localizedSymbolName);
				// An item that is already a LocalizedSymbolInfo is reused and its name
				// overwritten, so the source list's items change as well.
				var localizedSymbol = symbolInfo as LocalizedSymbolInfo ?? new LocalizedSymbolInfo(symbolInfo);
				// A symbol missing from the dictionary keeps its configuration name; for example
				// "EURUSD" with no entry shows "EURUSD".
				localizedSymbol.LocalizedName = foundLocalizationForSymbol ? localizedSymbolName : symbolInfo.Configuration.Name;
				localizedSymbols.Add(localizedSymbol);
			}
			return localizedSymbols;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Copies the bound list into an array; a value that is not a symbol sequence gives
			// null.
			return (value as IEnumerable<SymbolInfo>)?.ToArray();
		}
	}
}
