using System;
using Xamarin.Forms;

namespace RenraRix.Common.Models.Payments
{
    /// <summary>
    /// One balance row of the payments dashboard: a member's balance with the current merchant, or
    /// the current user's balance with a merchant. A negative Amount is owed to the merchant.
    /// </summary>
    public class MemberBalanceIndex
    {
        public string DisplayName { get; set; }
        public double Amount { get; set; }
        public string GroupName { get; set; }
        public bool ShowGroup { get; set; }
        public bool ShowUserDetail { get; set; } = true;
        public BalanceType BalanceType { get; set; }

        public string AmountString => (Amount < 0 ? "-" : string.Empty) + "£" + Math.Abs(Amount).ToString("0.00");

        public Color AmountTextColor => Amount < 0 ? Color.Red : Color.Green;
    }
}
