using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Spacing shared by the add-member and add-participant forms.
    /// </summary>
    public static class AddMemberPageStyles
    {
        public static readonly double CommonHorizontalPaddingAndMargin = 10;
        public static readonly Thickness DefaultThickness = new Thickness(10);
    }
}
