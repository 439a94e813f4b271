/*
 * Opens a duplex named-pipe channel to the proxy service with a ProxyClient-style callback object
 * and registers it before handing the channel back.
 */
using JetBrains.Annotations;
using System.ServiceModel;
using TradePlugin.Proxy.Communication;
using LogManager = NLog.LogManager;

namespace Colt.Base.Communication
{
	internal class ProxyServiceFactory
	{
		private static readonly NLog.Logger Logger = LogManager.GetLogger("ProxyServiceFactory");

		private readonly IProxyClient _client;

		public ProxyServiceFactory([NotNull] IProxyClient client)
		{
			_client = client;
		}

		public IProxyService CreateService(string url)
		{
			// The InstanceContext wraps the callback client so the service can call back over the
			// same channel; the url must be a named-pipe address for this binding.
			var factory = new DuplexChannelFactory<IProxyService>(new InstanceContext(_client), new NetNamedPipeBinding(), url);

			Logger.Debug("Creating ProxyService at '{0}'", url);
			var service = factory.CreateChannel();

			Logger.Debug("Registering at ProxyService");
			// Registration happens before returning, so callers always get a registered channel; a
			// failure here throws out of CreateService.
			service.Register();
			Logger.Info("Registered at ProxyService");

			return service;
		}
	}
}
