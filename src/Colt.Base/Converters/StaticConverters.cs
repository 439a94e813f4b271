/*
 * Shared converter instances that bindings can reference statically.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Colt.Base.Converters
{
	internal static class StaticConverters
	{
		public static readonly IValueConverter BooleanToVisibilityConverter = new BooleanToVisibilityConverter();
	}
}
