/*
 * A forex order carried over WCF. Create stamps it with a fresh Guid and the creation time, and
 * that Guid is what pairs it with the proxy's BoRequestCallback. ToString gives a one-line form of
 * every field.
 */
using System;
using System.Runtime.Serialization;
using Shared.Public;

namespace TradePlugin.Proxy.Data
{
	/// <summary>
	/// A forex order: Amount in lots, StopLoss and TakeProfit as price distances from Price.
	/// </summary>
	[DataContract]
	public class FxRequest
	{
		[DataMember]
		public Guid Guid { get; set; }

		[DataMember]
		public TradeAction Action { get; set; }

		[DataMember]
		public string Symbol { get; set; }

		[DataMember]
		public decimal Amount { get; set; }

		[DataMember]
		public decimal Price { get; set; }

		[DataMember]
		public decimal StopLoss { get; set; }

		[DataMember]
		public decimal TakeProfit { get; set; }

		[DataMember]
		public DateTime Created { get; set; }

		public static FxRequest Create(TradeAction action, decimal amount, string symbol, decimal price, decimal stopLoss, decimal takeProfit)
		{
			// Each call yields a new Guid, so two otherwise equal orders stay apart, and Created
			// is local time, not UTC.
			return new FxRequest
			{
				Guid = Guid.NewGuid(),
				Action = action,
				Amount = amount,
				Symbol = symbol,
				Price = price,
				StopLoss = stopLoss,
				TakeProfit = takeProfit,
				Created = DateTime.Now
			};
		}

		public override string ToString()
		{
			return $"{Guid} {Action} {Symbol} {Amount} at {Price}, SL {StopLoss}, TP {TakeProfit}";
		}
	}
}
