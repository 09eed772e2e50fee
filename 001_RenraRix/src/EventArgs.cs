/*
 * Generic EventArgs subclass that carries one value, fixed at construction.
 */
using System;
namespace RenraRix
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

}
