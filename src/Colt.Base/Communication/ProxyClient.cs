/*
 * Receives the proxy service's callbacks, caches the latest trades, balance, free margin and
 * times, and raises one event per callback so subscribers see the new value after the cached
 * property is set.
 */
using System;
using System.ServiceModel;
using Shared.Public;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Communication
{
	/// <summary>
	/// Callbacks may run concurrently and are not posted to the UI synchronization context, so
	/// handlers run on the calling thread and must marshal UI work themselves.
	/// </summary>
	[CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
	public sealed class ProxyClient : IProxyClientExt
	{
		#region Implementation of IProxyClient

		/// <summary>
		/// Each event starts with an empty handler, so raising it without subscribers never hits a
		/// null delegate.
		/// </summary>
		public event Action ShutdownTriggered = () => { };
		public event Action<BoRequestCallback> RequestCallbackReceived = b => { };
		public event Action<Trade[]> OpenTradesUpdated = b => { };
		public event Action<BoQuote> QuoteReceived = b => { };
		public event Action<double> BalanceUpdated = b => { };
		public event Action<TimeSpan> TimeCurrentUpdated = b => { };
		public event Action<double> FreeMarginUpdated = b => { };

		public TimeSpan TimeOffset { get; private set; }
		public TimeSpan TimeCurrent { get; private set; }
		public double Balance { get; private set; }
		public double FreeMargin { get; private set; }
		public Trade[] LastTrades { get; private set; }

		public void UpdateTrades(Trade[] trades)
		{
			LastTrades = trades;
			OpenTradesUpdated(trades);
		}

		public void UpdateBalance(double balance)
		{
			Balance = balance;
			BalanceUpdated(balance);
		}

		public void UpdateFreeMargin(double freeMargin)
		{
			FreeMargin = freeMargin;
			FreeMarginUpdated(freeMargin);
		}

		public void Shutdown()
		{
			ShutdownTriggered();
		}

		public void RequestCallback(BoRequestCallback callback)
		{
			RequestCallbackReceived(callback);
		}

		public void UpdatePrice(BoQuote quote)
		{
			QuoteReceived(quote);
		}

		/// <summary>
		/// Only stores the offset; unlike the other updates it raises no event, so readers must
		/// poll TimeOffset.
		/// </summary>
		public void UpdateTimeOffset(TimeSpan timeOffset)
		{
			TimeOffset = timeOffset;
		}

		public void UpdateTimeCurrent(TimeSpan time)
		{
			TimeCurrent = time;
			TimeCurrentUpdated(time);
		}

		#endregion Implementation of IProxyClient
	}
}
