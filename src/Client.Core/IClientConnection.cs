using System;

namespace Client.Core
{
	/// <summary>
	/// A connection to the configuration server; its clients receive configuration once it is started.
	/// </summary>
	public interface IClientConnection
	{
		void Start();
	}

	public interface IConfigurationClient<T>
	{
		/// <summary>
		/// Null until the first configuration has arrived.
		/// </summary>
		T ClientConfiguration { get; }

		event Action<T> ConfigurationUpdated;
	}
}
