// Headless host: a command that can't be done on the screen as it is.
using System;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// A command that can't be done on the screen as it is (nothing of that name, an alert in the
    /// way, ...).
    /// </summary>
    public sealed class CommandException : InvalidOperationException
    {
        public CommandException(string message)
            : base(message)
        {
        }
    }
}
