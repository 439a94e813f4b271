/*
 * Drives the update dialog and version display: it asks the update service whether a newer version
 * exists and then shows either the update dialog or a message over the main window. It re-raises
 * property changes when the service reports a new version. Closing goes through RequestClose, and
 * updating now opens the service's update address before closing.
 */
using System.Diagnostics;
using System.Reflection;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Expression.Interactivity.Core;
using Unity;
using Colt.Base.Communication;
using Colt.Base.Extensions;
using Colt.Base.Prism;
using Colt.Base.Views;
using Microsoft.Practices.Prism.Events;
using System;
using System.Windows.Input;
using Colt.Base.Properties;

namespace Colt.Base.ViewModels
{
	public class UpdateViewModel : BusyBindableBase, IUpdateViewModel
	{
		private readonly IUpdateService _updateService;
		private readonly IDialogCoordinator _dialogCoordinator;
		private readonly IUnityContainer _container;
		private BaseMetroDialog _updateDialog;

		public ICommand UpdateNowCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }
		public ICommand UpdateClick { get; private set; }

		public UpdateViewModel(IUpdateService updateService, IDialogCoordinator dialogCoordinator, IUnityContainer container, IEventAggregator eventAggregator)
		{
			_updateService = updateService;
			_dialogCoordinator = dialogCoordinator;
			_container = container;

			UpdateNowCommand = new ActionCommand(OnUpdateNowClick);
			CancelCommand = new ActionCommand(OnCancelClick);

			UpdateClick = new ActionCommand(OnUpdateClick);

			// One dialog instance is built here and reused for every later show.
			_updateDialog = new UpdateDialog(this, eventAggregator);

			_updateService.VersionUpdated += UpdateServiceOnVersionUpdated;
			// Raised once at construction so bindings read the initial Version text.
			OnPropertyChanged("Version");
		}

		private void OnUpdateClick()
		{
			// The main window view model is resolved on each click and used as the dialog's
			// context.
			var mainWindowViewModel = _container.Resolve<IMainWindowViewModel>();

			try
			{
				// A true result shows the update dialog, and a false result shows a "no updates"
				// message. An UpdateNotAvailableException is shown as a message instead of
				// propagating.
				if (_updateService.CheckForUpdate())
					_dialogCoordinator.ShowMetroDialogAsync(mainWindowViewModel, _updateDialog);
				else
					_dialogCoordinator.ShowDefaultMessageAsync(mainWindowViewModel, Translations.Update, Translations.NoUpdatesRequired, null);
			}
			catch (UpdateNotAvailableException ex)
			{
				_dialogCoordinator.ShowDefaultMessageAsync(mainWindowViewModel, Translations.Update, ex.Message, null);
			}
		}

		private void UpdateServiceOnVersionUpdated(Version version)
		{
			// Every property that reads from the update service is refreshed, because their values
			// come from the service rather than from stored fields.
			OnPropertyChanged("UpdateVersion");
			OnPropertyChanged("CurrentVersion");
			OnPropertyChanged("UpdateDescription");

			OnPropertyChanged("Version");
		}

		private void OnCancelClick()
		{
			OnRequestClose();
		}

		private void OnUpdateLaterClick()
		{
			_updateService.UpdateRequested = true;
			OnRequestClose();
		}

		private void OnUpdateNowClick()
		{
			// The update address is parsed as a Uri and its absolute form is started as a process,
			// which opens it with the system's default handler.
			Process.Start(new ProcessStartInfo(new Uri(_updateService.UpdateURL).AbsoluteUri));
			OnCancelClick();
		}

		bool IUpdateViewModel.UpdateRequested
		{
			get { return _updateService.UpdateRequested; }
		}

		public string UpdateVersion
		{
			get { return _updateService.UpdateVersion.ToString(); }
		}

		public string CurrentVersion
		{
			get { return _updateService.CurrentVersion.ToString(); }
		}

		public string UpdateDescription
		{
			get { return _updateService.UpdateDescription; }
		}

		public bool UpdateAvailable
		{
			get { return _updateService.UpdateAvailable; }
		}

		public void ShowUpdateDialogAsync(IMainWindowViewModel viewModel)
		{
			if (_updateService.UpdateAvailable)
				_dialogCoordinator.ShowMetroDialogAsync(viewModel, _updateDialog);
		}

		/// <summary>
		/// Evaluated once per type, so it holds the running assembly's version as a string.
		/// </summary>
		private static readonly string VersionStatic = Assembly.GetExecutingAssembly().GetName().Version.ToString();

		public string Version
		{
			get
			{
				// While an update is available this returns the "update now" text instead of the
				// version number.
				return _updateService.UpdateAvailable ? Translations.UpdateNow : VersionStatic;
			}
		}

		public event EventHandler RequestClose;

		protected void OnRequestClose()
		{
			// The handler is copied to a local before the check, so an unsubscribe between the
			// null test and the call cannot cause a null invocation.
			var handler = RequestClose;
			if (handler != null) handler(this, EventArgs.Empty);
		}
	}
}
