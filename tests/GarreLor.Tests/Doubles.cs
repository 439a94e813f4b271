using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Core;
using Client.Core.Communication;
using Colt.Base.Communication;
using Colt.Base.Extensions;
using Colt.Base.ViewModels;
using Shared.Public.GarreLor.Data;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarreLor.Tests
{
	/// <summary>
	/// Stands in for the WCF channel to the terminal's proxy: records what the client sends.
	/// </summary>
	class ProxyServiceDouble : IProxyService
	{
		public readonly BlockingCollection<FxRequest> Sent = new BlockingCollection<FxRequest>();
		public ClientInfo ClientInfo = new ClientInfo
		{
			AccountInfo = new AccountInfo { Login = 1001, Server = "Demo-Server", Language = "English" },
			Symbols = new[]
			{
				new AmountInfo { Symbol = "EURUSD", Min = 0.01M, Max = 5M, Step = 0.01M, Digits = 2 },
				new AmountInfo { Symbol = "GBPUSD", Min = 0.1M, Max = 2M, Step = 0.1M, Digits = 2 },
				new AmountInfo { Symbol = "USDJPY", Min = 0.01M, Max = 5M, Step = 0.01M, Digits = 2 }
			}
		};

		public void Register() { }
		public ClientInfo GetClientInfo() => ClientInfo;
		public double GetBalance() => 10000;
		public double GetFreeMargin() => 10000;
		public bool Heartbeat() => true;
		public int GetProcessId() => Process.GetCurrentProcess().Id;
		public void SendFxRequest(FxRequest request) => Sent.Add(request);
	}

	/// <summary>
	/// Stands in for the dialogs of ProgressViewModel: confirms as told and records the callbacks.
	/// </summary>
	class ProgressViewModelDouble : IProgressViewModel
	{
		public bool Confirmed = true;
		public readonly BlockingCollection<Tuple<FxRequest, BoRequestCallback>> Callbacks = new BlockingCollection<Tuple<FxRequest, BoRequestCallback>>();

		public void ShowProgress(Guid requestGuid, string requestLocalizedString) { }
		public void Callback(FxRequest request, BoRequestCallback callback) => Callbacks.Add(Tuple.Create(request, callback));
		public Task<bool> Confirm(string requestLocalizedString) => Task.FromResult(Confirmed);
	}

	/// <summary>
	/// The client's container as the program builds it, around the doubles, with a configuration server on
	/// loopback that the URL setting points it at.
	/// </summary>
	class Client : IDisposable
	{
		public readonly ProxyServiceDouble Proxy = new ProxyServiceDouble();
		public readonly ProgressViewModelDouble Progress = new ProgressViewModelDouble();
		public readonly ConfigurationServer Server = new ConfigurationServer();
		public readonly IUnityContainer Container;

		public Client(string fxSymbols = "[\"EURUSD\",\"GBPUSD\",\"XAUUSD\"]")
		{
			Environment.SetEnvironmentVariable(OverrideUrlsSource.EnvironmentVariable, Server.Url);
			Server.Answers["status"] = "\"OK\"";
			Server.Answers["configuration/fx/1001"] = "{\"FxSymbols\":" + fxSymbols + "}";
			Container = UnityExtensions.CreateContainer(container => Proxy);
			Container.RegisterInstance<IProgressViewModel>(Progress);
		}

		public T Resolve<T>() => Container.Resolve<T>();

		/// <summary>
		/// Starts the configuration connection as App does, and waits for the FX configuration.
		/// </summary>
		public void StartConnection()
		{
			var fxClient = Resolve<IConfigurationClient<FxClientConfiguration>>();
			Resolve<IClientConnection>().Start();
			WaitFor(() => fxClient.ClientConfiguration != null);
		}

		/// <summary>
		/// The trading view model with the FX configuration, EURUSD selected, an amount of 1000, a free margin of
		/// 10000 and a quote at 1.1000/1.1002, 1000 margin and 100000 per lot.
		/// </summary>
		public MidlineTradingViewModel Trading(decimal freeMargin = 10000)
		{
			var trading = Resolve<MidlineTradingViewModel>();
			StartConnection();
			WaitFor(() => trading.Symbols.Any());
			trading.SelectedSymbol = trading.Symbols.First(s => s.Symbol == "EURUSD");
			trading.SelectedAmount = 1000;
			var proxyClient = Resolve<ProxyClient>();
			proxyClient.UpdateFreeMargin((double)freeMargin);
			proxyClient.UpdatePrice(new BoQuote { Symbol = "EURUSD", Bid = 1.1000M, Ask = 1.1002M, MarginRequired = 1000, DeltaPerLot = 100000 });
			return trading;
		}

		public void Dispose()
		{
			Container.Dispose();
			Server.Dispose();
		}

		public static void WaitFor(Func<bool> condition)
		{
			var watch = Stopwatch.StartNew();
			while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(10))
			{
				Thread.Sleep(10);
			}
			Xunit.Assert.True(condition());
		}
	}

	/// <summary>
	/// A configuration server on loopback, the stand-in's, that answers each path from a table, and 404 elsewhere.
	/// </summary>
	class ConfigurationServer : IDisposable
	{
		private readonly Hosts.ConfigurationServer _server;
		public readonly ConcurrentDictionary<string, string> Answers = new ConcurrentDictionary<string, string>();
		public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

		public ConfigurationServer()
		{
			_server = new Hosts.ConfigurationServer($"http://127.0.0.1:{new Random().Next(20000, 40000)}", path =>
			{
				string answer;
				Requests.Enqueue(path);
				return Answers.TryGetValue(path, out answer) ? answer : null;
			});
		}

		public string Url => _server.Url;

		public void Dispose()
		{
			_server.Dispose();
		}
	}
}
