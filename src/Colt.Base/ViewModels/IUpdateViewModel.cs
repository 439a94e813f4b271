/*
 * Contract for update state: availability and request flags, a version string, an update command,
 * and a dialog shown for the main window's view model.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Colt.Base.Data;
using NLog;
using TradePlugin.Proxy;

namespace Colt.Base.ViewModels
{
    public interface IUpdateViewModel
    {
        ICommand UpdateClick { get; }

        bool UpdateAvailable { get; }

        bool UpdateRequested { get; }

        String Version { get; }

        void ShowUpdateDialogAsync(IMainWindowViewModel viewModel);
    }
}
