/*
 * A list cell that shows a bound heading label beside a fixed 20x20 radio image, laid out side by
 * side on a white background. The nested item class wraps a stored name in a sentence and raises
 * change notification so that a bound label refreshes.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Xamarin.Forms;

namespace RenraRix
{
    public class AddMemberListCell : ViewCell
    {
        private MyLabel lblCommHeading;
        private Xamarin.Forms.Image rdNewChild;

		/// <summary>
		/// The setter stores the raw value, while the getter always returns the full sentence;
		/// setting Name to "X" makes it read "An active account for X already exists in these
		/// communities".
		/// </summary>
		public class WrappedExistMemberItem : INotifyPropertyChanged
		{
			public event PropertyChangedEventHandler PropertyChanged;
			private string _Name { get; set; }
			public string Name
			{
				get
				{ return string.Format("An active account for {0} already exists in these communities", _Name); }
				set
				{
					_Name = value;
					OnPropertyChanged("Name");
				}
			}
			void OnPropertyChanged([CallerMemberName] string propertyName = null)
			{
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public AddMemberListCell()
        {
            lblCommHeading = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = 16
            };

            // The source is set only here, so the cell always shows the empty radio.
            rdNewChild = new Xamarin.Forms.Image
            {
                Source = "radio_empty.png",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 20,
                WidthRequest = 20
            };

            try
            {
                // The binding reads Name from the cell's BindingContext, so a
                // WrappedExistMemberItem context shows its formatted sentence.
                lblCommHeading.SetBinding(Label.TextProperty, "Name");
                StackLayout stack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    Orientation = StackOrientation.Horizontal
                };
                stack.Children.Add(lblCommHeading);
                stack.Children.Add(rdNewChild);
                stack.BackgroundColor = Color.White;
                View = stack;
            }
            catch (Exception ex)
            {
                // If an exception is thrown before View is assigned, the cell is left with no
                // view.
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
