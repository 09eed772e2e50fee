/*
 * Entry that adds three bindable properties for the platform renderer to read: whether to draw the
 * border, the placeholder colour and the app's return-key type.
 */
using RenraRix.Helpers.Enums;
using Xamarin.Forms;

namespace RenraRix.ViewModels.EntryRenderers
{
    /// <summary>
    /// Entry for amounts and card details; HasBorder false draws it without the platform underline.
    /// </summary>
    public class PaymentEntry : Entry
    {
        /// <summary>
        /// Defaults to true, so the border shows unless a page sets HasBorder to false.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty =
            BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(PaymentEntry), true);

        /// <summary>
        /// The change handler copies each new value into Entry's own PlaceholderColor, so the
        /// built-in placeholder takes the colour as well.
        /// </summary>
        public static readonly BindableProperty PlaceholderTextColorProperty =
            BindableProperty.Create(nameof(PlaceholderTextColor), typeof(Color), typeof(PaymentEntry), Color.Default,
                propertyChanged: (bindable, oldValue, newValue) => ((PaymentEntry)bindable).PlaceholderColor = (Color)newValue);

        /// <summary>
        /// The keyboard's return key, in the app's own KeyboardReturnType.
        /// </summary>
        public static new readonly BindableProperty ReturnTypeProperty =
            BindableProperty.Create(nameof(ReturnType), typeof(KeyboardReturnType), typeof(PaymentEntry), KeyboardReturnType.Default);

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set { SetValue(HasBorderProperty, value); }
        }

        public Color PlaceholderTextColor
        {
            get { return (Color)GetValue(PlaceholderTextColorProperty); }
            set { SetValue(PlaceholderTextColorProperty, value); }
        }

        /// <summary>
        /// Hides Entry.ReturnType with a separate bindable property, so setting this one leaves the
        /// base property unchanged.
        /// </summary>
        public new KeyboardReturnType ReturnType
        {
            get { return (KeyboardReturnType)GetValue(ReturnTypeProperty); }
            set { SetValue(ReturnTypeProperty, value); }
        }
    }
}
