namespace RenraRix.Common.Models.Events
{
    /// <summary>
    /// An event container (category) of the community, with its dates and the user's favourite
    /// mark.
    /// </summary>
    public class EventCategoryModel
    {
        public string ItemID { get; set; }
        public string ItemName { get; set; }
        public EventCategoryDates EventDate { get; set; }
        public FavouriteState FavouriteState { get; set; }
    }
}
