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
using Microsoft.Practices.Unity;
using Shared.Public;
using Shared.Public.GarreLor.Data;
using TradePlugin.Proxy.Communication;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Extensions
{
    public static class UnityExtensions
    {
        public static IUnityContainer CreateContainer(string url)
        {
            var container = new UnityContainer();

            // Each registration needs its own lifetime manager instance, so a factory is used; all
            // such types become container singletons.
            Func<LifetimeManager> newLifeTimeInstance = () => new ContainerControlledLifetimeManager();

            // data connections
            container.RegisterType<IProxyClient, ProxyClient>(newLifeTimeInstance());
            container.RegisterType<IProxyClientExt, ProxyClient>(newLifeTimeInstance());
            container.RegisterType<ProxyServiceFactory>(newLifeTimeInstance());
            // The proxy service is created and queried for client info during setup, so building
            // the container requires a reachable url.
            var proxyService = container.Resolve<ProxyServiceFactory>().CreateService(url);
            var clientInfo = proxyService.GetClientInfo();
            container.RegisterType<IClientConnection, RestClientConnection>(newLifeTimeInstance());
            container.RegisterType<IConfigurationClient<FxClientConfiguration>, FxRestClient>(newLifeTimeInstance());
            container.RegisterType<IConfigurationClient<UpdateInfo>, UpdateRestClient>(newLifeTimeInstance());
            container.RegisterType<IUrlFactory, UrlFactory>(newLifeTimeInstance());
            container.RegisterType<OverrideUrlsSource>(newLifeTimeInstance());
            container.RegisterType<IApiStatusCheckUrlBuilder, ApiStatusCheckUrlBuilder>(newLifeTimeInstance());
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
            container.RegisterType<IMainWindowViewModel, MainWindowViewModel>(newLifeTimeInstance());
            container.RegisterType<IDialogCoordinator, DialogCoordinator>(newLifeTimeInstance());
            container.RegisterType<IUpdateViewModel, UpdateViewModel>(newLifeTimeInstance());
            container.RegisterType<IUpdateService, UpdateService>(newLifeTimeInstance());
            container.RegisterType<IRequoteDialogViewModel, RequoteDialogViewModel>(newLifeTimeInstance());
            container.RegisterType<IEventAggregator, EventAggregator>(newLifeTimeInstance());
            container.RegisterType<RequoteDialog>(newLifeTimeInstance());

            // Repeats the earlier registration; the later one replaces it.
            container.RegisterType<IMainWindowViewModel, MainWindowViewModel>(newLifeTimeInstance());

            // Registered as instances so types such as SymbolSpy get the already created service
            // and client info.
            container.RegisterInstance(proxyService);
            container.RegisterInstance(clientInfo);
            container.RegisterInstance(clientInfo.AccountInfo);
            return container;
        }
    }
}
