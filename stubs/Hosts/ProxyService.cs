// Stand-in for the trading terminal's trade proxy: the named-pipe WCF service that the client registers at.
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Shared.Public;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Hosts
{
	/// <summary>
	/// Sends moving quotes to the client that registered, and answers each request after the execution time with a
	/// ticket, a requote when the price has moved past the deviation, or an error for an unknown symbol or lots outside
	/// the symbol's limits.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class ProxyService : IProxyService, IDisposable
	{
		/// <summary>
		/// How long the terminal's trade server takes to execute a request before it answers.
		/// </summary>
		private static readonly TimeSpan ExecutionTime = TimeSpan.FromMilliseconds(500);

		private readonly HostData _data;
		private readonly Random _random = new Random();
		private readonly Timer _timer;
		private IProxyClient _client;
		private long _ticket = 1000;

		public ProxyService(HostData data)
		{
			_data = data;
			_timer = new Timer(state => SendQuotes());
		}

		public void Register()
		{
			_client = OperationContext.Current.GetCallbackChannel<IProxyClient>();
			_timer.Change(0, 500);
		}

		public ClientInfo GetClientInfo()
		{
			return new ClientInfo
			{
				AccountInfo = _data.Account,
				Symbols = _data.Symbols.Select(s => new AmountInfo
				{
					Symbol = s.Symbol, Min = s.Min, Max = s.Max, Step = s.Step, Digits = s.Digits,
					CurrencyMargin = s.CurrencyMargin, CurrencyProfit = s.CurrencyProfit
				}).ToArray()
			};
		}

		public double GetBalance() => _data.Balance;

		public double GetFreeMargin() => _data.FreeMargin;

		public bool Heartbeat() => true;

		/// <summary>
		/// This program plays the terminal, so its process is the terminal's.
		/// </summary>
		public int GetProcessId() => Process.GetCurrentProcess().Id;

		public void SendFxRequest(FxRequest request)
		{
			var callback = Answer(request);
			var client = _client;
			Task.Delay(ExecutionTime).ContinueWith(t => client.RequestCallback(callback));
		}

		private BoRequestCallback Answer(FxRequest request)
		{
			var symbol = _data.Symbols.FirstOrDefault(s => s.Symbol == request.Symbol);
			if (symbol == null)
			{
				return BoRequestCallback.CreateError(request.Guid, RetCodes.RetCodeError, "Unknown symbol " + request.Symbol);
			}
			if (request.Amount < symbol.Min || request.Amount > symbol.Max)
			{
				return BoRequestCallback.CreateError(request.Guid, RetCodes.RetCodeError, "Lots outside the symbol's limits");
			}
			lock (symbol)
			{
				var price = request.Action == TradeAction.Buy ? symbol.Ask : symbol.Bid;
				if (Math.Abs(price - request.Price) > _data.Deviation)
				{
					return BoRequestCallback.CreateError(request.Guid, RetCodes.RetCodeRequote, "Price moved to " + price);
				}
			}
			return new BoRequestCallback { Guid = request.Guid, Error = RetCodes.Done, Ticket = Interlocked.Increment(ref _ticket) };
		}

		private void SendQuotes()
		{
			try
			{
				foreach (var symbol in _data.Symbols)
				{
					BoQuote quote;
					lock (symbol)
					{
						var move = (decimal)(_random.Next(-5, 6) * Math.Pow(10, -symbol.Digits));
						symbol.Bid += move;
						symbol.Ask += move;
						quote = new BoQuote
						{
							Symbol = symbol.Symbol, Bid = symbol.Bid, Ask = symbol.Ask,
							MarginRequired = symbol.MarginRequired, DeltaPerLot = symbol.DeltaPerLot
						};
					}
					_client.UpdatePrice(quote);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Quotes not sent: " + e.Message);
				_timer.Change(Timeout.Infinite, Timeout.Infinite);
			}
		}

		public void Dispose()
		{
			_timer.Dispose();
		}
	}
}
