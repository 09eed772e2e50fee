// Stand-in for Acr.UserDialogs' ActionSheetOption: one option of an action sheet and what it runs.
using System;

namespace Acr.UserDialogs
{
    internal class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; }

        public Action Action { get; }
    }
}
