/*
 * A selectable date option whose display text also holds its date.
 */
using System;
using System.Globalization;

namespace RenraRix.Api.Models.Challenges
{
    public class ChallengeSelectListItem
    {
        public bool Selected { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }

        public DateTime Date
        {
            // Text must be exactly dd/MM/yyyy, e.g. "05/03/2024"; any other form throws a
            // FormatException.
            get { return DateTime.ParseExact(Text, "dd/MM/yyyy", CultureInfo.InvariantCulture); }
        }

        public bool IsPast
        {
            get
            {
                // Compares dates only, so today's date is not past.
                return Date.Date < DateTime.Today.Date;
            }
        }

    }
}
