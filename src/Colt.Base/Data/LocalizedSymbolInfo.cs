/*
 * Copies a SymbolInfo's configuration, amount info and interval payouts into a subclass that adds
 * a display name. ToString shows that name, or the base text when the name is null or empty.
 */
using TradePlugin.Proxy.Data;

namespace Colt.Base.Data
{
    public class LocalizedSymbolInfo : SymbolInfo
    {
        public LocalizedSymbolInfo(SymbolInfo symbol)
        {
            Configuration = symbol.Configuration;
            AmountInfo = symbol.AmountInfo;
            IntervalPayouts = symbol.IntervalPayouts;
        }

        public string LocalizedName { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(LocalizedName) ? base.ToString() : LocalizedName;
        }
    }
}
