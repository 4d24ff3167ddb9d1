using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene the way the start command does, on a fresh data folder with a fixed
/// seed, with the news address pointed at a closed local port unless a test serves it, and keeps
/// what the game prints.
/// </summary>
static class Play
{
	static StringWriter output = new StringWriter();
	public static string Output { get { return output.ToString(); } }

	public static string NewData() { return Directory.CreateTempSubdirectory("game-test").FullName; }

	/// <summary>Writes saved values before a start, as an earlier run would have left them.</summary>
	public static string DataWith(string prefsJson)
	{
		string data = NewData();
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), prefsJson);
		return data;
	}

	public static Host Start(string data = null, SystemLanguage lang = SystemLanguage.English, bool skipPages = false, int newsPort = 9)
	{
		Host host = Launch(data ?? NewData(), lang, skipPages, newsPort);
		host.Do("wait 1");
		return host;
	}

	/// <summary>Builds the scene without running a frame, as a new process would: signed out.</summary>
	public static Host Launch(string data, SystemLanguage lang = SystemLanguage.English, bool skipPages = false, int newsPort = 9)
	{
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		output = new StringWriter();
		Console.SetOut(output);
		Environment.SetEnvironmentVariable("WWW_ADDRESS_MAP", "https://api.nanoo.so=http://127.0.0.1:" + newsPort);
		return Host.Launch(1, lang, skipPages, data);
	}

	public static void Run(this Host host, params string[] commands)
	{
		foreach(string c in commands) host.Do(c);
	}

	public static void WaitFor(this Host host, Func<bool> condition, float seconds = 30)
	{
		for(float t = 0; !condition(); t += 0.1f) {
			Assert.True(t < seconds, "timed out: " + host.Status());
			host.Do("wait 0.1");
		}
	}

	public static string At(string command, Vector3 p) { return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, p.x, p.z); }

	public static Vector3 Cell(int x, int y)
	{
		Vector2 p = PageManager.Instance.FirstPage.PageSetup.CellPosAt(x, y);
		return new Vector3(p.x, 0, p.y);
	}

	public static PageControl Page { get { return PageManager.Instance.FirstPage; } }

	/// <summary>Classic: waits for the half-flipped page and presses the hand.</summary>
	public static void ClassicTutorial(this Host host)
	{
		host.Do("press classic");
		host.Hand();
	}

	public static void Hand(this Host host)
	{
		host.WaitFor(() => host.scene.buttons["hand"].activeInHierarchy);
		host.Run("press hand");
		host.WaitFor(() => GameManager.Instance.IsPlaying);
	}

	/// <summary>Arcade or relax: drags along the hand's row once the page has stopped.</summary>
	public static void DragTutorial(this Host host, string mode)
	{
		host.Do("press " + mode);
		host.WaitFor(() => PageManager.Instance.Paused);
		host.Run(At("down", Cell(1, 1)), At("drag", Cell(2, 1)), At("drag", Cell(3, 1)));
		host.WaitFor(() => GameManager.Instance.IsPlaying);
	}

	/// <summary>Stands in the first page's hole (or elsewhere) until that page has flipped.</summary>
	public static void FlipPage(this Host host, bool pass = true)
	{
		Assert.True(GameManager.Instance.IsPlaying, "not playing: " + host.Status());
		int num = Page.PageNum;
		Vector3 hole = Page.GetPassPosition();
		host.Do(At("tap", pass ? hole : new Vector3(hole.x > 2.5f ? 0.7f : 4.3f, 0, hole.z > 2.5f ? 1 : 4)));
		host.WaitFor(() => Page == null || Page.PageNum != num || !GameManager.Instance.IsPlaying);
	}

	public static ItemControl Item(ItemType type, int x, int y) { return PlayGround.Instance.CreateItem(Cell(x, y), type); }
}

/// <summary>A news server on 127.0.0.1 that counts the requests for each path.</summary>
class NewsServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly int Port;
	public readonly Dictionary<string, int> Requests = new Dictionary<string, int>();
	public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

	public NewsServer()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
		listener.Start();
		listener.BeginGetContext(Serve, null);
	}

	public static byte[] Png(int width, int height)
	{
		var png = new byte[33];
		new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(png, 0);
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(width)).CopyTo(png, 16);
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(height)).CopyTo(png, 20);
		return png;
	}

	public void List(params string[] banners)
	{
		var items = new List<string>();
		for(int i = 0; i < banners.Length; i++) {
			items.Add("{\"url\":\"https://studio.example/news/" + i + "\",\"banner\":\"https://api.nanoo.so/" + banners[i] + "\"}");
		}
		Files["/v1/news/event"] = Encoding.UTF8.GetBytes("{\"result\":{\"count\":" + banners.Length + ",\"data\":[" + string.Join(",", items) + "]}}");
	}

	void Serve(IAsyncResult ar)
	{
		HttpListenerContext c;
		try {
			c = listener.EndGetContext(ar);
			listener.BeginGetContext(Serve, null);
		}
		catch(Exception) {
			return;
		}
		string path = c.Request.Url.AbsolutePath;
		byte[] body;
		lock(Requests) Requests[path] = Count(path) + 1;
		if(Files.TryGetValue(path, out body)) c.Response.OutputStream.Write(body, 0, body.Length);
		else c.Response.StatusCode = 404;
		c.Response.Close();
	}

	public int Count(string path)
	{
		int n;
		lock(Requests) return Requests.TryGetValue(path, out n) ? n : 0;
	}

	public void Dispose() { listener.Close(); }
}
