using System;
using Xamarin.Forms;

namespace RenraRix.Common.Models.Payments
{
    /// <summary>
    /// One payment, credit or charge of the current user, as a member or as a merchant. OtherName is
    /// the other side; Amount is what it did to the member's balance.
    /// </summary>
    public class Transaction
    {
        public string OtherName { get; set; }
        public double Amount { get; set; }
        public DateTimeOffset Date { get; set; }
        public string Description { get; set; }
        public string ActivityName { get; set; }
        public string Status { get; set; }
        public string Tag { get; set; }
        public Going Going { get; set; }

        public string AmountString => (Amount < 0 ? "-" : string.Empty) + "£" + Math.Abs(Amount).ToString("0.00");

        public Color AmountTextColor => Amount < 0 ? Color.Red : Color.Green;
    }
}
