// Stand-in for the game's IQ server (iq.sydetix.com): the console start of the in-memory server in Server.cs.
using System;
using System.Threading;

namespace IQServer
{
	public static class Program
	{
		/// <summary>
		/// dotnet run --project stubs/IQServer -- [PORT]; 0 or nothing picks a free port. Runs until
		/// Ctrl+C or the process is ended.
		/// </summary>
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 0;
			port = Server.Start(port);
			Console.WriteLine("IQServer listening on 127.0.0.1:{0}", port);

			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			Server.Stop();
			return 0;
		}
	}
}
