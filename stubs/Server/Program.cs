// Backend stand-in: runs the server alone (the host starts it in-process instead).
using System;

namespace RenraRix.Server
{
    public static class Program
    {
        /// <summary>
        /// Port from "--port N", else RENRARIX_SERVER_PORT, else 5080.
        /// </summary>
        public static void Main(string[] args)
        {
            var port = Environment.GetEnvironmentVariable("RENRARIX_SERVER_PORT") ?? "5080";
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = args[i + 1];
                }
            }
            var server = BackendServer.Start(int.Parse(port));
            Console.WriteLine("[server] listening on " + server.Url);
            server.WaitForShutdown();
            server.Dispose();
        }
    }
}
