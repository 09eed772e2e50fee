/*
 * String constants for icon-font glyphs; holds only Play.
 */
namespace RenraRix.Styles
{
    static class IconFont
    {
        public const string Play = "\U000f040a";
    }
}
