using System;
using RenraRix.Helpers;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Round radio button with a text. A tap on an unchecked button checks it and raises
    /// CheckChanged with true; setting Checked from code only redraws it, so pages uncheck the
    /// other buttons of a group themselves.
    /// </summary>
    public class RoundRadioButton : ContentView
    {
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(RoundRadioButton), false,
                propertyChanged: (bindable, oldValue, newValue) => ((RoundRadioButton)bindable).Redraw());

        public event EventHandler<bool> CheckChanged;

        /// <summary>
        /// Length in milliseconds of the dot's grow animation when the button is tapped.
        /// </summary>
        public uint AnimationDuration { get; set; } = 100;

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        readonly Frame dot;
        readonly Frame ring;

        /// <summary>
        /// circleSize is the diameter of the ring; 0 uses the default of 20.
        /// </summary>
        public RoundRadioButton(string text, double circleSize)
        {
            var size = circleSize > 0 ? circleSize : 20;
            var themeColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex);
            dot = new Frame
            {
                Padding = 0,
                HasShadow = false,
                WidthRequest = size / 2,
                HeightRequest = size / 2,
                CornerRadius = (float)(size / 4),
                BackgroundColor = themeColor,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            ring = new Frame
            {
                Padding = 0,
                HasShadow = false,
                WidthRequest = size,
                HeightRequest = size,
                CornerRadius = (float)(size / 2),
                BorderColor = themeColor,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Content = dot
            };
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Children = { ring }
            };
            if (!string.IsNullOrEmpty(text))
            {
                layout.Children.Add(new MyLabel
                {
                    Style = CustomStyles.RadioButtonMyLabelStyle,
                    Text = text,
                    VerticalOptions = LayoutOptions.Center
                });
            }

            var tap = new TapGestureRecognizer();
            tap.Tapped += async (sender, e) =>
            {
                if (Checked)
                {
                    return;
                }
                Checked = true;
                dot.Scale = 0;
                CheckChanged?.Invoke(this, true);
                await dot.ScaleTo(1, AnimationDuration);
            };
            layout.GestureRecognizers.Add(tap);
            Content = layout;
            Redraw();
        }

        /// <summary>
        /// isChecked sets the starting state; hasBorder draws a thin border around the button.
        /// </summary>
        public RoundRadioButton(string text, bool isChecked, bool hasBorder) : this(text, 0)
        {
            Checked = isChecked;
            if (hasBorder)
            {
                var inner = Content;
                Content = null;
                Content = new Frame
                {
                    Padding = 5,
                    HasShadow = false,
                    BorderColor = CustomColors.LightGrayColor,
                    Content = inner
                };
            }
        }

        void Redraw()
        {
            if (dot != null)
            {
                dot.IsVisible = Checked;
                dot.Scale = 1;
            }
        }
    }
}
