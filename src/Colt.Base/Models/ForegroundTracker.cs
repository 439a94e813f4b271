/*
 * A timer reads the process of the foreground window every 200 ms. The program counts as in front
 * when that process is the terminal's, whose id the proxy gives once at construction, or when it
 * is this process. IsForegroundChanged fires only when the result changes.
 */
using System;
using System.Diagnostics;
using System.Timers;
using Colt.Base.Hooking;
using NLog;
using TradePlugin.Proxy.Communication;

namespace Colt.Base.Models
{
	/// <summary>
	/// Tells whether the terminal's or this program's window is in front, polling the foreground window.
	/// </summary>
	public class ForegroundTracker : IDisposable
	{
		private static readonly Logger Logger = LogManager.GetLogger("ForegroundTracker");

		private readonly uint _terminalProcessId;
		private readonly uint _ownProcessId = (uint)Process.GetCurrentProcess().Id;
		private readonly Timer _timer = new Timer(200);

		public event Action<bool> IsForegroundChanged = isForeground => { };

		public bool IsForeground { get; private set; }

		public ForegroundTracker(IProxyService proxyService)
		{
			_terminalProcessId = (uint)proxyService.GetProcessId();
			_timer.Elapsed += TimerOnElapsed;
			_timer.Start();
		}

		private void TimerOnElapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				Update(WinApi.GetForegroundWindowProcessId());
			}
			catch (Exception ex)
			{
				Logger.Warn(ex, "Foreground window not available, tracking stopped");
				// Nothing restarts the timer, so a single failure ends tracking and IsForeground
				// keeps its last value.
				_timer.Stop();
			}
		}

		internal void Update(uint foregroundProcessId)
		{
			// IsForeground starts false, so the first reading of the terminal's process id raises
			// the event with true.
			var isForeground = foregroundProcessId == _terminalProcessId || foregroundProcessId == _ownProcessId;
			if (isForeground != IsForeground)
			{
				IsForeground = isForeground;
				IsForegroundChanged(isForeground);
			}
		}

		public void Dispose()
		{
			_timer.Dispose();
		}
	}
}
