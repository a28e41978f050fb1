// Stands in for the game server (not part of the project): `dotnet run --project stubs/GameServer -- PORT [--main-version V] [--resource CODE]...`.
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
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--main-version") http.MainVersion = args[i + 1];
                if (args[i] == "--resource") http.PublishResource(args[i + 1]);
            }
            Console.WriteLine("http server on " + http.Url);
            PeerServer peer = new PeerServer(port + 1);
            Console.WriteLine("peer server on 127.0.0.1:" + peer.Port + " (TCP and UDP)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
