/*
 * Builds a notification header: a background picture fills an AbsoluteLayout, a stack of
 * community, activity and subject labels sits centred over it, and a hidden trash icon sits near
 * the bottom-right corner. The four updateBannerImage overloads choose the picture and colours
 * from Settings, from a sport name or from a ThemeConfiguration, and the sport and theme overloads
 * fall back to the parameterless Settings-based one. updateSize widens the picture and the labels
 * to a given width, and a tap on the trash icon calls whatever delegate is stored in
 * btnDeleteAllClicked.
 */
using System;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.Services;
using Xamarin.Forms;
using RenraRix.Views;

namespace RenraRix
{
    public class NotificationBanner : ContentView
    {

        Image BannerImage;
        Image BannerImageAvtar;
        public MyLabel CommunityNameLabel;
        public MyLabel ActivityNameLabel;
        public MyHelveticaLabel SubjectLabel;
        /// <summary>
        /// Both width fractions are set to 1, so updateSize gives every label the full width it
        /// receives.
        /// </summary>
        double AvtarBannerWidthInPercentage;
        double HeaderLableViewWidthInPercentage;
        AbsoluteLayout peakLayout;
        public MyImage btnDeleteAll;
        /// <summary>
        /// A settable delegate property, not an event, so one assignment replaces any earlier
        /// handler. A tap invokes it with true; if none has been assigned, the tap does nothing
        /// because the resulting exception is caught.
        /// </summary>
        public EventHandler<bool> btnDeleteAllClicked { get; set; }
        public NotificationBanner()
        {
            // Starts on the sample picture; the bool and theme overloads restore that sample only
            // when Source has become null, for example after RemoveResources.
            BannerImage = new Image()
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = CustomImages.BannerSampleImageSource
            };

            BannerImageAvtar = new Image()
            {
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,

            };
            CommunityNameLabel = new MyLabel
            {
                Style = CustomStyles.ScreenHeaderLabel1Style
            };
            ActivityNameLabel = new MyLabel
            {
                Style = CustomStyles.ScreenHeaderLabel3Style
            };
            SubjectLabel = new MyHelveticaLabel
            {
                Style = CustomStyles.ScreenHeaderLabel2Style

            };

            #region Widths
            AvtarBannerWidthInPercentage = 1;
            HeaderLableViewWidthInPercentage = 1;
            #endregion
            #region Layout
            peakLayout = new AbsoluteLayout
            {
                BackgroundColor = CustomColors.CustomBannerBackgroundHex,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Hidden until a caller sets IsVisible on this public field; the tint comes from
            // Settings.AppThemeColor2, with green when that setting cannot be used.
            btnDeleteAll = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.TrashImageSource,
                IsVisible = false
            };

            StackLayout sLabelLayout = new StackLayout()
            {
                Children =
                {
                    CommunityNameLabel, ActivityNameLabel, SubjectLabel
                },
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };



            // The picture fills the whole layout, while the label stack keeps its natural size and
            // is centred with proportional position (0.5, 0.5).
            AbsoluteLayout.SetLayoutFlags(BannerImage, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(BannerImage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(sLabelLayout, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(sLabelLayout, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            // The trash icon is an image with no Clicked event, so a tap gesture supplies the
            // delete action.
            TapGestureRecognizer _TapGestureRecognizer = new TapGestureRecognizer();
            _TapGestureRecognizer.Tapped += (sender, e) =>
                  {
                      try
                      {
                          btnDeleteAllClicked(this, true);

                      }
                      catch (Exception ex)
                      { }
                  };
            btnDeleteAll.GestureRecognizers.Add(_TapGestureRecognizer);
            AbsoluteLayout.SetLayoutFlags(btnDeleteAll, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position (0.98, 0.93) puts the icon's x at 0.98 × (layout width − icon
            // width), just inside the bottom-right corner.
            AbsoluteLayout.SetLayoutBounds(btnDeleteAll, new Rectangle(0.98, 0.93, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            // Adding children in this order sets the drawing order: picture at the bottom, labels
            // above it, and the delete icon on top, where it can receive taps.
            peakLayout.Children.Add(BannerImage);
            peakLayout.Children.Add(sLabelLayout);
            peakLayout.Children.Add(btnDeleteAll);
            #endregion

            // This white is only a starting value; later updateBannerImage calls overwrite the
            // colours of the labels.
            CommunityNameLabel.TextColor = Color.White;
            this.Content = peakLayout;
        }

        /// <summary>
        /// From the community grid, any picture already set is kept and only a null source is
        /// replaced by the sample; no colours change on that path. Otherwise the Settings path
        /// runs.
        /// </summary>
        public void updateBannerImage(bool _IsFromCommunityGrid)
        {
            if (_IsFromCommunityGrid)
            {
                if (BannerImage.Source == null)
                    BannerImage.Source = CustomImages.BannerSampleImageSource;
            }
            else
            {
                updateBannerImage();
            }


        }

        /// <summary>
        /// Picture precedence: Settings.BannerImage, then CurrentCommunitySmallBannerImageUrl, then
        /// the blank banner. The avatar follows the same order but has no final fallback, so it
        /// keeps its previous source. Strings become an ImageSource through Xamarin.Forms' implicit
        /// conversion: a URI source for absolute URIs and a file source otherwise.
        /// </summary>
        public void updateBannerImage()
        {
            if (string.IsNullOrEmpty(Settings.BannerImage))
            {
                if (string.IsNullOrEmpty(Settings.CurrentCommunitySmallBannerImageUrl) == false)
                {
                    BannerImage.Source = Settings.CurrentCommunitySmallBannerImageUrl;
                }
                else
                {
                    BannerImage.Source = CustomImages.BlankSmallBannerImageSource;
                }
            }
            else
            {
                BannerImage.Source = Settings.BannerImage;
            }


            if (string.IsNullOrEmpty(Settings.AvtarImage))
            {
                if (string.IsNullOrEmpty(Settings.CurrentCommunitySmallAvtarImageUrl) == false)
                {
                    BannerImageAvtar.Source = Settings.CurrentCommunitySmallAvtarImageUrl;
                }
            }
            else
            {
                BannerImageAvtar.Source = Settings.AvtarImage;
            }

            // An empty background setting means transparent, and a value that GetColorFromString
            // cannot use also falls back to transparent.
            if (string.IsNullOrEmpty(Settings.BannerBackGroundColor))
            {
                peakLayout.BackgroundColor = Color.Transparent;
            }
            else
            {
                peakLayout.BackgroundColor = CustomColors.GetColorFromString(Settings.BannerBackGroundColor, Color.Transparent);
            }

            // One text colour applies to all three labels, black by default or when parsing fails.
            if (string.IsNullOrEmpty(Settings.BannerTextColor))
            {
                CommunityNameLabel.TextColor = Color.Black;
                ActivityNameLabel.TextColor = Color.Black;
                SubjectLabel.TextColor = Color.Black;
            }
            else
            {
                CommunityNameLabel.TextColor = CustomColors.GetColorFromString(Settings.BannerTextColor, Color.Black);
                ActivityNameLabel.TextColor = CustomColors.GetColorFromString(Settings.BannerTextColor, Color.Black);
                SubjectLabel.TextColor = CustomColors.GetColorFromString(Settings.BannerTextColor, Color.Black);
            }
        }

        /// <summary>
        /// A non-empty sport builds both URLs by plain concatenation, for example
        /// "{BannerUrl}tennis{SmallBannerName}". This path leaves colours unchanged. A null or
        /// empty sport uses the Settings path.
        /// </summary>
        public void updateBannerImage(string Sport)
        {
            if (!string.IsNullOrEmpty(Sport))
            {
                var url = $"{ServiceHelper.BannerUrl}{Sport}{ServiceHelper.SmallBannerName}";
                BannerImage.Source = url;
                var urlAvtar = $"{ServiceHelper.BannerUrl}{Sport}{ServiceHelper.SmallAvtarName}";
                BannerImageAvtar.Source = urlAvtar;

            }
            else
            {
                updateBannerImage();
            }
        }

        /// <summary>
        /// A null theme delegates to the Settings path and returns, so the later non-null check
        /// always passes.
        /// </summary>
        public void updateBannerImage(ThemeConfiguration Theme)
        {
            if (Theme == null)
            {
                updateBannerImage();
                return;
            }
            if (Theme != null)
            {
                // A missing BannerImage object and an empty Url are handled alike: the current
                // picture stays, and only a null source is replaced by the sample.
                if (Theme.BannerImage != null)
                {
                    if (string.IsNullOrEmpty(Theme.BannerImage.Url))
                    {
                        if (BannerImage.Source == null)
                            BannerImage.Source = CustomImages.BannerSampleImageSource;
                    }
                    else
                    {
                        BannerImage.Source = Theme.BannerImage.Url;
                    }
                }
                else
                {
                    if (BannerImage.Source == null)
                        BannerImage.Source = CustomImages.BannerSampleImageSource;
                }

                // A missing BannerColor or an empty foreground colour gives black. An unparseable
                // value gives CustomLabelColor, unlike the Settings path, which falls back to
                // black.
                if (Theme.BannerColor != null)
                {
                    if (string.IsNullOrEmpty(Theme.BannerColor.ForgroundColor))
                    {
                        CommunityNameLabel.TextColor = Color.Black;
                        ActivityNameLabel.TextColor = Color.Black;
                        SubjectLabel.TextColor = Color.Black;
                    }
                    else
                    {
                        CommunityNameLabel.TextColor = CustomColors.GetColorFromString(Theme.BannerColor.ForgroundColor, CustomColors.CustomLabelColor);

                        ActivityNameLabel.TextColor = CustomColors.GetColorFromString(Theme.BannerColor.ForgroundColor, CustomColors.CustomLabelColor);
                        SubjectLabel.TextColor = CustomColors.GetColorFromString(Theme.BannerColor.ForgroundColor, CustomColors.CustomLabelColor);

                    }

                }
                else
                {
                    CommunityNameLabel.TextColor = Color.Black;
                    ActivityNameLabel.TextColor = Color.Black;
                    SubjectLabel.TextColor = Color.Black;

                }

                // Background follows the same rule as the Settings path: missing, empty or
                // unparseable gives transparent.
                if (Theme.BannerColor != null)
                {
                    if (string.IsNullOrEmpty(Theme.BannerColor.BackgroundColor))
                    {
                        peakLayout.BackgroundColor = Color.Transparent;
                    }
                    else
                    {
                        peakLayout.BackgroundColor = CustomColors.GetColorFromString(Theme.BannerColor.BackgroundColor, Color.Transparent);
                    }
                }
                else
                {
                    peakLayout.BackgroundColor = Color.Transparent;
                }

            }
        }

        /// <summary>
        /// Clears only the background picture, which lets the bool and theme overloads restore the
        /// sample on their next call.
        /// </summary>
        public void RemoveResources()
        {
            BannerImage.Source = null;
        }

        /// <summary>
        /// Example: tmpwidth 360 gives the picture a width of 360, and each label 360 × 1 = 360 as
        /// both request and minimum.
        /// </summary>
        public void updateSize(double tmpwidth)
        {
            BannerImage.WidthRequest = tmpwidth;
            BannerImage.MinimumWidthRequest = tmpwidth;
            ActivityNameLabel.MinimumWidthRequest = tmpwidth * HeaderLableViewWidthInPercentage;
            ActivityNameLabel.WidthRequest = tmpwidth * HeaderLableViewWidthInPercentage;
            CommunityNameLabel.MinimumWidthRequest = tmpwidth * HeaderLableViewWidthInPercentage;
            CommunityNameLabel.WidthRequest = tmpwidth * HeaderLableViewWidthInPercentage;
            SubjectLabel.MinimumWidthRequest = tmpwidth * HeaderLableViewWidthInPercentage;
            SubjectLabel.WidthRequest = tmpwidth * HeaderLableViewWidthInPercentage;
        }
    }
}
