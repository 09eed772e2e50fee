/*
 * Shows a read-only, collapsible list of invited players with one attendance-status icon per
 * player, plus a list cell that shows centred text. InvitedMemberView builds a header (title,
 * count, expand arrow) over a hidden grid, and tapping the header shows or hides the grid. After
 * members is assigned, SetMember rebuilds the grid with one row per player and picks each icon
 * from the player's Attending and Notified values. InviteMemberCellView binds its label to the
 * Text property of each item's binding context.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.Common;

namespace RenraRix
{
    public class InvitedMemberView : ContentView
    {
        /// <summary>
        /// Read only by SetMember, so reassigning it needs a SetMember call to refresh the display.
        /// </summary>
        public List<PreferenceList> members { get; set; }
        public string JustPlayId { get; set; }
        private Grid MemberGridView;
        private MyButton countLabel;
        private StackLayout DetailStack;
        private Image IconExpand;

        public InvitedMemberView(string _ActionName, Color IconColor)
        {
            // Column 0 has zero width and holds a white spacer whose height request sets each
            // row's height; column 1 stretches for the name and column 2 is 50 wide for the status
            // icon.
            MemberGridView = new Grid
            {
                ColumnDefinitions = {
                                  new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                                  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                  new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) },
                            },
                RowSpacing = 0,
                ColumnSpacing = 10,
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex,
                Padding = 10,
            };


            countLabel = new MyButton
            {
                Style = CustomStyles.GroupPlayTeamPlayCountButtonStyle,
                Text = "0",
            };

            // Hidden until the header is tapped.
            DetailStack = new StackLayout
            {
                Spacing = 0,
                IsVisible = false
            };

            IconExpand = new Image
            {
                Style = CustomStyles.ExpandIconViewStyle,
                Source = CustomImages.DownArrowImageSource
            };

            var ProgressView = new BoxView
            {
                Style = CustomStyles.LabelAndNextIconCellIconViewStyle,
                BackgroundColor = IconColor
            };

            var InviteTitleLable = new MyLabel
            {
                Style = CustomStyles.LabelAndNextIconCellLabelStyle,
                Text = _ActionName,
            };
                    

            var grid = new Grid
            {
                ColumnDefinitions = {
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(CustomStyles.GroupPlayTeamPlayCountWidth, GridUnitType.Absolute) },
                                    new ColumnDefinition { Width = new GridLength(CustomStyles.LabelAndNextIconCellHeight, GridUnitType.Absolute)},
                                },
                Style = CustomStyles.AllActivityHeaderGridStyle,
                Padding = 10,
                HeightRequest = 40,
            };

            grid.Children.Add(InviteTitleLable, 0, 0);
            grid.Children.Add(countLabel, 1, 0);
            grid.Children.Add(IconExpand, 2, 0);

            // One recognizer is shared by the icon and the header, so a tap on either toggles the
            // list.
            var imgTapGestureRecognizer = new TapGestureRecognizer();
            imgTapGestureRecognizer.Tapped += IconExpand_Clicked;
            IconExpand.GestureRecognizers.Add(imgTapGestureRecognizer);
            grid.GestureRecognizers.Add(imgTapGestureRecognizer);

            DetailStack.Children.Add(MemberGridView);

            Content = new StackLayout
            {
                Children = {
                    grid                    
                    , DetailStack
                    , new DoubleSeparatorView()
                },
                Spacing = 0
            };
        }
        /// <summary>
        /// Swaps the arrow (down when collapsed, up when expanded) and flips the detail visibility.
        /// </summary>
        private void IconExpand_Clicked(object sender, EventArgs e)
        {

            if (DetailStack.IsVisible)
            {
                IconExpand.Source = CustomImages.DownArrowImageSource;
                DetailStack.IsVisible = false;
            }
            else
            {
                IconExpand.Source = CustomImages.UpArrowImageSource;
                DetailStack.IsVisible = true;
            }
        }
        /// <summary>
        /// Clears and refills the grid with one row per member, in list order; the count shows
        /// members.Count, or "0" for a null or empty list.
        /// </summary>
        public void SetMember()
        {
            MemberGridView.Children.Clear();
            if (members != null)
            {
                countLabel.Text = members.Count.ToString();

                if (members.Count>0)
                {
                    int r = 0;
                    foreach (var m in members)
                    {
                        var memberLabel = new MyLabel
                        {
                            Text = m.Name,
                            Style = CustomStyles.MyLabelStyle,
                        };

                        // Its height is FormsIconViewSize minus 5; because it sits in the
                        // zero-width column, it only sets the row's height.
                        BoxView aView = new BoxView
                        {
                            Style = CustomStyles.FormsIconViewStyle,
                            BackgroundColor = Color.White,//for spacing
                            HeightRequest = CustomStyles.FormsIconViewSize - 5,
                            MinimumHeightRequest = CustomStyles.FormsIconViewSize - 5,
                        };

                        // The tint comes from the app theme colour setting, with CustomBlueHex
                        // passed as the second argument.
                        MyImage iconview = new MyImage
                        {
                            TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1,CustomColors.CustomBlueHex),  
                            Style = CustomStyles.JustPlayInvitedStatusIcon
                        };

                        try
                        {
                            // Order matters: no answer but notified gives the mail icon, false
                            // gives the cross and true gives the tick. Anything else, such as no
                            // answer and not notified, gives the info icon.
                            if (m.Attending == null && m.Notified==true)
                            {
                                iconview.Source = CustomImages.OrangeMailImageSource;
                            }
                            else if (m.Attending == false)
                            {
                                iconview.Source = CustomImages.Red_CrossImageSource;
                            }
                            else if (m.Attending == true)
                            {
                                iconview.Source = CustomImages.Green_RightImageSource;
                            }
                            else
                            {
                                iconview.Source = CustomImages.Blue_InfoImageSource;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        
                        // r is the row index, so member n fills row n across all three columns.
                        MemberGridView.Children.Add(aView, 0, r);
                        MemberGridView.Children.Add(memberLabel, 1, r);
                        MemberGridView.Children.Add(iconview, 2, r);
                        r++;

                    }
                }
                else
                {
                    countLabel.Text = "0";
                }
            }
            else
            {
                countLabel.Text = "0";
            }
        }
    }
    /// <summary>
    /// List cell that shows one centred label.
    /// </summary>
    public class InviteMemberCellView : ViewCell
    {
        public InviteMemberCellView()
        {
            MyLabel label = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                FontSize = CustomFonts.H6
            };

            // Binds to a property named Text on each item's binding context, so items need that
            // property for the label to show anything.
            label.SetBinding(Label.TextProperty, "Text");
            View = label;
        }
    }
}
