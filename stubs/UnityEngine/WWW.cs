// Stand-in for the Unity engine's WWW: a real HTTP request (GET, or POST of a form), made at once in
// the constructor with a 5 s timeout, so it is done when constructed. The host name of the URL is
// first looked up in EngineHost.HostMap; a mapped host is replaced by its "127.0.0.1:port" (http).
// There are no asset bundles.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient _client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(5) };

		private readonly string _text = string.Empty;
		private string _error;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			string address = MapHost(url);
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, address);
				if (form != null)
				{
					request.Content = new FormUrlEncodedContent(form._fields);
				}
				using (HttpResponseMessage response = _client.Send(request))
				{
					using (StreamReader reader = new StreamReader(response.Content.ReadAsStream()))
					{
						_text = reader.ReadToEnd();
					}
					if (!response.IsSuccessStatusCode)
					{
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception exception)
			{
				_error = exception.Message;
			}
			if (_error != null)
			{
				Debug.LogWarning("WWW " + url + ": " + _error);
			}
		}

		private static string MapHost(string pUrl)
		{
			Uri uri;
			string mapped;
			if (Uri.TryCreate(pUrl, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(uri.Host) && EngineHost.HostMap.TryGetValue(uri.Host, out mapped))
			{
				return "http://" + mapped + uri.PathAndQuery;
			}
			return pUrl;
		}

		public bool isDone
		{
			get { return true; }
		}

		/// <summary>Null on success; else what went wrong (also for a status other than 2xx).</summary>
		public string error
		{
			get { return _error; }
		}

		public string text
		{
			get { return _text; }
		}

		/// <summary>Always null: no download is an asset bundle here (the error says so).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (_error == null)
				{
					_error = "no asset bundles";
				}
				return null;
			}
		}
	}
}
