/*
 * Timer callbacks run on thread-pool threads, so registration and polling are guarded by locks,
 * and a ConnectionStartEvent restarts polling just as Start does. Each poll shares one UTF-8
 * WebClient and one base URL across all clients.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using Client.Core.Communication;
using Client.Core.Prism;
using Microsoft.Practices.Prism.Events;
using NLog;

namespace Client.Core.REST
{
	/// <summary>
	/// Polls the configuration server for every client created on it, after a successful status check, first at
	/// Start and then once a period.
	/// </summary>
	public class RestClientConnection : IClientConnection, IDisposable
	{
		private static readonly Logger Logger = LogManager.GetLogger("RestClientConnection");

		private readonly IUrlFactory _urlFactory;
		private readonly IApiStatusCheckUrlBuilder _statusCheckUrlBuilder;
		private readonly List<Action<WebClient, string>> _clients = new List<Action<WebClient, string>>();
		private readonly Timer _timer;
		private readonly object _pollLock = new object();
		/// <summary>
		/// Milliseconds, as Timer.Change takes them.
		/// </summary>
		private int _period = 5000;

		public RestClientConnection(IUrlFactory urlFactory, IApiStatusCheckUrlBuilder statusCheckUrlBuilder, IEventAggregator eventAggregator)
		{
			_urlFactory = urlFactory;
			_statusCheckUrlBuilder = statusCheckUrlBuilder;
			_timer = new Timer(state => Poll());
			eventAggregator.GetEvent<ConnectionStartEvent>().Subscribe(payload => Start());
		}

		public void Start()
		{
			_timer.Change(0, _period);
		}

		/// <summary>
		/// The next poll comes after the new period.
		/// </summary>
		public void UpdatePeriod(int period)
		{
			_period = period;
			// Unlike Start, the first poll waits a full period, and calling this before Start
			// starts polling too.
			_timer.Change(period, period);
		}

		internal void Add(Action<WebClient, string> poll)
		{
			lock (_clients)
			{
				_clients.Add(poll);
			}
		}

		private void Poll()
		{
			// If the previous poll is still running, this tick returns at once instead of waiting,
			// so slow responses do not pile up polls.
			if (!Monitor.TryEnter(_pollLock))
			{
				return;
			}
			try
			{
				var baseUrl = _urlFactory.GetBaseUrl();
				using (var webClient = new WebClient { Encoding = Encoding.UTF8 })
				{
					webClient.DownloadString(_statusCheckUrlBuilder.BuildStatusUrl(baseUrl));
					Action<WebClient, string>[] clients;
					lock (_clients)
					{
						// Copied under the lock so that an Add from another thread cannot change
						// the list while it is iterated.
						clients = _clients.ToArray();
					}
					foreach (var client in clients)
					{
						// One failing client is logged and the others still run, but a failed
						// status download skips them all.
						try
						{
							client(webClient, baseUrl);
						}
						catch (Exception e)
						{
							Logger.Warn(e, "Configuration not read");
						}
					}
				}
			}
			catch (Exception e)
			{
				Logger.Warn(e, "Configuration server not available");
			}
			finally
			{
				Monitor.Exit(_pollLock);
			}
		}

		public void Dispose()
		{
			_timer.Dispose();
		}
	}
}
