/*
 * Keeps the client info that derived configuration storages read when building their data.
 */
using TradePlugin.Proxy.Data;

namespace Colt.Base.Storages
{
	internal abstract class ConfigurationStorageBase
	{
		protected ClientInfo ClientInfo { get; }

		protected ConfigurationStorageBase(ClientInfo clientInfo)
		{
			ClientInfo = clientInfo;
		}
	}
}
