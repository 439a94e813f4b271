/*
 * Checks the text that the localization extensions give for buy and sell requests, for each trade
 * action type, for the Terminal topmost type, and for a return code that has no text of its own.
 */
using System;
using Colt.Base.Data;
using Colt.Base.Extensions;
using Colt.Base.ViewModels;
using Shared.Public;
using TradePlugin.Proxy.Data;
using Xunit;

namespace GarreLor.Tests
{
	public class LocalizationTests
	{
		[Fact]
		public void BuyAndSellRequestsReadAsUpAndDown()
		{
			var created = new DateTime(2026, 1, 2, 3, 4, 5);
			var buy = FxRequest.Create(TradeAction.Buy, 0.5M, "EURUSD", 1.1M, 0.001M, 0.001M);
			var sell = FxRequest.Create(TradeAction.Sell, 0.5M, "EURUSD", 1.1M, 0.001M, 0.001M);
			// Both requests get the same Created time so the expected strings can include it. The
			// Guid check shows that two Create calls give different ids.
			buy.Created = sell.Created = created;

			Assert.Equal($"Up EURUSD 0.5, {created}", buy.ToStringLocalized());
			Assert.Equal($"Down EURUSD 0.5, {created}", sell.ToStringLocalized());
			Assert.NotEqual(buy.Guid, sell.Guid);
		}

		[Fact]
		public void EveryTradeActionTypeAndTopmostTypeHasItsText()
		{
			Assert.Equal("Up / Down", EnumLocalization.ToStringLocalized(TradeActionType.UpDown));
			Assert.Equal("Odd / Even", EnumLocalization.ToStringLocalized(TradeActionType.OddEven));
			Assert.Equal("Big / Small", EnumLocalization.ToStringLocalized(TradeActionType.BigSmall));
			Assert.Equal("Terminal", EnumLocalization.ToStringLocalized(TopmostType.Terminal));
		}

		[Fact]
		public void RetCodeWithoutTextReadsAsItsName()
		{
			// A return code with no localized text falls back to its enum name.
			Assert.Equal("RetCodeRequote", RetCodes.RetCodeRequote.ToStringLocalized());
		}
	}
}
