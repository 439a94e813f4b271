using System;
using System.Collections.Concurrent;
using Colt.Base.Communication;
using Colt.Base.Data;
using Colt.Base.ViewModels;
using Microsoft.Practices.Prism.Events;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Models
{
	/// <summary>
	/// The last quote of each symbol that the proxy has sent.
	/// </summary>
	public class QuotesModel
	{
		private readonly ConcurrentDictionary<string, BoQuote> _quotes = new ConcurrentDictionary<string, BoQuote>();

		public event Action<BoQuote> QuotesUpdated = quote => { };

		public QuotesModel(IProxyClientExt proxyClient)
		{
			proxyClient.QuoteReceived += quote =>
			{
				_quotes[quote.Symbol] = quote;
				QuotesUpdated(quote);
			};
		}

		public bool TryGetLastQuote(string symbol, out BoQuote quote)
		{
			return _quotes.TryGetValue(symbol, out quote);
		}
	}

	public class ForexTradeModel
	{
		private readonly QuotesModel _quotesModel;

		public event Action<BoQuote> QuotesUpdated = quote => { };
		public event Action<double> FreeMarginUpdated = freeMargin => { };

		public ForexTradeModel(QuotesModel quotesModel, IProxyClientExt proxyClient)
		{
			_quotesModel = quotesModel;
			quotesModel.QuotesUpdated += quote => QuotesUpdated(quote);
			proxyClient.FreeMarginUpdated += freeMargin => FreeMarginUpdated(freeMargin);
		}

		public bool TryGetLastQuote(string symbol, out BoQuote quote)
		{
			return _quotesModel.TryGetLastQuote(symbol, out quote);
		}
	}

	/// <summary>
	/// Sends forex requests to the proxy, those of the view model and those that the requote dialog publishes, and
	/// hands the proxy's callback for each to FxCallback and the progress view model.
	/// </summary>
	public class NewOrderModel
	{
		private readonly IProxyService _proxyService;
		private readonly IProgressViewModel _progressViewModel;
		private readonly ConcurrentDictionary<Guid, FxRequest> _requests = new ConcurrentDictionary<Guid, FxRequest>();

		public event Action<FxRequest, BoRequestCallback> FxCallback = (request, callback) => { };

		public NewOrderModel(IProxyService proxyService, IProxyClientExt proxyClient, IProgressViewModel progressViewModel,
			IEventAggregator eventAggregator)
		{
			_proxyService = proxyService;
			_progressViewModel = progressViewModel;
			proxyClient.RequestCallbackReceived += OnRequestCallbackReceived;
			eventAggregator.GetEvent<CompositePresentationEvent<FxRequest>>().Subscribe(SendRequest);
		}

		public void SendRequest(FxRequest request)
		{
			_requests[request.Guid] = request;
			_proxyService.SendFxRequest(request);
		}

		/// <summary>
		/// A callback for a request that this model did not send is ignored.
		/// </summary>
		private void OnRequestCallbackReceived(BoRequestCallback callback)
		{
			FxRequest request;
			if (_requests.TryRemove(callback.Guid, out request))
			{
				FxCallback(request, callback);
				_progressViewModel.Callback(request, callback);
			}
		}
	}

	public class ServerTimeModel
	{
		private readonly IProxyClientExt _proxyClient;

		public ServerTimeModel(IProxyClientExt proxyClient)
		{
			_proxyClient = proxyClient;
		}

		/// <summary>
		/// The trade server's time of day, as the proxy last sent it.
		/// </summary>
		public TimeSpan ServerTime => _proxyClient.TimeCurrent;
	}

	public class SettingsModel : ISettingsModel
	{
		private Settings _settings = new Settings();

		public event Action<Settings> Updated = settings => { };

		public Settings Settings
		{
			get { return _settings; }
			set
			{
				_settings = value;
				Updated(value);
			}
		}
	}
}
