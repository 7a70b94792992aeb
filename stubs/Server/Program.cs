// The stand-in server on its own: `dotnet run --project stubs/Server -- --port 18234`.
using System;

namespace StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 18234;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
            }
            StandInServer server = StandInServer.Start(port, Console.WriteLine);
            Console.WriteLine("[server] listening on 127.0.0.1:" + port);
            server.WaitForShutdown();
        }
    }
}
