/*
 * Builds one list cell that shows a competition as a rounded, shadowed card. The constructor
 * creates the controls and binds each one by property name to the cell's BindingContext. It then
 * stacks three layers: a background image, a translucent black overlay, and a grid holding the
 * name, start date, badge buttons, price and entry deadline. The card's size comes from
 * Settings.ContentWidth. Tapping the name runs TeamDetailCommand, and the badge buttons run
 * EnterCommand or PaymentCommand.
 */
using FFImageLoading.Forms;
using RenraRix.Helpers;
using Sharpnado.MaterialFrame;
using System;

using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix.Views.Activities.Events.SubView
{
    public class CompetitionSubView : ViewCell
    {
        #region Attributes

        public static double CompHeight = Settings.ContentWidth.IsNotNullAndEmpty() ? Convert.ToDouble(Settings.ContentWidth) * 4.5 / (Device.RuntimePlatform == "Android" ? 6.5 : 7) : 0;

        /// <summary>
        /// Shared starting color for the labels and badges; the deadline label's color is replaced
        /// by its EntryDeadlineTextColor binding.
        /// </summary>
        static Color textColor = Color.White;

        MyLabel lblCompName;
        MyLabel lblPrice, lblStartDate, lblEntryDeadline;
        PancakeView pcPrice;
        MyButton btnCompBadge, btnMyEntrieBadge, btnPaymentBadge;
        CachedImage imgBackground;
        StackLayout slBlackBG, slCompDatesDetail, slCompNameAndDate;
        Grid slCompDetail;

        CompetitionSubViewModel competitionSubViewModelNameOf = new CompetitionSubViewModel();
        /// <summary>
        /// Attached to the name label at the end of the constructor, so only taps on the name run
        /// the bound TeamDetailCommand.
        /// </summary>
        TapGestureRecognizer tgrTeamDetail = new TapGestureRecognizer();

        #endregion Attributes

        #region Constructors
        public CompetitionSubView()
        {
            // At most two lines, with overflow cut off at the tail, so long names cannot push the
            // grid rows apart.
            lblCompName = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                FontSize = 20,
                TextColor = textColor,
                FontFamily = "Nunito-Bold",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            // Bound to FormattedTextProperty rather than Text, so the Price source property must
            // give a FormattedString. The label is placed inside pcPrice.
            lblPrice = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                FontSize = CustomFonts.H3,
                TextColor = textColor,
                FontFamily = "Nunito-Bold",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10, 0, 10, 0)
            };
            lblStartDate = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                FontSize = CustomFonts.H5,
                TextColor = textColor,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Start
            };
            lblEntryDeadline = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                FontSize = CustomFonts.H5,
                TextColor = textColor,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Light-blue rounded pill that wraps lblPrice in the lower section of the card.
            pcPrice = new PancakeView()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Padding = 0,
                CornerRadius = 5,
                Margin = new Thickness(0, 0, 0, 5),
                BackgroundColor = CustomColors.LightBlue
            };

            // Central badge, placed in grid row 3, whose fixed height sits close to that row's
            // 35/30 absolute height. Its text, colors, command (EnterCommand) and visibility all
            // come from bindings.
            btnCompBadge = new MyButton()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                WidthRequest = 180,
                HeightRequest = 35,
                FontSize = 18,
                FontFamily = "Nunito-Bold"
            };

            // Takes the same text and background as btnCompBadge but has no command binding. It
            // stays hidden until ShowMyEntriesBadge turns it on.
            btnMyEntrieBadge = new MyButton()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                WidthRequest = 180,
                HeightRequest = 30,
                FontSize = 18,
                BorderRadius = 0,
                Margin = new Thickness(0, 0, 0, 10),
                FontFamily = "Nunito-Bold",
                IsVisible = false
            };

            // Hidden until ShowPaymentBadge is true. Its command receives the badge's own text as
            // its parameter (see the CommandParameter binding).
            btnPaymentBadge = new MyButton()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.White,
                WidthRequest = 180,
                HeightRequest = 30,
                FontSize = 18,
                BorderRadius = 0,
                FontFamily = "Nunito-Bold",
                IsVisible = false
            };

            // The placeholder source set here is replaced once the CompBackgroundImage binding
            // resolves. A load is retried up to 3 times, 500 ms apart, and results are cached for
            // one hour. DownsampleToViewSize decodes the image at the view's size rather than full
            // resolution.
            imgBackground = new CachedImage
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                CacheDuration = TimeSpan.FromHours(1),
                RetryCount = 3,
                RetryDelay = 500,
                TransformPlaceholders = true,
                Source = CustomImages.sample_signupImageSource,
                BackgroundColor = Color.Black
            };

            // Black layer at 40% opacity drawn over the image to darken it, so the white text
            // stays readable on any picture.
            slBlackBG = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Black,
                Opacity = 0.4,
            };

            slCompDatesDetail = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            slCompNameAndDate = new StackLayout()
            {
                Padding = 0,
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Rows from top to bottom: a 10-unit spacer, name and start date (2*), a gap (0.25*),
            // the badge row (fixed), a gap (0.25*), price and deadline details (2*), and an empty
            // 0 row. Star rows split whatever height is left in a 2 : 0.25 : 0.25 : 2 ratio. For
            // example, 225 units left would give 100 to each 2* row and 12.5 to each 0.25* row.
            slCompDetail = new Grid()
            {
                Padding = new Thickness(5, 0, 5, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition{ Height = new GridLength(10,GridUnitType.Absolute)},
                    new RowDefinition{ Height = new GridLength(2,GridUnitType.Star)},
                    new RowDefinition{ Height = new GridLength(0.25,GridUnitType.Star)},
                    new RowDefinition{ Height = Device.RuntimePlatform == "Android" ? 35 : 30},
                    new RowDefinition{ Height = new GridLength(0.25,GridUnitType.Star)},
                    new RowDefinition{ Height = new GridLength(2,GridUnitType.Star)},
                    new RowDefinition{ Height = new GridLength(0,GridUnitType.Absolute)}
                }
            };

            // Paths are resolved against the item the list sets as the cell's BindingContext. A
            // misspelled or missing property leaves the control at its default value instead of
            // throwing, so these names must match the item's properties exactly.
            lblCompName.SetBinding(Label.TextProperty, "Name");
            lblStartDate.SetBinding(Label.TextProperty, "StartDate");
            lblStartDate.SetBinding(Label.IsVisibleProperty, "ShowStartDate");
            lblEntryDeadline.SetBinding(Label.TextProperty, "EntryDeadline");
            lblEntryDeadline.SetBinding(Label.TextColorProperty, "EntryDeadlineTextColor");
            lblEntryDeadline.SetBinding(Label.IsVisibleProperty, "ShowEntryDeadline");
            lblPrice.SetBinding(Label.FormattedTextProperty, "Price");
            btnCompBadge.SetBinding(Button.TextProperty, "CompetitionBadge");
            btnCompBadge.SetBinding(Button.TextColorProperty, "CompetitionBadgeTextColor");
            btnCompBadge.SetBinding(Button.BackgroundColorProperty, "CompetitionBadgeBackgroundColor");
            btnCompBadge.SetBinding(Button.CommandProperty, "EnterCommand");
            btnCompBadge.SetBinding(Button.IsVisibleProperty, "ShowCompetitionBadge");
            btnMyEntrieBadge.SetBinding(Button.TextProperty, "CompetitionBadge");
            btnMyEntrieBadge.SetBinding(Button.BackgroundColorProperty, "CompetitionBadgeBackgroundColor");
            btnMyEntrieBadge.SetBinding(Button.IsVisibleProperty, "ShowMyEntriesBadge");
            btnPaymentBadge.SetBinding(Button.TextProperty, "PaymentBadge");
            btnPaymentBadge.SetBinding(Button.BackgroundColorProperty, "PaymentBadgeBackgroundColor");
            btnPaymentBadge.SetBinding(Button.CommandProperty, "PaymentCommand");
            // Passes the badge's current text to PaymentCommand, so the command can tell which
            // payment state was tapped.
            btnPaymentBadge.SetBinding(Button.CommandParameterProperty, "PaymentBadge");
            btnPaymentBadge.SetBinding(Button.IsVisibleProperty, "ShowPaymentBadge");
            imgBackground.SetBinding(CachedImage.SourceProperty, "CompBackgroundImage");
            tgrTeamDetail.SetBinding(TapGestureRecognizer.CommandProperty, "TeamDetailCommand");

            // Builds the content tree: the price pill and badges go into the lower stack, and the
            // name and date go into the upper one.
            pcPrice.Content = lblPrice;

            slCompNameAndDate.Children.Add(lblCompName);
            slCompNameAndDate.Children.Add(lblStartDate);

            // Arguments are (view, column, row), so the three sections go into rows 1, 3 and 5 and
            // leave the spacer and gap rows empty.
            slCompDetail.Children.Add(slCompNameAndDate, 0, 1);
            slCompDetail.Children.Add(btnCompBadge, 0, 3);
            slCompDetail.Children.Add(slCompDatesDetail, 0, 5);
            // Children of this stack are laid out top to bottom in the order they are added.
            slCompDatesDetail.Children.Add(pcPrice);
            slCompDatesDetail.Children.Add(lblEntryDeadline);
            slCompDatesDetail.Children.Add(btnMyEntrieBadge);
            slCompDatesDetail.Children.Add(btnPaymentBadge);

            // Children draw in the order they are added, so the image must come first, then the
            // overlay, then the text grid; reordering would hide the text or the image.
            AbsoluteLayout absoluteTeamy = new AbsoluteLayout
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0
            };
            // With all flags proportional, the bounds (0, 0, 1, 1) make each layer fill the whole
            // layout at any card size.
            AbsoluteLayout.SetLayoutFlags(imgBackground, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(imgBackground, new Rectangle(0f, 0f, 1f, 1f));
            absoluteTeamy.Children.Add(imgBackground);

            AbsoluteLayout.SetLayoutFlags(slBlackBG, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(slBlackBG, new Rectangle(0f, 0f, 1f, 1f));
            absoluteTeamy.Children.Add(slBlackBG);

            AbsoluteLayout.SetLayoutFlags(slCompDetail, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(slCompDetail, new Rectangle(0f, 0f, 1f, 1f));
            absoluteTeamy.Children.Add(slCompDetail);

            // Clips the layered content to 10-unit rounded corners that match the frame's radius.
            PancakeView pancakeView = new PancakeView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                CornerRadius = 10,
                Margin = 0,
                Content = absoluteTeamy
            };

            // Outer frame that adds the shadow and the acrylic material look; its margins leave
            // space around each card in the list.
            Sharpnado.MaterialFrame.MaterialFrame materialFrame = new Sharpnado.MaterialFrame.MaterialFrame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasShadow = true,
                CornerRadius = 10,
                Margin = new Thickness(15, 0, 15, 17),
                Padding = 0,
                Content = pancakeView,
                MaterialTheme = Sharpnado.MaterialFrame.MaterialFrame.Theme.Acrylic,
                IsClippedToBounds = true
            };

            // The card gets an explicit size only when ContentWidth is set; otherwise layout sizes
            // it. Setting the minimums as well keeps the card from shrinking below that size. For
            // example, a width of "390" gives a card width of 390 - 34 = 356 and, on Android, a
            // height of 270.
            if (Settings.ContentWidth.IsNotNullOrEmpty())
            {
                materialFrame.HeightRequest = materialFrame.MinimumHeightRequest = CompHeight;
                materialFrame.WidthRequest = materialFrame.MinimumWidthRequest = Convert.ToDouble(Settings.ContentWidth) - 34;

            }

            // The frame becomes the cell's root view, and a white background is set behind the
            // rounded card.
            View = materialFrame;
            View.BackgroundColor = Color.White;

            lblCompName.GestureRecognizers.Add(tgrTeamDetail);
        }
        #endregion Constructors
    }
}
