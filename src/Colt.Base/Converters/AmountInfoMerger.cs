/*
 * WPF multi-value converter that narrows an amount range to an interval's limits and returns a new
 * AmountInfo spanning only the allowed steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Converters
{
	internal class AmountInfoMerger : IMultiValueConverter
	{
		public static readonly IMultiValueConverter Instance = new AmountInfoMerger();

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Expects exactly an AmountInfo followed by an IntervalPayout; any other shape gives
			// null.
			if (values.Length != 2)
			{
				return null;
			}
			var info = values[0] as AmountInfo;
			var interval = values[1] as IntervalPayout;

			if (interval == null || info == null)
			{
				return null;
			}

			var amounts = new SortedSet<decimal>();
			// A maximum of zero or less on the interval means no limit, so the info maximum
			// applies; the result never exceeds info.Max.
			var maxAmount = Math.Min(interval.AmountRange.Max > decimal.Zero
				? interval.AmountRange.Max
				: info.Max, info.Max);
			// Example: info 10 to 100 step 10, interval 25 to 50 gives steps 10 to 50, keeps 30,
			// 40 and 50, and returns Min 30, Max 50, Step 10.
			for (var value = info.Min; value <= maxAmount; value += info.Step)
			{
				if (value >= interval.AmountRange.Min)
				{
					amounts.Add(value);
				}
				// A step that is not above zero never reaches the maximum: the minimum stands alone.
				if (info.Step <= decimal.Zero)
				{
					break;
				}
			}
			if (!amounts.Any())
			{
				// No step falls inside the interval, so an all-zero range with the same symbol is
				// returned.
				return new AmountInfo
				{
					Symbol = info.Symbol,
					Min = decimal.Zero,
					Max = decimal.Zero,
					Step = decimal.Zero
				};
			}
			return new AmountInfo
			{
				Symbol = info.Symbol,
				Min = amounts.Min,
				Max = amounts.Max,
				Step = info.Step
			};
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
