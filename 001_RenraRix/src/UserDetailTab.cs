namespace RenraRix
{
    /// <summary>
    /// One tab of the user detail page: the text shown, the feature it opens and its id.
    /// </summary>
    public class UserDetailTab
    {
        public string TabId { get; set; }
        public string TabName { get; set; }
        public string FeatureName { get; set; }
    }
}
