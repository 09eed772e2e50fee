/*
 * A dropdown field built from a small image and a tinted arrow inside a rounded frame, which opens
 * a CustomImageListPickerView as a popup on the current page. Taps on the label, the arrow or the
 * grid all go to ForceFoucas, which shows the popup through the current CustomContentPage,
 * unwrapping a NavigationPage first when the main page is one. When the popup reports a choice,
 * the handler updates PickerLabel, the image and SelectedItem, closes the popup the same way, then
 * raises ItemSelected. ItemSource and SetItemValue reset or set the displayed value, falling back
 * to the stored Title when there is no usable item.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace RenraRix.ViewModels.Pickers
{
    public class CustomImageListPicker : ContentView
    {


        /// <summary>
        /// Set by a popup choice and by SetItemValue, and reset to null by ItemSource.
        /// </summary>
        public ListData SelectedItem { get; set; }
        public List<ListData> Items { get; set; }

        /// <summary>
        /// Fallback text that goes back into PickerLabel whenever no item is chosen, or when the
        /// chosen title is empty and AllowEmpty is false.
        /// </summary>
        private string Title { get; set; }

        /// <summary>
        /// A public delegate field rather than an event. It is invoked as the last step after a
        /// popup choice, with this control as sender.
        /// </summary>
        public EventHandler<ListData> ItemSelected;

        public MyLabel PickerLabel;

        public CustomImageListPickerView MyPicker;

        private MyImage drpImg;


        private Image SelectedImage;
        private Grid InnerCell;


        public CustomImageListPicker(string _title)
        {
            PickerLabel = new MyLabel()
            {
                Style = CustomStyles.MyPickerLabelStyle,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            

            MyPicker = new CustomImageListPickerView();
            

            drpImg = new MyImage() {
                TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1,CustomColors.CustomBlueHex),
                Source = CustomImages.drpBlueArrowImageSource
            };



            // Its Source is set from the chosen item's Title string, which Xamarin.Forms converts
            // implicitly to an ImageSource.
            SelectedImage = new Image() { HeightRequest = 11, WidthRequest = 11,VerticalOptions=LayoutOptions.Center };

            



            // Column 0 (star width) holds the image stack and column 1 (10 units) holds the arrow.
            // Nothing is added to column 2 (2 units), so it acts as a right margin.
            InnerCell = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition()
                    {
                        Width=new GridLength(1,GridUnitType.Star)
                    },
                    new ColumnDefinition()
                    {
                        Width=new GridLength(10,GridUnitType.Absolute)
                    },
                    new ColumnDefinition()
                    {
                        Width=new GridLength(2,GridUnitType.Absolute)
                    }
                    ,
                },

                Style = CustomStyles.MyImagePickerLabelGridStyle,
                BackgroundColor=Color.Transparent,
                Padding=0,
            };
             


            Title = _title;
            PickerLabel.Text = _title;

            MyPicker.TitleLable.Text = _title;

            // One recognizer is shared by the label, the arrow and the grid, so each of them opens
            // the same popup.
            var fousTapGesture = new TapGestureRecognizer();
            fousTapGesture.Tapped += (sender, e) =>
            {
                ForceFoucas();
            };
            PickerLabel.GestureRecognizers.Add(fousTapGesture);
            

            drpImg.GestureRecognizers.Add(fousTapGesture);

            // The display and SelectedItem are updated before the popup closes and ItemSelected
            // fires, so subscribers read the new SelectedItem. Any exception, such as a failed
            // cast, is swallowed by the empty catch and skips the remaining steps.
            MyPicker.PickerItemSelected += (sender, e) =>
             {
                 try
                 {
                     PickerLabel.Text = e.Title;
                    
                     SelectedImage.Source = e.Title;

                     SelectedItem = e;


                     // This is an exact type comparison. A subclass of NavigationPage takes the
                     // else branch and is cast directly to CustomContentPage.
                     if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                     {
                         ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                     }
                     else
                     {
                         ((CustomContentPage)Application.Current.MainPage).ClosePopup();
                     }
                     ItemSelected.Invoke(this, e);
                 }
                 catch (Exception ex)
                 {

                 }
             };


            InnerCell.GestureRecognizers.Add(fousTapGesture);
            InnerCell.Children.Add(new StackLayout()
            {
                Padding=0,
                Spacing=0,
                Children = {
                    SelectedImage
                },

                VerticalOptions = LayoutOptions.Center
            },0, 0);
            InnerCell.Children.Add(drpImg, 1, 0);




            var pickerContentFrame = new CustomFrameBorder()
            {
                Padding = new Thickness(10, 0, 0, 0),

                Radius=7,
                BorderWidth=0,
                CornerRadius=7,

                BackgroundColor = CustomColors.CustomMyEntryBackColor,

                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest= 25,
                VerticalOptions=LayoutOptions.CenterAndExpand,

                IsClippedToBounds=true,

                Content =InnerCell,

            };



            Content = new StackLayout()
            {
                Padding=0,
                Spacing=0,
                Children = {
                    pickerContentFrame
                },
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
            };
        }

        /// <summary>
        /// Does nothing while the control is disabled. Otherwise it calls ShowPopup(MyPicker, 0, 0,
        /// true) on the current CustomContentPage. Cast or lookup errors are swallowed.
        /// </summary>
        public void ForceFoucas()
        {
            try
            {
                if (IsEnabled)
                {
                    try
                    {
                        if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                        {
                            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(MyPicker, 0, 0, true);
                        }
                        else
                        {
                            ((CustomContentPage)Application.Current.MainPage).ShowPopup(MyPicker, 0, 0, true);
                        }
                    }
                    catch (Exception ex)
                    { }
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Read only by SetItemValue, and only when the item's Title is null or empty.
        /// </summary>
        public bool AllowEmpty { get; set; }

        /// <summary>
        /// Example: an item with Title "" and AllowEmpty false shows the stored Title with an empty
        /// image source. With AllowEmpty true, the label and the image both get that empty title.
        /// Null data falls back just like the first case.
        /// </summary>
        public void SetItemValue(ListData data)
        {
            SelectedItem = data;

            if (data != null)
            {

                if (!string.IsNullOrEmpty(data.Title))
                {
                    PickerLabel.Text = data.Title;
                    SelectedImage.Source = data.Title;
                    
                }
                else
                {
                    if (AllowEmpty)
                    {
                        PickerLabel.Text = data.Title;
                        SelectedImage.Source = data.Title;
                        
                    }
                    else
                    {
                        PickerLabel.Text = Title;
                        SelectedImage.Source = "";
                       
                    }
                }
            }
            else
            {
                PickerLabel.Text = Title;
                SelectedImage.Source = "";
               
            }
        }


        /// <summary>
        /// Recolours the label and grid backgrounds, makes the text white and switches to the white
        /// arrow. The frame keeps its own background colour.
        /// </summary>
        public void ChnageForButton()
        {
            PickerLabel.BackgroundColor = CustomColors.CustomAdminButtonBGColorHex;
            InnerCell.BackgroundColor = CustomColors.CustomAdminButtonBGColorHex;
            PickerLabel.TextColor = Color.White;
            drpImg.Source = CustomImages.drpWhiteArrowImageSource;
            
        }

        /// <summary>
        /// Hands the same list to the popup view, then returns the field to its untitled state with
        /// no selection.
        /// </summary>
        public void ItemSource(List<ListData> datalist)
        {
            Items = datalist;
            MyPicker.SetItemSource(datalist);
            SelectedItem = null;
            PickerLabel.Text = Title;
            SelectedImage.Source = "";
            
        }

        /// <summary>
        /// Clears only the popup's selection. SelectedItem, the label text and the image keep their
        /// current values.
        /// </summary>
        public void ClearSelectedItem()
        {
            MyPicker.ClearSelection();
        }
        
    }
}
