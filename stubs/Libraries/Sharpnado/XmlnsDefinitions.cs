// Stand-in for the Sharpnado.Presentation.Forms assembly name that the XAML files name: maps its XML namespace onto this assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:Sharpnado.Presentation.Forms.CustomViews.Tabs;assembly=Sharpnado.Presentation.Forms", "Sharpnado.Presentation.Forms.CustomViews.Tabs")]
