using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>Drives the start as its standard input would, and reads what it prints.</summary>
static class Play
{
	static StringWriter s_output;

	/// <summary>Boots the start; offline unless asked, so that no splash waits for a download.</summary>
	public static void Start(bool online = false)
	{
		if (!online) Environment.SetEnvironmentVariable("OFFLINE", "1");
		s_output = new StringWriter();
		Console.SetOut(s_output);
		Host.Boot();
	}

	public static void Do(params string[] commands)
	{
		foreach (var command in commands) Host.Run(command);
	}

	/// <summary>What was printed since the last call.</summary>
	public static string Output()
	{
		var text = s_output.ToString();
		s_output.GetStringBuilder().Clear();
		return text;
	}

	public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	public static void ToShop()
	{
		Start();
		Do("wait 1", "click StartPage");
	}

	/// <summary>From the shop's start, on the default bike, with no traffic unless asked.</summary>
	public static Player Ride(bool traffic = false)
	{
		ToShop();
		if (!traffic) UnityEngine.Object.FindObjectOfType<Spawner>().maxEnemies = 0;
		Do("press Space");
		return Find<Player>("Player");
	}

	/// <summary>Puts a car on the player, who runs into it on the next frame.</summary>
	public static void Crash(Player player)
	{
		UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<Spawner>().enemiesPrefab[0], player.transform.position, Quaternion.identity);
		Do("wait 0.1");
	}
}

/// <summary>The promotion server stand-in: stubs/promo served by python3's http.server on loopback, with PROMO_URL pointed at it.</summary>
sealed class Promo : IDisposable
{
	readonly Process m_server;

	public Promo(string folder = "cross-promotion/MR1")
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "stubs", "promo"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
		m_server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory {Path.Combine(root, "stubs", "promo")}") { RedirectStandardError = true, RedirectStandardOutput = true });
		for (int tries = 0; ; tries++)
			try { new TcpClient("127.0.0.1", port).Dispose(); break; }
			catch (SocketException) when (tries < 100) { Thread.Sleep(50); }
		Environment.SetEnvironmentVariable("PROMO_URL", $"http://127.0.0.1:{port}/{folder}");
	}

	public void Dispose() => m_server.Kill();
}
