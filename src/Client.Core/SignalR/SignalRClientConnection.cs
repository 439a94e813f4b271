/*
 * The hub connection is built once from the base URL the factory gives at construction, so later
 * URL changes do not reach it. Each client base creates a proxy for its hub name, which SignalR
 * expects before Start, and stores whatever the hub's ConfigurationUpdated call carries before
 * raising its own event.
 */
using System;
using Client.Core.Communication;
using Microsoft.AspNet.SignalR.Client;

namespace Client.Core.SignalR
{
	public class SignalRClientConnection : IClientConnection
	{
		public SignalRClientConnection(IUrlFactory urlFactory)
		{
			HubConnection = new HubConnection(urlFactory.GetBaseUrl());
		}

		public HubConnection HubConnection { get; }

		public void Start()
		{
			HubConnection.Start();
		}
	}

	/// <summary>
	/// Receives its configuration from the hub's ConfigurationUpdated calls.
	/// </summary>
	public abstract class SignalRClientBase<T> : IConfigurationClient<T>
	{
		protected SignalRClientBase(SignalRClientConnection connection, string hubName)
		{
			connection.HubConnection.CreateHubProxy(hubName).On<T>("ConfigurationUpdated", configuration =>
			{
				ClientConfiguration = configuration;
				ConfigurationUpdated(configuration);
			});
		}

		public T ClientConfiguration { get; private set; }

		public event Action<T> ConfigurationUpdated = configuration => { };
	}
}
