using System.Runtime.Serialization;

namespace TradePlugin.Proxy.Data
{
	[DataContract]
	public class AccountInfo
	{
		[DataMember]
		public int Login { get; set; }

		[DataMember]
		public string Server { get; set; }

		[DataMember]
		public string Language { get; set; }
	}

	/// <summary>
	/// The account and the symbols it may trade.
	/// </summary>
	[DataContract]
	public class ClientInfo
	{
		[DataMember]
		public AccountInfo AccountInfo { get; set; }

		[DataMember]
		public AmountInfo[] Symbols { get; set; }
	}

	/// <summary>
	/// A symbol's trade limits: Min, Max and Step are lots.
	/// </summary>
	[DataContract]
	public class AmountInfo
	{
		[DataMember]
		public string Symbol { get; set; }

		[DataMember]
		public decimal Min { get; set; }

		[DataMember]
		public decimal Max { get; set; }

		[DataMember]
		public decimal Step { get; set; }

		[DataMember]
		public int Digits { get; set; }

		[DataMember]
		public string CurrencyMargin { get; set; }

		[DataMember]
		public string CurrencyProfit { get; set; }

		public override string ToString()
		{
			return Symbol;
		}
	}

	[DataContract]
	public class Trade
	{
		[DataMember]
		public long Ticket { get; set; }
	}
}
