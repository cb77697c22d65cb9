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
			switch (args.Length > 0 ? args[0] : "")
			{
				case "wbxml": return WbxmlExamples.Wbxml(args);
				case "stl": return XMathExamples.Stl(args);
				case "units": return XMathExamples.Units(args);
				default:
					Console.WriteLine("Usage: Examples.exe COMMAND [ARGUMENTS]");
					Console.WriteLine("  wbxml FILE.xml... | stl FILE.stl... | units [VALUE FROM TO]");
					return 1;
			}
		}
	}
}
