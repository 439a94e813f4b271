// Stand-in for the configuration server: HTTP on 127.0.0.1, from the data file.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Hosts
{
	/// <summary>
	/// Serves status, configuration/fx/{login} and update/info/{login}; 404 for any other path or login.
	/// </summary>
	public class ConfigurationServer : IDisposable
	{
		private readonly Func<string, string> _answer;
		private readonly HttpListener _listener = new HttpListener();

		public ConfigurationServer(HostData data) : this($"http://127.0.0.1:{data.Port}", path => Answer(data, path))
		{
		}

		/// <summary>
		/// Answers each path, without its leading '/', with the JSON that the function gives; 404 where it gives null.
		/// </summary>
		public ConfigurationServer(string url, Func<string, string> answer)
		{
			_answer = answer;
			Url = url;
			_listener.Prefixes.Add(Url + "/");
			_listener.Start();
			Task.Run(() => Serve());
		}

		public string Url { get; }

		private void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				var answer = _answer(context.Request.Url.AbsolutePath.Substring(1));
				context.Response.StatusCode = answer == null ? 404 : 200;
				context.Response.ContentType = "application/json";
				var body = Encoding.UTF8.GetBytes(answer ?? "");
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		private static string Answer(HostData data, string relativePath)
		{
			var path = relativePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (path.Length == 1 && path[0] == "status")
			{
				return "\"OK\"";
			}
			HostClient client;
			if (path.Length != 3 || !data.Clients.TryGetValue(path[2], out client))
			{
				return null;
			}
			if (path[0] == "configuration" && path[1] == "fx")
			{
				return JsonConvert.SerializeObject(client.Fx);
			}
			if (path[0] == "update" && path[1] == "info")
			{
				return JsonConvert.SerializeObject(client.Update);
			}
			return null;
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}
}
