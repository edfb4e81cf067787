// STAND-IN: starts the stand-in LobbyCentral and WebSync servers.
// Usage: mono LobbyCentralServer.exe [port] [data file]
using System;
using System.IO;
using System.Threading;

namespace LobbyCentral.StandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8088;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lobby-data.json");
            new StandInServer(port, dataFile).Start();
            Console.WriteLine("LobbyCentral stand-in listening on http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
