using System.Collections.Generic;
using System.Diagnostics;
using Colt.Base.Data;
using Colt.Base.Models;
using Colt.Base.ViewModels;
using Xunit;

namespace GarreLor.Tests
{
	/// <summary>
	/// MainWindowViewModel does not load under Mono (its SettingsControl is a WPF type), so these follow the
	/// window's jobs up to the events it reads.
	/// </summary>
	public class WindowTests
	{
		[Fact]
		public void SavedSettingsReachTheModelThatTheWindowFollows()
		{
			using (var client = new Client())
			{
				var model = client.Resolve<ISettingsModel>();
				Settings updated = null;
				model.Updated += settings => updated = settings;
				var saved = new Settings { TopmostType = TopmostType.Always, OneClickEnabled = false };

				client.Resolve<ISettingsViewModel>().Settings = saved;

				Assert.Same(saved, updated);
				Assert.Same(saved, client.Resolve<ISettingsModel>().Settings);
			}
		}

		[Fact]
		public void ForegroundTrackerReportsEachChangeOfTheTerminalOrTheProgramBeingInFront()
		{
			using (var client = new Client())
			{
				var tracker = client.Resolve<ForegroundTracker>();
				var changes = new List<bool>();
				tracker.IsForegroundChanged += changes.Add;

				tracker.Update((uint)Process.GetCurrentProcess().Id);
				tracker.Update((uint)Process.GetCurrentProcess().Id);
				tracker.Update(0);

				Assert.Equal(new[] { true, false }, changes);
				Assert.False(tracker.IsForeground);
			}
		}
	}
}
