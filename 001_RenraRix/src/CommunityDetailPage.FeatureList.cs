/*
 * Reads a list of feature items into static title strings on MethodExtensions, then builds a
 * three-column CustomRepeaterView of image-and-label tiles from the same list and appends it to
 * stkFeature. The item loop runs first, so the titles are set before the tiles are built. The
 * template, the wrapping layout and the append to stkFeature are queued together onto the main
 * thread. Any exception thrown in the method body itself is passed to
 * ExceptionHelper.CommanException.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.ViewModels;
using RenraRix.Views;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix
{
    public partial class CommunityDetailPage : CustomContentPage
    {
        async void LoadFeatures(List<FeatureItem> FeatureItems)
        {
            try
            {
                // Items whose type has no case are skipped. If two items share a type, the later
                // item's DisplayText wins.
                foreach(var feat in FeatureItems)
                {
                    switch (feat.Activitytype)
                    {
                        case ActivityType.Tournament:
                            MethodExtensions.TournamentTitleString = feat.DisplayText;
                            break;
                        case ActivityType.CaddySkins:
                            MethodExtensions.LeagueTitleString = feat.DisplayText;
                            break;
                        case ActivityType.Team:
                            MethodExtensions.TeamTitleString = feat.DisplayText;
                            break;
                        case ActivityType.ClubFixtures:
                            MethodExtensions.FixtureTitleString = feat.DisplayText;
                            // The short form keeps 12 characters plus "..", so it is at most 14
                            // characters long. For example, "Interclub Fixtures" (18 characters)
                            // becomes "Interclub Fi..", while a 14-character text is kept
                            // unchanged. A null DisplayText on this branch throws, and the catch
                            // block stops the tiles from being built.
                            if (feat.DisplayText.Length > 14)
                                MethodExtensions.FixtureTitleModifyString = feat.DisplayText.Substring(0, 12) + "..";
                            else
                                MethodExtensions.FixtureTitleModifyString = feat.DisplayText;
                            break;
                        case ActivityType.CommunityLeaderboard:
                            MethodExtensions.LeaderboardTitleString = feat.DisplayText;
                            break;
                    }
                }
                
                // The repeater is bound to the same list the loop above read, so each FeatureItem
                // becomes one tile.
                CustomRepeaterView FeatureView = new CustomRepeaterView();
                FeatureView.ItemsSource = FeatureItems;
                FeatureView.ColumnCount = 3;
                FeatureView.HorizontalOptions = LayoutOptions.CenterAndExpand;

                // Setting the template and adding to stkFeature both touch the visual tree, so
                // they run on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The factory runs once for each tile, so each tile gets its own image, label
                    // and tap recognizer with handlers attached.
                    FeatureView.ItemTemplate = new DataTemplate(() =>
                    {
                        var featureImage = new Image
                        {
                            Aspect = Xamarin.Forms.Aspect.AspectFit,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand
                        };

                        // Resolved against each tile's FeatureItem, in the same way as DisplayText
                        // on the label.
                        featureImage.SetBinding(Image.SourceProperty, "ImageURL");

                        #region Setup PancakeView
                        // With IsClippedToBounds set, the 15-unit corner radius also clips the
                        // image to the fixed 80×80 box.
                        var pancake = new PancakeView
                        {
                            Padding = 0,
                            IsClippedToBounds = true,
                            HorizontalOptions = LayoutOptions.Center,
                            CornerRadius = 15,
                            HeightRequest = 80,
                            WidthRequest = 80,
                            Content = featureImage
                        };

                        #endregion
                        #region Setup LabelText
                        var labelText = new Label
                        {
                            Style = (Style)CustomStyles.AppNavMyLabelStyle,
                            FontFamily = "Nunito-SemiBold",
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            MaxLines = 2,
                            LineBreakMode = LineBreakMode.WordWrap,
                            Padding = new Thickness(5, 0, 5, 0),
                            HeightRequest = 50,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        };

                        labelText.SetBinding(Label.TextProperty, "DisplayText");
                        // This handler is attached again to every label the template creates.
                        labelText.PropertyChanged += ItemName_PropertyChanged;
                        #endregion
                        #region Setup StackLayout
                        var stkFeatureItem = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Spacing = 10,
                            Children =
                            {
                                pancake,
                                labelText
                            },
                            Margin = new Thickness(0, 5, 0, 5),
                            Padding = 0,
                            HeightRequest = 140
                        };
                        #endregion

                        var featureTapGesture = new TapGestureRecognizer();
                        featureTapGesture.Tapped += SelectedFeatureTGR_Tapped;
                        // The "." path binds the FeatureItem itself as the command parameter, so
                        // SelectedFeatureTGR_Tapped can tell which tile was tapped.
                        featureTapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                        // The recognizer sits on the whole stack, so taps on either the image or
                        // the label reach the handler.
                        stkFeatureItem.GestureRecognizers.Add(featureTapGesture);

                        return stkFeatureItem;
                    }); 
                    #region MainStackLayout
                    var stkMain = new StackLayout
                    {
                        Children =
                    {
                        FeatureView
                    },
                        Spacing = 0,
                        Margin = new Thickness(5, 20, 5, 5),
                        Padding = 0,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };

                    #endregion

                    // Each call appends another block, so calling this method twice shows two
                    // grids.
                    stkFeature.Children.Add(stkMain);
                });
            }
            catch (Exception ex)
            {
                // This catch only covers work done in the method body. The main-thread delegate
                // runs after the method has queued it.
                ExceptionHelper.CommanException(ex);
            }
        }
    }
}
