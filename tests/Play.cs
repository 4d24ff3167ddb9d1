using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene on a fresh data folder with a fixed seed, the way the start command
/// does, with the news address pointed at a closed local port unless a test serves it.
/// </summary>
static class Play
{
	public const string NewsMap = "https://api.nanoo.so=http://127.0.0.1:";

	public static string NewData() { return Directory.CreateTempSubdirectory("game-test").FullName; }

	public static Host Start(string data = null, int seed = 1, SystemLanguage lang = SystemLanguage.English, bool skipPages = false, int newsPort = 9)
	{
		Environment.SetEnvironmentVariable("WWW_ADDRESS_MAP", NewsMap + newsPort);
		Host host = Host.Launch(seed, lang, skipPages, data ?? NewData());
		host.Do("wait 1");
		return host;
	}

	public static void Run(this Host host, params string[] commands)
	{
		foreach(string c in commands) host.Do(c);
	}
}
