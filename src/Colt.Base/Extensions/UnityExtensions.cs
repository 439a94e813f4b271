/*
 * Builds the application's Unity container around a proxy service. Registration order matters
 * because the service is created partway through: ProxyClient and ProxyServiceFactory are
 * registered first so that the factory can be resolved. The service's client info is then fetched
 * at once, and it and its account info are registered as instances at the end. Most types are
 * per-container singletons through ContainerControlledLifetimeManager.
 */
using System;
using Client.Core;
using Client.Core.Communication;
using Client.Core.REST;
using Colt.Base.Communication;
using Colt.Base.Communication.Rest;
using Colt.Base.Hooking;
using Colt.Base.Models;
using Colt.Base.Properties;
using Colt.Base.Storages;
using Colt.Base.ViewModels;
using Colt.Base.Views;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Events;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Shared.Public;
using Shared.Public.GarreLor.Data;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Extensions
{
    public static class UnityExtensions
    {
        public static IUnityContainer CreateContainer(this string url)
        {
            // The lambda runs inside the other overload once ProxyClient and ProxyServiceFactory
            // are registered, so the factory resolves with its dependencies and creates the
            // service for this URL.
            return CreateContainer(container => container.Resolve<ProxyServiceFactory>().CreateService(url));
        }

        /// <summary>
        /// Builds the container around the proxy service that createService makes.
        /// </summary>
        internal static IUnityContainer CreateContainer(Func<IUnityContainer, IProxyService> createService)
        {
            var container = new UnityContainer();

            // Makes a fresh manager for each call, because one lifetime manager instance cannot
            // back two registrations.
            Func<ITypeLifetimeManager> newLifeTimeInstance = () => new ContainerControlledLifetimeManager();

            // data connections: the WCF callback object, the models' client and the one App uses are one ProxyClient
            container.RegisterType<ProxyClient>(newLifeTimeInstance());
            container.RegisterType<IProxyClient, ProxyClient>();
            container.RegisterType<IProxyClientExt, ProxyClient>();
            container.RegisterType<ProxyServiceFactory>(newLifeTimeInstance());
            // Any exception from creating the service or from GetClientInfo propagates, and no
            // container is returned.
            var proxyService = createService(container);
            var clientInfo = proxyService.GetClientInfo();
            container.RegisterType<RestClientConnection>(newLifeTimeInstance());
            // Like the proxy client mappings, this interface resolves through the singleton
            // RestClientConnection registration.
            container.RegisterType<IClientConnection, RestClientConnection>();
            container.RegisterType<IConfigurationClient<FxClientConfiguration>, FxRestClient>(newLifeTimeInstance());
            container.RegisterType<IConfigurationClient<UpdateInfo>, UpdateRestClient>(newLifeTimeInstance());
            container.RegisterType<IUrlFactory, UrlFactory>(newLifeTimeInstance());
            container.RegisterType<OverrideUrlsSource>(newLifeTimeInstance());
            container.RegisterType<IApiStatusCheckUrlBuilder, ApiStatusCheckUrlBuilder>(newLifeTimeInstance());
            // UrlConfigProvider gets the Urls resource string as its constructor argument instead
            // of resolved parameters.
            container.RegisterType<UrlConfigProvider>(newLifeTimeInstance(), new InjectionConstructor(Resources.Urls));
            container.RegisterType<IFxConfigurationStorage, FxConfigurationStorage>(newLifeTimeInstance());
            // symbol spy
            container.RegisterType<ISymbolSpy, SymbolSpy>(newLifeTimeInstance());
            // models
            container.RegisterType<QuotesModel>(newLifeTimeInstance());
            container.RegisterType<ForexTradeModel>(newLifeTimeInstance());
            container.RegisterType<ForegroundTracker>(newLifeTimeInstance());
            container.RegisterType<ServerTimeModel>(newLifeTimeInstance());
            container.RegisterType<ISettingsModel, SettingsModel>(newLifeTimeInstance());
            // view models
            container.RegisterType<ISettingsViewModel, SettingsViewModel>();
            container.RegisterType<IProgressViewModel, ProgressViewModel>(newLifeTimeInstance());
            container.RegisterType<MainWindowViewModel>(newLifeTimeInstance());
            container.RegisterType<IDialogCoordinator, DialogCoordinator>(newLifeTimeInstance());
            container.RegisterType<IUpdateViewModel, UpdateViewModel>(newLifeTimeInstance());
            container.RegisterType<IUpdateService, UpdateService>(newLifeTimeInstance());
            container.RegisterType<IRequoteDialogViewModel, RequoteDialogViewModel>(newLifeTimeInstance());
            container.RegisterType<IEventAggregator, EventAggregator>(newLifeTimeInstance());
            container.RegisterType<RequoteDialog>(newLifeTimeInstance());

            // The window's view model is the one MainWindowViewModel that ProgressViewModel resolves.
            container.RegisterType<IMainWindowViewModel, MainWindowViewModel>();

            // These resolve to these exact objects; SymbolSpy's constructor, for one, takes
            // ClientInfo and IProxyService.
            container.RegisterInstance(proxyService);
            container.RegisterInstance(clientInfo);
            container.RegisterInstance(clientInfo.AccountInfo);
            return container;
        }
    }
}
