using System;
using System.IO;

namespace Host
{
	/// <summary>
	/// dotnet run --project host -- [FILE]: runs the commands of FILE, or of standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			GameHost host = new GameHost();
			using (TextReader reader = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
			{
				host.Run(reader);
			}
			return host.Failed ? 1 : 0;
		}
	}
}
