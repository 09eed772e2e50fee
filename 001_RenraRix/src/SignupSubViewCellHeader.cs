/*
 * Defines a list header cell whose view is a stack holding one label with fixed literal text. It
 * has no bindings, so every instance shows the same text.
 */
using Xamarin.Forms;
using RenraRix;

namespace RenraRix
{
    public class SignupSubViewCellHeader : ViewCell
    {
        public SignupSubViewCellHeader()
        {
            var nameHeader = new MyLabel
            {
                Text = "Signup Category00001",
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };

            var mainSubLayout = new StackLayout
            {
                Children = {
                    nameHeader
                }
            };
            View = mainSubLayout;
        }
    }
}
