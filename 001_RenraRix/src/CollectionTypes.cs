/*
 * Names the two collection kinds a caller can choose between, plus None.
 */
namespace RenraRix{
    public enum CollectionTypes
    {
        None,
        ObservableCollection,
        GenericList,
    }
}
