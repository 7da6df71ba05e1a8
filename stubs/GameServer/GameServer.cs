// Stand-in for the game server (login, game and data server in one): not a rebuilt server.
// A minimal HTTP/1.1 server on a TcpListener. POSTs to any path (/login, /game, ...) are read as the
// client's HttpHandler writes them:
//   type=<sid>&data=<json>                                     (MessageController.encrypt == 0; data raw, not URL-encoded)
//   GZip of the UTF-8 JSON {"type":sid,"data":"<json>","signature":"<md5>"}   (encrypt == 1)
// the signature being the lower-case hex MD5 of UTF-8 (sid + data + secret), as Encryption.MakeMesssageCode.
// The sid gives the request name through the protocol map; AccountHandlers answers it with a plain
// UTF-8 JSON object (HTTP 200), or {"error":<int>,"message":"<text>"}.
// GETs under /data/ return the files of the resources folder (the client's data server address,
// where the login scene fetches the config version files).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Xml;

namespace GameServerStandIn
{
	public class GameServer
	{
		/// <summary>
		/// Default secret of the request signature: the value of MessageController.secret in src/MessageController.cs.
		/// The environment variable GAME_MESSAGE_SECRET replaces it.
		/// </summary>
		public const string DefaultSecret = "game_message_secret";

		public const string ControllerMapRelativePath = "Data/Config/ControllerMap.xml";
		public const string ServerSettingRelativePath = "Data/Config/ServerSetting.xml";

		private static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private readonly string host;
		private readonly int requestedPort;
		private readonly string resourcesRoot;
		private TcpListener listener;
		private Thread acceptThread;
		private volatile bool running;
		private readonly Dictionary<string, int> requestCounts = new Dictionary<string, int>(StringComparer.Ordinal);

		public ProtocolMap Map { get; private set; }
		public GameTables Tables { get; private set; }
		public GameState State { get; private set; }
		public AccountHandlers Handlers { get; private set; }
		public string Secret { get; set; }

		/// <summary>
		/// Writes one line a request (sid, name, ok or the error; a data file's path and size) to the console.
		/// </summary>
		public bool LogRequests { get; set; }

		/// <summary>
		/// The port listened on (the one asked for, or the one the system gave for port 0) once started.
		/// </summary>
		public int Port { get; private set; }

		public string Host
		{
			get { return host; }
		}

		/// <summary>
		/// With the protocol map that FindControllerMap finds.
		/// </summary>
		public GameServer(int port) : this(port, FindControllerMap())
		{
		}

		/// <param name="port">port to listen on; 0 lets the system choose (see Port after Start)</param>
		/// <param name="controllerMapPath">the protocol map; its folder's parent's parent is the resources root served under /data/</param>
		public GameServer(int port, string controllerMapPath) : this(port, controllerMapPath, "127.0.0.1")
		{
		}

		public GameServer(int port, string controllerMapPath, string host)
		{
			if (controllerMapPath == null || !File.Exists(controllerMapPath))
				throw new FileNotFoundException("protocol map not found (Resources/" + ControllerMapRelativePath + ")", controllerMapPath);
			this.host = host;
			requestedPort = port;
			Map = new ProtocolMap(controllerMapPath);
			Tables = new GameTables(Path.GetDirectoryName(Path.GetFullPath(controllerMapPath)));
			resourcesRoot = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(controllerMapPath)), "..", ".."));
			State = new GameState();
			Handlers = new AccountHandlers(this);
			string secret = Environment.GetEnvironmentVariable("GAME_MESSAGE_SECRET");
			Secret = string.IsNullOrEmpty(secret) ? DefaultSecret : secret;
		}

		/// <summary>
		/// The base address the client reaches, e.g. http://127.0.0.1:18080
		/// </summary>
		public string BaseUrl
		{
			get { return "http://" + host + ":" + Port; }
		}

		public void Start()
		{
			listener = new TcpListener(IPAddress.Parse(host), requestedPort);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			running = true;
			acceptThread = new Thread(AcceptLoop);
			acceptThread.IsBackground = true;
			acceptThread.Name = "GameServer accept";
			acceptThread.Start();
		}

		public void Stop()
		{
			running = false;
			if (listener != null)
			{
				listener.Stop();
				listener = null;
			}
			if (acceptThread != null)
			{
				acceptThread.Join(2000);
				acceptThread = null;
			}
		}

		#region Settings
		/// <summary>
		/// The protocol map to use when none is given: Resources/Data/Config/ControllerMap.xml next to the running
		/// assembly (test output, where the game project copies its Resources), else src/Resources/... found
		/// walking up from the assembly's folder or the current folder (dotnet run at the repo root).
		/// </summary>
		public static string FindControllerMap()
		{
			string local = Path.Combine(AppContext.BaseDirectory, "Resources", ControllerMapRelativePath);
			if (File.Exists(local))
				return Path.GetFullPath(local);
			foreach (string start in new string[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
			{
				DirectoryInfo dir = new DirectoryInfo(start);
				while (dir != null)
				{
					string candidate = Path.Combine(dir.FullName, "src", "Resources", ControllerMapRelativePath);
					if (File.Exists(candidate))
						return candidate;
					dir = dir.Parent;
				}
			}
			return null;
		}

		/// <summary>
		/// Host and port of ServerSetting.xml (next to the protocol map), the port replaced by the
		/// environment variable GAME_SERVER_PORT when set. Missing values keep the given defaults.
		/// </summary>
		public static void ReadSetting(string controllerMapPath, ref string host, ref int port)
		{
			string settingPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(controllerMapPath)), Path.GetFileName(ServerSettingRelativePath));
			if (File.Exists(settingPath))
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(settingPath);
				XmlNode node = doc.DocumentElement;
				if (node.Attributes["host"] != null)
					host = node.Attributes["host"].Value;
				int settingPort;
				if (node.Attributes["port"] != null && int.TryParse(node.Attributes["port"].Value, out settingPort))
					port = settingPort;
			}
			int envPort;
			if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out envPort))
				port = envPort;
		}
		#endregion

		#region HTTP
		private void AcceptLoop()
		{
			while (running)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					// Stop() closed the listener.
					return;
				}
				ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
			}
		}

		/// <summary>
		/// One request per connection: read it, answer, close (the answer says Connection: close).
		/// </summary>
		private void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					client.ReceiveTimeout = 30000;
					NetworkStream stream = client.GetStream();
					string method, path;
					Dictionary<string, string> headers;
					if (!ReadHead(stream, out method, out path, out headers))
						return;
					byte[] body = ReadBody(stream, headers);

					int status = 200;
					string contentType = "application/json; charset=utf-8";
					byte[] answer;
					if (method == "GET" && path.StartsWith("/data/", StringComparison.Ordinal))
					{
						answer = ReadDataFile(path.Substring("/data/".Length));
						contentType = "application/octet-stream";
						if (answer == null)
						{
							status = 404;
							answer = new byte[0];
						}
						if (LogRequests)
							Console.WriteLine("GET " + path + (status == 200 ? " -> " + answer.Length + " bytes" : " -> not found"));
					}
					else
					{
						answer = Encoding.UTF8.GetBytes(HandleBody(body).ToJsonString(writeOptions));
					}
					WriteAnswer(stream, status, contentType, answer);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("GameServer: " + ex.Message);
				}
			}
		}

		private static bool ReadHead(Stream stream, out string method, out string path, out Dictionary<string, string> headers)
		{
			method = null;
			path = null;
			headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			MemoryStream head = new MemoryStream();
			// The head ends at the first empty line (CR LF CR LF).
			uint last4 = 0;
			while (last4 != 0x0D0A0D0A)
			{
				int b = stream.ReadByte();
				if (b < 0)
					return false;
				head.WriteByte((byte)b);
				last4 = (last4 << 8) | (uint)b;
			}
			string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			if (lines.Length == 0)
				return false;
			string[] requestLine = lines[0].Split(' ');
			if (requestLine.Length < 2)
				return false;
			method = requestLine[0].ToUpperInvariant();
			path = requestLine[1];
			int query = path.IndexOf('?');
			if (query >= 0)
				path = path.Substring(0, query);
			for (int i = 1; i < lines.Length; i++)
			{
				int colon = lines[i].IndexOf(':');
				if (colon > 0)
					headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
			}
			return true;
		}

		private static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
		{
			string lengthText;
			int length;
			if (!headers.TryGetValue("Content-Length", out lengthText) || !int.TryParse(lengthText, out length) || length <= 0)
				return new byte[0];
			byte[] body = new byte[length];
			int read = 0;
			while (read < length)
			{
				int n = stream.Read(body, read, length - read);
				if (n <= 0)
					break;
				read += n;
			}
			if (read < length)
				Array.Resize(ref body, read);
			return body;
		}

		private static void WriteAnswer(Stream stream, int status, string contentType, byte[] body)
		{
			string reason = status == 200 ? "OK" : "Not Found";
			string head = "HTTP/1.1 " + status + " " + reason + "\r\n"
				+ "Content-Type: " + contentType + "\r\n"
				+ "Content-Length: " + body.Length + "\r\n"
				+ "Connection: close\r\n\r\n";
			byte[] headBytes = Encoding.ASCII.GetBytes(head);
			stream.Write(headBytes, 0, headBytes.Length);
			stream.Write(body, 0, body.Length);
			stream.Flush();
		}

		/// <summary>
		/// A file of the resources root by its relative path (as ConfigVersionManager asks for it), or null.
		/// </summary>
		private byte[] ReadDataFile(string relativePath)
		{
			string fullPath = Path.GetFullPath(Path.Combine(resourcesRoot, Uri.UnescapeDataString(relativePath)));
			if (!fullPath.StartsWith(resourcesRoot + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(fullPath))
				return null;
			return File.ReadAllBytes(fullPath);
		}
		#endregion

		#region Requests
		/// <summary>
		/// A decoded request: its sid, its name in the protocol map, and its data object.
		/// </summary>
		public class Request
		{
			public int Sid;
			public string Name;
			public JsonObject Data;
		}

		/// <summary>
		/// Decodes a request body (either form) and answers it. Public so that tests can call it without HTTP.
		/// </summary>
		public JsonObject HandleBody(byte[] body)
		{
			string sidText;
			string data;
			if (body.Length >= 2 && body[0] == 0x1f && body[1] == 0x8b)
			{
				JsonObject wrapper;
				try
				{
					wrapper = JsonNode.Parse(Gunzip(body)) as JsonObject;
				}
				catch (Exception)
				{
					wrapper = null;
				}
				if (wrapper == null || wrapper["type"] == null)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "request is not the signed form {type,data,signature}");
				sidText = JsonText(wrapper["type"]);
				data = wrapper["data"] == null ? string.Empty : JsonText(wrapper["data"]);
				string signature = wrapper["signature"] == null ? string.Empty : JsonText(wrapper["signature"]);
				if (!string.Equals(MakeSignature(sidText + data + Secret), signature, StringComparison.Ordinal))
					return AccountHandlers.Error(AccountHandlers.ErrorBadSignature, "bad signature");
			}
			else
			{
				string text = Encoding.UTF8.GetString(body);
				const string typePrefix = "type=";
				const string dataMark = "&data=";
				int dataAt = text.IndexOf(dataMark, StringComparison.Ordinal);
				if (!text.StartsWith(typePrefix, StringComparison.Ordinal) || dataAt < 0)
					return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "request is not type=<sid>&data=<json>");
				sidText = text.Substring(typePrefix.Length, dataAt - typePrefix.Length);
				data = text.Substring(dataAt + dataMark.Length);
			}

			Request request = new Request();
			if (!int.TryParse(sidText, out request.Sid))
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, "bad type: " + sidText);
			request.Name = Map.GetName(request.Sid);
			if (request.Name == null)
				return AccountHandlers.Error(AccountHandlers.ErrorUnknownRequest, "unknown request type " + request.Sid);
			try
			{
				request.Data = data.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(data) as JsonObject;
			}
			catch (Exception)
			{
				request.Data = null;
			}
			if (request.Data == null)
				return AccountHandlers.Error(AccountHandlers.ErrorBadRequest, request.Name + ": data is not a JSON object");
			lock (requestCounts)
			{
				int count;
				requestCounts.TryGetValue(request.Name, out count);
				requestCounts[request.Name] = count + 1;
			}
			JsonObject answer = Handlers.Handle(request);
			if (LogRequests)
				Console.WriteLine(request.Sid + " " + request.Name + (answer.ContainsKey("error") ? " -> error " + answer["error"] + ": " + answer["message"] : " -> ok"));
			return answer;
		}

		/// <summary>
		/// How many requests of the name were read so far.
		/// </summary>
		public int RequestCount(string name)
		{
			lock (requestCounts)
			{
				int count;
				return requestCounts.TryGetValue(name, out count) ? count : 0;
			}
		}

		private static string JsonText(JsonNode node)
		{
			JsonValue value = node as JsonValue;
			string text;
			if (value != null && value.TryGetValue<string>(out text))
				return text;
			return node.ToJsonString();
		}

		private static string Gunzip(byte[] body)
		{
			using (MemoryStream input = new MemoryStream(body))
			using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
			using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Lower-case hex MD5 of the UTF-8 bytes (the client's Encryption.MakeMesssageCode).
		/// </summary>
		public static string MakeSignature(string text)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
			StringBuilder builder = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
				builder.Append(b.ToString("x2"));
			return builder.ToString();
		}
		#endregion
	}
}
