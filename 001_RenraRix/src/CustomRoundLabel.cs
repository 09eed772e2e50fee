/*
 * Label carrying border width, corner radius and border colour settings; this class only stores
 * them and draws nothing itself.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class CustomRoundLabel : Label
    {
        public double BorderWidth
        {
            get;set;
        }
        public double CornerRadius
        {
            get; set;
        }
        public Color BorderColor
        {
            get; set;
        }
        public CustomRoundLabel()
        {
            
        }
    }
}
