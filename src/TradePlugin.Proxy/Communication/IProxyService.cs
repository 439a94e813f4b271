using System.ServiceModel;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Proxy.Communication
{
	/// <summary>
	/// The terminal's trade proxy, reached over a named pipe; it answers on the client's IProxyClient.
	/// </summary>
	[ServiceContract(CallbackContract = typeof(IProxyClient))]
	public interface IProxyService
	{
		[OperationContract]
		void Register();

		[OperationContract]
		ClientInfo GetClientInfo();

		[OperationContract]
		double GetBalance();

		[OperationContract]
		double GetFreeMargin();

		[OperationContract]
		bool Heartbeat();

		[OperationContract]
		int GetProcessId();

		/// <summary>
		/// The result comes back through IProxyClient.RequestCallback with the request's Guid.
		/// </summary>
		[OperationContract]
		void SendFxRequest(FxRequest request);
	}
}
