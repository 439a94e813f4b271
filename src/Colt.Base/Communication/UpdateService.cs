/*
 * Keeps the latest update info pushed by a configuration client, compares its version with the
 * running assembly and can download the installer, start it silently and close the application.
 * The constructor subscribes, reads the current configuration and checks once; CheckForUpdate must
 * succeed before the update properties mean anything. DownloadUpdate blocks its caller until the
 * async download ends, so it runs on a background worker.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using JetBrains.Annotations;
using Shared.Public;
using Colt.Base.Properties;
using Client.Core;
using LogManager = NLog.LogManager;
using Colt.Base.Storages;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Communication
{
	/// <summary>
	/// Thrown by CheckForUpdate when the update info is missing or unusable.
	/// </summary>
	internal class UpdateNotAvailableException : Exception
	{
		public UpdateNotAvailableException(string message) :
			base(message)
		{
		}

		public UpdateNotAvailableException(string message, Exception inner) :
			base(message, inner)
		{
			
		}
	}

	internal class UpdateService : ConfigurationStorageBase, IUpdateService
	{
		private static readonly NLog.Logger Logger = LogManager.GetLogger("UpdateService");

		private readonly Version _currentVersion = Assembly.GetEntryAssembly().GetName().Version;
		private WebClient _webClient;
		private UpdateInfo _updateInfo;
		private FileInfo _updateFileInfo;

		public event Action<Version> VersionUpdated = b => { };

		public Version UpdateVersion { get; private set; }

		public Version CurrentVersion => _currentVersion;
		public string UpdateDescription { get; private set; }
		public string UpdateURL { get; private set; }
		public bool UpdateAvailable { get; private set; }

		public bool UpdateRequested { get; set; }

		/// <summary>
		/// Subscribes before reading the current configuration so a push made in between is not
		/// lost.
		/// </summary>
		public UpdateService([NotNull] IConfigurationClient<UpdateInfo> configurationClient, ClientInfo clientInfo) : base(clientInfo)
		{
			configurationClient.ConfigurationUpdated += OnConfigurationUpdated;

			OnConfigurationUpdated(configurationClient.ClientConfiguration);
			Start();
		}

		private void Start()
		{
			try
			{
				// A missing or invalid update info at startup is ignored here; callers see it
				// again on their own check.
				CheckForUpdate();
			}
			catch (UpdateNotAvailableException)
			{
			}
		}

		private void OnConfigurationUpdated(UpdateInfo clientConfiguration)
		{
			_updateInfo = clientConfiguration;
		}

		public bool CheckForUpdate()
		{
			Version updateVersion;
			if (_updateInfo == null ||
				string.IsNullOrWhiteSpace(_updateInfo.Version) ||
				!Version.TryParse(_updateInfo.Version, out updateVersion) ||
				string.IsNullOrWhiteSpace(_updateInfo.Url))
			{
				Logger.Error("AutoUpdate is unable {0}", _updateInfo == null ? "" : _updateInfo.Version);
				throw new UpdateNotAvailableException(Translations.UpdateCheckNotAvailable);
			}

			UpdateVersion = updateVersion;
			UpdateDescription = _updateInfo.Description;
			UpdateURL = _updateInfo.Url;
			UpdateAvailable = updateVersion > _currentVersion;
			// Raised on every successful check, even when the version is not newer.
			VersionUpdated(updateVersion);
			return UpdateAvailable;
		}

		public void CancelDownloading()
		{
			if (_webClient != null)
			{
				// Cancelling makes the download's completion handler run with Cancelled set, which
				// releases the waiting DownloadUpdate.
				_webClient.CancelAsync();
			}
			UpdateRequested = false;
		}

		public void DownloadAndInstallUpdateBackgroundWork(object sender, DoWorkEventArgs e)
		{
			if (DownloadUpdate() && InstallUpdate())
			{
				// The application is closed only after the installer has started; shutdown goes
				// through the dispatcher because this runs on the worker thread.
				Application.Current.Dispatcher.Invoke(new Action(() => Application.Current.Shutdown()));
				e.Result = true;
			}
			else
			{
				CancelDownloading();
				e.Result = false;
			}
		}

		private bool DownloadUpdate()
		{
			if (_updateInfo == null)
			{
				return false;
			}
			var result = true;
			try
			{
				var notifier = new AutoResetEvent(false);
				// A relative name resolves against the current working directory; without a name
				// the file is saved as "update.exe".
				_updateFileInfo = new FileInfo(string.IsNullOrWhiteSpace(_updateInfo.FileName) ? "update.exe" : _updateInfo.FileName);
				if (_webClient == null)
				{
					_webClient = new WebClient();
				}
				_webClient.DownloadFileCompleted += (sender, e) =>
				{
					if (e.Error != null)
					{
						Logger.Error(e.Error);
						result = false;
					}
					if (e.Cancelled)
					{
						Logger.Error("Downloading is cancelled");
						UpdateRequested = false;
						result = false;
					}
					notifier.Set();
				};
				_webClient.DownloadFileAsync(new Uri(_updateInfo.Url), _updateFileInfo.FullName);
				// Blocks until the completion handler signals; result is then false on an error or
				// a cancel.
				notifier.WaitOne();
			}
			catch (Exception e)
			{
				Logger.Error(e);
				result = false;
			}
			finally
			{
				// The client is disposed and cleared every time, so each download builds a new
				// client and handler.
				_webClient?.Dispose();
				_webClient = null;
			}
			
			return result;
		}

		private bool InstallUpdate()
		{
			if (_updateFileInfo == null)
			{
				return false;
			}
			try
			{
				// Installs into the parent of the directory holding the entry assembly; for
				// example an app under "C:\A\bin" installs into "C:\A".
				var installDir = Directory.GetParent(Assembly.GetEntryAssembly().Location).Parent;
				if (installDir != null)
				{
					var installDirFullName = installDir.FullName;
					string updaterArguments = $"/silent /dir=\"{installDirFullName}\"";
					Logger.Info($"Update installer started with arguments: {updaterArguments}");
					// The installer gets the silent flag and the target directory; true means only
					// that the process was started.
					Process.Start(_updateFileInfo.FullName, updaterArguments);
					return true;
				}
			}
			catch (Exception e)
			{
				Logger.Error(e);
			}

			return false;
		}
	}
}
