/*
 * Defines a Xamarin.Forms Button subclass that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace RenraRix
{
    public class MyButton:Button
    {
        public MyButton()
        {
        }
    }
}
