// Stand-in for the Lottie.Forms assembly name that the XAML files name: maps its XML namespace onto this assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:Lottie.Forms;assembly=Lottie.Forms", "Lottie.Forms")]
