/*
 * Drives the midline trading view model through the Client test helper. The tests cover symbol
 * loading after connecting, the state set from the selected symbol's quote, the Ask and Bid
 * commands, confirmation and amount limits, the requote dialog and callback matching. Sent
 * requests are taken from client.Proxy.Sent with a timeout, so each test waits for the send.
 * Checks that nothing was sent wait a shorter time before giving up. Callbacks are fed back
 * through ProxyClient.RequestCallback. client.Progress records the callbacks it receives, and its
 * Confirmed flag decides whether a trade is confirmed.
 */
using System;
using System.Linq;
using System.Threading;
using Colt.Base.Communication;
using Colt.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using Shared.Public;
using TradePlugin.Proxy.Data;
using Xunit;

namespace GarreLor.Tests
{
	public class TradingTests
	{
		[Fact]
		public void ConfiguredSymbolsThatTheAccountHasFillTheSymbolBox()
		{
			using (var client = new Client())
			{
				var trading = client.Resolve<MidlineTradingViewModel>();
				client.StartConnection();

				// WaitFor holds until at least one symbol is listed. Only EURUSD and GBPUSD
				// appear, in that order.
				Client.WaitFor(() => trading.Symbols.Any());
				Assert.Equal(new[] { "EURUSD", "GBPUSD" }, trading.Symbols.Select(s => s.Symbol));
			}
		}

		[Fact]
		public void QuoteOfTheSelectedSymbolSetsPricesLimitsLotsAndAvailability()
		{
			using (var client = new Client())
			{
				var trading = client.Trading();

				// A bid of 1.1000 and an ask of 1.1002 leave a 0.0002 spread. ProfitTarget and
				// LargestLoss both start at 50, and the default lot is 1.00.
				Assert.Equal(1.1000M, trading.CurrentBidPrice);
				Assert.Equal(1.1002M, trading.CurrentAskPrice);
				Assert.Equal(10M, trading.AmountMin);
				Assert.Equal(5000M, trading.AmountMax);
				Assert.Equal(1.00M, trading.CurrentLots);
				Assert.Equal(50M, trading.ProfitTarget);
				Assert.Equal(50M, trading.LargestLoss);
				Assert.True(trading.IsTradeAvailable);
			}
		}

		[Fact]
		public void TradeSendsTheRequestAndItsCallbackClearsProcessing()
		{
			using (var client = new Client())
			{
				var trading = client.Trading();

				// Ask sends a buy request, taken from the proxy queue with a 10 second wait.
				// IsProcessing stays true until a callback with the same Guid arrives.
				trading.AskCommand.Execute(null);
				FxRequest request;
				Assert.True(client.Proxy.Sent.TryTake(out request, 10000));
				Assert.True(trading.IsProcessing);
				client.Resolve<ProxyClient>().RequestCallback(new BoRequestCallback { Guid = request.Guid, Ticket = 7 });

				Assert.False(trading.IsProcessing);
				// Progress gets exactly one callback, pairing the sent request object with the
				// callback that carries ticket 7.
				var callback = client.Progress.Callbacks.Single();
				Assert.Same(request, callback.Item1);
				Assert.Equal(7, callback.Item2.Ticket);
			}
		}

		[Theory]
		[InlineData("Ask", TradeAction.Buy, "1.1002")]
		[InlineData("Bid", TradeAction.Sell, "1.1000")]
		public void RequestCarriesActionPriceAndStopDistances(string button, TradeAction action, string price)
		{
			using (var client = new Client())
			{
				var trading = client.Trading();
				trading.StopLoss = 0.1M;

				(button == "Ask" ? trading.AskCommand : trading.BidCommand).Execute(null);
				FxRequest request;
				Assert.True(client.Proxy.Sent.TryTake(out request, 10000));

				Assert.Equal(action, request.Action);
				Assert.Equal("EURUSD", request.Symbol);
				Assert.Equal(1.00M, request.Amount);
				Assert.Equal(decimal.Parse(price), request.Price);
				// 1000 * 0.05 / (100000 * 1 lot) and 1000 * 0.1 / (100000 * 1 lot)
				Assert.Equal(0.0005M, request.TakeProfit);
				Assert.Equal(0.001M, request.StopLoss);
			}
		}

		[Fact]
		public void DeclinedConfirmationAndAmountOutsideTheLimitsSendNothing()
		{
			using (var client = new Client())
			{
				var trading = client.Trading();
				// The first Bid is declined at confirmation. The second is confirmed, but 6000 is
				// above the 5000 maximum, so neither request reaches the proxy within the 500 ms
				// wait.
				client.Progress.Confirmed = false;
				trading.BidCommand.Execute(null);
				client.Progress.Confirmed = true;
				trading.SelectedAmount = 6000;
				trading.BidCommand.Execute(null);

				FxRequest request;
				Assert.False(client.Proxy.Sent.TryTake(out request, 500));
				Assert.False(trading.IsProcessing);
			}
		}

		[Fact]
		public void TradeAgainInTheRequoteDialogSendsThePublishedRequest()
		{
			using (var client = new Client())
			{
				// The trading view model is resolved before the event is published. The test
				// expects the published request object itself to be sent.
				client.Resolve<MidlineTradingViewModel>();
				var requote = client.Resolve<IRequoteDialogViewModel>();
				var closed = false;
				requote.RequestClose += (sender, args) => closed = true;
				var again = FxRequest.Create(TradeAction.Buy, 0.5M, "EURUSD", 1.1002M, 0.001M, 0.001M);
				requote.TradeAction = () => client.Resolve<IEventAggregator>().GetEvent<CompositePresentationEvent<FxRequest>>().Publish(again);

				requote.TradeAgain.Execute(null);

				FxRequest sent;
				Assert.True(closed);
				Assert.True(client.Proxy.Sent.TryTake(out sent, 1000));
				Assert.Same(again, sent);
				// A second take with a 200 ms wait checks that the request went out only once.
				Assert.False(client.Proxy.Sent.TryTake(out sent, 200));
			}
		}

		[Fact]
		public void CallbackReachesOnlyTheRequestItAnswersAndOnlyOnce()
		{
			using (var client = new Client())
			{
				var trading = client.Trading();
				trading.AskCommand.Execute(null);
				FxRequest request;
				Assert.True(client.Proxy.Sent.TryTake(out request, 10000));
				var proxyClient = client.Resolve<ProxyClient>();

				// A callback with an unknown Guid leaves processing on. The matching Guid, given
				// twice, clears processing and reaches Progress only once.
				proxyClient.RequestCallback(new BoRequestCallback { Guid = Guid.NewGuid() });
				Assert.True(trading.IsProcessing);
				proxyClient.RequestCallback(new BoRequestCallback { Guid = request.Guid });
				proxyClient.RequestCallback(new BoRequestCallback { Guid = request.Guid });

				Assert.False(trading.IsProcessing);
				Assert.Single(client.Progress.Callbacks);
			}
		}
	}
}
