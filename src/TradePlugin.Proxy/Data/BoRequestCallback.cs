using System;
using System.Runtime.Serialization;

namespace TradePlugin.Proxy.Data
{
	/// <summary>
	/// The proxy's answer to a request, matched to it by Guid: a ticket, or an error code.
	/// </summary>
	[DataContract]
	public class BoRequestCallback
	{
		[DataMember]
		public Guid Guid { get; set; }

		[DataMember]
		public bool IsError { get; set; }

		[DataMember]
		public RetCodes Error { get; set; }

		[DataMember]
		public string Message { get; set; }

		[DataMember]
		public long Ticket { get; set; }

		public static BoRequestCallback CreateError(Guid guid, RetCodes error, string message)
		{
			return new BoRequestCallback { Guid = guid, IsError = true, Error = error, Message = message };
		}
	}
}
