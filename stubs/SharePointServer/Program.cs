// The stand-in SharePoint server (these machines have no SharePoint): the command line.
using System;
using System.Threading;

namespace SharePointServer
{
	/// <summary>
	/// Takes --port, --data and an optional --seed pair (else it prints usage and exits 2), copies
	/// the seed, then serves until Ctrl+C.
	/// </summary>
	public static class Program
	{
		private const string Usage = "usage: SharePointServer --port N --data DIR [--seed DIR]";

		public static int Main(string[] args)
		{
			int port = 0;
			string data = null, seed = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": int.TryParse(args[i + 1], out port); break;
					case "--data": data = args[i + 1]; break;
					case "--seed": seed = args[i + 1]; break;
					default: Console.Error.WriteLine(Usage); return 2;
				}
			}
			if (port <= 0 || data == null || args.Length % 2 != 0)
			{
				Console.Error.WriteLine(Usage);
				return 2;
			}

			if (seed != null)
				StandInServer.Seed(seed, data);
			using (var server = new StandInServer(port, data, Console.Out))
			{
				server.Start();
				Console.WriteLine($"Serving {data} on {server.Url} (Ctrl+C stops)");
				var stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				stop.WaitOne();
			}
			return 0;
		}
	}
}
