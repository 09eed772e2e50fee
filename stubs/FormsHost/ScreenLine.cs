// Headless host: one printed line of the screen and what the commands can do with its element.
using System;

namespace RenraRix.FormsHost
{
    sealed class ScreenLine
    {
        public ScreenLine(string kind, string text)
        {
            Kind = kind;
            Text = text ?? string.Empty;
        }

        /// <summary>
        /// What the element is: label, button, entry, switch, picker, item, alert, ...
        /// </summary>
        public string Kind { get; }

        /// <summary>
        /// The text a command names the element by (a label's text, an entry's placeholder, ...).
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Shown after the text: an entry's value, a switch's state, a picker's choice.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// How deep in lists the element sits; ItemStart marks the first line of a list item.
        /// </summary>
        public int Depth { get; set; }

        public bool ItemStart { get; set; }

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// What a tap on the element does (null: nothing).
        /// </summary>
        public Action Tap { get; set; }

        /// <summary>
        /// Typing into the element (entries) or choosing an item (pickers).
        /// </summary>
        public Action<string> Enter { get; set; }

        /// <summary>
        /// The keyboard's return key in the element (entries, search bars).
        /// </summary>
        public Action Return { get; set; }

        public override string ToString()
        {
            var indent = Depth == 0 ? string.Empty : new string(' ', 2 * (Depth - 1)) + (ItemStart ? "- " : "  ");
            var line = Kind == "==" ? "== " + Text : Kind + ": " + Text;
            if (Value != null)
            {
                line += " = " + Value;
            }
            if (!Enabled)
            {
                line += " (disabled)";
            }
            return indent + line;
        }
    }
}
