/*
 * Pushes a black page with no navigation bar that shows one photo inside a PinchZoom, with Delete
 * and Close buttons below it. The photo source is chosen once, in the constructor. Both buttons
 * pop the page, but only Delete tells the listener through ImageDeleted.
 */
using System;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Full-screen viewer for a match card photo: the picked file when there is one, else the
    /// stored photo at the first file's path. Delete reports ImageDeleted(true) and closes the
    /// viewer; Close only closes it.
    /// </summary>
    public class ViewPhoto : ContentPage
    {
        public EventHandler<bool> ImageDeleted;

        public ViewPhoto(MediaFile storedFile, MediaFile selectedFile)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.Black;

            var image = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.FillAndExpand };
            // A newly picked file wins over the stored one, so a photo taken since the last save
            // is the one shown.
            if (selectedFile != null)
            {
                // GetStream is passed as a method, not called here, so a fresh stream is opened
                // whenever the image loads.
                image.Source = ImageSource.FromStream(selectedFile.GetStream);
            }
            else if (!string.IsNullOrEmpty(storedFile?.Path))
            {
                // The stored path must be an absolute URI; the Uri constructor throws for a
                // relative one.
                image.Source = ImageSource.FromUri(new Uri(storedFile.Path));
            }

            var deleteButton = new MyButton { Text = "Delete", Style = CustomStyles.DeleteButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
            deleteButton.Clicked += async (sender, e) =>
            {
                // Raised before the pop, so the listener acts while the viewer is still on the
                // stack; removing the photo is left to the listener.
                ImageDeleted?.Invoke(this, true);
                await Navigation.PopAsync();
            };
            var closeButton = new MyButton { Text = "Close", Style = CustomStyles.CancelButtonStyle, HorizontalOptions = LayoutOptions.FillAndExpand };
            closeButton.Clicked += async (sender, e) => await Navigation.PopAsync();

            Content = new StackLayout
            {
                Padding = 10,
                Spacing = 10,
                Children =
                {
                    new PinchZoom { Content = image, VerticalOptions = LayoutOptions.FillAndExpand },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { deleteButton, closeButton }
                    }
                }
            };
        }
    }
}
