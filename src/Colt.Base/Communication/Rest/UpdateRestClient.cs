/*
 * REST client for update information, addressed per account login, that resets the connection's
 * polling period once a configuration arrives.
 */
using Client.Core.REST;
using JetBrains.Annotations;
using Shared.Public;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Communication.Rest
{
	public class UpdateRestClient : RestClientBase<UpdateInfo>
	{
		public UpdateRestClient(RestClientConnection restClientConnection, AccountInfo accountInfo) : base(restClientConnection, $"/update/info/{accountInfo.Login}")
		{

		}

		protected override void HandleConfiguration(UpdateInfo clientConfiguration)
		{
			// The received update data is ignored here; only the connection's period is set to
			// 100000.
			Connection.UpdatePeriod(100000);
		}
	}
}
