// Stand-in for the hosts of the GarreLor client that cannot be had here: the trading terminal's trade proxy
// (ProxyService) and the configuration server (ConfigurationServer), both from a data file.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using Client.Core.Communication;
using Newtonsoft.Json;
using Shared.Public;
using Shared.Public.GarreLor.Data;
using TradePlugin.Proxy.Data;

namespace Hosts
{
	/// <summary>
	/// AmountInfo is a data contract, so the JSON reader takes only its data members.
	/// </summary>
	public class HostSymbol : AmountInfo
	{
		[DataMember] public decimal Bid { get; set; }
		[DataMember] public decimal Ask { get; set; }
		[DataMember] public decimal MarginRequired { get; set; }
		[DataMember] public decimal DeltaPerLot { get; set; }
	}

	public class HostClient
	{
		public FxClientConfiguration Fx { get; set; }
		public UpdateInfo Update { get; set; }
	}

	public class HostData
	{
		public int Port { get; set; }
		public AccountInfo Account { get; set; }
		public double Balance { get; set; }
		public double FreeMargin { get; set; }
		/// <summary>
		/// How far the price may have moved from a request's price before the request is requoted.
		/// </summary>
		public decimal Deviation { get; set; }
		public List<HostSymbol> Symbols { get; set; }
		public Dictionary<string, HostClient> Clients { get; set; }
	}

	public static class Program
	{
		/// <summary>
		/// Hosts data-file [client-program]: with a client program, the proxy and the server run until it ends;
		/// without, the configuration server runs alone until Enter.
		/// </summary>
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: Hosts data-file [client-program]");
				return 2;
			}
			var data = JsonConvert.DeserializeObject<HostData>(File.ReadAllText(args[0]));
			using (var server = new ConfigurationServer(data))
			{
				if (args.Length < 2)
				{
					Console.WriteLine($"Configuration server on {server.Url}; Enter ends it.");
					if (Console.ReadLine() == null)
					{
						Thread.Sleep(Timeout.Infinite);
					}
					return 0;
				}
				var pipeUrl = "net.pipe://localhost/garrelor/" + Guid.NewGuid().ToString("N");
				using (var service = new ProxyService(data))
				{
					var host = new ServiceHost(service);
					host.AddServiceEndpoint(typeof(TradePlugin.Proxy.Communication.IProxyService), new NetNamedPipeBinding(), pipeUrl);
					host.Open();
					var start = new ProcessStartInfo(args[1], pipeUrl) { UseShellExecute = false };
					start.EnvironmentVariables[OverrideUrlsSource.EnvironmentVariable] = server.Url;
					using (var client = Process.Start(start))
					{
						client.WaitForExit();
						return client.ExitCode;
					}
				}
			}
		}
	}
}
