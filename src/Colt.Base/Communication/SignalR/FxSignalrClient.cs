/*
 * SignalR client for the FX configuration, bound to the hub named "FxConfigurationHub".
 */
using Client.Core;
using Client.Core.SignalR;
using Shared.Public.GarreLor.Data;

namespace Colt.Base.Communication.SignalR
{
	internal class FxSignalrClient : SignalRClientBase<FxClientConfiguration>, IConfigurationClient<FxClientConfiguration>
	{
		public FxSignalrClient(SignalRClientConnection signalClientConnection) : base(signalClientConnection, "FxConfigurationHub")
		{
		}
	}
}
