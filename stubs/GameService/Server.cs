// Stand-in for the multiplayer game service: serves placeholder pictures and relays messages between the two players of a session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace GameService
{
	/// <summary>
	/// HTTP server on 127.0.0.1:port. GET /NAME serves a file; POST /write, /read and /leave relay
	/// raw JSON "message" values between the clientHashes of one gameSessionId.
	/// </summary>
	public class Server : IDisposable
	{
		private const int READ_WAIT_MS = 2000;

		private readonly HttpListener listener = new HttpListener();

		private readonly string filesDir;

		private readonly object gate = new object();

		// Per session: queued (sender, raw message) pairs, oldest first, and the players who left.
		private readonly Dictionary<string, List<KeyValuePair<string, string>>> queues = new Dictionary<string, List<KeyValuePair<string, string>>>();

		private readonly Dictionary<string, HashSet<string>> left = new Dictionary<string, HashSet<string>>();

		public Server(int port, string filesDir = null)
		{
			this.filesDir = Path.GetFullPath(filesDir ?? Path.Combine(AppContext.BaseDirectory, "files"));
			this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start()
		{
			this.listener.Start();
			Task.Run(this.AcceptLoop);
		}

		public void Dispose()
		{
			try { this.listener.Close(); } catch (Exception) { }
		}

		private async Task AcceptLoop()
		{
			while (this.listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = await this.listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => this.Handle(ctx));
			}
		}

		private async Task Handle(HttpListenerContext ctx)
		{
			try
			{
				string path = ctx.Request.Url.AbsolutePath;
				if (ctx.Request.HttpMethod == "GET") this.ServeFile(ctx, Uri.UnescapeDataString(path.TrimStart('/')));
				else
				{
					string body;
					using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = await reader.ReadToEndAsync();
					string session, client, message = null;
					using (JsonDocument doc = JsonDocument.Parse(body))
					{
						JsonElement root = doc.RootElement;
						session = root.GetProperty("gameSessionId").ToString();
						client = root.GetProperty("clientHash").ToString();
						if (root.TryGetProperty("message", out JsonElement m)) message = m.GetRawText();
					}
					switch (path)
					{
						case "/write": Reply(ctx, 200, this.Write(session, client, message)); break;
						case "/read": Reply(ctx, 200, await this.Read(session, client)); break;
						case "/leave": Reply(ctx, 200, this.Leave(session, client)); break;
						default: Reply(ctx, 404, "{\"errorCode\":404}"); break;
					}
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameService: " + e.Message);
				try { ctx.Response.Abort(); } catch (Exception) { }
			}
		}

		private string Write(string session, string client, string message)
		{
			lock (this.gate)
			{
				if (!this.queues.TryGetValue(session, out var queue)) this.queues[session] = queue = new List<KeyValuePair<string, string>>();
				queue.Add(new KeyValuePair<string, string>(client, message));
			}
			return "{\"errorCode\":0}";
		}

		private async Task<string> Read(string session, string client)
		{
			DateTime deadline = DateTime.UtcNow.AddMilliseconds(READ_WAIT_MS);
			while (true)
			{
				lock (this.gate)
				{
					// Leave wins over anything still queued from the player who left.
					if (this.left.TryGetValue(session, out var gone) && (gone.Count > 1 || !gone.Contains(client)))
						return "{\"errorCode\":5005,\"displayMsg\":\"Your opponent left the game\"}";
					if (this.queues.TryGetValue(session, out var queue))
					{
						int i = queue.FindIndex(entry => entry.Key != client);
						if (i >= 0)
						{
							string message = queue[i].Value;
							queue.RemoveAt(i);
							return "{\"errorCode\":0,\"message\":" + message + "}";
						}
					}
				}
				if (DateTime.UtcNow >= deadline) return "{\"errorCode\":5000}";
				await Task.Delay(25);
			}
		}

		private string Leave(string session, string client)
		{
			lock (this.gate)
			{
				if (!this.left.TryGetValue(session, out var gone)) this.left[session] = gone = new HashSet<string>();
				gone.Add(client);
			}
			return "{\"errorCode\":0}";
		}

		private void ServeFile(HttpListenerContext ctx, string name)
		{
			string file = Path.GetFullPath(Path.Combine(this.filesDir, name));
			if (!File.Exists(file))
			{
				Reply(ctx, 404, "Not found", "text/plain");
				return;
			}
			Send(ctx, 200, File.ReadAllBytes(file), "image/png");
		}

		private static void Reply(HttpListenerContext ctx, int status, string text, string type = "application/json")
		{
			Send(ctx, status, Encoding.UTF8.GetBytes(text), type);
		}

		private static void Send(HttpListenerContext ctx, int status, byte[] bytes, string type)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1 || !int.TryParse(args[0], out int port))
			{
				Console.Error.WriteLine("usage: GameService PORT [FILESDIR]");
				return 2;
			}
			using (Server server = new Server(port, args.Length > 1 ? args[1] : null))
			{
				server.Start();
				Console.WriteLine("GameService listening on http://127.0.0.1:" + port + "/");
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
