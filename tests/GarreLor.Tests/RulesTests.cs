/*
 * Checks the trading view model's rules for lot sizes and trade availability on a view model built
 * by the Client test helper. The first test works on the amount limits and lot conversion,
 * including a zero step. The second test changes free margin, the stop loss and the quote one at a
 * time and reads IsTradeAvailable after each change.
 */
using System.Threading.Tasks;
using Colt.Base.Communication;
using TradePlugin.Proxy.Data;
using Xunit;

namespace GarreLor.Tests
{
	public class RulesTests
	{
		[Fact]
		public void LotsCountWholeStepsFromTheMinimumAndFreeMarginCapsTheMaximum()
		{
			using (var client = new Client())
			{
				var trading = client.Trading(freeMargin: 2555);

				Assert.Equal(10M, trading.AmountMin);
				// A free margin of 2555 gives a maximum of 2550, against 5000 with the default
				// margin in TradingTests.
				Assert.Equal(2550M, trading.AmountMax);
				// 1234.5 against 1000 is 1.2345, reported as 1.23 lots. 5 against 1000 is below
				// the smallest lot and comes back as 0.01.
				Assert.Equal(1.23M, trading.FindClosestMinimumOfLots(1234.5M, 1000));
				Assert.Equal(0.01M, trading.FindClosestMinimumOfLots(5, 1000));
				trading.SelectedSymbol.Step = 0;
				// With Step at 0, the call runs on a worker task with a 5 second wait, so a call
				// that never returns fails the test instead of hanging it. The result falls back
				// to 0.01.
				var lots = Task.Run(() => trading.FindClosestMinimumOfLots(1234.5M, 1000));
				Assert.True(lots.Wait(5000));
				Assert.Equal(0.01M, lots.Result);
				Assert.True(trading.IsTradeAvailable);
				// Passing 0 as the second argument still returns 0.01, but afterwards
				// IsTradeAvailable reads false.
				Assert.Equal(0.01M, trading.FindClosestMinimumOfLots(1000, 0));
				Assert.False(trading.IsTradeAvailable);
			}
		}

		[Fact]
		public void TradeNeedsFreeMarginARealQuoteAndStopsWiderThanTheSpread()
		{
			using (var client = new Client())
			{
				var trading = client.Trading();
				var proxyClient = client.Resolve<ProxyClient>();
				Assert.True(trading.IsTradeAvailable);

				// Zero free margin blocks trading, and setting it back to 10000 allows trading
				// again.
				proxyClient.UpdateFreeMargin(0);
				Assert.False(trading.IsTradeAvailable);
				proxyClient.UpdateFreeMargin(10000);
				Assert.True(trading.IsTradeAvailable);

				// 1000 * 0.001 / 100000 = 0.00001, inside the spread of 0.0002
				trading.StopLoss = 0.001M;
				Assert.False(trading.IsTradeAvailable);
				// 1000 * 0.05 / 100000 = 0.0005, which is wider than the 0.0002 spread.
				trading.StopLoss = 0.05M;
				Assert.True(trading.IsTradeAvailable);

				// After a quote with only symbol, bid, ask and DeltaPerLot set, IsTradeAvailable
				// reads false.
				proxyClient.UpdatePrice(new BoQuote { Symbol = "EURUSD", Bid = 1.1M, Ask = 1.1002M, DeltaPerLot = 100000 });
				Assert.False(trading.IsTradeAvailable);
			}
		}
	}
}
