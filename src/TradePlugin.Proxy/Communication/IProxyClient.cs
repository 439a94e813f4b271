/*
 * WCF callback operations, all one-way, so the proxy sends each one without waiting for the client
 * to handle it. RequestCallback carries the answer to IProxyService.SendFxRequest, matched by
 * Guid; the others push trades, account money, quotes, time and shutdown.
 */
using System;
using System.ServiceModel;
using TradePlugin.Proxy.Data;

namespace TradePlugin.Proxy.Communication
{
	/// <summary>
	/// The client's side of the proxy service: everything the terminal pushes.
	/// </summary>
	public interface IProxyClient
	{
		[OperationContract(IsOneWay = true)]
		void UpdateTrades(Trade[] trades);

		[OperationContract(IsOneWay = true)]
		void UpdateBalance(double balance);

		[OperationContract(IsOneWay = true)]
		void UpdateFreeMargin(double freeMargin);

		[OperationContract(IsOneWay = true)]
		void Shutdown();

		[OperationContract(IsOneWay = true)]
		void RequestCallback(BoRequestCallback callback);

		[OperationContract(IsOneWay = true)]
		void UpdatePrice(BoQuote quote);

		[OperationContract(IsOneWay = true)]
		void UpdateTimeOffset(TimeSpan timeOffset);

		[OperationContract(IsOneWay = true)]
		void UpdateTimeCurrent(TimeSpan time);
	}
}
