using Xamarin.Forms;

namespace RenraRix.ViewModels.EntryRenderers
{
    /// <summary>
    /// Entry for amounts and card details; HasBorder false draws it without the platform underline.
    /// </summary>
    public class PaymentEntry : Entry
    {
        public static readonly BindableProperty HasBorderProperty =
            BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(PaymentEntry), true);

        public bool HasBorder
        {
            get { return (bool)GetValue(HasBorderProperty); }
            set { SetValue(HasBorderProperty, value); }
        }
    }
}
