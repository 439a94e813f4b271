/*
 * Contract for showing progress for a request keyed by its Guid, receiving that request's
 * callback, and asking the user for an awaitable confirmation.
 */
using Colt.Base.ViewModels;
using System.Threading.Tasks;
using System;
using TradePlugin.Proxy.Data;

namespace Colt.Base.ViewModels
{
    public interface IProgressViewModel
    {
        void ShowProgress(Guid requestGuid, string requestLocalizedString);

        void Callback(FxRequest request, BoRequestCallback callback);

        Task<Boolean> Confirm(String requestLocalizedString);
    }
}
