// The host's part of the Unity player: the program. Usage: Player [frame limit] [page to stop at] [new]
// (defaults 3000 frames, HOME_TOP; new: the server's new user is brand-new, so the start plays the tutorial). Runs the game in a fresh run folder against the server stand-in
// (see Host) and exits 0 when the page was opened, 1 otherwise.
using System;
using System.IO;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : 3000;
			string page = args.Length > 1 ? args[1] : "HOME_TOP";
			string run = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_RUN_DIR"))) Environment.SetEnvironmentVariable("UNITY_RUN_DIR", Path.Combine(run, "game"));
			var server = Host.StartServer(Path.Combine(run, "server"), args.Length > 2 && args[2] == "new");
			Console.WriteLine("server stand-in at " + server.BaseUrl);
			bool reached = Host.Run(server, frames, page, Console.WriteLine);
			Console.WriteLine(reached ? page + " reached" : page + " not reached in " + frames + " frames");
			server.Stop();
			Directory.Delete(run, true);
			return reached ? 0 : 1;
		}
	}
}
