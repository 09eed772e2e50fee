/*
 * Builds one result card for a search hit entirely in code. The constructor reads the item and the
 * finder settings and chooses a banner image. It then adds one detail row for each field that is
 * listed in DisplayFields and has a value. It also finds the earliest dated session and shows its
 * time, places and delivery text, followed by offers, social icons, flags and tags. The banner may
 * be set later, because CheckURL runs asynchronously and writes the chosen URL back into the item.
 * Tap handlers reuse the item, settings, type and title that the constructor stored in fields.
 */
using RenraRix.Common;
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// All child views are field initializers that the constructor assembles once per instance. No
    /// member of this class rebuilds the tree if the item changes later.
    /// </summary>
    public class BEActivitySubView : ContentView
    {
        /// <summary>
        /// Rounded, transparent frame that clips BannerImage to its corners. It is the only child
        /// of ActivityImageStack, and updateSize widens it together with the image.
        /// </summary>
        CustomFrameBorder frmActivityLogo = new CustomFrameBorder
        {
            Padding = 0,
            Radius = 5,
            BackgroundColor = Color.Transparent,
            BorderWidth = 1,
            BorderColor = Color.Transparent,
            IsClippedToBounds = true,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            WidthRequest = 200,
            HeightRequest = 200,
            HasShadow = false
        };

        /// <summary>
        /// Public so the owner can reach it. It caches for 30 days, downsamples to its view size,
        /// and with RetryCount 0 a failed load is not retried. Its Source is set either during the
        /// constructor or later, when CheckURL completes.
        /// </summary>
        public FFImageLoading.Forms.CachedImage BannerImage = new FFImageLoading.Forms.CachedImage
        {
            Aspect = Aspect.AspectFit,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            CacheDuration = TimeSpan.FromDays(30),
            DownsampleToViewSize = true,
            RetryCount = 0,
            RetryDelay = 250,
            HeightRequest = 200,
            WidthRequest = 300
        };

        /// <summary>
        /// Overlay drawn over the banner's lower right area. Its visibility is decided near the end
        /// of the constructor from the PremiumClub display field and the item's IsPremiumClub flag.
        /// </summary>
        Image premierClubLogo = new Image
        {
            Aspect = Aspect.AspectFit,
            Source = CustomImages.PremierClubImageSource,
        };

        /// <summary>
        /// White container for the logo frame. It fills bannerLayout through the proportional
        /// bounds set near the end of the constructor.
        /// </summary>
        StackLayout ActivityImageStack = new StackLayout
        {
            Spacing = 0,
            Padding = 0,
            BackgroundColor = Color.White
        };

        /// <summary>
        /// Outer grid with star, auto and star columns and two star rows. The default layout puts
        /// the banner in row 0 and the details in row 1, both in column 0. The BESynchActivities
        /// layout clears the rows and places banner, details and arrow side by side.
        /// </summary>
        Grid mainGrid = new Grid
        {
            Padding = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions =
            {
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }
            },
            BackgroundColor = Color.White,
            RowSpacing = 0,
            ColumnSpacing = 0,
        };

        /// <summary>
        /// Detail rows: column 0 is a fixed 20 units for an icon, column 1 sizes to the text, and
        /// column 2 takes the rest and holds the arrow. It starts with no row definitions; each
        /// shown field adds one.
        /// </summary>
        Grid detailGrid = new Grid
        {
            Padding = new Thickness(0, 0, 0, 0),
            Margin = new Thickness(10, 0, 0, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition() { Width = new GridLength(20, GridUnitType.Absolute) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowSpacing = 5,
            ColumnSpacing = 0,
        };

        /// <summary>
        /// Header row holding the name label and, when at least one social link exists, the social
        /// icons grid placed after it.
        /// </summary>
        StackLayout headerSL = new StackLayout
        {
            Padding = 0,
            Spacing = 0,
            Margin = new Thickness(10, 5, 0, 0),
            Orientation = StackOrientation.Horizontal,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };

        /// <summary>
        /// Tail truncation keeps a long name on one line, cut at the end.
        /// </summary>
        MyLabel clubsSessionsNameLabel = new MyLabel
        {
            Style = CustomStyles.MyHeaderLabelStyle,
            FontFamily = "OpenSans-SemiBold",
            FontSize = CustomFonts.H3,
            LineBreakMode = LineBreakMode.TailTruncation
        };

        /// <summary>
        /// Fixed caption that always occupies column 0, row 0 of nextSessionDateGrid.
        /// </summary>
        MyLabel nextSessionsNameLabel = new MyLabel
        {
            Text = "Next:",
            Style = CustomStyles.MyHeaderLabelStyle,
            TextColor = CustomColors.RenneDorGray,
            FontSize = CustomFonts.H5,
        };

        /// <summary>
        /// Each of these labels gets text only when its field is listed and present on the item. It
        /// is then placed at column 1 of detailGrid, beside its icon in column 0.
        /// </summary>
        MyLabel locationLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        MyLabel mailLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        MyLabel contactNoLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        MyLabel distanceLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        MyLabel badmintonLevelLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        /// <summary>
        /// Start-aligned so the date sits right beside the calendar icon in the session grid.
        /// </summary>
        MyLabel nextSessionDateLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
            HorizontalTextAlignment = TextAlignment.Start,
            HorizontalOptions = LayoutOptions.Start,
        };

        MyLabel nextSessionTimeLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
            HorizontalTextAlignment = TextAlignment.Start,
            HorizontalOptions = LayoutOptions.Start,
        };

        /// <summary>
        /// Gets "Delivered via" text only when the chosen session has BookingUrlText. Its column
        /// span depends on whether a time is shown.
        /// </summary>
        MyLabel nextSessionDeliveredViaLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        /// <summary>
        /// Its Text may be shortened in the constructor while its ClassId keeps the full address.
        /// </summary>
        MyLabel websiteUrlLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
            HorizontalTextAlignment = TextAlignment.Start
        };

        MyLabel sportLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        MyLabel organiserLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        MyLabel skillLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        MyLabel qualificationsLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        MyLabel remainingPlacesLabel = new MyLabel
        {
            Style = CustomStyles.ClubsLabelStyle,
        };

        /// <summary>
        /// The icons share ClubsDetailImageStyle to fit the 20-unit icon column of detailGrid.
        /// distanceImage reuses the location icon source.
        /// </summary>
        MyImage locationImage = new MyImage
        {
            Source = CustomImages.BELocationImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        MyImage mailImage = new MyImage
        {
            Source = CustomImages.EmailImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        MyImage badmintonLevelImage = new MyImage
        {
            Source = CustomImages.ShuttleImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        MyImage contactImage = new MyImage
        {
            Source = CustomImages.OrangeCallImgImageource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        MyImage distanceImage = new MyImage
        {
            Source = CustomImages.BELocationImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        /// <summary>
        /// These three are sized from SearchViewHeight minus 20 because they sit in
        /// nextSessionDateGrid, not in the icon column of detailGrid.
        /// </summary>
        MyImage nextSessionDateImage = new MyImage
        {
            Source = CustomImages.ClearCalenderImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = CustomStyles.SearchViewHeight - 20,
            WidthRequest = CustomStyles.SearchViewHeight - 20,
        };

        MyImage timeImage = new MyImage
        {
            Source = CustomImages.TimeImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = CustomStyles.SearchViewHeight - 20,
            WidthRequest = CustomStyles.SearchViewHeight - 20,
        };

        MyImage websiteUrlImage = new MyImage
        {
            Source = CustomImages.EarthImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        MyImage sportImage = new MyImage
        {
            Source = CustomImages.WTrophyImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        MyImage organiserImage = new MyImage
        {
            Source = CustomImages.OrgniserImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        MyImage remainingPlacesImage = new MyImage
        {
            Source = CustomImages.MultipleUserImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            HeightRequest = CustomStyles.SearchViewHeight - 20,
            WidthRequest = CustomStyles.SearchViewHeight - 20,
        };

        MyImage skillImage = new MyImage
        {
            Source = CustomImages.MedalImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        MyImage qualificationsImage = new MyImage
        {
            Source = CustomImages.QualificationsIconImageSource,
            Style = CustomStyles.ClubsDetailImageStyle,
        };

        /// <summary>
        /// Each social icon receives SocialTGR and its link in ClassId only when the item has that
        /// link.
        /// </summary>
        MyImage FacebookIconImg = new MyImage
        {
            Source = CustomImages.FacebookIconImageSource,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        MyImage TwitterIconImg = new MyImage
        {
            Source = CustomImages.TwitterIconImageSource,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        MyImage InstagramIconImg = new MyImage
        {
            Source = CustomImages.InstagramIconImageSource,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };

        /// <summary>
        /// Wraps nextSessionDateGrid so the whole session block can occupy a single detailGrid cell
        /// spanning the icon and text columns.
        /// </summary>
        StackLayout dateTimeSL = new StackLayout
        {
            Padding = 0,
            Spacing = 5,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal
        };


        /// <summary>
        /// Starts with three star columns for caption, calendar icon and date. Two more are added
        /// when a time is shown, and rows below row 0 are added for remaining places and delivery
        /// text.
        /// </summary>
        Grid nextSessionDateGrid = new Grid
        {
            Padding = 0,
            Margin = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions =
            {
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
            },
            RowSpacing = 0,
            ColumnSpacing = 5,
            HorizontalOptions = LayoutOptions.Start
        };

        Grid nextSessionTimeGrid = new Grid
        {
            Padding = 0,
            Margin = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            },
            RowDefinitions =
            {
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
            },
            RowSpacing = 0,
            ColumnSpacing = 5,
            HorizontalOptions = LayoutOptions.Start
        };


        Grid linkGrid = new Grid
        {
            Padding = 0,
            Margin = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
            },

            RowDefinitions =
            {
                new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) },
            },
            RowSpacing = 0,
            ColumnSpacing = 5,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };

        /// <summary>
        /// Stacks the logo container and the premium overlay in the same area; children added later
        /// draw on top.
        /// </summary>
        AbsoluteLayout bannerLayout = new AbsoluteLayout
        {
            Padding = 0,
            VerticalOptions = LayoutOptions.FillAndExpand,
        };

        /// <summary>
        /// Matched against each type config's DisplayName to pick FinderTypeConfig, and passed on
        /// to the detail page.
        /// </summary>
        private string FinderTitle { get; set; }
        /// <summary>
        /// Attached to mainGrid only when ExpandedFields is not empty, so the card is otherwise not
        /// tappable.
        /// </summary>
        TapGestureRecognizer sessionTGR = new TapGestureRecognizer();
        /// <summary>
        /// Kept for the tap handler. The constructor parameter of the same name shadows it, which
        /// is why the assignment uses this.
        /// </summary>
        private TorraDexTypeItem resultItem = new TorraDexTypeItem();
        /// <summary>
        /// Kept for the tap handler and CheckURL. The constructor parameter shadows it, so the
        /// body's uses of FinderSettings read the parameter, not this field.
        /// </summary>
        private FinderBase FinderSettings = new FinderBase();

        /// <summary>
        /// Raw type name. It is parsed into a FinderType for the distance check, and compared as
        /// text with the BESynchActivities name to choose the compact layout.
        /// </summary>
        string FinderTypes { get; set; }
        /// <summary>
        /// Null when no type config's DisplayName equals the title, so every use checks for that or
        /// falls back to global settings.
        /// </summary>
        FinderTypeConfig FinderTypeConfig { get; set; }
        /// <summary>
        /// One recognizer shared by all three social icons; the handler tells them apart through
        /// sender and its ClassId.
        /// </summary>
        TapGestureRecognizer SocialTGR = new TapGestureRecognizer();
        /// <summary>
        /// Everything runs inside one try block, and Content is assigned only at the last step. An
        /// exception anywhere, such as a malformed default image URI or two configs with the same
        /// DisplayName, therefore leaves the view with no content. The arrow is placed after all
        /// detail rows because its row span uses the final row count.
        /// </summary>
        public BEActivitySubView(string finderTypes, TorraDexTypeItem resultItem, FinderBase FinderSettings, string title)
        {
            try
            {
                this.resultItem = resultItem;
                FinderTypes = finderTypes;
                FinderTitle = title;

                // If parsing fails, finderType holds the enum's default value. It is used only to
                // exclude venue types from the distance row.
                System.Enum.TryParse(FinderTypes, out FinderType finderType);

                // SingleOrDefault returns null when nothing matches and throws
                // InvalidOperationException when two or more configs match.
                FinderTypeConfig = FinderSettings.TypeConfigs.SingleOrDefault(x => x.DisplayName == FinderTitle);

                // Falls back to a fresh FinderResultsConfig so the DisplayFields and
                // ExpandedFields lookups below have an object when no type config matched.
                FinderResultsConfig finderDisplaySetting = FinderTypeConfig.IsNotNull()
                    ? FinderTypeConfig.ResultDisplaySettings
                    : new FinderResultsConfig();

                this.FinderSettings = FinderSettings;
                // Handlers are wired once here. Attaching the recognizers to views happens later
                // and only under their conditions.
                SocialTGR.Tapped += SocialTGR_Tapped;

                sessionTGR.Tapped += SessionTGR_Tapped;

                // Banner nesting is BannerImage inside frmActivityLogo inside ActivityImageStack,
                // which later goes into bannerLayout.
                ActivityImageStack.Children.Add(frmActivityLogo);
                frmActivityLogo.Content = BannerImage;
                headerSL.Children.Add(clubsSessionsNameLabel);

                // itr is the next free row in detailGrid, and detailrow counts rows added. Every
                // block below raises both by one per row, so they stay equal. itr places children
                // and detailrow sizes the arrow's span. Example: with Location and EmailAddress
                // shown, they use rows 0 and 1 and both end at 2.
                var itr = 0;
                var detailrow = 0;

                // The banner is chosen in this order: the item's own picture, checked over HTTP;
                // then the type config's default; then the global default. CheckURL is async void
                // and not awaited, so the constructor carries on and the banner changes when the
                // request finishes.
                if (resultItem.PictureUrl.IsNotNullOrEmpty())
                {
                    CheckURL(resultItem.PictureUrl, BannerImage, FinderTypeConfig, FinderSettings, resultItem);
                }
                else if (FinderTypeConfig.IsNotNull() && FinderTypeConfig.DefaultImageUrl.IsNotNullOrEmpty())
                {
                    // new Uri throws for a relative or malformed string, which ends construction
                    // through the outer catch.
                    BannerImage.Source = ImageSource.FromUri(new Uri(FinderTypeConfig.DefaultImageUrl));
                    // The chosen address is stored on the item, so anything later given this item,
                    // such as the detail page, can read which picture was used.
                    resultItem.DisplayPictureUrlForAPP = FinderTypeConfig.DefaultImageUrl;
                }
                else
                {
                    BannerImage.Source = ImageSource.FromUri(new Uri(FinderSettings.DisplayConfig.ResultsConfig.DefaultImageUrl));
                    resultItem.DisplayPictureUrlForAPP = FinderSettings.DisplayConfig.ResultsConfig.DefaultImageUrl;
                }

                // An empty name leaves the label blank, but the header row is still shown.
                if (resultItem.Name.IsNotNullOrEmpty())
                {
                    clubsSessionsNameLabel.Text = resultItem.Name;
                }

                // Same pattern for each detail row. The field name must appear in DisplayFields
                // and the value must exist. The block then adds a star row and puts the icon at
                // column 0 and the label at column 1. The post-increment sits on the label call so
                // both land on row itr.
                if (finderDisplaySetting.DisplayFields.IndexOf("Location") > -1 && resultItem.Location.IsNotNull() && resultItem.Location.Name.IsNotNullOrEmpty())
                {
                    locationLabel.Text = resultItem.Location.Name;
                    detailrow++;
                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(locationImage, 0, itr);
                    detailGrid.Children.Add(locationLabel, 1, itr++);
                }

                if (finderDisplaySetting.DisplayFields.IndexOf("Sport") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.Sport.IsNotNullOrEmpty())
                {
                    // Prefixed text, e.g. a sport value "Tennis" shows as "Sport: Tennis".
                    sportLabel.Text = "Sport: " + resultItem.Details.Sport;
                    detailrow++;
                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(sportImage, 0, itr);
                    detailGrid.Children.Add(sportLabel, 1, itr++);
                }

                if (finderDisplaySetting.DisplayFields.IndexOf("EmailAddress") > -1 && resultItem.EmailAddress.IsNotNullOrEmpty())
                {
                    mailLabel.Text = resultItem.EmailAddress;
                    detailrow++;
                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(mailImage, 0, itr);
                    detailGrid.Children.Add(mailLabel, 1, itr++);
                }

                if (finderDisplaySetting.DisplayFields.IndexOf("PhoneNumber") > -1 && resultItem.PhoneNumber.IsNotNullOrEmpty())
                {
                    contactNoLabel.Text = resultItem.PhoneNumber;
                    detailrow++;
                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(contactImage, 0, itr);
                    detailGrid.Children.Add(contactNoLabel, 1, itr++);
                }

                if (finderDisplaySetting.DisplayFields.IndexOf("Website") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.WebsiteUrl.IsNotNullOrEmpty())
                {
                    websiteUrlLabel.Text = resultItem.Details.WebsiteUrl;
                    websiteUrlLabel.ClassId = resultItem.Details.WebsiteUrl;
                    var nofc = websiteUrlLabel.Text.Length > 9 ? websiteUrlLabel.Text.IndexOf('/', 9) : -1;

                    if (nofc > 0)
                    {
                        websiteUrlLabel.Text = websiteUrlLabel.Text.Substring(0, nofc);
                        websiteUrlLabel.Text += "..";
                    }

                    detailrow++;
                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(websiteUrlImage, 0, itr);
                    detailGrid.Children.Add(websiteUrlLabel, 1, itr++);
                }

                if (finderDisplaySetting.DisplayFields.IndexOf("OrganizerName") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.OrganizerName.IsNotNullOrEmpty())
                {
                    // Names longer than 28 characters become their first 28 characters plus "..",
                    // 30 in all. A 35-character name shows as 28 characters and "..".
                    var tmpname = resultItem.Details.OrganizerName;

                    if (resultItem.Details.OrganizerName.Length > 28)
                    {
                        tmpname = resultItem.Details.OrganizerName.Substring(0, 28) + "..";
                    }

                    organiserLabel.Text = tmpname;
                    detailrow++;
                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(organiserImage, 0, itr);
                    detailGrid.Children.Add(organiserLabel, 1, itr++);
                }

                // The distance row is not gated by DisplayFields. It is left out only for
                // PlayingVenues and SchoolVenues, or when the location or distance is missing.
                if (resultItem.Location.IsNotNull() && resultItem.Location.Distance.IsNotNull() && finderType != FinderType.PlayingVenues && finderType != FinderType.SchoolVenues)
                {
                    // The unit comes from the global LocationConfig. The stored distance is shown
                    // as is for kilometers and converted for miles.
                    switch (FinderSettings.LocationConfig.DistanceMeasure)
                    {
                        case DistanceMeasurement.Kilometers:
                            distanceLabel.Text = resultItem.Location.Distance.ToString() + " km";
                            break;
                        case DistanceMeasurement.Miles:
                            // Multiplying by 0.621371 converts to miles, and *100, Round, /100
                            // keeps two decimals. Example: 10 becomes 6.21371, then 621.371,
                            // rounds to 621 and shows "6.21 miles". Math.Round's default rounds
                            // midpoints to the even neighbour.
                            distanceLabel.Text = (System.Math.Round(resultItem.Location.Distance * 0.621371 * 100) / 100).ToString() + " miles";
                            break;
                        default:
                            // Any other measure shows the bare number with no unit.
                            distanceLabel.Text = resultItem.Location.Distance.ToString();
                            break;
                    }

                    detailrow++;

                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(distanceImage, 0, itr);
                    detailGrid.Children.Add(distanceLabel, 1, itr++);
                }

                if (finderDisplaySetting.DisplayFields.IndexOf("Qualifications") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.BECoachingQualifications.IsNotNullAndEmpty())
                {
                    // Joined with commas and no spaces, e.g. "Level 1" and "Level 2" become "Level
                    // 1,Level 2".
                    qualificationsLabel.Text = string.Join(",", resultItem.Details.BECoachingQualifications);
                    detailrow++;

                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(qualificationsImage, 0, itr);
                    detailGrid.Children.Add(qualificationsLabel, 1, itr++);
                }

                if (finderDisplaySetting.DisplayFields.IndexOf("SkillLevel") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.Level.IsNotNullOrEmpty())
                {
                    skillLabel.Text = "Skill Level: " + resultItem.Details.Level;
                    detailrow++;

                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(skillImage, 0, itr);
                    detailGrid.Children.Add(skillLabel, 1, itr++);
                }

                // Declared outside the Sessions block because the Price block needs it. When
                // Sessions is not listed it stays null, and then no offers are shown either.
                TorraDexTypeItem nextSession = null;

                if (finderDisplaySetting.DisplayFields.IndexOf("Sessions") > -1 && resultItem.Children.IsNotNullAndEmpty())
                {
                    // Holds the smallest start found so far. The earliest start across all entries
                    // wins, with no comparison to the current time, so a date already past can be
                    // chosen.
                    DateTime? nextSessionOfClub = null;

                    // Entries come in two shapes. A session with its own children contributes only
                    // the children's times and its own TimeDetails is not read. A session without
                    // children contributes its own time.
                    foreach (var session in resultItem.Children)
                    {
                        if (session.Children.IsNotNullOrEmpty())
                        {
                            foreach (var childSession in session.Children)
                            {
                                // This path checks childSession.TimeDetails for null, like the
                                // parent path below.
                                if (childSession.TimeDetails.IsNotNull() && childSession.TimeDetails.StartDate.IsNotNullOrEmpty())
                                {
                                    // Date-only format by default; it is switched to date and time
                                    // when a start time exists.
                                    string formate = "dd/MM/yyyy";
                                    var dateTime = childSession.TimeDetails.StartDate;
                                    try
                                    {
                                        if (childSession.TimeDetails.StartTime.IsNotNullOrEmpty())
                                        {
                                            // Five-character times such as "09:30" get ":00"
                                            // appended to match HH:mm:ss. This writes back into
                                            // the item's TimeDetails, so later readers such as the
                                            // time label see "09:30:00". Other lengths pass
                                            // unchanged and must already match the format.
                                            if (childSession.TimeDetails.StartTime.Length == 5)
                                            {
                                                childSession.TimeDetails.StartTime = childSession.TimeDetails.StartTime + ":00";
                                            }
                                            // Example: "05/03/2024" and "18:00:00" join into
                                            // "05/03/2024 18:00:00", read day first as 5 March
                                            // 2024 at 18:00.
                                            dateTime = childSession.TimeDetails.StartDate + " " + childSession.TimeDetails.StartTime;
                                            formate = "dd/MM/yyyy HH:mm:ss";
                                        }

                                        // A value that does not match the format throws
                                        // FormatException. The empty catch absorbs it, so that
                                        // entry is skipped and the loop goes on.
                                        DateTime dt = DateTime.ParseExact(dateTime, formate, System.Globalization.CultureInfo.InvariantCulture);
                                        // The strict less-than keeps the first of two equal times.
                                        if (nextSessionOfClub.HasValue && dt < nextSessionOfClub)
                                        {
                                            nextSessionOfClub = dt;
                                            nextSession = childSession;
                                        }
                                        else if (nextSessionOfClub == null)
                                        {
                                            nextSessionOfClub = dt;
                                            nextSession = childSession;
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                    }

                                }
                            }
                        }
                        else if (session.TimeDetails.IsNotNull() && session.TimeDetails.StartDate.IsNotNullOrEmpty())
                        {
                            try
                            {
                                // Same date and time handling as the child path, applied to a
                                // session that has no children.
                                string formate = "dd/MM/yyyy";
                                var dateTime = session.TimeDetails.StartDate;
                                if (session.TimeDetails.StartTime.IsNotNullOrEmpty())
                                {
                                    if (session.TimeDetails.StartTime.Length == 5)
                                    {
                                        session.TimeDetails.StartTime = session.TimeDetails.StartTime + ":00";
                                    }

                                    dateTime = session.TimeDetails.StartDate + " " + session.TimeDetails.StartTime;
                                    formate = "dd/MM/yyyy HH:mm:ss";
                                }

                                DateTime dt = DateTime.ParseExact(dateTime, formate, System.Globalization.CultureInfo.InvariantCulture);
                                // && binds tighter than ||, so this reads as "has a value and is
                                // earlier, or nothing chosen yet". That is the same rule as the
                                // child path's two branches.
                                if (nextSessionOfClub.HasValue && dt < nextSessionOfClub || nextSessionOfClub == null)
                                {
                                    nextSessionOfClub = dt;
                                    nextSession = session;
                                }
                            }
                            catch(Exception ex)
                            {

                            }
                        }
                    }

                    if (nextSession.IsNotNull())
                    {
                        try
                        {
                            // Only StartDate is parsed here; StartTime goes to the time label
                            // separately. The date-and-time format is used only when StartDate
                            // itself contains a colon. If parsing fails, the date label stays
                            // empty and the whole session block is later left out, even though the
                            // time label was filled.
                            string formate = "dd/MM/yyyy";
                            if (nextSession.TimeDetails.StartDate.Contains(":"))
                            {
                                formate = "dd/MM/yyyy HH:mm:ss";
                            }
                            DateTime dateTime = DateTime.ParseExact(nextSession.TimeDetails.StartDate, formate, System.Globalization.CultureInfo.InvariantCulture);
                            nextSessionDateLabel.Text = MethodExtensions.ConvertDateFormatWithYear(dateTime);
                        }
                        catch (Exception e)
                        {

                        }

                        // Both the start time and the start date are passed, and the result
                        // becomes the base time text that the duration is appended to.
                        nextSessionTimeLabel.Text = BEActivityDetailPage.FormateDate
                            (nextSession.TimeDetails.StartTime, nextSession.TimeDetails.StartDate);

                        // Duration is appended after " | " only when it is present and positive.
                        if (nextSession.TimeDetails.Duration.IsNotNull() && nextSession.TimeDetails.Duration > 0)
                        {
                            nextSessionTimeLabel.Text += " | " + DateTimeConverter.timeConvert(nextSession.TimeDetails.Duration);
                        }

                        if (nextSession.BookingUrlText.IsNotNullOrEmpty())
                        {
                            nextSessionDeliveredViaLabel.Text = string.Format("Delivered via {0}", nextSession.BookingUrlText);
                        }

                    }

                    // Caption, calendar icon and date always go into columns 0 to 2 of row 0, even
                    // without a session. The grid is shown only when the date label has text.
                    nextSessionDateGrid.Children.Add(nextSessionsNameLabel, 0, 0);
                    nextSessionDateGrid.Children.Add(nextSessionDateImage, 1, 0);
                    nextSessionDateGrid.Children.Add(nextSessionDateLabel, 2, 0);

                    // Columns 3 and 4 are added for the clock icon and time, giving five star
                    // columns.
                    if (nextSessionTimeLabel.Text.IsNotNullOrEmpty())
                    {
                        nextSessionDateGrid.ColumnDefinitions.Add(new ColumnDefinition()
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        });
                        nextSessionDateGrid.ColumnDefinitions.Add(new ColumnDefinition()
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        });
                        nextSessionDateGrid.Children.Add(timeImage, 3, 0);
                        nextSessionDateGrid.Children.Add(nextSessionTimeLabel, 4, 0);
                    }

                    // Next free row below row 0 of the session grid.
                    int remainingRow = 1;

                    // Shown under the date columns 1 and 2, e.g. 4 places gives "Remaining: 4". It
                    // needs a chosen session with Details.
                    if (finderDisplaySetting.DisplayFields.IndexOf("RemainingPlaces") > -1 && nextSession.IsNotNull() && nextSession.Details.IsNotNull() && nextSession.Details.RemainingPlaces.IsNotNull())
                    {
                        remainingPlacesLabel.Text = "Remaining: " + nextSession.Details.RemainingPlaces.ToString();

                        nextSessionDateGrid.RowDefinitions.Add(new RowDefinition()
                        {
                            Height = new GridLength(1, GridUnitType.Star)
                        });

                        nextSessionDateGrid.Children.Add(remainingPlacesImage, 1, remainingRow);
                        nextSessionDateGrid.Children.Add(remainingPlacesLabel, 2, remainingRow);
                        remainingRow++;
                    }

                    // Goes on the next free row: row 2 if remaining places were shown, otherwise
                    // row 1. It starts at column 1 and spans four columns, up to column 4, when a
                    // time is shown, or two columns otherwise.
                    if (nextSessionDeliveredViaLabel.Text.IsNotNullOrEmpty())
                    {
                        nextSessionDateGrid.RowDefinitions.Add(new RowDefinition()
                        {
                            Height = new GridLength(1, GridUnitType.Star)
                        });

                        nextSessionDateGrid.Children.Add(nextSessionDeliveredViaLabel, 1, remainingRow);
                        Grid.SetColumnSpan(nextSessionDeliveredViaLabel, nextSessionTimeLabel.Text.IsNotNullOrEmpty() ? 4 : 2);
                    }

                    // The session block becomes one detailGrid row spanning the icon and text
                    // columns 0 and 1, which leaves column 2 for the arrow.
                    if (nextSessionDateLabel.Text.IsNotNullOrEmpty())
                    {
                        dateTimeSL.Children.Add(nextSessionDateGrid);
                        detailrow++;

                        detailGrid.RowDefinitions.Add(new RowDefinition()
                        {
                            Height = new GridLength(1, GridUnitType.Star)
                        });
                        detailGrid.Children.Add(dateTimeSL, 0, itr++);

                        Grid.SetColumnSpan(dateTimeSL, 2);
                    }
                }

                // Each offer gets its own row spanning all three detail columns. The text is the
                // name, then ": ", the currency symbol and the price with two decimals when both
                // currency and price exist, e.g. 5 shows as "5.00". Offers need a chosen next
                // session.
                if (finderDisplaySetting.DisplayFields.IndexOf("Price") > -1 && resultItem.Offers.IsNotNullOrEmpty() && nextSession.IsNotNull())
                {
                    foreach (var offer in resultItem.Offers)
                    {
                        MyLabel offersMyLabel = new MyLabel
                        {
                            Text = offer.Name ?? string.Empty,
                            Style = CustomStyles.ClubsLabelStyle,
                        };

                        if (offer.Currency.IsNotNullOrEmpty() && offer.Price.IsNotNull())
                        {
                            offersMyLabel.Text += ": " + CurrencySymbol.GetCurrencySymbol(offer.Currency) + String.Format("{0:0.00}", offer.Price);
                        }

                        detailrow++;

                        detailGrid.RowDefinitions.Add(new RowDefinition()
                        {
                            Height = new GridLength(1, GridUnitType.Star)
                        });
                        detailGrid.Children.Add(offersMyLabel, 0, itr++);
                        Grid.SetColumnSpan(offersMyLabel, 3);
                    }
                }


                // Only when ExpandedFields is not empty does tapping anywhere on mainGrid open the
                // detail page.
                if (finderDisplaySetting.ExpandedFields.IsNotNullOrEmpty())
                {
                    mainGrid.GestureRecognizers.Add(sessionTGR);
                }

                // The social grid is built fresh here and gets one auto-width column per link
                // present. j is the next column, so with only Twitter and Instagram they fill
                // columns 0 and 1.
                if (finderDisplaySetting.DisplayFields.IndexOf("Social") > -1 && resultItem.Details.IsNotNull())
                {
                    Grid socialLinksGrid = new Grid
                    {
                        Padding = 0,
                        Margin = new Thickness(0, 0, 10, 0),
                        ColumnSpacing = 5,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                    };

                    int j = 0;

                    if (resultItem.Details.Facebook.IsNotNullOrEmpty())
                    {
                        socialLinksGrid.ColumnDefinitions.Add(new ColumnDefinition()
                        {
                            Width = new GridLength(1, GridUnitType.Auto)
                        });

                        socialLinksGrid.Children.Add(FacebookIconImg, j++, 0);
                        FacebookIconImg.GestureRecognizers.Add(SocialTGR);
                        // ClassId carries the link for the shared SocialTGR handler.
                        FacebookIconImg.ClassId = resultItem.Details.Facebook;
                    }

                    if (resultItem.Details.Twitter.IsNotNullOrEmpty())
                    {
                        socialLinksGrid.ColumnDefinitions.Add(new ColumnDefinition()
                        {
                            Width = new GridLength(1, GridUnitType.Auto)
                        });

                        socialLinksGrid.Children.Add(TwitterIconImg, j++, 0);
                        TwitterIconImg.GestureRecognizers.Add(SocialTGR);
                        TwitterIconImg.ClassId = resultItem.Details.Twitter;
                    }

                    if (resultItem.Details.Instagram.IsNotNullOrEmpty())
                    {
                        socialLinksGrid.ColumnDefinitions.Add(new ColumnDefinition()
                        {
                            Width = new GridLength(1, GridUnitType.Auto)
                        });

                        socialLinksGrid.Children.Add(InstagramIconImg, j++, 0);
                        InstagramIconImg.GestureRecognizers.Add(SocialTGR);
                        InstagramIconImg.ClassId = resultItem.Details.Instagram;
                    }

                    // The grid joins the header only when at least one link was found. Listing
                    // Social with no links adds nothing.
                    if (socialLinksGrid.Children.Count > 0)
                    {
                        headerSL.Children.Add(socialLinksGrid);
                    }
                }

                // Text-only row with no icon, spanning all three columns. The same shape is used
                // for DisabledFriendly and for each tag.
                if (finderDisplaySetting.DisplayFields.IndexOf("BeginnerFriendly") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.BeginnerFriendly)
                {
                    MyLabel beginnertype = new MyLabel
                    {
                        Text = "Beginner Friendly",
                        Style = CustomStyles.ClubsLabelStyle,
                    };

                    detailrow++;

                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(beginnertype, 0, itr++);
                    Grid.SetColumnSpan(beginnertype, 3);
                }


                if (finderDisplaySetting.DisplayFields.IndexOf("DisabledFriendly") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.DisabledFriendly)
                {
                    MyLabel beginnertype = new MyLabel
                    {
                        Text = "Disabled Friendly",
                        Style = CustomStyles.ClubsLabelStyle,
                    };

                    detailrow++;

                    detailGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });
                    detailGrid.Children.Add(beginnertype, 0, itr++);
                    Grid.SetColumnSpan(beginnertype, 3);
                }

                // Each tag becomes its own row, in the order the tags are stored.
                if (finderDisplaySetting.DisplayFields.IndexOf("Tags") > -1 && resultItem.Details.IsNotNull() && resultItem.Details.Tags.IsNotNullOrEmpty())
                {
                    foreach (var tag in resultItem.Details.Tags)
                    {
                        MyLabel beginnertype = new MyLabel
                        {
                            Text = tag.ToString(),
                            Style = CustomStyles.ClubsLabelStyle,
                        };

                        detailrow++;

                        detailGrid.RowDefinitions.Add(new RowDefinition()
                        {
                            Height = new GridLength(1, GridUnitType.Star)
                        });
                        detailGrid.Children.Add(beginnertype, 0, itr++);
                        Grid.SetColumnSpan(beginnertype, 3);
                    }
                }

                // Shown only when PremiumClub is listed, Details exists and IsPremiumClub is true;
                // otherwise hidden.
                premierClubLogo.IsVisible = finderDisplaySetting.DisplayFields.IndexOf("PremiumClub") > -1 && resultItem.Details.IsNotNull()
                    ? resultItem.Details.IsPremiumClub
                    : false;

                // Header above the detail rows. Its padding and vertical placement are replaced in
                // the compact layout below.
                StackLayout sl = new StackLayout
                {
                    Children =
                    {
                        headerSL,
                        detailGrid
                    },
                    Padding = new Thickness(10, 0, 0, 10),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };


                // The All flags with bounds (0, 0, 1, 1) make the logo stack fill the whole banner
                // layout.
                AbsoluteLayout.SetLayoutFlags(ActivityImageStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(ActivityImageStack, new Rectangle(0, 0, 1, 1));
                bannerLayout.Children.Add(ActivityImageStack);

                AbsoluteLayout.SetLayoutFlags(premierClubLogo, AbsoluteLayoutFlags.PositionProportional);
                // With PositionProportional, (0.95, 1) puts the logo at 95% across and at the
                // bottom, at its natural size. It is added after the stack so it draws on top.
                AbsoluteLayout.SetLayoutBounds(premierClubLogo, new Rectangle(0.95f, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                bannerLayout.Children.Add(premierClubLogo);


                // A new arrow per card; it is created only after all rows exist so its span can
                // use detailrow.
                Image arrowImg = new MyImage
                {
                    Source = CustomImages.UpImageSource,
                    Rotation = 0,
                    HeightRequest = 10,
                    WidthRequest = 10,
                    Margin = new Thickness(10, 0, 20, 10)
                };

                // The arrow sits at column 2 from row 0 and spans all detail rows, e.g. 5 rows
                // gives span 5. With no rows added the span is 1.
                detailGrid.Children.Add(arrowImg, 2, 0);
                Grid.SetRowSpan(arrowImg, detailrow == 0 ? 1 : detailrow);

                // Compact layout for BESynchActivities. It is decided by comparing the raw type
                // string with the enum name, not by the parsed finderType.
                if (FinderTypes == FinderType.BESynchActivities.ToString())
                {
                    // A fixed 130 by 130 banner; updateSize can later change BannerImage's width
                    // request.
                    bannerLayout.HeightRequest = 130;
                    bannerLayout.WidthRequest = 130;
                    BannerImage.HeightRequest = 130;
                    BannerImage.WidthRequest = 130;

                    arrowImg.Margin = new Thickness(5, 5, 10, 5);
                    arrowImg.HeightRequest = 7;
                    arrowImg.WidthRequest = 7;

                    sl.VerticalOptions = LayoutOptions.StartAndExpand;
                    sl.Padding = new Thickness(0, 10, 0, 0);

                    // One row replaces the default two, so banner, details and arrow share a
                    // single row.
                    mainGrid.RowDefinitions.Clear();
                    mainGrid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(1, GridUnitType.Star)
                    });

                    mainGrid.Children.Add(bannerLayout, 0, 0);
                    mainGrid.Children.Add(sl, 1, 0);
                    // The arrow was already added to detailGrid at column 2 above. Here it is
                    // moved to mainGrid.
                    detailGrid.Children.Remove(arrowImg);
                    // Column 2 of mainGrid is the right-hand star column, so the arrow ends up at
                    // the card's edge rather than beside the detail rows.
                    mainGrid.Children.Add(arrowImg, 2, 0);
                }
                else
                {
                    // Default layout: the banner is in row 0 and the header and details are below
                    // it in row 1, both in column 0.
                    mainGrid.Children.Add(bannerLayout, 0, 0);
                    mainGrid.Children.Add(sl, 0, 1);
                }

                // Nesting from the inside out is mainGrid in defSL, which goes in outFrame, which
                // goes in curFrame. curFrame becomes the view's Content.
                StackLayout defSL = new StackLayout
                {
                    Padding = 0,
                    Spacing = 0,
                    Children =
                    {
                        mainGrid,
                    },
                    BackgroundColor = CustomColors.CustomScreenBackGroundColorHex,
                    IsClippedToBounds = true,
                    Margin = 0,
                };

                var outFrame = new MaterialFrame
                {
                    Padding = 10,
                    CornerRadius = 5,
                    Radius = 5,
                    Content = defSL,
                    IsClippedToBounds = true,
                    Elevation = 15,
                    HasShadow = false
                };

                var curFrame = new CustomFrameBorder
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HasShadow = false,
                    Padding = new Thickness(20, 10, 20, 10),
                    CornerRadius = 10,
                    BackgroundColor = Color.White,
                    Content = outFrame,
                    IsClippedToBounds = true
                };
                // Content is assigned only here, so any exception thrown before this point leaves
                // the card empty.
                Content = curFrame;
            }
            catch (Exception e)
            {

            }
        }


        /// <summary>
        /// Sets the banner, the logo frame and the header to the given width minus 80, e.g. 400
        /// gives 320. A width of 80 or less gives zero or negative requests. The detail grid is not
        /// touched.
        /// </summary>
        public void updateSize(double tmpwidth)
        {
            BannerImage.WidthRequest = tmpwidth - 80;
            BannerImage.MinimumWidthRequest = (tmpwidth - 80);
            frmActivityLogo.WidthRequest = (tmpwidth - 80);
            frmActivityLogo.MinimumWidthRequest = (tmpwidth - 80);
            headerSL.WidthRequest = (tmpwidth - 80);
            headerSL.MinimumWidthRequest = (tmpwidth - 80);
        }

        public void RemoveResource()
        {
            // Clears the banner so the image can be released. A CheckURL call still in flight can
            // set the source again after this.
            BannerImage.Source = null;
        }

        private void SessionTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The detail page gets the same item, settings, type and title that the
                // constructor stored. PushAsync is not awaited, so only exceptions raised before
                // its first await reach this catch.
                Application.Current.MainPage.Navigation.PushAsync(new BEActivityDetailPage(resultItem, FinderSettings, FinderTypes, FinderTitle));
            }
            catch (Exception ex)
            {

            }
        }

        private void SocialTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // sender is the tapped icon; the constructor put its link into ClassId when
                // attaching the recognizer.
                MyImage image = sender as MyImage;

                if (image.ClassId.IsNullOrEmpty()) return;

                if (image.ClassId.Substring(0, 4).ToLower() != "http")
                {
                    Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView("http://" + image.ClassId, false, true, true));
                }
                else
                {
                    Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(image.ClassId, false, true, true));
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Static and async void, so callers cannot await it and exceptions do not reach them. It
        /// fetches the whole resource with a GET on a new HttpClient, and only status 200 counts as
        /// success. Any other status, including other success codes, takes the fallback.
        /// </summary>
        public async static void CheckURL(string url, FFImageLoading.Forms.CachedImage BannerImage, FinderTypeConfig FinderTypeConfig, FinderBase FinderSettings
            , TorraDexTypeItem resultItem)
        {
            try
            {
                HttpClient client = new HttpClient();
                var result = await client.GetAsync(url);

                if (result.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // Prefers the type default over the global default. With a null
                    // FinderTypeConfig this access throws, and the catch below makes the same
                    // choice with a null check.
                    if (FinderTypeConfig.DefaultImageUrl.IsNotNullOrEmpty())
                    {
                        BannerImage.Source = ImageSource.FromUri(new Uri(FinderTypeConfig.DefaultImageUrl));
                        resultItem.DisplayPictureUrlForAPP = FinderTypeConfig.DefaultImageUrl;
                    }
                    else
                    {
                        BannerImage.Source = ImageSource.FromUri(new Uri(FinderSettings.DisplayConfig.ResultsConfig.DefaultImageUrl));
                        resultItem.DisplayPictureUrlForAPP = FinderSettings.DisplayConfig.ResultsConfig.DefaultImageUrl;
                    }
                }
                else
                {
                    // On 200 the checked address itself becomes the banner source and is recorded
                    // on the item.
                    BannerImage.Source = ImageSource.FromUri(new Uri(url));
                    resultItem.DisplayPictureUrlForAPP = url;
                }

            }
            catch (Exception ex)
            {
                // Network errors, timeouts and malformed URLs land here and use the same
                // preference order. A failing global default URI throws again from inside the
                // catch, and async void does not pass that to the caller.
                if (FinderTypeConfig.IsNotNull() && FinderTypeConfig.DefaultImageUrl.IsNotNullOrEmpty())
                {
                    BannerImage.Source = ImageSource.FromUri(new Uri(FinderTypeConfig.DefaultImageUrl));
                    resultItem.DisplayPictureUrlForAPP = FinderTypeConfig.DefaultImageUrl;
                }
                else
                {
                    BannerImage.Source = ImageSource.FromUri(new Uri(FinderSettings.DisplayConfig.ResultsConfig.DefaultImageUrl));
                    resultItem.DisplayPictureUrlForAPP = FinderSettings.DisplayConfig.ResultsConfig.DefaultImageUrl;
                }
            }
        }
    }
}
