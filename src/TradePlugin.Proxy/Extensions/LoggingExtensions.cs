using System.IO;
using System.Reflection;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace TradePlugin.Proxy.Extensions
{
	public static class LoggingExtensions
	{
		/// <summary>
		/// Sends every log level from Debug up to a file named after the assembly, beside it.
		/// </summary>
		public static void InitLogging(this Assembly assembly)
		{
			var name = assembly.GetName().Name;
			var target = new FileTarget("file")
			{
				FileName = Path.Combine(Path.GetDirectoryName(assembly.Location) ?? ".", name + ".log"),
				Layout = "${longdate} ${level:uppercase=true} ${logger} ${message} ${exception:format=tostring}"
			};
			var configuration = new LoggingConfiguration();
			configuration.AddRule(LogLevel.Debug, LogLevel.Fatal, target);
			LogManager.Configuration = configuration;
		}
	}
}
