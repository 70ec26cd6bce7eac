// Stand-in for the dreamlo score server that highScores names: serves HTTP on 127.0.0.1 at the port
// it is given, reached as a proxy, so each request line holds the full URL. /lb/CODE/add-pipe/NAME/SCORE
// keeps the best score of each name; it and /lb/CODE/pipe answer the list, a name|score line an
// entry, best first. The board is kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public static class Leaderboard {
	static readonly Dictionary<string, int> best = new Dictionary<string, int>();

	public static void Main(string[] args) {
		Serve(Listen(int.Parse(args[0])));
	}

	public static TcpListener Listen(int port) {
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		return listener;
	}

	public static void Serve(TcpListener listener) {
		while (true) {
			using (var client = listener.AcceptTcpClient()) {
				var stream = client.GetStream();
				var reader = new StreamReader(stream);
				string[] request = (reader.ReadLine() ?? "").Split(' ');
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }
				if (request.Length < 2) continue;
				byte[] body = Encoding.UTF8.GetBytes(Answer(new Uri(new Uri("http://localhost"), request[1]).AbsolutePath));
				stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
				stream.Write(body);
			}
		}
	}

	static string Answer(string path) {
		string[] parts = path.Split('/');
		int score;
		if (parts.Length == 6 && parts[3] == "add-pipe" && int.TryParse(parts[5], out score)) {
			string name = WebUtility.UrlDecode(parts[4]);
			int old;
			best[name] = best.TryGetValue(name, out old) ? Math.Max(old, score) : score;
		}
		return string.Concat(best.OrderByDescending(e => e.Value).Select(e => e.Key + "|" + e.Value + "\n"));
	}
}
