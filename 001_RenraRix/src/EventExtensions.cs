/*
 * Helpers that raise EventHandler delegates only when they are non-null. One wraps a bare value in
 * EventArgs<T>; the other passes prepared args and reports whether it raised anything.
 */
using System;
namespace RenraRix
{
    public static class EventExtensions
    {
        public static void Invoke<T>(this EventHandler<EventArgs<T>> handler, object sender, T value)
        {
            var eh = handler;
            if (eh != null)
            {
                eh(sender, new EventArgs<T>(value));
            }
        }

        public static bool TryInvoke<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            var eh = handler;

            if (eh != null)
            {
                eh(sender, args);
                // True means the delegate was non-null and was invoked. False means nothing was
                // subscribed.
                return true;
            }

            return false;
        }
    }
}
