// Stand-in for the game's HTTP server (the Kiwi protocol of src/SP/Kiwi.cs), on 127.0.0.1.
// Kiwi posts {userId, osType, clientVersion, sendData} (JSON, or the same as form fields), where sendData is the
// JSON of {"REQUEST_TIME":{}, "REQUEST_VERSION":{}, ...}. The answer is one SP.RESPONSE: RESPONSE_COMMON always,
// RESPONSE_TIME {time: epoch seconds now} and RESPONSE_VERSION {serverVersion} when asked for.
// Usage: GameServer [--port 8080] [--version 1.0]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

public static class Program {
	public static int Main(string[] args) {
		int port = 8080;
		string version = "1.0";
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
			else if (args[i] == "--version") version = args[i + 1];
			else { Console.Error.WriteLine("usage: GameServer [--port N] [--version V]"); return 2; }
		}
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("GameServer on http://127.0.0.1:" + port + "/ version " + version);
		while (true) {
			HttpListenerContext context = listener.GetContext();
			byte[] answer;
			try {
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				answer = Encoding.UTF8.GetBytes(Answer(body, context.Request.ContentType, version));
				context.Response.ContentType = "text/json";
			} catch (Exception e) {
				context.Response.StatusCode = 400;
				answer = Encoding.UTF8.GetBytes(e.Message);
			}
			context.Response.ContentLength64 = answer.Length;
			context.Response.OutputStream.Write(answer, 0, answer.Length);
			context.Response.Close();
		}
	}

	static string Answer(string body, string contentType, string version) {
		Dictionary<string, string> fields = new Dictionary<string, string>();
		if (contentType != null && contentType.Contains("form-urlencoded")) {
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				string[] kv = pair.Split('=', 2);
				fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
			}
		} else {
			using (JsonDocument doc = JsonDocument.Parse(body))
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					fields[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
		}
		string sendData;
		fields.TryGetValue("sendData", out sendData);
		HashSet<string> asked = new HashSet<string>();
		if (!string.IsNullOrEmpty(sendData))
			using (JsonDocument doc = JsonDocument.Parse(sendData))
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					asked.Add(p.Name);
		string userId;
		fields.TryGetValue("userId", out userId);
		Console.WriteLine("request from " + userId + ": " + string.Join(",", asked));

		MemoryStream output = new MemoryStream();
		using (Utf8JsonWriter w = new Utf8JsonWriter(output)) {
			w.WriteStartObject();
			w.WriteStartObject("RESPONSE_COMMON");
			w.WriteString("serverVersion", version);
			w.WriteString("result", "R0000");
			w.WriteEndObject();
			if (asked.Contains("REQUEST_TIME")) {
				w.WriteStartObject("RESPONSE_TIME");
				w.WriteNumber("time", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
				w.WriteEndObject();
			}
			if (asked.Contains("REQUEST_VERSION")) {
				w.WriteStartObject("RESPONSE_VERSION");
				w.WriteString("serverVersion", version);
				w.WriteEndObject();
			}
			w.WriteEndObject();
		}
		return Encoding.UTF8.GetString(output.ToArray());
	}
}
