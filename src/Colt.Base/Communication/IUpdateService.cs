/*
 * Contract for checking for a newer client version, reporting it and downloading and installing
 * it; CheckForUpdate fills the version, description and URL properties that the rest read.
 */
using System;
using System.ComponentModel;
using Colt.Base.Models;

namespace Colt.Base.Communication
{
	public interface IUpdateService
	{
		event Action<Version> VersionUpdated;
		Version UpdateVersion { get; }
		Version CurrentVersion { get; }
		string UpdateDescription { get; }
		string UpdateURL { get; }
		bool UpdateAvailable { get; }
		bool UpdateRequested { get; set; }
		void CancelDownloading();
		/// <summary>
		/// Has the DoWork signature, so it is meant to run inside a BackgroundWorker and report
		/// success through the event arguments' Result.
		/// </summary>
		void DownloadAndInstallUpdateBackgroundWork(object sender, DoWorkEventArgs e);
		bool CheckForUpdate();
	}
}
