/*
 * Extends the proxy client contract with events for the pushed data and properties holding the
 * latest balance, trades and server time, so consumers can either subscribe or read the cached
 * state.
 */
using System;
using Shared.Public;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Communication
{
	public interface IProxyClientExt : IProxyClient
	{
		event Action ShutdownTriggered;
		event Action<BoRequestCallback> RequestCallbackReceived;
		event Action<Trade[]> OpenTradesUpdated;
		event Action<BoQuote> QuoteReceived;
		event Action<double> BalanceUpdated;
		event Action<double> FreeMarginUpdated;

		double Balance { get; }
		Trade[] LastTrades { get; }
		TimeSpan TimeOffset { get; }
		TimeSpan TimeCurrent { get; }
		event Action<TimeSpan> TimeCurrentUpdated;
	}
}
