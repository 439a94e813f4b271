/*
 * Builds, once in the static constructor, a lookup from every TopmostType and TradeActionType
 * value to its localized text. The lookup is served through one object-keyed method that falls
 * back to the value's own ToString.
 */
using System.Collections.Generic;
using System.Linq;
using Colt.Base.Data;
using Shared.Public;

namespace Colt.Base.Extensions
{
    static class EnumLocalization
    {
        static readonly IDictionary<object, string> Translations;

        static EnumLocalization()
        {
            Translations = new Dictionary<object, string>();
            foreach (var v in System.Enum.GetValues(typeof(TopmostType)).Cast<TopmostType>())
            {
                Translations[v] = Localization.ToStringLocalized(v);
            }
            foreach (var v in System.Enum.GetValues(typeof(TradeActionType)).Cast<TradeActionType>())
            {
                Translations[v] = Localization.ToStringLocalized(v);
            }
        }

        public static string ToStringLocalized(object en)
        {
            string localizedString;
            // Boxed enum keys compare by both type and value, so equal numbers from the two enums
            // stay separate. A null input gives null.
            if (en != null && Translations.TryGetValue(en, out localizedString))
            {
                return localizedString;
            }
            return en == null ? null : en.ToString();
        }
    }
}
