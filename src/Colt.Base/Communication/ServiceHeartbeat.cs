/*
 * Polls the proxy service once a second after Start, and shuts the WPF application down when a
 * heartbeat returns false or throws.
 */
using System;
using System.Windows;
using System.Timers;
using LogManager = NLog.LogManager;
using TradePlugin.Proxy.Communication;

namespace Colt.Base.Communication
{
	public class ServiceHeartbeat : IDisposable
	{
		private static readonly NLog.Logger Logger = LogManager.GetLogger("ServiceHeartbeat");

		private readonly IProxyService _service;
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, so the heartbeat call does
		/// not block the UI.
		/// </summary>
		private readonly Timer _timer = new Timer(1000);

		public ServiceHeartbeat(IProxyService service)
		{
			_service = service;
			_timer.Elapsed += TimerOnElapsed;
		}

		public void Start()
		{
			_timer.Start();
		}

		private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
		{
			try
			{
				var alive = _service.Heartbeat();
				if (!alive)
				{
					// A false result is turned into an exception so both failure kinds share the
					// same logging and shutdown path.
					throw new Exception("ProxyService disconnected");
				}
			}
			catch (Exception e)
			{
				Logger.Warn("ProxyService heartbeat failed", e);
				Shutdown();
			}
		}

		private static void Shutdown()
		{
			try
			{
				Logger.Info("Shutting down...");
				// Shuts down the UI dispatcher from the timer thread; errors are only logged
				// because no caller could handle them.
				Application.Current.Dispatcher.InvokeShutdown();
			}
			catch (Exception e)
			{
				Logger.Error("Cannot shut down", e);
			}
		}

		public void Dispose()
		{
			_timer.Dispose();
		}
	}
}
