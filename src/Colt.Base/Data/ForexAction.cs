/*
 * Side of a quoted forex price: ask or bid.
 */
namespace Colt.Base.Data
{
	public enum ForexAction
	{
		Ask = 0,
		Bid = 1
	}
}
