using System;
using System.Collections.ObjectModel;
using Xamarin.Forms.Maps;

namespace RenraRix.ViewModels.CustomMap
{
    /// <summary>
    /// Map whose renderer draws CustomPins with their own images and a circle around Location.
    /// When a pin is tapped the renderer sets SelectedPinId and IsPinClicked, which raises
    /// PinClicked.
    /// </summary>
    public class CustomMap : Map
    {
        bool isPinClicked;

        public event EventHandler<EventArgs<bool>> PinClicked;

        public ObservableCollection<CustomPin> CustomPins { get; set; }
        public Position Location { get; set; }
        public string SelectedPinId { get; set; }

        public bool IsPinClicked
        {
            get { return isPinClicked; }
            set
            {
                isPinClicked = value;
                if (value)
                {
                    PinClicked?.Invoke(this, new EventArgs<bool>(true));
                }
            }
        }
    }
}
