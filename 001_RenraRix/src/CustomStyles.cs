/*
 * Declares the CustomStyles partial class, whose constructor does nothing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace RenraRix
{
    public partial class CustomStyles
    {
        public CustomStyles()
        {
        }
    }
}
