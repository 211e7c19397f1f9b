// Engine stand-in: Unity's WWW -- a real HTTP GET in the background; GAME_SERVER_URL, when set, takes the place of every URL's scheme, host and port.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		/// <summary>
		/// Requests fail after 10 s of connecting or 30 s in all, with the exception's message as
		/// error; Unity's WWW has no timeout setting.
		/// </summary>
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(10) })
		{
			Timeout = TimeSpan.FromSeconds(30)
		};

		volatile bool done;
		byte[] body = new byte[0];
		string failure;
		Texture2D picture;

		public WWW(string url)
		{
			string target = Redirect(url);
			Task.Run(() => Fetch(target));
		}

		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return done ? failure : null; }
		}

		public int size
		{
			get { return done ? body.Length : 0; }
		}

		public string text
		{
			get { return done ? Encoding.UTF8.GetString(body) : string.Empty; }
		}

		// The size comes from the image header (PNG, GIF, JPEG); data that is no image gives Unity's small 8x8 stand-in.
		public Texture2D texture
		{
			get
			{
				if(!done)
					return null;
				if(picture == null)
				{
					int w, h;
					if(!ImageSize(body, out w, out h))
						w = h = 8;
					picture = new Texture2D(w, h);
				}
				return picture;
			}
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		internal static string Redirect(string url)
		{
			string serverBase = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if(string.IsNullOrEmpty(serverBase))
				return url;
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			int rest = scheme < 0 ? 0 : url.IndexOfAny(new[] { '/', '?' }, scheme + 3);
			string pathAndQuery = rest < 0 ? "/" : url.Substring(rest);
			if(pathAndQuery.StartsWith("?"))
				pathAndQuery = "/" + pathAndQuery;
			return serverBase.TrimEnd('/') + pathAndQuery;
		}

		async Task Fetch(string target)
		{
			try
			{
				using(HttpResponseMessage response = await client.GetAsync(target))
				{
					body = await response.Content.ReadAsByteArrayAsync();
					if(!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch(Exception e)
			{
				failure = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			done = true;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if(d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if(d.Length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
			{
				w = d[6] | (d[7] << 8);
				h = d[8] | (d[9] << 8);
				return w > 0 && h > 0;
			}
			if(d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
				return false;
			for(int i = 2; i + 9 < d.Length; )
			{
				if(d[i] != 0xFF)
					return false;
				int marker = d[i + 1];
				int len = (d[i + 2] << 8) | d[i + 3];
				if(marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = (d[i + 5] << 8) | d[i + 6];
					w = (d[i + 7] << 8) | d[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + len;
			}
			return false;
		}
	}
}
