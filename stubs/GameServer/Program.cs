// Stands in for the game server (not part of the project): `dotnet run --project stubs/GameServer -- PORT`.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8000;
            HttpServer http = new HttpServer(port);
            Console.WriteLine("http server on " + http.Url);
            PeerServer peer = new PeerServer(port + 1);
            Console.WriteLine("peer server on 127.0.0.1:" + peer.Port + " (TCP and UDP)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
