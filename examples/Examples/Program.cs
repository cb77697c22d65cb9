/*
 * The entry point. It dispatches on the first argument to one example method, passes the whole
 * argument array (command included), and returns that method's result as the exit code. A missing
 * or unknown command prints the usage and exits with 1.
 */
using System;

namespace Examples
{
	/// <summary>
	/// Short examples of the libraries that nothing else in the repository runs: one command a job.
	/// </summary>
	static class Program
	{
		static int Main(string[] args)
		{
			// With no arguments, the empty string matches no case and falls through to the usage
			// text.
			switch (args.Length > 0 ? args[0] : "")
			{
				case "tcp": return NetExamples.Tcp(args);
				case "udp": return NetExamples.Udp(args);
				case "proxy": return NetExamples.Proxy(args);
				case "websocket": return NetExamples.WebSocket(args);
				case "serial": return NetExamples.Serial(args);
				case "email": return NetExamples.Email(args);
				case "network": return NetExamples.Network(args);
				case "message": return NetExamples.Message(args);
				case "wbxml": return WbxmlExamples.Wbxml(args);
				case "stl": return XMathExamples.Stl(args);
				case "units": return XMathExamples.Units(args);
				default:
					Console.WriteLine("Usage: Examples.exe COMMAND [ARGUMENTS]");
					Console.WriteLine("  tcp [PORT] | udp [PORT] | proxy | websocket | serial [SIMULATOR] | email HOST PORT FROM TO... | network | message");
					Console.WriteLine("  wbxml FILE.xml... | stl FILE.stl... | units [VALUE FROM TO]");
					return 1;
			}
		}
	}
}
