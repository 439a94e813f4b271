/*
 * Builds and sends market forex orders whose size is given as an amount of margin. The user picks
 * a symbol (directly or through the symbol spy's SymbolSelected event), an amount, and take-profit
 * and stop-loss as fractions of that amount. Quote, free-margin and configuration events keep
 * prices, amount limits and IsTradeAvailable current. The Bid and Ask commands turn the amount
 * into lots with FindClosestMinimumOfLots, turn the fractions into price distances through
 * DeltaPerLot, build an FxRequest, ask the progress view model for confirmation and then pass the
 * request to the order model. IsProcessing is set on each click and cleared by the order callback,
 * a declined confirmation or a failure caught in SendForexRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Colt.Base.Data;
using Colt.Base.Extensions;
using Colt.Base.Hooking;
using Colt.Base.Models;
using Colt.Base.Prism;
using Colt.Base.Properties;
using Colt.Base.Storages;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using NLog;
using Shared.Public;
using TradePlugin.Proxy.Data;
using Settings = Colt.Base.Data.Settings;
using Translations = Colt.Base.Properties.Translations;
using TranslationsRetCodes = Colt.Base.Properties.TranslationsRetCodes;

namespace Colt.Base.ViewModels
{
	public class MidlineTradingViewModel : BindableBase
	{
		private readonly ForexTradeModel _forexModel;
		private readonly NewOrderModel _newOrderModel;
		private readonly ISymbolSpy _symbolSpy;
		private readonly IFxConfigurationStorage _fxConfigurationStorage;
		private readonly IProgressViewModel _progressViewModel;
		protected readonly Logger Logger;
		/// <summary>
		/// Static and shared by every instance; the Ok/Cancel labels and disabled animations are
		/// used for the error dialogs shown here.
		/// </summary>
		private static readonly MetroDialogSettings ConfirmDialogSettings = new MetroDialogSettings
		{
			AnimateHide = false,
			AnimateShow = false,
			AffirmativeButtonText = Translations.Ok,
			NegativeButtonText = Translations.Cancel
		};
		private AmountInfo _selectedSymbol;
		private IEnumerable<AmountInfo> _symbols;
		private BoQuote _currentQuote;
		private decimal _currentAskPrice;
		private decimal _currentBidPrice;
		private decimal _selectedAmount;
		private decimal _amountMin;
		private decimal _amountMax;

		/// <summary>
		/// Set only from the model's FreeMarginUpdated event; it caps AmountMax and must be above
		/// zero for trading to be enabled.
		/// </summary>
		private decimal FreeMargin { get; set; }
		/// <summary>
		/// Setting this refreshes the amount limits, but ResetAmountLimits computes them from
		/// CurrentQuote.MarginRequired rather than from this value.
		/// </summary>
		public decimal MarginPerLot
		{
			get { return _marginPerLot; }
			set
			{
				SetProperty(ref _marginPerLot, value);
				ResetAmountLimits();
			}
		}

		/// <summary>
		/// A fraction of SelectedAmount, not a price. ProfitTarget is derived from the incoming
		/// value before it is stored, e.g. amount 1000 and 0.05 give a target of 50.
		/// </summary>
		public decimal TakeProfit
		{
			get { return _takeProfit; }
			set
			{
				ProfitTarget = SelectedAmount*value;
				SetProperty(ref _takeProfit, value);
			}
		}


		/// <summary>
		/// Derives LargestLoss the same way as TakeProfit derives ProfitTarget, then rechecks
		/// availability because the stop-loss distance feeds the spread test in
		/// CheckTradeAvailability.
		/// </summary>
		public decimal StopLoss
		{
			get { return _stopLoss; }
			set
			{
				LargestLoss = SelectedAmount*value;
				SetProperty(ref _stopLoss, value);
				CheckTradeAvailability();
			}
		}
		
		/// <summary>
		/// Rounded to the selected symbol's Digits, e.g. 12.3456 with Digits 2 is stored as 12.35;
		/// before any symbol is chosen the value is kept unrounded.
		/// </summary>
		public decimal ProfitTarget
		{
			get { return _profitTarget; }
			set
			{
				if (SelectedSymbol != null)
				{
					value = Math.Round(value, SelectedSymbol.Digits);
				}
				SetProperty(ref _profitTarget, value);
			}
		}

		public decimal LargestLoss
		{
			get { return _largestLoss; }
			set
			{
				if (SelectedSymbol != null)
				{
					value = Math.Round(value, SelectedSymbol.Digits);
				}
				SetProperty(ref _largestLoss, value);
			}
		}

		public decimal CurrentLots
		{
			get { return _currentLots; }
			set { SetProperty(ref _currentLots, value);
			}
		}

		public bool IsProcessing
		{
			get { return _isProcessing; }
			set { SetProperty(ref _isProcessing, value); }
		}

		public bool IsTradeAvailable
		{
			get { return _isTradeAvailable; }
			set { SetProperty(ref _isTradeAvailable, value); }
		}

		private decimal _marginPerLot;
		private decimal _takeProfit;
		private decimal _stopLoss;
		private decimal _profitTarget;
		private decimal _largestLoss;
		private decimal _currentLots;
		private bool _isProcessing;
		private bool _isTradeAvailable;

		public ICommand BidCommand { get; private set; }

		public ICommand AskCommand { get; private set; }

		/// <summary>
		/// Expects a non-null symbol, since value.Symbol is read right after storing it. When the
		/// forex model has no last quote for the symbol, a zero quote is used, which disables
		/// trading until a real quote arrives.
		/// </summary>
		public AmountInfo SelectedSymbol
		{
			get { return _selectedSymbol; }
			set
			{
				SetProperty(ref _selectedSymbol, value);
				BoQuote quote;
		
				CurrentQuote =_forexModel.TryGetLastQuote(value.Symbol, out quote) ? quote : GetDummyQuote();
				ResetAmountLimits();

			}
		}

		public IEnumerable<AmountInfo> Symbols
		{
			get { return _symbols; }
			private set { SetProperty(ref _symbols, value); }
		}

		/// <summary>
		/// Ask and Bid are copied into their own bindable properties before the quote is stored;
		/// the value must not be null because its prices are read first.
		/// </summary>
		public BoQuote CurrentQuote
		{
			get { return _currentQuote; }
			set
			{
				CurrentAskPrice = value.Ask;
				CurrentBidPrice = value.Bid;
				SetProperty(ref _currentQuote, value);
				CheckTradeAvailability();
			}
		}

		public decimal CurrentAskPrice
		{
			get { return _currentAskPrice; }
			set { SetProperty(ref _currentAskPrice, value); }
		}

		public decimal CurrentBidPrice
		{
			get { return _currentBidPrice; }
			set { SetProperty(ref _currentBidPrice, value); }
		}

		/// <summary>
		/// A symbol must already be selected, since the lot search reads SelectedSymbol. Targets
		/// and lots are computed from the new value before it is stored; availability is not
		/// rechecked here.
		/// </summary>
		public decimal SelectedAmount
		{
			get { return _selectedAmount; }
			set
			{
				ProfitTarget = TakeProfit*value;
				LargestLoss = StopLoss*value;
				CurrentLots = FindClosestMinimumOfLots(value, CurrentQuote.MarginRequired);

				SetProperty(ref _selectedAmount, value);
			}
		}

		public decimal AmountMin
		{
			get { return _amountMin; }
			set { SetProperty(ref _amountMin, value); }
		}

		public decimal AmountMax
		{
			get { return _amountMax; }
			set { SetProperty(ref _amountMax, value); }
		}

		/// <summary>
		/// Subscribes to the order, symbol spy, configuration and forex model events, then sets
		/// defaults. Logger is assigned first because the availability checks run below log through
		/// it.
		/// </summary>
		public MidlineTradingViewModel(ISymbolSpy symbolSpy, IFxConfigurationStorage fxConfigurationStorage,
			IProgressViewModel progressViewModel, NewOrderModel newOrderModel, ForexTradeModel forexModel)
		{
			Logger = LogManager.GetLogger(GetType().Name);
			_symbolSpy = symbolSpy;
			_fxConfigurationStorage = fxConfigurationStorage;
			_progressViewModel = progressViewModel;
			_newOrderModel = newOrderModel;
			_forexModel = forexModel;
			_newOrderModel.FxCallback += NewOrderModelOnFxCallback;
			_symbolSpy.SymbolSelected += SymbolSpyOnSymbolSelected;
			_fxConfigurationStorage.ConfigurationUpdated += UpdateFxConfiguration;
			_forexModel.QuotesUpdated += ForexModelOnQuotesUpdated;
			// Free margin arrives as a double and is converted to decimal. Any change in it can
			// enable or disable trading.
			_forexModel.FreeMarginUpdated += freeMargin =>
			{
				FreeMargin = System.Convert.ToDecimal(freeMargin);
				CheckTradeAvailability();
			};
			BidCommand = new DelegateCommand(() => SendForexRequest(ForexAction.Bid));
			AskCommand = new DelegateCommand(() => SendForexRequest(ForexAction.Ask));
			// The zero quote is set before the configuration and default targets, so every
			// availability check in this constructor fails on the quote test before Symbols or
			// SelectedSymbol are read.
			CurrentQuote = GetDummyQuote();
			IsProcessing = false;

			UpdateFxConfiguration();

			// 0.05 means 5 percent of the amount for both targets; SendForexRequest logs them
			// multiplied by 100.
			var defaultValue = 0.05M;
			TakeProfit = defaultValue;
			StopLoss = defaultValue;

			CheckTradeAvailability();
		}

		/// <summary>
		/// Stands for "no quote yet": with Ask, Bid and MarginRequired all zero,
		/// CheckTradeAvailability rejects trading and ResetAmountLimits leaves the limits
		/// unchanged.
		/// </summary>
		private BoQuote GetDummyQuote()
		{
			return new BoQuote
			{
				Ask = decimal.Zero,
				Bid = decimal.Zero,
				MarginRequired = decimal.Zero
			};
		}

		/// <summary>
		/// Clears IsProcessing on success and on error alike. On error a dialog lists the request,
		/// the localized error and, for TradeDisabled, two extra explanation lines; the dialog task
		/// is not awaited.
		/// </summary>
		private void NewOrderModelOnFxCallback(FxRequest request, BoRequestCallback callback)
		{
			var requestLocalizedString = request?.ToStringLocalized();
			if (callback.IsError)
			{
				var message = new StringBuilder();
				message.AppendLine(requestLocalizedString);
				message.AppendLine(callback.Error.ToStringLocalized());
				if (callback.Error == RetCodes.TradeDisabled)
				{
					message.AppendLine(TranslationsRetCodes.TradeNotAllowedDescription1);
					message.AppendLine(TranslationsRetCodes.TradeNotAllowedDescription2);
				}
				Translations.UnableOpen.ShowMessageAsync(message.ToString(), ConfirmDialogSettings);
			}
			IsProcessing = false;
		}

		/// <summary>
		/// Only a quote whose symbol matches the selected one replaces CurrentQuote, and the limits
		/// are then recomputed from its margin.
		/// </summary>
		private void ForexModelOnQuotesUpdated(BoQuote quote)
		{
			if (SelectedSymbol?.Symbol == quote.Symbol)
			{
				CurrentQuote = quote;
				ResetAmountLimits();
			}
		}

		private void UpdateFxConfiguration()
		{
			Symbols = _fxConfigurationStorage.GetFxSymbols();
			CheckTradeAvailability();
		}

		/// <summary>
		/// Trading is enabled only with a complete quote, free margin above zero, at least one
		/// symbol and a passing spread test. The spread test needs a selected symbol and non-zero
		/// lots and DeltaPerLot; otherwise it stays false.
		/// </summary>
		private void CheckTradeAvailability()
		{
			if (CurrentQuote == null || CurrentQuote.Ask == decimal.Zero || CurrentQuote.Bid == decimal.Zero ||
			    CurrentQuote.MarginRequired == decimal.Zero)
			{
				Logger.Info("Bad current quote " + CurrentQuote);
				IsTradeAvailable = false;
			}
			else
			{
				var spread = false;
				if (SelectedSymbol != null)
				{
					var lots = FindClosestMinimumOfLots(SelectedAmount, CurrentQuote.MarginRequired);
					if (lots != decimal.Zero && CurrentQuote.DeltaPerLot != decimal.Zero)
					{
						// This is the stop-loss distance in price units, and the test requires it
						// to exceed the spread. E.g. amount 1000, StopLoss 0.05, DeltaPerLot
						// 100000, lots 1 give 0.0005; with Ask 1.2002 and Bid 1.2000, 1.1997 <
						// 1.2000, so it passes.
						var stopLossTakeProfit = SelectedAmount*StopLoss/(CurrentQuote.DeltaPerLot*lots);
						spread = (CurrentQuote.Ask - stopLossTakeProfit) < CurrentQuote.Bid;
					}
				}
				IsTradeAvailable = CurrentQuote.MarginRequired != decimal.Zero &&
				                   FreeMargin > decimal.Zero && Symbols.Any() && spread;
			}
		}

		/// <summary>
		/// A symbol that is not in Symbols, or a null Symbols list, leaves the current selection
		/// unchanged.
		/// </summary>
		private void SymbolSpyOnSymbolSelected(string symbol)
		{
			var newSymbol = Symbols?.FirstOrDefault(s => s.Symbol == symbol);
			if (newSymbol != null)
				SelectedSymbol = newSymbol;
		}

		/// <summary>
		/// Validates, logs the inputs, converts the fractions into price distances and passes the
		/// request on to DoRequest. Any exception thrown here, including the one for a missing
		/// symbol, is caught below, which clears IsProcessing.
		/// </summary>
		private void SendForexRequest(ForexAction action)
		{
			IsProcessing = true;
			FxRequest request = null;
			Logger.Info($"{action} button pressed");
			try
			{
				if (SelectedSymbol == null)
				{
					throw new InvalidOperationException(nameof(SelectedSymbol) + " == null");
				}
				// Both limits are inclusive; an amount outside them shows an error, clears
				// IsProcessing and sends nothing.
				if (AmountMin > SelectedAmount || SelectedAmount > AmountMax)
				{
					Translations.Error.ShowMessageAsync(Translations.Amount, ConfirmDialogSettings);
					Logger.Warn($"Wrong selected amount {AmountMin} < {SelectedAmount} < {AmountMax}");
					IsProcessing = false;
					return;
				}

				Logger.Debug($"{nameof(SelectedSymbol)}: {SelectedSymbol},"
							 + $"Currency: margin={SelectedSymbol.CurrencyMargin} profit={SelectedSymbol.CurrencyProfit},"
					+ $"Digits: {SelectedSymbol.Digits}"
					+ $"Lots: {SelectedSymbol.Min}-{SelectedSymbol.Max}, step: {SelectedSymbol.Step}");
				Logger.Debug("Amount: " + SelectedAmount);
				Logger.Debug("SL %: " + (StopLoss*100));
				Logger.Debug("TP %: " + (TakeProfit*100));

				var marginPerLot = CurrentQuote.MarginRequired;
				Logger.Debug("Margin per Lot: " + marginPerLot);

				var currentLots = FindClosestMinimumOfLots(SelectedAmount, marginPerLot);
				Logger.Debug("Current lots: " + currentLots);

				var deltaPerLot = CurrentQuote.DeltaPerLot;
				Logger.Debug("Delta Per Lot " + deltaPerLot);

				// Same conversion as the spread test: amount 1000, TakeProfit 0.05, DeltaPerLot
				// 100000 and 1 lot give a distance of 0.0005. A zero DeltaPerLot makes this
				// division throw, and the exception is caught below.
				var takeProfit = SelectedAmount*TakeProfit/(deltaPerLot*currentLots);
				var stopLoss = SelectedAmount*StopLoss/(deltaPerLot*currentLots);

				var currentPrice = GetCurrentQuotePrice(action);
				Logger.Debug($"CurrentPrice {currentPrice}");
				request = FxRequest.Create(ToBinaryAction(action), currentLots, SelectedSymbol.Symbol, currentPrice, stopLoss, takeProfit);

				// IsProcessing stays true from here until the confirmation is declined or the
				// order callback arrives.
				DoRequest(request);
			}
			catch (Exception ex)
			{
				IsProcessing = false;
				Logger.Warn("Unable to open forex trade " + request, ex);
			}
		}

		/// <summary>
		/// Ask uses the ask price; every other action uses the bid price.
		/// </summary>
		private decimal GetCurrentQuotePrice(ForexAction action)
		{
			switch (action)
			{
				case ForexAction.Ask:
					return CurrentQuote.Ask;
				default:
					return CurrentQuote.Bid;
			}
		}

		/// <summary>
		/// Ask maps to Buy and Bid maps to Sell; any other value throws, and SendForexRequest
		/// catches it.
		/// </summary>
		private TradeAction ToBinaryAction(ForexAction action)
		{
			switch (action)
			{
				case ForexAction.Ask:
					return TradeAction.Buy;
				case ForexAction.Bid:
					return TradeAction.Sell;
				default:
					throw new Exception("Wrong Action cast");
			}
		}

		/// <summary>
		/// Confirmation is asynchronous and OnSubmitConfirmed runs as its continuation. This catch
		/// sees only exceptions raised while starting the confirmation, and OnSubmitConfirmed
		/// catches its own.
		/// </summary>
		private void DoRequest(FxRequest request)
		{
			try
			{
				_progressViewModel.Confirm(request.ToStringLocalized()).ContinueWith(t => OnSubmitConfirmed(t.Result, request));
			}
			catch (Exception ex)
			{
				SubmitExceptionHandler(request, ex);
			}
		}

		/// <summary>
		/// A declined confirmation clears IsProcessing. The progress dialog is shown before
		/// sending, so a fast callback can find it; Created is stamped with local time just before
		/// the send.
		/// </summary>
		private void OnSubmitConfirmed(bool confirmed, FxRequest request)
		{
			if (!confirmed)
			{
				IsProcessing = false;
				return;
			}

			try
			{
				_progressViewModel.ShowProgress(request.Guid, request.ToStringLocalized());
				request.Created = DateTime.Now;
				_newOrderModel.SendRequest(request);
			}
			catch (Exception ex)
			{
				SubmitExceptionHandler(request, ex);
			}
		}

		/// <summary>
		/// Reports the failure to the progress view model as a RetCodeError callback carrying an
		/// empty Guid and a generic invalid-data message.
		/// </summary>
		private void SubmitExceptionHandler(FxRequest request, Exception ex)
		{
			Logger.Warn("Unable to open forex trade" + request, ex);
			_progressViewModel.Callback(request,
				BoRequestCallback.CreateError(Guid.Empty, RetCodes.RetCodeError, Translations.InvalidData));
		}

		/// <summary>
		/// Limits are lot bounds times margin per lot, rounded inward, then capped by free margin
		/// to a whole lot step. E.g. Min 0.01, Max 10, Step 0.01, margin 1000 give 10 to 10000;
		/// with free margin 2555 the cap is 2.55 lots, so 2550.
		/// </summary>
		private void ResetAmountLimits()
		{
			if (SelectedSymbol != null && CurrentQuote.MarginRequired != decimal.Zero)
			{
				AmountMin = Math.Ceiling(SelectedSymbol.Min*CurrentQuote.MarginRequired);
				AmountMax = Math.Floor(SelectedSymbol.Max*CurrentQuote.MarginRequired);
				CurrentLots = FindClosestMinimumOfLots(SelectedAmount, CurrentQuote.MarginRequired);
				if (AmountMax > FreeMargin)
				{
					AmountMax = FindClosestMinimumOfLots(FreeMargin, CurrentQuote.MarginRequired) * CurrentQuote.MarginRequired;
				}
			}
		}

		/// <summary>
		/// find closest minimum of (MinLot + Step * n) * marginPerLot <= totalMargin
		/// </summary>
		/// <param name="totalMargin">Size of account that you want to use</param>
		/// <param name="marginPerLot">margin required for one lot</param>
		/// <returns>amount of lots</returns>
		public decimal FindClosestMinimumOfLots(decimal totalMargin, decimal marginPerLot)
		{
			// With no margin figure the search cannot run: trading is disabled, the warning is
			// logged only on the change from enabled, and the symbol's Min is returned.
			// SelectedSymbol must be set on every path.
			if (marginPerLot == decimal.Zero)
			{
				if (IsTradeAvailable)
				{
					Logger.Warn("Bad current quote " + CurrentQuote);
				}
				IsTradeAvailable = false;
				return SelectedSymbol.Min;
			}
			var min = SelectedSymbol.Min;
			// This counts steps one by one from Min, e.g. Min 0.01, Step 0.01, margin 1000 and
			// total 50 give 0.05. The result is never below Min, even when Min does not fit, and
			// a step that is not above zero gives Min alone.
			while (SelectedSymbol.Step > decimal.Zero && (min + SelectedSymbol.Step)*marginPerLot <= totalMargin)
			{
				min += SelectedSymbol.Step;
			}

			return min;
		}
	}
}
