namespace RenraRix.Common.Models.Events
{
    /// <summary>
    /// Whether the user marked an item as a favourite.
    /// </summary>
    public enum FavouriteState
    {
        NotFavourite,
        Favourite
    }
}
