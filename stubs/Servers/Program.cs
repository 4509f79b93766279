// The servers' stand-ins program (stubs/Servers; README, "Server stand-ins"):
//   Servers.exe <data.json> [name ...]
// starts the named stand-ins (all of them when none is named) on loopback, answering from the data file, prints
// where each listens and points the publisher's own settings at them, then runs until Enter is pressed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StandIns
{
    public static class Program
    {
        /// <summary>The stand-ins by name, in the order they start.</summary>
        public static readonly Dictionary<string, Func<StandInData, IStandIn>> Known = new Dictionary<string, Func<StandInData, IStandIn>>(StringComparer.OrdinalIgnoreCase)
        {
            ["cscreen"] = data => new CScreen(data),
            ["ipa"] = data => new IPA(data),
        };

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Servers.exe <data.json> [" + string.Join(" | ", Known.Keys) + "] ...");
                return 1;
            }
            using (var data = new StandInData(args[0]))
            {
                var names = args.Length > 1 ? args.Skip(1) : Known.Keys;
                var started = new Dictionary<string, IStandIn>(StringComparer.OrdinalIgnoreCase);
                foreach (var name in names)
                {
                    if (!Known.TryGetValue(name, out var make)) { Console.WriteLine($"unknown stand-in: {name}"); return 1; }
                    var standIn = make(data);
                    standIn.Start();
                    started[name] = standIn;
                    Console.WriteLine($"{name}: {standIn.Address}");
                }
                Console.WriteLine("Enter stops them.");
                Console.ReadLine();
                foreach (var standIn in started.Values) standIn.Dispose();
            }
            return 0;
        }
    }
}
