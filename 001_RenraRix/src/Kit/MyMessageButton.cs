using RenraRix.Helpers;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Message icon for member rows; the page attaches the tap that opens the message screen.
    /// </summary>
    public class MyMessageButton : ContentView
    {
        public MyMessageButton()
        {
            Padding = 5;
            Content = new MyImage
            {
                Source = CustomImages.AdminMessageImageSource,
                Aspect = Aspect.AspectFit,
                HeightRequest = CustomStyles.MyGridIconSize,
                WidthRequest = CustomStyles.MyGridIconSize,
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
