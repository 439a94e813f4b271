/*
 * Runs the confirm-and-progress flow for trade requests on the WPF main window using MahApps
 * dialogs. Confirm asks yes or no unless one-click trading is on. ShowProgress opens a cancellable
 * progress dialog and keeps it with the request's Guid in _dialogController. Callback closes that
 * dialog when a result with the same Guid arrives, then reports success or error, opening a
 * requote dialog or publishing ConnectionStartEvent for two codes. A long-running task polls for a
 * progress dialog the user has cancelled and closes it, while Dispose stops that task;
 * _dialogController is shared between these threads without a lock.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Colt.Base.Extensions;
using Colt.Base.Models;
using Colt.Base.Properties;
using Colt.Base.Views;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Events;
using Unity;
using Microsoft.Practices.Unity.Utility;
using NLog;
using Client.Core.Prism;
using TradePlugin.Proxy.Data;
using Translations = Colt.Base.Properties.Translations;
using TranslationsRetCodes = Colt.Base.Properties.TranslationsRetCodes;

namespace Colt.Base.ViewModels
{
    internal class ProgressViewModel : IProgressViewModel, IDisposable
    {
        private readonly ISettingsModel _settingsModel;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private static readonly Logger Logger = LogManager.GetLogger("ProgressViewModel");
        private static readonly MetroDialogSettings ConfirmDialogSettings = new MetroDialogSettings
        {
            AnimateHide = false,
            AnimateShow = false,
            AffirmativeButtonText = Translations.Ok,
            NegativeButtonText = Translations.Cancel
        };
        /// <summary>
        /// Only the negative button is labelled; ShowProgressAsync is called as cancellable, so
        /// this button is the cancel that CheckCancelled watches for.
        /// </summary>
        private static readonly MetroDialogSettings ProgressDialogSettings = new MetroDialogSettings
        {
            AnimateHide = false,
            AnimateShow = false,
            NegativeButtonText = Translations.Ok
        };
        /// <summary>
        /// Cancelled by Dispose to end the CheckCancelled loop that runs in _isCancelledChecker.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly Task _isCancelledChecker;
        /// <summary>
        /// Guid of the request whose progress dialog is open, paired with the task that yields its
        /// controller once shown; null when no dialog is tracked.
        /// </summary>
        private Pair<Guid, Task<ProgressDialogController>> _dialogController;
        private MetroWindow _mainWindow;

        public ProgressViewModel(ISettingsModel settingsModel, IDialogCoordinator dialogCoordinator, 
            IUnityContainer container, IEventAggregator eventAggregator)
        {
            _settingsModel = settingsModel;
            _dialogCoordinator = dialogCoordinator;
            _container = container;
            _eventAggregator = eventAggregator;
            _isCancelledChecker = Task.Factory.StartNew(CheckCancelled, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Errors are reported whether or not a tracked dialog matches; a callback with a different
        /// Guid leaves the open dialog alone.
        /// </summary>
        public void Callback(FxRequest request, BoRequestCallback callback)
        {
            var requestLocalizedString = request?.ToStringLocalized();
            var dialogController = _dialogController;
            if (dialogController != null && dialogController.First == callback.Guid)
            {
                // Cleared before closing, so the cancel checker does not also try to close this
                // dialog.
                _dialogController = null;
                // This blocks the calling thread until the dialog has shown and closed again.
                dialogController.Second.Result.CloseAsync().Wait();
                if (!callback.IsError)
                {
                    Translations.TradeOpened.ShowMessageAsync(requestLocalizedString + " (#" + callback.Ticket + ")",
                        ConfirmDialogSettings);
                }
            }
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
                // A requote offers to resend the same request; a generic error publishes
                // ConnectionStartEvent with a null payload.
                switch (callback.Error)
                {
                    case RetCodes.RetCodeRequote:
                        GenerateRequoteDialog(request);
                        break;
                    case RetCodes.RetCodeError:
                        _eventAggregator.GetEvent<ConnectionStartEvent>().Publish(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the caller waits until the UI thread, at
        /// ContextIdle priority, has built the dialog. Trade again publishes a new FxRequest with
        /// the old action, amount, symbol, price and distances.
        /// </summary>
        private void GenerateRequoteDialog(FxRequest request)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                var popup = _container.Resolve<RequoteDialog>();
                var popupData = (RequoteDialogViewModel) popup.DataContext;
                popupData.Message = $"{request.Action},Amount: {request.Amount},Symbol: {request.Symbol},Price: {request.Price}";
                popupData.TradeAction = () =>
                            {
                                _container.Resolve<IEventAggregator>().GetEvent<CompositePresentationEvent<FxRequest>>().Publish(
                                    FxRequest.Create(request.Action, request.Amount, request.Symbol, request.Price, request.StopLoss, request.TakeProfit));
                            };
                _dialogCoordinator.ShowMetroDialogAsync(_container.Resolve<MainWindowViewModel>(), popup);
            }), DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// One-click mode returns a task that yields true without any dialog; otherwise only the
        /// affirmative button yields true.
        /// </summary>
        public Task<bool> Confirm(string requestLocalizedString)
        {
			if (!_settingsModel.Settings.OneClickEnabled)
			{
				return DialogManager.ShowMessageAsync(MainWindow, Translations.ConfirmTrade, requestLocalizedString,
						MessageDialogStyle.AffirmativeAndNegative, ConfirmDialogSettings)
					.ContinueWith(t => t.Result == MessageDialogResult.Affirmative);
			}
	        else
	        {
		        return Task.Factory.StartNew(() => true);
	        }
        }

        /// <summary>
        /// In one-click mode no dialog is shown and _dialogController is left as it was.
        /// </summary>
        public void ShowProgress(Guid requestGuid, string requestLocalizedString)
        {
            if (_settingsModel.Settings.OneClickEnabled)
                return;
            // The dialog is created on the window's dispatcher; Unwrap turns the nested task into
            // the controller task that Callback and CheckCancelled wait on.
            Func<Task<ProgressDialogController>> action = () =>
				DialogManager.ShowProgressAsync(MainWindow, Translations.InProgress, requestLocalizedString,
						true, ProgressDialogSettings);
            // The dialog is stored before the request is sent, so a callback that comes before it
            // has shown still finds it, and closes it once it is there.
            _dialogController = Pair.Make(requestGuid, MainWindow.Dispatcher.InvokeAsync(action).Task.Unwrap());
        }

        /// <summary>
        /// Polls about every millisecond on its own thread. It reads a controller only after the
        /// show task has completed successfully. When the user has cancelled, it clears
        /// _dialogController and closes the dialog on the dispatcher, so a later callback for that
        /// request shows only its error.
        /// </summary>
        private void CheckCancelled()
        {
            var cancellationToken = _cancellationTokenSource.Token;
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    Thread.Sleep(1);
                    // Throws OperationCanceledException once Dispose cancels, which the empty
                    // catch below treats as a normal exit.
                    cancellationToken.ThrowIfCancellationRequested();
                    var shown = _dialogController?.Second;
                    var controller = shown?.Status == TaskStatus.RanToCompletion ? shown.Result : null;
                    if (controller?.IsCanceled == true)
                    {
                        _dialogController = null;
                        Action action = () =>
                        {
                            controller.CloseAsync();
                        };
                        MainWindow.Dispatcher.BeginInvoke(action);
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                Logger.Warn("Exception occured", ex);
            }
        }

        /// <summary>
        /// Cancels the polling loop and blocks until it has exited; failures are logged rather than
        /// thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _cancellationTokenSource.Cancel();
                _isCancelledChecker.Wait();
            }
            catch (Exception ex)
            {
                Logger.Warn("Exception occured", ex);
            }
        }

        /// <summary>
        /// Resolved on first use and cached; Application.Current.MainWindow must by then be a
        /// MetroWindow or the cast throws.
        /// </summary>
        private MetroWindow MainWindow => _mainWindow ?? (_mainWindow = (MetroWindow)Application.Current.MainWindow);
    }
}
