/*
 * Watches the trading terminal's windows and raises SymbolSelected when an order or chart window
 * opens for one of the client's symbols. The constructor finds the terminal process through the
 * proxy service and attaches window spies to its main window. If that fails, a warning is logged
 * and the spies stay unset. Order windows for known symbols are closed before the event is raised,
 * while chart windows are left open.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Colt.Base.Extensions;
using NLog;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Hooking
{
    class SymbolSpy : IDisposable, ISymbolSpy
    {
        static readonly Logger Logger = LogManager.GetLogger("SymbolSpy");

        readonly OrderWindowSpy _orderSpy;
        readonly ChartWindowSpy _chartSpy;
        readonly System.Collections.Generic.HashSet<string> _symbols;

        /// <summary>
        /// The empty initial delegate lets the event be raised with no subscribers and no null
        /// check.
        /// </summary>
        public event Action<string> SymbolSelected = delegate { };

        public SymbolSpy(ClientInfo clientInfo, IProxyService proxyService)
        {
            try
            {
                var terminal = Process.GetProcessById(proxyService.GetProcessId());
                _orderSpy = new OrderWindowSpy(terminal.MainWindowHandle);
                _chartSpy = new ChartWindowSpy(terminal.MainWindowHandle);

                _orderSpy.Created += OrderSpyOnCreated;
                _chartSpy.Created += ChartSpyOnCreated;
            }
            catch (Exception e)
            {
                Logger.Warn("Unable to start symbol spy", e);
            }

            // Symbols are matched by exact string equality; duplicate symbols collapse into one
            // entry.
            _symbols = new System.Collections.Generic.HashSet<string>(clientInfo.Symbols.Select(s => s.Symbol));
        }

        void OrderSpyOnCreated(OrderWindow window)
        {
            if (_symbols.Contains(window.Symbol))
            {
                window.Close();
                SymbolSelected(window.Symbol);
            }
        }

        void ChartSpyOnCreated(ChartWindow window)
        {
            if (_symbols.Contains(window.Symbol))
            {
                SymbolSelected(window.Symbol);
            }
        }

        /// <summary>
        /// Either spy may be null if the constructor's try block failed before creating it.
        /// </summary>
        public void Dispose()
        {
            if (_orderSpy != null)
            {
                _orderSpy.Dispose();
            }
            if (_chartSpy != null)
            {
                _chartSpy.Dispose();
            }
        }
    }
}
