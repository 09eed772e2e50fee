// Stand-in for the Rg.Plugins.Popup assembly name that the XAML files name: maps its XML namespaces onto this assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:Rg.Plugins.Popup.Pages;assembly=Rg.Plugins.Popup", "Rg.Plugins.Popup.Pages")]
[assembly: XmlnsDefinition("clr-namespace:Rg.Plugins.Popup.Animations;assembly=Rg.Plugins.Popup", "Rg.Plugins.Popup.Animations")]
