/*
 * A custom check box view built from a XAML-defined container, mark image and label, with its look
 * and checked state exposed as bindable properties. Every property uses one change callback, which
 * reapplies all values to the child views through UpdateValues, so any single change refreshes the
 * whole control. The constructor must call InitializeComponent before UpdateValues, because the
 * named children exist only after it runs. The tap handler flips IsChecked, and that change then
 * flows through the same callback.
 */
using Xamarin.Forms;

namespace RenraRix.Controls
{
  public partial class SynorexCheckBox : ContentView
  {
    /// <summary>
    /// Defaults to false and binds two-way, so a tap toggle is pushed back to any bound source.
    /// </summary>
    public static readonly BindableProperty IsCheckedProperty =
        BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(SynorexCheckBox), false, BindingMode.TwoWay,
            propertyChanged: OnPropertyChanged);

    public static readonly BindableProperty TextProperty =
      BindableProperty.Create(nameof(Text), typeof(string), typeof(SynorexCheckBox), string.Empty, BindingMode.OneWay,
          propertyChanged: OnPropertyChanged);

    public static readonly BindableProperty CheckBoxColorProperty =
        BindableProperty.Create(nameof(CheckBoxColor), typeof(Color), typeof(SynorexCheckBox), Color.White, BindingMode.OneWay,
            propertyChanged: OnPropertyChanged);

    public static readonly BindableProperty CheckMarkColorProperty =
        BindableProperty.Create(nameof(CheckMarkColor), typeof(Color), typeof(SynorexCheckBox), Color.White, BindingMode.OneWay,
            propertyChanged: OnPropertyChanged);

    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SynorexCheckBox), Color.Black, BindingMode.OneWay,
            propertyChanged: OnPropertyChanged);

    /// <summary>
    /// The default of -1.0 is passed unchanged to the label's FontSize in UpdateValues.
    /// </summary>
    public static readonly BindableProperty FontSizeProperty =
        BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SynorexCheckBox), -1.0, BindingMode.OneWay,
            propertyChanged: OnPropertyChanged);

    public static readonly BindableProperty FontFamilyProperty =
        BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SynorexCheckBox), string.Empty, BindingMode.OneWay,
            propertyChanged: OnPropertyChanged);

    public SynorexCheckBox()
    {
      InitializeComponent();
      // Applies the initial values once, because property-changed callbacks do not fire for
      // properties that keep their defaults.
      UpdateValues();
    }
    public bool IsChecked
    {
      get => (bool)GetValue(IsCheckedProperty);
      set => SetValue(IsCheckedProperty, value);
    }

    public string Text
    {
      get => (string)GetValue(TextProperty);
      set => SetValue(TextProperty, value);
    }

    public Color CheckBoxColor
    {
      get => (Color)GetValue(CheckBoxColorProperty);
      set => SetValue(CheckBoxColorProperty, value);
    }

    public Color CheckMarkColor
    {
      get => (Color)GetValue(CheckMarkColorProperty);
      set => SetValue(CheckMarkColorProperty, value);
    }

    public Color TextColor
    {
      get => (Color)GetValue(TextColorProperty);
      set => SetValue(TextColorProperty, value);
    }

    public double FontSize
    {
      get => (double)GetValue(FontSizeProperty);
      set => SetValue(FontSizeProperty, value);
    }

    public string FontFamily
    {
      get => (string)GetValue(FontFamilyProperty);
      set => SetValue(FontFamilyProperty, value);
    }

    /// <summary>
    /// Copies every property onto the child views in one pass, whichever property changed, so the
    /// children never drift out of sync.
    /// </summary>
    private void UpdateValues()
    {
      CheckBoxContainer.BackgroundColor = CheckBoxColor;
      // When unchecked, the mark is hidden rather than recolored, so its tint is kept for the next
      // check.
      CheckBoxMark.IsVisible = IsChecked;
      CheckBoxMark.TintColor = CheckMarkColor;

      CheckBoxLabel.Text = Text;
      CheckBoxLabel.FontSize = FontSize;
      CheckBoxLabel.FontFamily = FontFamily;
      CheckBoxLabel.TextColor = TextColor;
    }
    private void SynorexCheckBox_Tapped(object sender, System.EventArgs e)
    {
      // Setting through the property raises OnPropertyChanged, which shows or hides the mark. With
      // two-way mode, the new value also reaches the bound source.
      this.IsChecked = !IsChecked;
    }

    /// <summary>
    /// All seven properties share this callback, which runs only when a value actually changes. The
    /// type check makes it do nothing for any other bindable object.
    /// </summary>
    private static void OnPropertyChanged(BindableObject bindableObject, object oldValue, object newValue)
    {
      if (bindableObject is SynorexCheckBox synorexCheckBox)
      {
        synorexCheckBox.UpdateValues();
      }
    }
  }
}
