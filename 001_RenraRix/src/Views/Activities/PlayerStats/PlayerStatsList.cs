/*
 * Builds a page that shows one card per statistics category of a feature item. For each sub-item
 * with entries, it first fills in avatar data on every entry. It then shows the first entry as the
 * featured player, with a circular photo or an initials badge, and passes the remaining entries on
 * as a list. A sub-item without entries becomes a no-data card. The cards feed a CollectionView
 * templated by PlayerStateView, which sits under a title between header and footer. All of this is
 * built once in the constructor, which ends by setting PageContent and calling UpdateContent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FFImageLoading;
using FFImageLoading.Transformations;
using RenraRix.Common;
using RenraRix.Common.Models;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.PlayerStats;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix.Views.Activities.PlayerStats
{
    public class PlayerStatsList : CustomContentPage
    {
        private ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView;
        private HeaderView MyHeader;
        private FooterView MyFooter;
        private MyLabel PlayerStatsLabel;
        /// <summary>
        /// Receives its ItemsSource and ItemTemplate only after the whole card collection has been
        /// filled.
        /// </summary>
        private CollectionView playerStateListView;

        /// <summary>
        /// featureItem is dereferenced without a null check, so it must not be null; its sub-items
        /// are read once here and not watched afterwards.
        /// </summary>
        public PlayerStatsList(FeatureItem featureItem)
        {
            ProgressLoadingView = new ViewModels.PopupLayoutModel.LoadingView("Loading");
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            MyFooter = new FooterView();
            PlayerStatsLabel = new MyLabel() { 													 
                Text = "Player Stats",
                Style = CustomStyles.MyTabHeaderLabelStyle,
                FontSize = CustomFonts.H1, 
                HorizontalOptions = LayoutOptions.StartAndExpand, 
                HorizontalTextAlignment = TextAlignment.Start};


            playerStateListView = new CollectionView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            };

            //Root
            StackLayout StackLayoutRoot = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10
            };

            // Holds one card per sub-item, in the same order as FeatureSubItemList.
            ObservableCollection<PlayerStateViewModel> playerStateCollection = new ObservableCollection<PlayerStateViewModel>();

            // A null or empty sub-item list leaves the collection empty, so the page shows only
            // the "Player Stats" title between header and footer.
            if (featureItem.FeatureSubItemList.IsNotNull() && featureItem.FeatureSubItemList.Count > 0)
            {
                foreach (var featureSubItem in featureItem.FeatureSubItemList)
                {
                    // StatsList is read without a null check, so each sub-item needs a non-null
                    // list; a count of zero goes to the no-data branch below.
                    if (featureSubItem.StatsList.Count > 0) 
                    {
                        foreach (StatsList statsList in featureSubItem.StatsList) 
                        {
                            // The two flags are always opposite: an entry with a non-null image
                            // URL shows the photo, and any other entry shows initials.
                            statsList.ParticipantImageUrlVisible = statsList.ParticipantImageUrl != null;
                            statsList.InitialsVisible = !statsList.ParticipantImageUrlVisible;
                            // The badge colour is computed from the initials, so initials must be
                            // set before the colour on the next line.
                            statsList.Initials = statsList.ParticipantName.PlayerShortName();
                            statsList.InitialsBackgroundColor = statsList.Initials.GetHSLForInitials();
                        }


                        // Only the first entry gets a built avatar view, because the code treats
                        // it as the top-placed player of this category.
                        CircleImage PlayerImage = new CircleImage()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BackgroundColor = Color.Transparent,
                            Aspect = Aspect.AspectFill,
                            Source = featureSubItem.StatsList?.FirstOrDefault()?.ParticipantImageUrl,
                            HeightRequest=100,
                            WidthRequest=100
                        };

                        
                        // Because this branch only runs when the list has entries, FirstOrDefault
                        // returns an entry whose colour was set in the loop above, so .Value has a
                        // value to read.
                        MyLabel profileInitialsLabel = new MyLabel()
                        {
                            Style = CustomStyles.FeatureBoldLabelStyle,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            FontSize = CustomFonts.H0,
                            TextColor = Color.White,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            Text = featureSubItem.StatsList?.FirstOrDefault()?.Initials,
                            BackgroundColor = 
                                (featureSubItem.StatsList?.FirstOrDefault()?.InitialsBackgroundColor).Value
                        };

                        // A 100 by 100 box with corner radius 50 and clipping turns either child
                        // into a circle; the photo-or-initials choice uses the same null test as
                        // ParticipantImageUrlVisible.
                        PancakeView pancakeView = new PancakeView()
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Margin = 0,
                            Padding = 0,
                            HeightRequest = 100,
                            WidthRequest = 100,
                            CornerRadius = 50,
                            IsClippedToBounds = true,
                            Content = featureSubItem.StatsList?.FirstOrDefault()?.ParticipantImageUrl != null ? (View)PlayerImage : profileInitialsLabel
                        };
                        // Copying first means RemoveAt changes only the copy and leaves
                        // featureSubItem.StatsList whole; with 4 entries the card header shows
                        // entry 0 and its list shows the other 3, and with 1 entry the list is
                        // empty.
                        var statsWithoutWinner = new List<StatsList>(featureSubItem.StatsList);
                        statsWithoutWinner.RemoveAt(0);

                        // Rank gets a trailing dot, so a rank of 1 shows as "1."; the score is
                        // TotalValue as text.
                        playerStateCollection.Add(new PlayerStateViewModel()
                        {
                            StateTitle = featureSubItem.Name,
                            PlayerImage = pancakeView,
                            PlayerImageBackgroundColor=(featureSubItem.StatsList?.FirstOrDefault()?.InitialsBackgroundColor).Value,
                            PlayerRank = featureSubItem.StatsList?.FirstOrDefault()?.Rank.ToString()+".",
                            PlayerName = featureSubItem.StatsList?.FirstOrDefault()?.ParticipantName,
                            PlayerScore = featureSubItem.StatsList?.FirstOrDefault()?.TotalValue.ToString(),
                            TeamName = featureSubItem.StatsList?.FirstOrDefault()?.SubParticipantName,
                            StatsList =statsWithoutWinner,
                            PlayerListDataTemplate = new DataTemplate(typeof(PlayerListDataTemplate)),
                            PlayerStackViewVisible=true,
                            StatisticsURL= ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" + Settings.CurrentCommunityIdWithoutCollection+ "/statistic-statisticstable?statsName=" + featureSubItem.Name

                        });

                    }
                    else 
                    {
                        // A no-data card sets only the title, a null image, the no-data flag and
                        // the link, leaving every player field unset; the link is built from the
                        // same server and community settings as in the populated branch.
                        playerStateCollection.Add(new PlayerStateViewModel()
                        {
                            StateTitle = featureSubItem.Name,
                            PlayerImage=null,
                            NoDataViewVisible = true,
                            StatisticsURL = ServiceHelper.ServerUrl + Settings.CurrentCommunitySlug + "/" + Settings.CurrentCommunityIdWithoutCollection + "/statistic-statisticstable?statsName=" + featureSubItem.Name

                        });
                        
                    }
                   
                }
            }

            playerStateListView.ItemsSource = playerStateCollection;
            // PlayerStateView renders each card, and each populated card also carries
            // PlayerListDataTemplate for its list of remaining entries.
            playerStateListView.ItemTemplate = new DataTemplate(typeof(PlayerStateView));
            StackLayout PlayerStateStackLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = {playerStateListView}
            };

            StackLayout PlayerStatsStackLayout = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { PlayerStatsLabel, PlayerStateStackLayout },
                Padding = new Thickness(0, 5),
                Margin = 20,
            };


            // Header, content and footer are stacked with no spacing or padding, so the white
            // background fills the page behind them.
            StackLayout pageStack = new StackLayout
            {
                Children = { MyHeader, PlayerStatsStackLayout, MyFooter },
                Spacing = 0,
                Padding = 0,
                BackgroundColor = Color.White
            };

            

            // UpdateContent is called only after PageContent has been given the finished layout.
            PageContent = pageStack;
            UpdateContent();


        }

    }

}
