/*
 * Keeps the FX subset of the client's symbols, recomputed from the configuration client at
 * construction and on each of its updates, then notifies subscribers through ConfigurationUpdated.
 */
using System.Collections.Generic;
using System.Linq;
using TradePlugin.Proxy.Data;
using Client.Core;
using Shared.Public.GarreLor.Data;

namespace Colt.Base.Storages
{
	internal class FxConfigurationStorage : ConfigurationStorageBase, IFxConfigurationStorage
	{
		/// <summary>
		/// Starts with an empty handler so the event can be raised without a null check.
		/// </summary>
		public event System.Action ConfigurationUpdated = () => { };

		private List<AmountInfo> _fxAmountInfos = new List<AmountInfo>();

		public FxConfigurationStorage(IConfigurationClient<FxClientConfiguration> configurationClient, ClientInfo clientInfo)
			: base(clientInfo)
		{
			configurationClient.ConfigurationUpdated += OnConfigurationUpdated;
			// Applies the current configuration at once so the list is filled before any update
			// arrives.
			OnConfigurationUpdated(configurationClient.ClientConfiguration);
		}

		private void OnConfigurationUpdated(FxClientConfiguration clientConfiguration)
		{
			if (clientConfiguration != null)
				_fxAmountInfos = ClientInfo.Symbols?.Where(p => clientConfiguration.FxSymbols.Any(i => p.Symbol.Equals(i))).ToList();

			// Raised even for a null configuration, in which case the previous list stays.
			ConfigurationUpdated();
		}

		public List<AmountInfo> GetFxSymbols()
		{
			return _fxAmountInfos;
		}
	}
}
