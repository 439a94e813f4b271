/*
 * Checks the container's registrations: one ProxyClient instance serves its own type and both
 * proxy interfaces, RestClientConnection is the IClientConnection, and AccountInfo carries the
 * proxy double's login 1001.
 */
using Client.Core;
using Client.Core.REST;
using Colt.Base.Communication;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;
using Xunit;

namespace GarreLor.Tests
{
	public class ContainerTests
	{
		[Fact]
		public void StartJoinsOneProxyClientAndOneConnectionAroundTheProxyService()
		{
			using (var client = new Client())
			{
				var proxyClient = client.Resolve<ProxyClient>();
				Assert.Same(proxyClient, client.Resolve<IProxyClient>());
				Assert.Same(proxyClient, client.Resolve<IProxyClientExt>());
				Assert.Same(client.Resolve<RestClientConnection>(), client.Resolve<IClientConnection>());
				Assert.Equal(1001, client.Resolve<AccountInfo>().Login);
			}
		}
	}
}
