// Headless host: the user's commands (tap, type, pick, answer, back) applied to the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The user's commands (tap, type, pick, answer, back) applied to the screen as a finger would:
    /// each fires what the element really has.
    /// </summary>
    sealed class CommandRunner
    {
        readonly Application app;
        readonly Dialogs dialogs;
        readonly Func<List<ScreenLine>> screen;
        readonly Action<Exception> crashed;

        public CommandRunner(Application app, Dialogs dialogs, Func<List<ScreenLine>> screen, Action<Exception> crashed)
        {
            this.app = app;
            this.dialogs = dialogs;
            this.screen = screen;
            this.crashed = crashed;
        }

        /// <summary>
        /// Runs one command on the UI thread; a command that can't be done throws CommandException
        /// and changes nothing. What the app's own handlers throw is a crash, as on a phone.
        /// </summary>
        public void Run(string command)
        {
            try
            {
                Apply(command);
            }
            catch (CommandException)
            {
                throw;
            }
            catch (Exception ex)
            {
                crashed(ex);
            }
        }

        void Apply(string command)
        {
            var verb = command.Split(' ')[0].ToLowerInvariant();
            var rest = command.Substring(verb.Length).Trim();
            switch (verb)
            {
                case "tap":
                    Tap(rest);
                    break;
                case "type":
                    Enter(rest, "entry", "editor", "search");
                    break;
                case "pick":
                    Enter(rest, "picker", "date", "time");
                    break;
                case "return":
                    Return(rest);
                    break;
                case "answer":
                    if (!dialogs.Answer(rest))
                    {
                        throw new CommandException("no open alert has a button '" + rest + "'");
                    }
                    break;
                case "back":
                    Back();
                    break;
                case "follow":
                    Follow(rest);
                    break;
                case "resume":
                    // The user leaves the app (home, or a settings screen it opened) and comes back.
                    app.SendSleep();
                    app.SendResume();
                    break;
                default:
                    throw new CommandException("unknown command '" + verb + "' (tap, type, pick, return, answer, back, follow, resume, show, quit)");
            }
        }

        /// <summary>
        /// "tap TEXT" or "tap TEXT #N" for the N-th element of that text.
        /// </summary>
        void Tap(string target)
        {
            if (dialogs.Any)
            {
                throw new CommandException("an alert is open: answer it first");
            }
            var nth = 1;
            var hash = target.LastIndexOf(" #", StringComparison.Ordinal);
            if (hash > 0 && int.TryParse(target.Substring(hash + 2), out var n))
            {
                nth = n;
                target = target.Substring(0, hash).Trim();
            }
            var matches = Find(target, line => line.Kind != "==");
            if (matches.Count == 0)
            {
                throw new CommandException("nothing on the screen reads '" + target + "'");
            }
            var tappable = matches.Where(line => line.Tap != null).ToList();
            if (tappable.Count < nth)
            {
                throw new CommandException("'" + target + "' has nothing to tap" + (nth > 1 ? " #" + nth : string.Empty));
            }
            var chosen = tappable[nth - 1];
            if (!chosen.Enabled)
            {
                throw new CommandException("'" + target + "' is disabled");
            }
            chosen.Tap();
        }

        /// <summary>
        /// "type NAME = VALUE" or "pick NAME = ITEM" (a date as 2030-06-20, a time as 18:30); "NAME #N"
        /// for the N-th input of that name ("#2" for the second one without a name).
        /// </summary>
        void Enter(string rest, params string[] kinds)
        {
            var equals = rest.IndexOf('=');
            if (equals < 0)
            {
                throw new CommandException("write it as NAME = VALUE");
            }
            if (dialogs.Any)
            {
                throw new CommandException("an alert is open: answer it first");
            }
            var name = rest.Substring(0, equals).Trim();
            var value = rest.Substring(equals + 1).Trim();
            var nth = 1;
            var hash = name.LastIndexOf('#');
            if (hash >= 0 && (hash == 0 || name[hash - 1] == ' ') && int.TryParse(name.Substring(hash + 1), out var n))
            {
                nth = n;
                name = name.Substring(0, hash).Trim();
            }
            var input = Find(name, line => kinds.Contains(line.Kind) && line.Enter != null).Skip(nth - 1).FirstOrDefault();
            if (input == null)
            {
                throw new CommandException("no " + string.Join("/", kinds) + " named '" + name + "' on the screen");
            }
            if (!input.Enabled)
            {
                throw new CommandException("'" + name + "' is disabled");
            }
            input.Enter(value);
        }

        /// <summary>
        /// "follow URL": a link to the address is followed in the web view on the screen.
        /// </summary>
        void Follow(string link)
        {
            if (dialogs.Any)
            {
                throw new CommandException("an alert is open: answer it first");
            }
            var web = screen().FirstOrDefault(line => line.Kind == "web" && line.Enter != null);
            if (web == null)
            {
                throw new CommandException("no web view on the screen");
            }
            web.Enter(link);
        }

        /// <summary>
        /// "return NAME": the keyboard's return key in that entry or search bar.
        /// </summary>
        void Return(string name)
        {
            if (dialogs.Any)
            {
                throw new CommandException("an alert is open: answer it first");
            }
            var input = Find(name, line => line.Return != null).FirstOrDefault();
            if (input == null)
            {
                throw new CommandException("no entry/search named '" + name + "' on the screen");
            }
            input.Return();
        }

        /// <summary>
        /// The back key: it closes an open alert, else goes to the top modal or the main page, which
        /// handle it (a navigation page pops); a modal that doesn't is popped.
        /// </summary>
        void Back()
        {
            if (dialogs.Dismiss())
            {
                return;
            }
            var modal = app.NavigationProxy.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    Observe(app.MainPage.Navigation.PopModalAsync());
                }
            }
            else if (app.MainPage != null && !app.MainPage.SendBackButtonPressed())
            {
                Console.WriteLine("[host] back on the first page: the app would close");
            }
        }

        void Observe(Task task)
        {
            task.ContinueWith(t => crashed(t.Exception.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// The screen's lines of this text: exact matches, else matches in any letter case.
        /// </summary>
        List<ScreenLine> Find(string text, Func<ScreenLine, bool> filter)
        {
            var lines = screen().Where(filter).ToList();
            var exact = lines.Where(line => string.Equals(line.Text, text, StringComparison.Ordinal)).ToList();
            return exact.Count > 0 ? exact : lines.Where(line => string.Equals(line.Text, text, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }
}
