namespace RenraRix.Common
{
    /// <summary>
    /// An extra a member can book with a session; SpacesLeft null means unlimited.
    /// </summary>
    public class GroupPlayAddon
    {
        public string Name { get; set; }
        public bool Owned { get; set; }
        public Pricing BestPrice { get; set; }
        public int? SpacesLeft { get; set; }
    }
}
