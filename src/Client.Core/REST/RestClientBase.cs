/*
 * Each subclass registers its Poll with the shared RestClientConnection when it is built. On every
 * poll the connection hands over its WebClient and base URL, and the downloaded JSON is stored as
 * ClientConfiguration, then goes to ConfigurationUpdated subscribers and then to
 * HandleConfiguration.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace Client.Core.REST
{
	/// <summary>
	/// Reads its configuration as JSON from its path under the server's base URL, whenever its connection polls.
	/// </summary>
	public abstract class RestClientBase<T> : IConfigurationClient<T> where T : class
	{
		private readonly string _path;

		protected RestClientBase(RestClientConnection connection, string path)
		{
			Connection = connection;
			// Poll adds the '/' itself, so "config" and "/config" both yield baseUrl + "/config".
			_path = path.TrimStart('/');
			connection.Add(Poll);
		}

		protected RestClientConnection Connection { get; }

		public T ClientConfiguration { get; private set; }

		public event Action<T> ConfigurationUpdated = configuration => { };

		private void Poll(WebClient webClient, string baseUrl)
		{
			var configuration = JsonConvert.DeserializeObject<T>(webClient.DownloadString(baseUrl + "/" + _path));
			ClientConfiguration = configuration;
			ConfigurationUpdated(configuration);
			HandleConfiguration(configuration);
		}

		protected virtual void HandleConfiguration(T clientConfiguration)
		{
		}
	}
}
