// Stand-in for the Xamarin.Forms.PancakeView assembly name that the XAML files name: maps its XML namespace onto this assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:Xamarin.Forms.PancakeView;assembly=Xamarin.Forms.PancakeView", "Xamarin.Forms.PancakeView")]
