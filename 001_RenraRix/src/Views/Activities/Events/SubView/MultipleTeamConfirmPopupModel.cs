namespace RenraRix.Views.Activities.Events.SubView
{
    /// <summary>
    /// What the multiple-team confirm popup shows and the number of teams the user entered.
    /// </summary>
    public class MultipleTeamConfirmPopupModel
    {
        public string EventName { get; set; }

        public string CategoryName { get; set; }

        public string PriceMessage { get; set; }

        public bool MultipleTeamWarning { get; set; }

        public string ErrorMessage { get; set; }

        public int? NoOfTeams { get; set; }
    }
}
