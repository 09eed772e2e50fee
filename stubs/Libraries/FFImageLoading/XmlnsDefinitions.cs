// Stand-in for the FFImageLoading.Forms and FFImageLoading.Transformations assembly names that the XAML files name: maps those XML namespaces onto this assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:FFImageLoading.Forms;assembly=FFImageLoading.Forms", "FFImageLoading.Forms")]
[assembly: XmlnsDefinition("clr-namespace:FFImageLoading.Transformations;assembly=FFImageLoading.Transformations", "FFImageLoading.Transformations")]
