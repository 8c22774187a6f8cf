// The host's entry point: typed commands on stdin, answers on stdout, the game's log on stderr.
using System;

namespace Valvara.Host
{
    public static class Program
    {
        public static int Main(string[] args) => Host.Run(Console.In, Console.Out);
    }
}
