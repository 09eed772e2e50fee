// Stand-in for Acr.UserDialogs' ActionSheetConfig: the title, options and cancel button of an action sheet.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public class ActionSheetConfig
    {
        /// <summary>
        /// Internal in this stub, unlike the library, whose ActionSheetConfig exposes its settings
        /// as public properties.
        /// </summary>
        internal string Title { get; private set; }

        internal string CancelText { get; private set; }

        internal Action CancelAction { get; private set; }

        internal List<ActionSheetOption> Options { get; } = new List<ActionSheetOption>();

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ActionSheetConfig SetCancel(string text = null, Action action = null)
        {
            CancelText = text ?? "Cancel";
            CancelAction = action;
            return this;
        }

        public ActionSheetConfig Add(string text, Action action = null)
        {
            Options.Add(new ActionSheetOption(text, action));
            return this;
        }
    }
}
