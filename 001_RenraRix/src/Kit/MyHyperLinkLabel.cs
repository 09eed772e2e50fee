using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Label whose web addresses, e-mail addresses and phone numbers the platform turns into links.
    /// </summary>
    public class MyHyperLinkLabel : Label
    {
    }
}
