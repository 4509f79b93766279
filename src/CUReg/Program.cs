/*
 * Starts a console log listener, then passes the command-line arguments to a TRegCmdLine object,
 * which executes them.
 */
using CU.Core;
using CU.Logger;
using CU.RegUtil;
using System;

namespace CUReg
{
	class Program
	{
		private const bool IsDebug = false;
		static void Pause()
		{
			Console.WriteLine("Press a key to continue...");
			while (!Console.KeyAvailable)
			{
				System.Threading.Thread.Sleep(10);
			}
			Console.ReadKey();
		}
		static void Main(string[] args)
		{
			ProcLogger.InitConsoleListener();
			TCmdLine cmd = new TRegCmdLine();
			// Passes "CUReg" as the program name along with the raw arguments.
			cmd.Execute("CUReg", args);
		}
	}
}
