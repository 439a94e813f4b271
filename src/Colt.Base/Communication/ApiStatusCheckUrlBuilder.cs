/*
 * Turns a service base URL into the address used to check whether the API is up, choosing the path
 * once from the account's server and the URL configuration.
 */
using Client.Core.Communication;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Communication
{
	internal class ApiStatusCheckUrlBuilder : IApiStatusCheckUrlBuilder
	{
		private readonly bool _isHttp;
		private readonly int _login;

		public ApiStatusCheckUrlBuilder(AccountInfo accountInfo, UrlConfigProvider urlConfigProvider)
		{
			_login = accountInfo.Login;
			// Fixed at construction, so a later change to the URL configuration does not switch
			// the path; for example "X" becomes "X/status" over HTTP and "X/signalr/hubs"
			// otherwise.
			_isHttp = ConfigReader.IsHttpConnection(accountInfo.Server, urlConfigProvider.UrlFileData);
		}

		public string BuildStatusUrl(string url)
		{
			return url + (_isHttp ? "/status" : "/signalr/hubs");
		}
	}
}
