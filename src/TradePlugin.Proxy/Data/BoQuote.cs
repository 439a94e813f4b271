using System.Runtime.Serialization;

namespace TradePlugin.Proxy.Data
{
	/// <summary>
	/// A symbol's prices, the margin one lot needs and the account money one lot gains or loses per price unit.
	/// </summary>
	[DataContract]
	public class BoQuote
	{
		[DataMember]
		public string Symbol { get; set; }

		[DataMember]
		public decimal Bid { get; set; }

		[DataMember]
		public decimal Ask { get; set; }

		[DataMember]
		public decimal MarginRequired { get; set; }

		[DataMember]
		public decimal DeltaPerLot { get; set; }

		public override string ToString()
		{
			return $"{Symbol} {Bid}/{Ask}, margin {MarginRequired}, delta {DeltaPerLot}";
		}
	}
}
