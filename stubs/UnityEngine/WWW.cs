// Stand-in for the Unity engine: WWW requests (HTTP GET/POST in the background, file:// read at once).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		readonly string url;
		byte[] data;
		string err;
		volatile bool done;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				try { data = File.ReadAllBytes(new Uri(url).LocalPath); }
				catch (Exception e) { err = e.Message; }
				done = true;
				return;
			}
			Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage r;
					if (postData == null) r = await http.GetAsync(url);
					else
					{
						var content = new ByteArrayContent(postData);
						content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
						r = await http.PostAsync(url, content);
					}
					using (r)
					{
						data = await r.Content.ReadAsByteArrayAsync();
						if ((int)r.StatusCode >= 400) err = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.Message; }
				done = true;
			});
		}

		public bool isDone => done;
		public string error => done ? err : null;
		public byte[] bytes => done && data != null ? data : new byte[0];
		public int bytesDownloaded => bytes.Length;
		public string text => Encoding.UTF8.GetString(bytes);

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(8, 8);
				t.LoadImage(bytes);
				t.name = Path.GetFileNameWithoutExtension(url.Split('?')[0]);
				return t;
			}
		}
	}
}
