namespace RenraRix
{
    /// <summary>
    /// The kind of activity a FavoriteToolBarItem marks.
    /// </summary>
    public enum FavoriteType
    {
        Tournament
    }
}
