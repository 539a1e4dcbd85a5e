// Stand-in for the game's settings and install-tracking server: a small HTTP server on 127.0.0.1. A GET on a
// path containing "callhome" answers the settings document kept in SettingsFile (JSON); a POST on a path
// containing "track-install" records and prints the form body and answers "OK"; anything else is 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class SettingsServer
{
	private static HttpListener _listener;
	private static int _port;

	/// <summary>The settings document; by default settings.json in the SettingsServer folder beside this assembly.</summary>
	public static string SettingsFile { get; set; } =
		Path.Combine(Path.GetDirectoryName(typeof(SettingsServer).Assembly.Location), "SettingsServer", "settings.json");

	/// <summary>The form bodies of the install-tracking posts received, in order.</summary>
	public static List<string> TrackedInstalls = new List<string>();

	/// <summary>Starts listening on 127.0.0.1 (port 0 picks a free port) and returns the port.</summary>
	public static int Start(int port = 0)
	{
		if (_listener != null)
		{
			return _port;
		}
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}

		_listener = new HttpListener();
		_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		_listener.Start();
		_port = port;
		_listener.BeginGetContext(OnRequest, _listener);
		return port;
	}

	public static void Stop()
	{
		if (_listener != null)
		{
			_listener.Close();
			_listener = null;
		}
	}

	private static void OnRequest(IAsyncResult pResult)
	{
		HttpListener listener = (HttpListener)pResult.AsyncState;
		HttpListenerContext context;
		try
		{
			context = listener.EndGetContext(pResult);
		}
		catch (Exception)
		{
			// The listener was stopped.
			return;
		}
		listener.BeginGetContext(OnRequest, listener);

		HttpListenerRequest request = context.Request;
		string path = request.Url.AbsolutePath;
		int status = 200;
		string contentType = "text/plain";
		string body;
		if (request.HttpMethod == "GET" && path.Contains("callhome"))
		{
			contentType = "application/json";
			body = File.ReadAllText(SettingsFile);
		}
		else if (request.HttpMethod == "POST" && path.Contains("track-install"))
		{
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				string form = reader.ReadToEnd();
				lock (TrackedInstalls)
				{
					TrackedInstalls.Add(form);
				}
				Console.WriteLine("Settings server: install tracked: " + form);
			}
			body = "OK";
		}
		else
		{
			status = 404;
			body = "Not found";
		}

		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = contentType + "; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
