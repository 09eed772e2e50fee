/*
 * Says whether a text cell's detail sits below or right.
 */
namespace RenraRix.Enums{
    public enum TextCellDetailLocation {
        Below,
        Right
    }
}
