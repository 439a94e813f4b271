using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using NLog;

namespace Colt.Base.Hooking
{
	/// <summary>
	/// Polls for the terminal's windows of one kind and raises Created once for each window that appears after the
	/// spy has started.
	/// </summary>
	abstract class WindowSpy<TWindow> : IDisposable
	{
		static readonly Logger Logger = LogManager.GetLogger("WindowSpy");

		readonly Timer _timer = new Timer(300);
		HashSet<IntPtr> _known;

		protected readonly IntPtr TerminalWindow;
		protected readonly uint TerminalProcessId;

		public event Action<TWindow> Created = window => { };

		protected WindowSpy(IntPtr terminalWindow)
		{
			TerminalWindow = terminalWindow;
			TerminalProcessId = WinApi.GetWindowThreadProcessId(terminalWindow);
			_timer.AutoReset = false;
			_timer.Elapsed += TimerOnElapsed;
			_timer.Start();
		}

		protected abstract IEnumerable<IntPtr> FindWindows();

		protected abstract TWindow CreateWindow(IntPtr handle);

		void TimerOnElapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				var current = new HashSet<IntPtr>(FindWindows());
				if (_known != null)
				{
					foreach (var handle in current.Where(h => !_known.Contains(h)))
					{
						Created(CreateWindow(handle));
					}
				}
				_known = current;
				_timer.Start();
			}
			catch (Exception ex)
			{
				Logger.Warn(ex, "Terminal windows not available, spy stopped");
			}
		}

		public void Dispose()
		{
			_timer.Dispose();
		}
	}

	/// <summary>
	/// The terminal's new order dialogs: its top-level dialogs that hold a symbol box.
	/// </summary>
	class OrderWindowSpy : WindowSpy<OrderWindow>
	{
		public OrderWindowSpy(IntPtr terminalWindow) : base(terminalWindow)
		{
		}

		protected override IEnumerable<IntPtr> FindWindows()
		{
			return WinApiExt.GetWindows().Where(h => WinApi.GetWindowThreadProcessId(h) == TerminalProcessId
				&& WinApiExt.GetClassName(h) == "#32770"
				&& OrderWindow.FindSymbolBox(h) != IntPtr.Zero);
		}

		protected override OrderWindow CreateWindow(IntPtr handle)
		{
			return new OrderWindow(handle);
		}
	}

	/// <summary>
	/// The terminal's chart windows: the children of its MDI client.
	/// </summary>
	class ChartWindowSpy : WindowSpy<ChartWindow>
	{
		public ChartWindowSpy(IntPtr terminalWindow) : base(terminalWindow)
		{
		}

		protected override IEnumerable<IntPtr> FindWindows()
		{
			return WinApiExt.GetChildWindows(TerminalWindow)
				.Where(h => WinApiExt.GetClassName(h) == "MDIClient")
				.SelectMany(client => WinApiExt.GetChildWindows(client));
		}

		protected override ChartWindow CreateWindow(IntPtr handle)
		{
			return new ChartWindow(handle);
		}
	}

	/// <summary>
	/// Its symbol box reads like "EURUSD, Euro vs US Dollar".
	/// </summary>
	class OrderWindow
	{
		readonly IntPtr _handle;

		public OrderWindow(IntPtr handle)
		{
			_handle = handle;
			Symbol = (WinApiExt.GetTextBoxText(FindSymbolBox(handle)) ?? "").Split(',')[0].Trim();
		}

		public string Symbol { get; }

		public void Close()
		{
			WinApi.SendMessage(_handle, WinApi.WM_SYSCOMMAND, (IntPtr)WinApi.SC_CLOSE, null);
		}

		internal static IntPtr FindSymbolBox(IntPtr window)
		{
			return WinApiExt.GetChildWindows(window).FirstOrDefault(h => WinApiExt.GetClassName(h) == "ComboBox");
		}
	}

	/// <summary>
	/// Its title reads like "EURUSD,H1".
	/// </summary>
	class ChartWindow
	{
		public ChartWindow(IntPtr handle)
		{
			Symbol = WinApiExt.GetWindowText(handle).Split(',')[0].Trim();
		}

		public string Symbol { get; }
	}
}
