/*
 * Error codes carried in BoRequestCallback.Error; Done is zero, the default.
 */
namespace TradePlugin.Proxy.Data
{
	public enum RetCodes
	{
		Done = 0,
		TradeDisabled = 1,
		RetCodeRequote = 2,
		RetCodeError = 3
	}
}
