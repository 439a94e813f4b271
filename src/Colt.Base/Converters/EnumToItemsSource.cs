/*
 * Markup extension that turns an enum type into a list of items pairing each value's integer with
 * its name, for binding to selectors.
 */
using System;
using System.Linq;
using JetBrains.Annotations;

namespace Colt.Base.Converters
{
	[UsedImplicitly]
	public class EnumToItemsSource : System.Windows.Markup.MarkupExtension
	{
		private readonly Type _type;

		public EnumToItemsSource(Type type)
		{
			_type = type;
		}

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// The cast to int unboxes, so only enums whose underlying type is int work; others
			// throw InvalidCastException.
			return Enum.GetValues(_type).Cast<object>().Select(e => new { Value = (int)e, DisplayName = e.ToString() });
		}
	}
}
