// Headless host: the open alerts and action sheets, held until the user answers.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// The alerts and action sheets pages open (Xamarin.Forms sends them to the platform through
    /// MessagingCenter), held until the user answers.
    /// </summary>
    sealed class Dialogs : IDisposable
    {
        readonly List<object> open = new List<object>();

        public Dialogs()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => open.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => open.Add(args));
        }

        public bool Any => open.Count > 0;

        /// <summary>
        /// One line a dialog, the newest (the one on top) last.
        /// </summary>
        public IEnumerable<ScreenLine> Lines()
        {
            foreach (var dialog in open)
            {
                switch (dialog)
                {
                    case AlertArguments alert:
                        yield return new ScreenLine("alert", Join(alert.Title, alert.Message) + Buttons(alert.Accept, alert.Cancel));
                        break;
                    case ActionSheetArguments sheet:
                        yield return new ScreenLine("sheet", sheet.Title + Buttons(sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).ToArray()));
                        break;
                }
            }
        }

        /// <summary>
        /// Presses a button of the topmost dialog that has it; false if none has.
        /// </summary>
        public bool Answer(string button)
        {
            for (int i = open.Count - 1; i >= 0; i--)
            {
                var dialog = open[i];
                if (dialog is AlertArguments alert && (Same(alert.Accept, button) || Same(alert.Cancel, button)))
                {
                    Close(i);
                    alert.SetResult(Same(alert.Accept, button));
                    return true;
                }
                if (dialog is ActionSheetArguments sheet)
                {
                    var choice = sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).FirstOrDefault(b => Same(b, button));
                    if (choice != null)
                    {
                        Close(i);
                        sheet.SetResult(choice);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The back key dismisses the top dialog as its cancel button does.
        /// </summary>
        public bool Dismiss()
        {
            if (open.Count == 0)
            {
                return false;
            }
            var dialog = open[open.Count - 1];
            Close(open.Count - 1);
            switch (dialog)
            {
                case AlertArguments alert:
                    alert.SetResult(false);
                    break;
                case ActionSheetArguments sheet:
                    sheet.SetResult(null);
                    break;
            }
            return true;
        }

        void Close(int index)
        {
            open.RemoveAt(index);
        }

        static string Join(string title, string message)
        {
            return string.IsNullOrEmpty(title) ? message : string.IsNullOrEmpty(message) ? title : title + ": " + message;
        }

        static string Buttons(params string[] buttons)
        {
            return string.Concat(buttons.Where(b => !string.IsNullOrEmpty(b)).Select(b => " [" + b + "]"));
        }

        static bool Same(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }
    }
}
