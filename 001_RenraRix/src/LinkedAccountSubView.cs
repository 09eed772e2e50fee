/*
 * Defines the list row used by LinkedAccountPage: a 50-unit circular photo and a name placed side
 * by side, indented 60 units from the left, both bound to the row's MyLinkedAccountsListItem.
 */
using RenraRix.Common;
using Xamarin.Forms;
namespace RenraRix
{
    public class LinkedAccountSubView : ViewCell
    {
        /// <summary>
        /// DefaultUser.png is only the initial Source; the Profilepic binding set in the
        /// constructor replaces it.
        /// </summary>
        CircleImage ProfileImage = new CircleImage
        {
            Style = CustomStyles.MemberImageStyle,
            Source = "DefaultUser.png",
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            HeightRequest = 50,
            WidthRequest = 50,
        };

        MyLabel lblName = new MyLabel
        {
            Style = CustomStyles.AppNavMyLabelStyle,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
            
        };

        public LinkedAccountSubView()
        {
            ProfileImage.SetBinding(Image.SourceProperty, new Binding("Profilepic"));
            lblName.SetBinding(Label.TextProperty, new Binding("Name"));
            // The tint is bound to BGColor. LoadData sets it to Color.Transparent for accounts
            // with a photo, and to FooterTintTextColor over DefaultUser.png for accounts without
            // one.
            ProfileImage.SetBinding(MyImage.TintColorProperty, new Binding("BGColor"));

            var myMainStackLayout = new StackLayout
            {
                Padding = new Thickness(60, 0, 0, 0),
                Spacing = 20,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
            };

            myMainStackLayout.Children.Add(ProfileImage);
            myMainStackLayout.Children.Add(lblName);

            View = myMainStackLayout;

        }
    }
}
