using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TradePlugin.Proxy.Data;

namespace Client.Core.Communication
{
	public interface IApiStatusCheckUrlBuilder
	{
		string BuildStatusUrl(string url);
	}

	public interface IUrlFactory
	{
		/// <summary>
		/// The configuration server's base URL for the account's server.
		/// </summary>
		string GetBaseUrl();
	}

	public class UrlEntry
	{
		public string ServerPrefix { get; set; }
		public bool IsHttp { get; set; }
		public string Url { get; set; }
	}

	/// <summary>
	/// The URL list: one line a server, "prefix connection url", where the prefix is the start of the server's name
	/// ("*" for any other server) and the connection is http or signalr; lines that start with '#' are comments.
	/// </summary>
	public class UrlFileData
	{
		public UrlFileData(IEnumerable<UrlEntry> entries)
		{
			Entries = entries.ToList();
		}

		public IList<UrlEntry> Entries { get; }

		public UrlEntry Find(string server)
		{
			return Entries.FirstOrDefault(e => e.ServerPrefix != "*" && (server ?? "").StartsWith(e.ServerPrefix, StringComparison.OrdinalIgnoreCase))
				?? Entries.FirstOrDefault(e => e.ServerPrefix == "*");
		}
	}

	public class UrlConfigProvider
	{
		public UrlConfigProvider(string urls)
		{
			UrlFileData = new UrlFileData((urls ?? "")
				.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(line => line.Trim())
				.Where(line => line.Length > 0 && !line.StartsWith("#"))
				.Select(line => line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
				.Where(parts => parts.Length == 3)
				.Select(parts => new UrlEntry
				{
					ServerPrefix = parts[0],
					IsHttp = parts[1].Equals("http", StringComparison.OrdinalIgnoreCase),
					Url = parts[2]
				}));
		}

		public UrlFileData UrlFileData { get; }
	}

	public static class ConfigReader
	{
		/// <summary>
		/// A server with no entry is reached over HTTP.
		/// </summary>
		public static bool IsHttpConnection(string server, UrlFileData urlFileData)
		{
			return urlFileData.Find(server)?.IsHttp ?? true;
		}
	}

	/// <summary>
	/// The setting that points the client at another configuration server, such as one on this machine: the
	/// environment variable GARRELOR_CONFIGURATION_URL, else the first line of ConfigurationUrl.txt beside the program.
	/// </summary>
	public class OverrideUrlsSource
	{
		public const string EnvironmentVariable = "GARRELOR_CONFIGURATION_URL";
		public const string FileName = "ConfigurationUrl.txt";

		public string Url
		{
			get
			{
				var url = Environment.GetEnvironmentVariable(EnvironmentVariable);
				var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
				if (string.IsNullOrWhiteSpace(url) && File.Exists(file))
				{
					url = File.ReadLines(file).FirstOrDefault();
				}
				return string.IsNullOrWhiteSpace(url) ? null : url.Trim();
			}
		}
	}

	public class UrlFactory : IUrlFactory
	{
		private readonly UrlConfigProvider _urlConfigProvider;
		private readonly OverrideUrlsSource _overrideUrlsSource;
		private readonly AccountInfo _accountInfo;

		public UrlFactory(UrlConfigProvider urlConfigProvider, OverrideUrlsSource overrideUrlsSource, AccountInfo accountInfo)
		{
			_urlConfigProvider = urlConfigProvider;
			_overrideUrlsSource = overrideUrlsSource;
			_accountInfo = accountInfo;
		}

		public string GetBaseUrl()
		{
			var url = _overrideUrlsSource.Url ?? _urlConfigProvider.UrlFileData.Find(_accountInfo.Server)?.Url;
			return url?.TrimEnd('/');
		}
	}
}
