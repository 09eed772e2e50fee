// Headless host: the console program: dotnet run --project stubs/FormsHost [-- --server URL]
using System;

namespace RenraRix.FormsHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new HostOptions { Echo = true };
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--server")
                {
                    options.ServerUrl = args[i + 1];
                }
            }
            Host host;
            try
            {
                host = Host.Start(options);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("[host] the app did not start: " + ex);
                return 1;
            }
            using (host)
            {
                host.RunConsole(Console.In);
            }
            return 0;
        }
    }
}
