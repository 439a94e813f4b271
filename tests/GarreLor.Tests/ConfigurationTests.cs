/*
 * Runs the configuration clients against the test Client, whose loopback server answers status and
 * configuration/fx/1001 by default. Each test edits that answer table, starts the connection
 * through Start, StartConnection or ConnectionStartEvent, and polls with WaitFor until the
 * expected configuration arrives.
 */
using System;
using System.Linq;
using System.Threading;
using Client.Core;
using Client.Core.Prism;
using Colt.Base.Communication;
using Microsoft.Practices.Prism.Events;
using Shared.Public;
using Shared.Public.GarreLor.Data;
using Xunit;

namespace GarreLor.Tests
{
	public class ConfigurationTests
	{
		[Fact]
		public void OneStartedConnectionFeedsTheFxAndTheUpdateClient()
		{
			using (var client = new Client())
			{
				// Client sets no update answer, so this one is added before Start; 1001 is the
				// login of the proxy double's account.
				client.Server.Answers["update/info/1001"] = "{\"Version\":\"2.0.0.0\",\"Url\":\"http://127.0.0.1/u.exe\"}";
				var fx = client.Resolve<IConfigurationClient<FxClientConfiguration>>();
				var update = client.Resolve<IConfigurationClient<UpdateInfo>>();
				FxClientConfiguration fxRaised = null;
				UpdateInfo updateRaised = null;
				fx.ConfigurationUpdated += configuration => fxRaised = configuration;
				update.ConfigurationUpdated += configuration => updateRaised = configuration;

				client.Resolve<IClientConnection>().Start();

				Client.WaitFor(() => fxRaised != null && updateRaised != null);
				Assert.Equal(new[] { "EURUSD", "GBPUSD", "XAUUSD" }, fxRaised.FxSymbols);
				Assert.Same(fxRaised, fx.ClientConfiguration);
				Assert.Equal("2.0.0.0", update.ClientConfiguration.Version);
			}
		}

		[Fact]
		public void FailedStatusCheckGivesNoConfiguration()
		{
			using (var client = new Client())
			{
				string ignored;
				// Without this entry the server answers status with 404.
				client.Server.Answers.TryRemove("status", out ignored);
				var fx = client.Resolve<IConfigurationClient<FxClientConfiguration>>();

				client.Resolve<IClientConnection>().Start();

				Client.WaitFor(() => client.Server.Requests.Contains("status"));
				// The pause leaves time for further requests. The Distinct check then shows that
				// only status was requested, possibly more than once, and never a configuration
				// path.
				Thread.Sleep(300);
				Assert.Null(fx.ClientConfiguration);
				Assert.Equal(new[] { "status" }, client.Server.Requests.Distinct());
			}
		}

		[Fact]
		public void ConnectionStartEventStartsTheConnection()
		{
			using (var client = new Client())
			{
				var fx = client.Resolve<IConfigurationClient<FxClientConfiguration>>();
				// The connection is resolved but not started, so the configuration can only come
				// from publishing the event, here with a null payload.
				client.Resolve<IClientConnection>();

				client.Resolve<IEventAggregator>().GetEvent<ConnectionStartEvent>().Publish(null);

				Client.WaitFor(() => fx.ClientConfiguration != null);
			}
		}

		[Fact]
		public void UpdateInfoFromTheServerOffersANewerVersion()
		{
			using (var client = new Client())
			{
				var updates = client.Resolve<IUpdateService>();
				var newer = new Version(updates.CurrentVersion.Major + 1, 0, 0, 0);
				client.Server.Answers["update/info/1001"] = $"{{\"Version\":\"{newer}\",\"Url\":\"http://127.0.0.1/u.exe\",\"Description\":\"Fixes\"}}";
				var update = client.Resolve<IConfigurationClient<UpdateInfo>>();

				client.StartConnection();
				Client.WaitFor(() => update.ClientConfiguration != null);

				Assert.True(updates.CheckForUpdate());
				Assert.True(updates.UpdateAvailable);
				Assert.Equal(newer, updates.UpdateVersion);
				Assert.Equal("Fixes", updates.UpdateDescription);
			}
		}

		[Fact]
		public void CheckForUpdateRefusesTheSameVersionAndMissingInfo()
		{
			using (var client = new Client())
			{
				var updates = client.Resolve<IUpdateService>();
				var update = client.Resolve<IConfigurationClient<UpdateInfo>>();
				// Before any update info has arrived, CheckForUpdate throws rather than returning
				// false.
				Assert.Throws<UpdateNotAvailableException>(() => updates.CheckForUpdate());

				client.Server.Answers["update/info/1001"] = $"{{\"Version\":\"{updates.CurrentVersion}\",\"Url\":\"http://127.0.0.1/u.exe\"}}";
				client.StartConnection();
				Client.WaitFor(() => update.ClientConfiguration != null);
				Assert.False(updates.CheckForUpdate());
				Assert.False(updates.UpdateAvailable);

				// This answer lacks the Url that the earlier one had, and both lacked a
				// Description, so the missing Url is what makes the higher version throw.
				client.Server.Answers["update/info/1001"] = "{\"Version\":\"99.0.0.0\"}";
				client.Resolve<IClientConnection>().Start();
				// ClientConfiguration is already set from the first answer, so the wait is on its
				// Version changing.
				Client.WaitFor(() => update.ClientConfiguration.Version == "99.0.0.0");
				Assert.Throws<UpdateNotAvailableException>(() => updates.CheckForUpdate());
			}
		}
	}
}
