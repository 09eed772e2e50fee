/*
 * A tappable star that shows whether an item is a favourite and flips that state through
 * UserServices.ManuallyFavorite. The constructor builds a star image and a hidden activity
 * indicator inside slMain, which carries the tap recognizer. ManuallyFavoriteInput has to be set,
 * through the second constructor or LoadData, before any tap, because the tap handler writes
 * IsRemove on it and sends it. IsFav is a two-way bindable property whose change callback swaps
 * the star picture and tint, and FavChanged reports the state after each tap. UpdateImageWithFrame
 * moves the same image and indicator into a round background.
 */
namespace RenraRix.Views.Community.SubView
{
    using System;
    using RenraRix.Common;
    using RenraRix.Common.Models.Users;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.PancakeView;

    public class FavoriteSubView : ContentView
    {
        /// <summary>
        /// Backing field for HasWhiteTitnColor. OnIsFavValueChanged also reads it, so the tint rule
        /// still holds when IsFav changes after this is set.
        /// </summary>
        private bool _hasWhiteTintColor;

        public bool HasWhiteTitnColor
        {
            get => _hasWhiteTintColor;
            set
            {
                _hasWhiteTintColor = value;
                // White tint applies only to the empty star. A favourite, or a false flag, gets a
                // transparent tint, which is the same rule OnIsFavValueChanged applies.
                if (_hasWhiteTintColor && !IsFav)
                {
                    favImage.TintColor = Color.White;
                }
                else
                {
                    favImage.TintColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Raised on the main thread after every tap with the current IsFav, whether or not the
        /// service call succeeded.
        /// </summary>
        public System.EventHandler<bool> FavChanged;

        public bool IsFav
        {
            get { return (bool)GetValue(IsFavProperty); }
            set { SetValue(IsFavProperty, value); }
        }

        public ManuallyFavoriteInput ManuallyFavoriteInput
        {
            get { return (ManuallyFavoriteInput)GetValue(ManuallyFavoriteInputProperty); }
            set { SetValue(ManuallyFavoriteInputProperty, value); }
        }

        private MyImage favImage;
        private PancakeView pancakeView;

        private ActivityIndicator ai;
        private StackLayout slMain;
        TapGestureRecognizer tgr;
        public FavoriteSubView()
        {
            // Starts as the empty star, which matches IsFav's default of false until the change
            // callback swaps it.
            favImage = new MyImage { Source = "star.png", HeightRequest = 35, WidthRequest = 35 };
            // With 50×50 size and corner radius 25 this draws a circle, but it only enters the
            // layout through UpdateImageWithFrame.
            pancakeView = new PancakeView()
            {
                BackgroundColor = CustomColors.CustomLightSkinColor,
                HeightRequest = 50,
                WidthRequest = 50,
                CornerRadius = 25,
                IsClippedToBounds = true
            };

            ai = new ActivityIndicator()
            {
                IsVisible = false,
                IsRunning = false,
                HeightRequest = 35,
                WidthRequest = 35,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Color = CustomColors.PrimaryColorHex,
            };

            tgr = new TapGestureRecognizer();
            tgr.Tapped += Tgr_Tapped;

            slMain = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                Children = { favImage, ai },
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Content = slMain;
            // The recognizer sits on slMain itself, so taps still work after UpdateImageWithFrame
            // replaces slMain's children.
            Content.GestureRecognizers.Add(tgr);
        }

        /// <summary>
        /// The same star for the given item; a null input is filled in later through LoadData.
        /// </summary>
        public FavoriteSubView(ManuallyFavoriteInput manuallyFavoriteInput) : this()
        {
            ManuallyFavoriteInput = manuallyFavoriteInput;
        }

        private async void Tgr_Tapped(object sender, EventArgs e)
        {
            // The spinner takes the star's place while the request runs, and both are restored
            // inside the main-thread block below.
            ai.IsVisible = ai.IsRunning = true;
            favImage.IsVisible = false;
            // The current state picks the request: an item that is already a favourite is sent as
            // a removal, any other as an add.
            ManuallyFavoriteInput.IsRemove = IsFav;
            var result = await UserServices.ManuallyFavorite(ManuallyFavoriteInput);
            // The await may resume off the UI thread, so the view and property updates are posted
            // to the main thread.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // IsFav flips only on a non-null, successful result. On failure the star comes
                // back unchanged.
                if (result.IsNotNull() && result.Success)
                {
                    IsFav = !IsFav;
                    // A shared flag that other code can read to learn that a favourite changed.
                    MethodExtensions.FavouriteActivityChanged = true;
                }
                ai.IsVisible = ai.IsRunning = false;
                favImage.IsVisible = true;
                if(FavChanged.IsNotNull())
                    FavChanged(this,IsFav);
            });
        }

        public void LoadData(ManuallyFavoriteInput manuallyFavoriteInput)
        {
            ManuallyFavoriteInput = manuallyFavoriteInput;
            // The change callback runs only if this value differs from the current IsFav, so the
            // image is refreshed just on a real change.
            IsFav = ManuallyFavoriteInput.IsFav;
        }

        public void UpdateImageSize(double size)
        {
            // One size is applied to both the star and the spinner, so the spinner fills the same
            // spot while the star is hidden.
            favImage.HeightRequest = favImage.WidthRequest = ai.HeightRequest = ai.WidthRequest = size;
        }

        public void UpdateImageWithFrame()
        {
            slMain.Children.Clear();
            // -1 clears the explicit size requests, so the image sizes itself inside the framed
            // layout and its margin.
            favImage.HeightRequest = favImage.WidthRequest = ai.HeightRequest = ai.WidthRequest = -1;
            favImage.Margin = new Thickness(5, 5, 5, 6);

            var stackLayout = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                Children = { favImage, ai }
            };
            pancakeView.Content = stackLayout;
            pancakeView.Padding = 0;
            pancakeView.Margin = new Thickness(0);
            slMain.Children.Add(pancakeView);
            slMain.HorizontalOptions = LayoutOptions.EndAndExpand;
            slMain.VerticalOptions = LayoutOptions.EndAndExpand;
        }

        /// <summary>
        /// Two-way, so the toggle made after a successful tap flows back to a bound source.
        /// </summary>
        public static readonly BindableProperty IsFavProperty = BindableProperty.Create(
            propertyName: "IsFav",
            returnType: typeof(bool),
            declaringType: typeof(FavoriteSubView),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnIsFavValueChanged);

        public static readonly BindableProperty ManuallyFavoriteInputProperty = BindableProperty.Create(
            propertyName: "ManuallyFavoriteInput",
            returnType: typeof(ManuallyFavoriteInput),
            declaringType: typeof(FavoriteSubView),
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Reads control.IsFav, which already holds the new value, instead of casting newValue.
        /// </summary>
        private static void OnIsFavValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is FavoriteSubView control)
            {
                if (control._hasWhiteTintColor && !control.IsFav)
                {
                    control.favImage.TintColor = Color.White;
                }
                else
                {
                    control.favImage.TintColor = Color.Transparent;
                }
                control.favImage.Source = control.IsFav ? "starfill.png" : "star.png";
            }
        }
    }
}
