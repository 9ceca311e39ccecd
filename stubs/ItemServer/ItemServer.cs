// Replacement for the item-code server that WebServer talks to: plain HTTP on 127.0.0.1 only, 10 codes of
// 8 characters with a check mark each, kept in memory. GET / lists them ("[CODE@MARK]" a line),
// GET /main makes a new set with the marks cleared, GET /CheckN marks code N.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class ItemServer
{
	const string Letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
	readonly string[] m_Codes = new string[10];
	readonly bool[] m_Checked = new bool[10];
	readonly Random m_Random = new Random();
	readonly TcpListener m_Listener;

	public ItemServer(int port)
	{
		NewCodes();
		m_Listener = new TcpListener(IPAddress.Loopback, port);
		m_Listener.Start();
		Task.Run(Accept);
	}

	public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

	public void Stop() { m_Listener.Stop(); }

	public static void Main(string[] args)
	{
		ItemServer server = new ItemServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
		Console.WriteLine("item server on 127.0.0.1:" + server.Port);
		Thread.Sleep(Timeout.Infinite);
	}

	void NewCodes()
	{
		for (int i = 0; i < m_Codes.Length; i++)
		{
			char[] code = new char[8];
			for (int j = 0; j < code.Length; j++) code[j] = Letters[m_Random.Next(Letters.Length)];
			m_Codes[i] = new string(code);
			m_Checked[i] = false;
		}
	}

	// the answer to a path: the list, or what a set or a check did
	string Answer(string path)
	{
		lock (m_Codes)
		{
			if (path == "/main")
			{
				NewCodes();
				return "set";
			}
			int n;
			if (path.StartsWith("/Check") && int.TryParse(path.Substring(6), out n) && n >= 1 && n <= m_Codes.Length)
			{
				m_Checked[n - 1] = true;
				return "checked " + n;
			}
			if (path != "/") return null;
			StringBuilder list = new StringBuilder();
			for (int i = 0; i < m_Codes.Length; i++) list.Append('[').Append(m_Codes[i]).Append('@').Append(m_Checked[i] ? '1' : '0').Append("]\n");
			return list.ToString();
		}
	}

	async Task Accept()
	{
		while (true)
		{
			TcpClient client;
			try { client = await m_Listener.AcceptTcpClientAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			// a proxied request names the whole URL; a direct one only the path
			string target = request.Length > 1 ? request[1] : string.Empty;
			string path = target.StartsWith("http://") ? new Uri(target).AbsolutePath : target;
			string body = request[0] == "GET" ? Answer(path) : null;
			string status = body == null ? "404 Not Found" : "200 OK";
			byte[] content = Encoding.ASCII.GetBytes(body ?? "not found");
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(content, 0, content.Length);
		}
	}
}
