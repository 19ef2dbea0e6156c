// Stand-in for the ESB, the maker's central service that cannot be had: see EsbStandIn.
using System;
using System.Linq;
using System.Threading;

namespace Ant.SOA.Stubs.Esb
{
    public static class Program
    {
        /// <summary>
        /// Ant.SOA.Stubs.Esb.exe http://127.0.0.1:PORT/ [namespace=url ...]
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Ant.SOA.Stubs.Esb.exe http://127.0.0.1:PORT/ [namespace=url ...]");
                return 2;
            }
            var registry = args.Skip(1).Select(pair => pair.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1]);
            new EsbStandIn(args[0], registry, Console.Out).Start();
            Console.WriteLine("ESB stand-in: ESB URL {0}esb, log URL {0}log", args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
