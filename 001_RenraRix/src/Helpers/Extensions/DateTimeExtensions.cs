/*
 * Both comparisons are strict, so two equal times give false for IsBefore and for IsAfter.
 */
using System;

namespace RenraRix.Helpers.Extensions
{
    public static class DateTimeExtensions
    {
        public static bool IsBefore(this DateTime value, DateTime other)
        {
            return value < other;
        }

        public static bool IsAfter(this DateTime value, DateTime other)
        {
            return value > other;
        }
    }
}
