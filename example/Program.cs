// The host's part: starts the game with its options and feeds it the commands typed on standard
// input, one a line, until "quit" or the end of input.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int seed = 1;
		var lang = SystemLanguage.English;
		bool skipPages = false;
		string data = "example-data";
		for(int i = 0; i < args.Length; i++) {
			switch(args[i]) {
			case "--seed": seed = int.Parse(args[++i]); break;
			case "--lang": lang = Enum.Parse<SystemLanguage>(args[++i], true); break;
			case "--skip-pages": skipPages = true; break;
			case "--data": data = args[++i]; break;
			default:
				Console.Error.WriteLine("usage: Example [--seed N] [--lang LANGUAGE] [--skip-pages] [--data DIR]");
				return 2;
			}
		}
		Host host = Host.Launch(seed, lang, skipPages, data);
		host.Do("wait 0.1");
		string line;
		while((line = Console.ReadLine()) != null && host.Do(line)) {
		}
		EngineHost.Reset();
		return 0;
	}
}
