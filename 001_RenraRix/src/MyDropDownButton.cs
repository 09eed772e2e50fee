/*
 * A ContentView that creates a private Button when constructed; its empty constructor sets no
 * content or layout of its own.
 */
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using Xamarin.Forms;
using RenraRix.Services;
using Xamarin.CommunityToolkit.UI.Views;

namespace RenraRix
{
    public class MyDropDownButton : ContentView
    {
        Button my = new Button();
        public MyDropDownButton()
        {
        }
    }
}
