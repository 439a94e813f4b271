/*
 * REST client for the FX configuration, addressed by the account login.
 */
using Client.Core;
using Client.Core.REST;
using JetBrains.Annotations;
using LogManager = NLog.LogManager;
using Shared.Public.GarreLor.Data;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Communication.Rest
{
	public class FxRestClient : RestClientBase<FxClientConfiguration>, IConfigurationClient<FxClientConfiguration>
	{
		/// <summary>
		/// The login goes into the resource path, so login 42 reads "configuration/fx/42".
		/// </summary>
		public FxRestClient(RestClientConnection restClientConnection, AccountInfo accountInfo) : base(restClientConnection, $"configuration/fx/{accountInfo.Login}")
		{
		}
	}
}
