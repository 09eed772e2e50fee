/*
 * Shows the check box as an image beside a label and keeps both in step with bindable properties.
 * Each text and font property's change callback writes straight into the inner label. Checked's
 * callback swaps the image and then raises CheckedChanged. The constructor creates the image and
 * label before any callback can run. A tap only flips Checked, so taps and code take the same
 * path.
 */
using System;
using Xamarin.Forms;

namespace RenraRix.Controls
{
    /// <summary>
    /// Check box with a text (DefaultText). A tap toggles Checked; every change of Checked, from a
    /// tap or from code, raises CheckedChanged with the new value.
    /// </summary>
    public class CheckBox : ContentView
    {
        /// <summary>
        /// Binds TwoWay by default, so a tap that flips Checked also writes back to a bound source.
        /// The callback runs only when the value changes, so setting the current value again raises
        /// nothing.
        /// </summary>
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).OnCheckedChanged((bool)newValue));

        public static readonly BindableProperty DefaultTextProperty =
            BindableProperty.Create(nameof(DefaultText), typeof(string), typeof(CheckBox), string.Empty,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).label.Text = (string)newValue);

        /// <summary>
        /// Defaults to the app's H5 size. A default value does not fire the callback, so the
        /// constructor copies it onto the label.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(CheckBox), (double)CustomFonts.H5,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).label.FontSize = (double)newValue);

        public static readonly BindableProperty FontNameProperty =
            BindableProperty.Create(nameof(FontName), typeof(string), typeof(CheckBox), string.Empty,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).label.FontFamily = (string)newValue);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CheckBox), CustomColors.CustomLabelColor,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).label.TextColor = (Color)newValue);

        public EventHandler<EventArgs<bool>> CheckedChanged;

        readonly MyImage box;
        readonly MyLabel label;

        public CheckBox()
        {
            // Starts with the unchecked image to match Checked's false default, because
            // OnCheckedChanged runs only after a change.
            box = new MyImage
            {
                Source = CustomImages.UnCheckedBlackChekboxIconImageSource,
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            // FontSize and TextColor are read here because their callbacks never run for default
            // values.
            label = new MyLabel
            {
                FontSize = FontSize,
                TextColor = TextColor,
                VerticalOptions = LayoutOptions.Center
            };
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Children = { box, label }
            };
            // The recognizer sits on the whole row, so tapping the text toggles the box too.
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                // A disabled box ignores taps, but code can still set Checked.
                if (IsEnabled)
                {
                    Checked = !Checked;
                }
            };
            layout.GestureRecognizers.Add(tap);
            Content = layout;
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        public string FontName
        {
            get { return (string)GetValue(FontNameProperty); }
            set { SetValue(FontNameProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// The image changes first, so it already shows the new state when the handlers run.
        /// </summary>
        void OnCheckedChanged(bool isChecked)
        {
            box.Source = isChecked ? CustomImages.CheckedCheckboxIconImageSource : CustomImages.UnCheckedBlackChekboxIconImageSource;
            CheckedChanged?.Invoke(this, new EventArgs<bool>(isChecked));
        }
    }
}
