// Stand-in for the gateway server that loads the plug-ins (it is not part of this repository):
// GatewayHost.exe [SCRIPT] reads commands, one a line, from SCRIPT and then from standard input,
// and prints every result and log line prefixed by the instance name. See Host.cs for the commands.
using System;
using System.IO;

namespace GatewayHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Host host = new Host(Console.Out);
			if (args.Length > 0)
				foreach (string line in File.ReadAllLines(args[0]))
				{
					host.Execute(line);
					if (host.Finished)
						return 0;
				}
			string input;
			while (!host.Finished && (input = Console.ReadLine()) != null)
				host.Execute(input);
			if (!host.Finished)
				host.Execute("quit");
			return 0;
		}
	}
}
