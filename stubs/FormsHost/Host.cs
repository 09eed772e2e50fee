// Headless host: the phone stand-in that runs the app (console program and test library).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using RenraRix.Server;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The phone stand-in. It sets up Xamarin.Forms as a platform's Forms.Init does, starts the
    /// backend stand-in unless given one, points the app at it, creates the app as MainActivity
    /// does and shows its pages as text. Tests use it as a library:
    /// <code>using (var host = Host.Start(new HostOptions())) { host.Do("tap Login"); var screen = host.Screen; }</code>
    /// </summary>
    public sealed partial class Host : IDisposable
    {
        readonly HostOptions options;
        readonly TextWriter standardOutput;
        HostConsole console;
        BackendServer server;
        UiThread ui;
        Dialogs dialogs;
        PageTracker tracker;
        CommandRunner commands;
        volatile bool quitting;

        Host(HostOptions options)
        {
            this.options = options;
            standardOutput = Console.Out;
        }

        /// <summary>
        /// The backend's address (with a trailing slash).
        /// </summary>
        public string ServerUrl { get; private set; }

        /// <summary>
        /// The backend stand-in this host started (null when given a server address).
        /// </summary>
        public BackendServer Server => server;

        /// <summary>
        /// The lines the device and the app printed so far ([toast] ..., [browser] ..., [crash] ...).
        /// </summary>
        public IReadOnlyList<string> Output => console.Lines;

        /// <summary>
        /// The screen now: the top page and its visible elements, one a line, then any open alert.
        /// </summary>
        public string Screen => ui.Invoke(() => string.Join("\n", Lines().Select(l => l.ToString())), true);

        /// <summary>
        /// True once the app asked to quit.
        /// </summary>
        public bool Quitting => quitting;

        /// <summary>
        /// Starts the host and the app in it and waits until the app has settled. One host at a time
        /// in a process: Xamarin.Forms' platform and the app are process-wide.
        /// </summary>
        public static Host Start(HostOptions options = null)
        {
            var host = new Host(options ?? new HostOptions());
            try
            {
                host.Launch();
            }
            catch
            {
                host.Dispose();
                throw;
            }
            return host;
        }

        /// <summary>
        /// Runs a command (tap TEXT [#N], type NAME = VALUE, pick NAME = ITEM, return NAME, answer BUTTON, back, follow URL, resume),
        /// waits until the app has settled and returns the screen. A command that can't be done
        /// throws CommandException.
        /// </summary>
        public string Do(string command)
        {
            ui.Invoke(() =>
            {
                commands.Run(command.Trim());
                return 0;
            });
            Settle();
            return Screen;
        }

        /// <summary>
        /// Waits until the screen shows the text; returns the screen, or throws TimeoutException.
        /// </summary>
        public string WaitFor(string text, TimeSpan? timeout = null)
        {
            var until = DateTime.UtcNow + (timeout ?? options.SettleLimit);
            while (true)
            {
                var screen = Screen;
                if (screen.Contains(text))
                {
                    return screen;
                }
                if (DateTime.UtcNow > until)
                {
                    throw new TimeoutException("'" + text + "' did not show; the screen is:\n" + screen);
                }
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The console program: prints the screen after each change and runs the commands read from
        /// the input until it ends or reads "quit"; "show" prints the screen again.
        /// </summary>
        public void RunConsole(TextReader input)
        {
            var gate = new object();
            string printed = null;
            void Print(bool always, string screen = null)
            {
                screen = screen ?? Screen;
                if (always || screen != printed)
                {
                    printed = screen;
                    standardOutput.WriteLine(screen);
                    standardOutput.WriteLine();
                    standardOutput.Flush();
                }
            }
            Print(true);
            var stop = false;
            var watcher = new Thread(() =>
            {
                while (!Volatile.Read(ref stop))
                {
                    Thread.Sleep(100);
                    lock (gate)
                    {
                        if (!Volatile.Read(ref stop) && ui.IsIdle(options.QuietTime))
                        {
                            Print(false);
                        }
                    }
                }
            }) { IsBackground = true };
            watcher.Start();
            string line;
            while (!quitting && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line == "quit")
                {
                    break;
                }
                lock (gate)
                {
                    if (line == "show")
                    {
                        Print(true);
                        continue;
                    }
                    try
                    {
                        var after = Do(line);
                        var before = printed;
                        Print(false, after);
                        if (printed == before)
                        {
                            standardOutput.WriteLine("(no change)");
                        }
                    }
                    catch (CommandException ex)
                    {
                        standardOutput.WriteLine("! " + ex.Message);
                    }
                    standardOutput.Flush();
                }
            }
            Volatile.Write(ref stop, true);
            watcher.Join();
        }

        void Launch()
        {
            CheckEssentials();
            console = new HostConsole(standardOutput, options.Echo);
            Console.SetOut(console);
            HttpTracker.Start();
            if (options.ServerUrl == null)
            {
                server = BackendServer.Start(0);
                ServerUrl = server.Url;
            }
            else
            {
                ServerUrl = options.ServerUrl.TrimEnd('/') + "/";
            }
            Console.WriteLine("[host] backend at " + ServerUrl);
            var pointed = false;
            PointServiceUrls(ServerUrl, ref pointed);
            if (!pointed)
            {
                Console.WriteLine("[host] ServiceHelper is not in this build: the app's service addresses are not set");
            }
            AppContext.SetData("RENRARIX_DEVICE_DIR", options.DeviceFolder);
            AppContext.SetData("RENRARIX_LOCATION", options.Location);
            ui = new UiThread(Crashed);
            AppContext.SetData("RENRARIX_MAIN_THREAD", ui);
            ui.Invoke(() =>
            {
                Device.PlatformServices = new PlatformServices(ui, () => quitting = true);
                Device.Info = new HostDeviceInfo();
                Ticker.SetDefault(new HostTicker(ui));
                Device.SetIdiom(TargetIdiom.Phone);
                dialogs = new Dialogs();
                Application app = null;
                CreateApp(ref app);
                if (app == null)
                {
                    throw new InvalidOperationException("App is not in this build: 001_RenraRix/src/App.xaml.cs is left out of RenraRix.csproj, so stubs/FormsHost/AppStart.cs is left out too.");
                }
                Application.Current = app;
                tracker = new PageTracker(app, ui);
                commands = new CommandRunner(app, dialogs, Lines, Crashed);
                app.SendStart();
                return 0;
            });
            Settle();
        }

        /// <summary>
        /// Points ServiceHelper's address statics at the backend (ServiceUrls.cs).
        /// </summary>
        static partial void PointServiceUrls(string serverUrl, ref bool pointed);

        /// <summary>
        /// Creates the app as MainActivity does (AppStart.cs).
        /// </summary>
        static partial void CreateApp(ref Application app);

        List<ScreenLine> Lines()
        {
            return TextRenderer.Render(tracker.Shown, dialogs);
        }

        void Settle()
        {
            ui.WaitIdle(options.QuietTime, options.SettleLimit);
        }

        /// <summary>
        /// An exception nothing caught on the UI thread; a phone would close the app, the host prints
        /// it and goes on.
        /// </summary>
        void Crashed(Exception ex)
        {
            Console.WriteLine("[crash] " + ex);
        }

        /// <summary>
        /// The app compiles against the Xamarin.Essentials package, whose netstandard build throws;
        /// the host must run with the device stand-in of stubs/Essentials in its place.
        /// </summary>
        static void CheckEssentials()
        {
            var essentials = Type.GetType("Xamarin.Essentials.DeviceInfo, Xamarin.Essentials")?.Assembly;
            if (essentials == null || essentials.GetCustomAttributes<AssemblyMetadataAttribute>().All(a => a.Key != "RenraRix.StandIn"))
            {
                throw new InvalidOperationException("The Xamarin.Essentials beside " + typeof(Host).Assembly.Location + " is not the device stand-in: import stubs/Essentials/UseStandIn.targets in the project that runs the host.");
            }
        }

        public void Dispose()
        {
            if (ui != null)
            {
                ui.Invoke(() =>
                {
                    dialogs?.Dispose();
                    Application.ClearCurrent();
                    return 0;
                }, true);
                ui.Dispose();
                AppContext.SetData("RENRARIX_MAIN_THREAD", null);
            }
            server?.Dispose();
            if (console != null)
            {
                Console.SetOut(standardOutput);
            }
        }
    }
}
