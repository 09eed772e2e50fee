namespace RenraRix
{
    /// <summary>
    /// One entry of a multi-select picker: the shown Title, the Value it stands for, whether it is
    /// checked and the check image shown for it.
    /// </summary>
    public class MultiSelectList
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public bool IsSelected { get; set; }
        public string SelectedImageName { get; set; }
    }
}
