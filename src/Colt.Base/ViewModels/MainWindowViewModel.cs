/*
 * Backs the main window: it builds the title and icon from the account's server name, opens the
 * settings dialog, and on load shows an update dialog when one is available. It also keeps
 * IsTopmost in step with the chosen TopmostType. Two sources drive IsTopmost: settings updates
 * change TopmostType, whose setter recomputes the flag, and foreground changes recompute it
 * directly. Closing is refused while an update has been requested.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Colt.Base.Data;
using Colt.Base.Hooking;
using Colt.Base.Models;
using Colt.Base.Prism;
using Colt.Base.Properties;
using Colt.Base.Views;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Expression.Interactivity.Core;
using Microsoft.Practices.Prism.Commands;
using Unity;
using DependencyAttribute = Unity.DependencyAttribute;
using TradePlugin.Proxy.Data;
using System.Windows.Input;
using System.Drawing;

namespace Colt.Base.ViewModels
{
    class MainWindowViewModel : BusyBindableBase, IMainWindowViewModel
    {
        /// <summary>
        /// The Unity container fills these in through property injection, which runs after the
        /// constructor, so they are read only from commands and handlers, never during
        /// construction.
        /// </summary>
        [Dependency]
        public SettingsControl SettingsControl { get; set; }

        [Dependency]
        public IUpdateViewModel UpdateViewModel { get; set; }

        [Dependency]
        public MidlineTradingViewModel MidlineTradingViewModel { get; set; }
        
        private readonly ForegroundTracker _foregroundTracker;
        private readonly IDialogCoordinator _dialogCoordinator;
        private readonly string _serverName;

        private TopmostType _topmostType;
        private bool _isTopmost;

        public string UpdateNow
        {
            get { return Translations.UpdateNow; }
        }

        public string Title {
            get {
                // Looks up a display name for the server key in the resources and falls back to
                // the key itself when no entry exists.
                return ServerNames.ResourceManager.GetString(_serverName) ?? _serverName;
            }
        }

        public Icon Icon {
            get {
                return IconFactory.GetIcon(_serverName);
            }
        }

        public TopmostType TopmostType {
            get {
                return _topmostType;
            }
            set {
                // IsTopmost is recomputed only when the stored type actually changes, so a
                // settings update that repeats the current type raises nothing.
                if (SetProperty(ref _topmostType, value))
                {
                    IsTopmost = GetTopmostValue();
                }
            }
        }

        public bool IsTopmost {
            get {
                return _isTopmost;
            }
            set {
                SetProperty(ref _isTopmost, value);
            }
        }

        public ICommand SettingsClick { get; private set; }
        public ICommand WindowLoading { get; private set; }
        public ICommand WindowClosing { get; private set; }
        
        public MainWindowViewModel(
            ForegroundTracker tracker,
            ISettingsModel settingsModel,
            AccountInfo accountInfo,
            IDialogCoordinator dialogCoordinator
        ) {
            _foregroundTracker = tracker;
            // The tracker must be stored before TopmostType is set below, because with
            // TopmostType.Terminal that setter reads _foregroundTracker.IsForeground.
            _foregroundTracker.IsForegroundChanged += ForegroundTrackerOnIsForegroundChanged;
            settingsModel.Updated += SettingsModelOnUpdated;
            TopmostType = settingsModel.Settings.TopmostType;
            SettingsClick = new ActionCommand(OnSettingsClick);
            _dialogCoordinator = dialogCoordinator;
            // Keeps the part before the first dash, e.g. "Alpha-Live3" gives "Alpha". A null
            // server becomes an empty string, and Split always yields at least one element, so
            // First cannot fail.
            _serverName = (accountInfo.Server ?? "").Split('-').First();
            WindowLoading = new ActionCommand(OnWindowLoading);
        }

        private void OnWindowLoading()
        {
            if (UpdateViewModel.UpdateAvailable)
            {
                UpdateViewModel.ShowUpdateDialogAsync(this);
            }
        }

        private void SettingsModelOnUpdated(Settings settings)
        {
            TopmostType = settings.TopmostType;
        }

        private void ForegroundTrackerOnIsForegroundChanged(bool isForeground)
        {
            IsTopmost = GetTopmostValue();
        }

        private bool GetTopmostValue()
        {
            // With Terminal, the window is topmost only while the terminal is in the foreground:
            // true while it has focus, false once another application takes it. Unknown values
            // fall back to not topmost.
            switch (TopmostType)
            {
                case TopmostType.Never:
                    return false;
                case TopmostType.Terminal:
                    return _foregroundTracker.IsForeground;
                case TopmostType.Always:
                    return true;
                default:
                    return false;
            }
        }

        private void OnSettingsClick()
        {
            _dialogCoordinator.ShowMetroDialogAsync(this, SettingsControl);
        }

        private DelegateCommand _closingCommand;
        public ICommand ClosingCommand
        {
            get
            {
                // The command is created once on first read and cached; its can-execute check is
                // CanClose, which is what gates closing.
                return _closingCommand ??
                       (_closingCommand =
                        new DelegateCommand(() => {
                        }, CanClose));
            }
        }

        private bool CanClose()
        {
            // Closing is refused for as long as UpdateRequested is true.
            return !UpdateViewModel.UpdateRequested;
        }
    }
}
