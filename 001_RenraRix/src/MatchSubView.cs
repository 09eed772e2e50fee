/*
 * Builds a read-only card for one ladder match and lets admins delete it. The constructor lays out
 * a two-row card. The first row shows a highlighted row for each participant: home icon and
 * participant one on the left, away icon and participant two on the right. The second row shows
 * the score and the play date, and the notes sit underneath. The constructor stores the match and
 * ladder id so the tap handler can use them later. When an admin taps the delete icon, the handler
 * checks the subscription and asks for confirmation. It then calls the delete service behind a
 * loading popup and reports the outcome through the two events.
 */
using RenraRix.Common;
using RenraRix.Helpers;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    public class MatchSubView: ContentView
    {
        /// <summary>
        /// Each card creates its own loading view, and only the delete flow shows and closes it.
        /// </summary>
        RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView
            = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
        /// <summary>
        /// Kept only so the delete handler can read the match id.
        /// </summary>
        LadderMatchListItem match;
        string LadderId;
        /// <summary>
        /// Raised with a null sender and the value 1, and only when the service replies exactly
        /// "Success".
        /// </summary>
        public event EventHandler<int> MatchDeleted;
        /// <summary>
        /// Raised with this card and true when no user or community subscription is enabled,
        /// instead of offering deletion.
        /// </summary>
        public event EventHandler<bool> ShowSubscriptionUpgradePopup;
        /// <summary>
        /// Builds the whole layout once, and nothing updates it afterwards. Changing the match
        /// later needs a new card.
        /// </summary>
        public MatchSubView(bool isAdmin, LadderMatchListItem item, string ladderid, TeamType _TeamType)
        {
            match = item;
            LadderId = ladderid;
            
            // The three columns are a fixed icon column, an auto-sized column for the colour dot
            // and a star column for the name. The light-blue background marks participant one as
            // the winner. The two winner flags are read independently, so both rows could be
            // highlighted.
            var mainGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Padding = 5,
                ColumnSpacing = 5,
                RowSpacing = 0,
                BackgroundColor = item.IsParticipantOneWinner ? CustomColors.CustomLightBlueHex : Color.Transparent
            };

            var userNameLabel = new MyLabelWithUnderLine()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = item.ParticipantOne,
            };

            // The small round frame keeps its default colours unless team colours apply below, so
            // it shows nothing distinctive in individual ladders.
            var circleFrame = new CustomFrameBorder()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Padding = 0,
                BorderWidth = 1,
                Radius = 6,
                HeightRequest = CustomStyles.EntryHeight/3.5,
                WidthRequest = CustomStyles.EntryHeight / 3.5,
            };
            var px = new StackLayout { Padding = 0, Spacing = 2, Children = { userNameLabel } };
            
            // Only the first team colour is used. The null, count and empty-string checks keep an
            // index error or an empty hex string from reaching Color.FromHex.
            if (_TeamType == TeamType.Team && item.ParticipantOneTeamColor != null && item.ParticipantOneTeamColor.Count > 0 && !string.IsNullOrEmpty(item.ParticipantOneTeamColor[0]))
            {
                circleFrame.BackgroundColor = Color.FromHex(item.ParticipantOneTeamColor[0]);
                circleFrame.BorderColor = Color.FromHex(item.ParticipantOneTeamColor[0]);
            }
            
            var homeImage = new MyImage()
            {                
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2,CustomColors.CustomGreenColorHex),
                Source = CustomImages.HomeIconImageSource,
                HeightRequest = CustomStyles.MyGridIconSize,
            };

            // The grid uses column 0 for the icon, column 1 for the colour dot and column 2 for
            // the name.
            mainGrid.Children.Add(homeImage, 0, 0);
            mainGrid.Children.Add(circleFrame, 1, 0);
            mainGrid.Children.Add(px, 2, 0);

            // Mirrors the participant-one row for participant two. The highlight comes from
            // IsParticipantTwoWinner.
            var dayGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Padding = 5,
                ColumnSpacing = 5,
                RowSpacing = 0,
                BackgroundColor = item.IsParticipantTwoWinner ? CustomColors.CustomLightBlueHex : Color.Transparent
            };

            var userNameDaysLabel = new MyLabelWithUnderLine()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = item.ParticipantTwo
            };
            
            var daysLabelImage = new MyImage()
            {                
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                Source = CustomImages.AwayIconImageSource,
               MinimumHeightRequest = CustomStyles.MyGridIconSize
            };

            var participantTwoOnlineCircle = new CustomFrameBorder()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Padding = 0,
                BorderWidth = 1,
                Radius = 6,
                HeightRequest = CustomStyles.EntryHeight / 3.5,
                WidthRequest = CustomStyles.EntryHeight / 3.5,
            };
            var py= new StackLayout{ Padding =0, Spacing = 2, Children = { userNameDaysLabel } };
            // Uses the same guard as participant one, applied to the second team's colour list.
            if (_TeamType == TeamType.Team && item.ParticipantTwoTeamColor !=null && item.ParticipantTwoTeamColor.Count > 0 && !string.IsNullOrEmpty(item.ParticipantTwoTeamColor[0]))
            {
                participantTwoOnlineCircle.BackgroundColor = Color.FromHex(item.ParticipantTwoTeamColor[0]);
                participantTwoOnlineCircle.BorderColor = Color.FromHex(item.ParticipantTwoTeamColor[0]);
            }
            dayGrid.Children.Add(daysLabelImage, 0, 0);
            dayGrid.Children.Add(participantTwoOnlineCircle, 1, 0);
            dayGrid.Children.Add(py, 2, 0);

            // The 5-unit middle column stays empty and serves as a fixed gap between icon and
            // text, because ColumnSpacing is 0 here.
            var matchtdetailsgrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Padding = 5,
                ColumnSpacing = 0,
                RowSpacing = 0,
            };

            var calendarImage = new MyImage()
            {                
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source =  CustomImages.SoundIconImageSource,
                
                HeightRequest= CustomStyles.MyGridIconSize,
            };
           
            // Spaces are removed before the bars become commas, so set separators collapse
            // cleanly. For example, "6-4 | 3-6 |" becomes "6-4,3-6," and then "6-4,3-6". Only one
            // trailing comma is trimmed.
            var veryImportantNote = item.Score.Replace(" ", "").Replace("|", ",");
            veryImportantNote = veryImportantNote.EndsWith(",") ? veryImportantNote.Substring(0, veryImportantNote.Length - 1) : veryImportantNote;
            var speakerlabel = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = veryImportantNote
            };

            matchtdetailsgrid.Children.Add(calendarImage, 0, 0);
            matchtdetailsgrid.Children.Add(speakerlabel, 2, 0);

            // Uses the same icon, gap and text layout as the score row, here for the play date.
            var datetimegrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Padding = 5,
                ColumnSpacing = 0,
                RowSpacing = 0,
            };

            var locationImage = new MyImage()
            {     
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2,CustomColors.CustomGreenColorHex),
                Source = CustomImages.CalenderBlueIconImageSource ,
                MinimumHeightRequest = CustomStyles.MyGridIconSize
            };
            
            // PlayedOn must have a value, because .Value on an empty nullable throws
            // InvalidOperationException. In this custom format the "/" is replaced by the current
            // culture's date separator.
            var speaker2label = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = item.PlayedOn.Value.ToString("dd/MM/yyyy")
            };

            datetimegrid.Children.Add(locationImage, 0, 0);
            datetimegrid.Children.Add(speaker2label, 2, 0);

            // The two equal star columns put the participants side by side.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                ColumnSpacing = CustomStyles.FormsIconWidth
            };
            // Admins get a third fixed column, 35 plus tabSize wide, that holds the delete icon.
            if (isAdmin)
            {
                var a = new ColumnDefinition { Width = new GridLength(35 + CustomStyles.tabSize, GridUnitType.Absolute) };
                grid.ColumnDefinitions.Add(a);
            }
            
            grid.Children.Add(mainGrid, 0, 0);
            grid.Children.Add(dayGrid, 1, 0);
            
            // The delete icon goes in the admin-only column 2, and a tap on it starts the delete
            // flow.
            if (isAdmin)
            {
                var redMinusImage = new Image()
                {
                    Source = CustomImages.RedSquareMinusImageSource,                    
                };
                grid.Children.Add(redMinusImage, 2, 0);
                var redMinusImageTapGestureRecognizer = new TapGestureRecognizer();
                redMinusImageTapGestureRecognizer.Tapped += RedMinusImagTGR_Tapped;            
                redMinusImage.GestureRecognizers.Add(redMinusImageTapGestureRecognizer);
            }

            var gridone = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                ColumnSpacing = CustomStyles.FormsIconWidth
            };
            // The same extra column is added here although nothing is placed in it. This keeps the
            // two star columns the same width as in the participant row above, so score and date
            // line up under the participants.
            if (isAdmin)
            {
                var a = new ColumnDefinition { Width = new GridLength(35 + CustomStyles.tabSize, GridUnitType.Absolute) };
                gridone.ColumnDefinitions.Add(a);
            }
           
           
            gridone.Children.Add(matchtdetailsgrid, 0, 0);
            gridone.Children.Add(datetimegrid, 1, 0);

            var noteslabel = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = item.Notes
            };

            // Stacks the participant row, the score and date row, and the notes on a light grey
            // background.
            var MainstackLayout = new StackLayout
            {
                Children = { grid, gridone, noteslabel },
                Spacing = CustomStyles.FormsIconWidth,
                Padding = CustomStyles.FormsIconWidth,
                BackgroundColor = CustomColors.CustomLightGrayBackgroundHex
            };
            Content = MainstackLayout;
        }

        /// <summary>
        /// This is async void because it is an event handler, so anything thrown outside the
        /// guarded service call is not observed by a caller.
        /// </summary>
        private async void RedMinusImagTGR_Tapped(object sender, EventArgs e)
        {
            // Without an enabled subscription, no confirmation or service call happens. The
            // upgrade event is raised instead.
            if (SubscriptionHelper.IsUserOrCommunitySubscriptionEnabled)
            {               
                // The question is the alert title and "Confirmation" its message. The result is
                // true only when the user taps "Yes".
                if (await Application.Current.MainPage.DisplayAlert("Are you sure you want to delete this ladder match?", "Confirmation", "Yes", "No"))
                {
                    // The request combines the current community and user from Settings with the
                    // ladder and match ids stored by the constructor.
                    DeleteLadderMatchInputModel d = new DeleteLadderMatchInputModel();
                    d.CommunityId = Settings.CurrentCommunityId;
                    d.CurrentUser = Settings.UserName;
                    d.LadderId = LadderId;
                    d.LadderMatchId  = match.MatchId;
                    // The popup calls cast MainPage to a NavigationPage whose current page is a
                    // CustomContentPage, so they throw if the app is hosted differently.
                    LadderServices _Services = new LadderServices();
                    ((RenraRix.ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);
                    // If DeleteMatch throws, the reply is treated as null and the loading popup
                    // is still closed on the next line.
                    string strdata;
                    // Catching here keeps the popup from staying open when the service call fails.
                    try
                    {
                        strdata = await _Services.DeleteMatch(d);
                    }
                    catch (Exception)
                    {
                        strdata = null;
                    }
                    ((RenraRix.ViewModels.CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                    // The comparison is exact. A null reply, a failure or any other text leaves
                    // the card in place with no message shown.
                    if (strdata == "Success")
                    {                        
                        if(MatchDeleted != null)
                        {
                            // Subscribers receive no sender, so they must know for themselves
                            // which card to remove.
                            MatchDeleted.Invoke(null, 1);
                        }
                    }                                      
                }
            }
            else
            {
                // The null check avoids a NullReferenceException when nothing has subscribed.
                if (ShowSubscriptionUpgradePopup != null)
                {
                    ShowSubscriptionUpgradePopup.Invoke(this, true);
                }
            }
        }
    }
}
