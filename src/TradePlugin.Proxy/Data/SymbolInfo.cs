/*
 * Data contracts for one symbol's settings: its name, its lot limits as AmountInfo, and
 * IntervalPayout entries that each hold an AmountRange with a Min and a Max.
 */
using System.Runtime.Serialization;

namespace TradePlugin.Proxy.Data
{
	[DataContract]
	public class SymbolInfo
	{
		[DataMember]
		public SymbolConfiguration Configuration { get; set; }

		[DataMember]
		public AmountInfo AmountInfo { get; set; }

		[DataMember]
		public IntervalPayout[] IntervalPayouts { get; set; }
	}

	[DataContract]
	public class SymbolConfiguration
	{
		[DataMember]
		public string Name { get; set; }
	}

	[DataContract]
	public class IntervalPayout
	{
		[DataMember]
		public AmountRange AmountRange { get; set; }
	}

	[DataContract]
	public class AmountRange
	{
		[DataMember]
		public decimal Min { get; set; }

		[DataMember]
		public decimal Max { get; set; }
	}
}
