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
		private readonly HostData _data;
		private readonly HttpListener _listener = new HttpListener();

		public ConfigurationServer(HostData data)
		{
			_data = data;
			Url = $"http://127.0.0.1:{data.Port}";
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
				var answer = Answer(context.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
				context.Response.StatusCode = answer == null ? 404 : 200;
				context.Response.ContentType = "application/json";
				var body = Encoding.UTF8.GetBytes(answer ?? "");
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		private string Answer(string[] path)
		{
			if (path.Length == 1 && path[0] == "status")
			{
				return "\"OK\"";
			}
			HostClient client;
			if (path.Length != 3 || !_data.Clients.TryGetValue(path[2], out client))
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
