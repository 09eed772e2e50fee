/*
 * Holds the numeric sizes and the prebuilt Xamarin.Forms Style objects that pages assign to their
 * views in code. All of it is created once, when the type initializer runs. Most Style fields come
 * from seven private factory methods that turn a few arguments (font size, colors, height,
 * padding, spacing, image source) into a fixed list of setters. DarkBlueLabelStyle,
 * FrmRedeemedReward, MyEntryStyle and MyRadioButtonStyle are instead built inline. Colors, font
 * sizes and image sources are read from CustomColors, CustomFonts and CustomImages. Static field
 * initializers run in declaration order, so the size fields must stay above the styles that read
 * them, or those styles would be built with 0.
 */
using System;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// Sizes and styles the pages read. The label, entry and button styles that App.xaml also
    /// defines use the same values there.
    /// </summary>
    public partial class CustomStyles
    {
        // Sizes
        public static readonly double ActionCellWidth = 60;
        /// <summary>
        /// Each size is static readonly rather than const, so it gets its value when the type
        /// initializer runs. Because it is declared above the Style fields, it is already set when
        /// a style further down reads it.
        /// </summary>
        public static readonly double ActivityListStarHeight = 20;
        public static readonly double AddToTeamButtonWidth = 100;
        public static readonly double AdminButtonWidth = 100;
        /// <summary>
        /// Only the styles later in this class turn a size into a setter. A size that no style
        /// reads here changes nothing on screen unless a page reads the value itself.
        /// </summary>
        public static readonly double ButtonHeight = 40;
        public static readonly double ChatPostToLabelWidth = 60;
        public static readonly double CommunityHomeTeamStarHeight = 25;
        public static readonly double CreateCommunityLabelWidth = 120;
        public static readonly double DefaultWidth = 360;
        public static readonly double DetailsTabLabelWidth = 100;
        public static readonly double EditCommunityLabelWidth = 120;
        /// <summary>
        /// Forty units of height. It is read by the Entry and Editor input styles through
        /// InputStyle, and by the zero-padding picker, popup header and search grids built with
        /// LayoutStyle.
        /// </summary>
        public static readonly double EntryHeight = 40;
        public static readonly double FooterGridHeight = 50;
        public static readonly double FormBoxViewSize = 5;
        /// <summary>
        /// Twenty units of height for the thin marker BoxViews built with BoxStyle. It is paired
        /// with FormsIconWidth, so a marker is 5 wide and 20 tall.
        /// </summary>
        public static readonly double FormsIconViewSize = 20;
        /// <summary>
        /// Five units. It is the width of the vertical marker BoxViews, and also the height of the
        /// horizontal tournament bars, which pass it as BoxStyle's height argument.
        /// </summary>
        public static readonly double FormsIconWidth = 5;
        public static readonly double FormsTitleNameHieght = 40;
        public static readonly double GPLabelNameInnerCellWidth = 100;
        public static readonly double GridCheckBoxSize = 30;
        public static readonly double GroupPlayTeamPlayChangeStatusSize = 30;
        public static readonly double GroupPlayTeamPlayChangeStatusWidth = 90;
        public static readonly double GroupPlayTeamPlayCountWidth = 40;
        public static readonly double GroupPlayTeamPlayStatusButtonHeight = 30;
        public static readonly double HeaderButtonGridWidth = 50;
        /// <summary>
        /// Side length of square header, calendar, expand and close images. ImageStyle sets both
        /// HeightRequest and WidthRequest to it, giving a 20 by 20 image.
        /// </summary>
        public static readonly double HeaderButtonSize = 20;
        /// <summary>
        /// Height of the bar built by HeaderBarGridStyle. That grid has 0 padding and 0 spacing, so
        /// the whole 60 units is available to its children.
        /// </summary>
        public static readonly double HeaderGridHight = 60;
        public static readonly double LabelAndNextIconCellHeight = 50;
        public static readonly double LabelAndNextIconCellIconViewWidth = 30;
        public static readonly double LadderResultButtonSize = 30;
        public static readonly double LeaveAndSignUpWidth = 90;
        /// <summary>
        /// Side length of the square member, introduction and slider images (60 by 60).
        /// </summary>
        public static readonly double MemberImageSize = 60;
        public static readonly double MemberListMessageGridImageWidth = 30;
        /// <summary>
        /// Side length of the square small icon images, such as the club detail, forms and weather
        /// icons (25 by 25).
        /// </summary>
        public static readonly double MyGridIconSize = 25;
        public static readonly double NameAdminGridLabelWidth = 100;
        public static readonly double NameDescriptionNameLabelWidth = 100;
        public static readonly double PlayAvailabiliyCountEntryWidth = 50;
        public static readonly double PostButtonWidth = 80;
        public static readonly double PostedByDateTimeLabel = 120;
        public static readonly double RALRINORAddImageSize = 30;
        public static readonly double RALRINORCheckCircleImageSize = 25;
        public static readonly double RALRINORCommuImageHeight = 40;
        public static readonly double RALRINORCommuImageWidth = 40;
        public static readonly double RALRINORLogoImageSize = 120;
        public static readonly double RALRINORMsgImageHeight = 40;
        public static readonly double RALRINORMsgImageWidth = 40;
        public static readonly double RALRINORPenImageSize = 20;
        public static readonly double RALRINORSportsImageSize = 60;
        public static readonly double RenneDorFrameSize = 150;
        /// <summary>
        /// Height of the round buttons (PlayerLeagueRoundButtonStyle, RoundBoxCalenderStyle,
        /// RoundButtonStyle), which also take the border radius below.
        /// </summary>
        public static readonly double RoundButtonHeight = 30;
        /// <summary>
        /// The default height for almost every ButtonStyle call. ButtonStyle writes it to both
        /// HeightRequest and MinimumHeightRequest, so the button asks for at least 40 units.
        /// </summary>
        public static readonly double SaveButtonHeight = 40;
        public static readonly double SaveButtonWidth = 120;
        public static readonly double SearchViewHeight = 50;
        /// <summary>
        /// Height used by SearchEntryStyle for the search Entry. SearchViewHeight above is not read
        /// by any style in this class.
        /// </summary>
        public static readonly double SearchViewHeightV2 = 40;
        public static readonly double SignCountView = 40;
        public static readonly double ThinAdminButtonWidth = 100;
        /// <summary>
        /// Height used only by ThinAdminButtonStyle. It makes that button 10 units shorter than
        /// AdminButtonStyle, which uses SaveButtonHeight.
        /// </summary>
        public static readonly double ThinSaveButtonHeight = 30;
        /// <summary>
        /// Side length of the square up and down arrow images that TimePickerUpButtonStyle and
        /// TimePickerDownButtonStyle build.
        /// </summary>
        public static readonly double TimePickerEntrySize = 40;
        public static readonly double WeatherIconSize = 40;
        public static readonly double WeatherTempLabelWidth = 60;
        public static readonly double tabSize = 40;
        /// <summary>
        /// An int because ButtonStyle passes it straight into Button.CornerRadiusProperty, which
        /// holds an int. With SaveButtonHeight of 40, a radius of 20 is half the height, so those
        /// buttons have fully rounded ends.
        /// </summary>
        public static readonly int RALRINORRoundButtonBorderRadius = 20;

        public static readonly Style ActiveTabBootomWhiteViewStyle = BoxStyle(Color.White, -1, 3);
        /// <summary>
        /// LabelStyle always adds vertical centering, so this style's only free choices are size
        /// H5, the label color, no bold and start alignment.
        /// </summary>
        public static readonly Style ActivityFinderFilterLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Green fill with white text: ButtonStyle sees the white text and uses the fill as the
        /// border color. The 1-unit border therefore blends into the green rather than showing as
        /// an outline.
        /// </summary>
        public static readonly Style AddButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style AddToTeamButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style AdminButtonStyle = ButtonStyle(CustomColors.CustomAdminButtonBGColorHex, CustomColors.CustomAdminButtonTextColorHex, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style AdminButtonStyleforRequest = ButtonStyle(CustomColors.CustomAdminButtonBGColorHex, CustomColors.CustomAdminButtonTextColorHex, SaveButtonHeight, CustomFonts.H5, 5);
        /// <summary>
        /// A height of -1 leaves HeightRequest unset, so the grid sizes to its content. The grid
        /// gets 5 units of padding on every side and 5 units between both rows and columns.
        /// </summary>
        public static readonly Style AllActivityGroupPlayCellGridStyle = LayoutStyle(typeof(Grid), -1, Color.Default, 5, 5);
        public static readonly Style AllActivityHeaderGridStyle = LayoutStyle(typeof(Grid), -1, Color.Default, 5, 5);
        public static readonly Style AppNavBoldLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style AppNavMyLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style AppNavSamiBoldMyLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        /// <summary>
        /// BoxStyle with width -1 and height 1: a one-unit light gray line as wide as its layout
        /// allows, used as a separator.
        /// </summary>
        public static readonly Style AppNavSeperatorBoxViewStyle = BoxStyle(CustomColors.LightGrayColor, -1, 1);
        /// <summary>
        /// CheckBoxStyle sets only the font size and label text color on the project's
        /// Controls.CheckBox type.
        /// </summary>
        public static readonly Style BatFirstMyCheckBoxStyle = CheckBoxStyle(CustomFonts.H5);
        public static readonly Style BELoginScreenButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        /// <summary>
        /// A null source means ImageStyle adds no Source setter, so the page must set the image
        /// itself. The style only fixes a 20 by 20 size with AspectFit scaling.
        /// </summary>
        public static readonly Style CalenderNextPrevIconViewStyle = ImageStyle(typeof(Image), HeaderButtonSize, null);
        public static readonly Style CancelButtonStyle = ButtonStyle(CustomColors.CustomDarkGrayBackgroundHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style CancelPaymentButtonStyle = ButtonStyle(CustomColors.CustomRedHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        /// <summary>
        /// LayoutStyle with zero padding and zero spacing, and a height fixed to EntryHeight, so
        /// the picker row lines up with the 40-unit entry fields.
        /// </summary>
        public static readonly Style CaptainPickerDropdownLabelGridStyle = LayoutStyle(typeof(Grid), EntryHeight, Color.Default, 0, 0);
        public static readonly Style CenterBlackNunitoSansLabel = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Center);
        public static readonly Style ClosePopupButtonStyle = ButtonStyle(CustomColors.CustomDarkGrayBackgroundHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style ClubsDetailImageStyle = ImageStyle(typeof(Image), MyGridIconSize, null);
        public static readonly Style ClubsDetailsLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style ClubsLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style CreateCommunityLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style CreateCommunityMyLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style CricketHelpTextImageStyle = ImageStyle(typeof(Image), MyGridIconSize, null);
        public static readonly Style CustomPickerCellViewStyle = LayoutStyle(typeof(Grid), EntryHeight, Color.Default, 0, 0);
        public static readonly Style CustomPickerImageCellViewStyle = LayoutStyle(typeof(Grid), EntryHeight, Color.Default, 0, 0);
        /// <summary>
        /// Uses H2 rather than the H5 most labels here use, so picker titles stand out from the
        /// field labels.
        /// </summary>
        public static readonly Style CustomPickerTitleLabelStyle = LabelStyle(CustomFonts.H2, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// With a non-null source, ImageStyle adds a Source setter. Any image given this style
        /// shows the cross image unless the page sets its own Source.
        /// </summary>
        public static readonly Style CustomPopUpCloseImageStyle = ImageStyle(typeof(Image), HeaderButtonSize, CustomImages.CrossImageSource);
        public static readonly Style CustomPopUpHeaderGridStyle = LayoutStyle(typeof(Grid), EntryHeight, Color.Default, 0, 0);
        /// <summary>
        /// Despite the name, this is a Label style built by LabelStyle at H7. It is not an Entry
        /// style.
        /// </summary>
        public static readonly Style CustomTimePickerEntryStyle = LabelStyle(CustomFonts.H7, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style DarkBlueBlackGrayBoldLabel = LabelStyle(CustomFonts.H5, CustomColors.IXVODEXDarkBlueV2, FontAttributes.Bold, TextAlignment.Start);
        /// <summary>
        /// Built inline with target type View instead of through LabelStyle. It sets only text
        /// color and font size, with no alignment or font attributes. The (double) cast makes the
        /// boxed value a double, which is the FontSize property's type.
        /// </summary>
        public static readonly Style DarkBlueLabelStyle = new Style(typeof(View)) { Setters = { new Setter { Property = Label.TextColorProperty, Value = CustomColors.IXVODEXDarkBlueV2 }, new Setter { Property = Label.FontSizeProperty, Value = (double)CustomFonts.H5 } } };
        /// <summary>
        /// Same red fill as DeleteButtonStyle at the same height, but with the smaller H7 font.
        /// </summary>
        public static readonly Style DeleteAccountButtonStyle = ButtonStyle(CustomColors.CustomRedHex, Color.White, SaveButtonHeight, CustomFonts.H7, 5);
        public static readonly Style DeleteButtonStyle = ButtonStyle(CustomColors.CustomRedHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style DivisionMyLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style DownloadButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style DrawButtonStyle = ButtonStyle(CustomColors.CustomAdminButtonBGColorHex, CustomColors.CustomAdminButtonTextColorHex, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style ExpandIconViewStyle = ImageStyle(typeof(Image), HeaderButtonSize, null);
        /// <summary>
        /// Bold H5 label; the bold setting is the only difference from the plain H5 label styles
        /// around it.
        /// </summary>
        public static readonly Style FeatureBoldLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style FixtureAwayTeamLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style FixtureBoldLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style FixtureFilterMyHeaderLabelStyle = LabelStyle(CustomFonts.H3, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Right-aligned (End) text, used for day labels in the monthly calendar.
        /// </summary>
        public static readonly Style FixtureMyLabelMonthlyCalendarDayStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.End);
        public static readonly Style FixtureMyLabelMonthlyPlayCalendarDateStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.End);
        public static readonly Style FixtureNextPrevIconViewStyle = ImageStyle(typeof(Image), HeaderButtonSize, null);
        public static readonly Style FixtureRequestLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style FixtureSubViewButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        /// <summary>
        /// Grid with 10 units of padding on every side and 5 units of row and column spacing.
        /// Height -1 lets it grow with its rows.
        /// </summary>
        public static readonly Style FormGridStyle = LayoutStyle(typeof(Grid), -1, Color.Default, 10, 5);
        /// <summary>
        /// Width 5 with height -1: a blue vertical bar whose height comes from the layout. It is
        /// the stretching form of FormsIconViewStyle, which is fixed at 20.
        /// </summary>
        public static readonly Style FormsAutoHeightIconViewStyle = BoxStyle(CustomColors.CustomBlueHex, FormsIconWidth, -1);
        /// <summary>
        /// Same shape as FormsAutoHeightIconViewStyle, but transparent. It takes up the bar's 5
        /// units of width without drawing anything, which keeps text aligned with rows that do show
        /// a bar.
        /// </summary>
        public static readonly Style FormsIconFillTransparentViewStyle = BoxStyle(Color.Transparent, FormsIconWidth, -1);
        public static readonly Style FormsIconTransparentViewStyle = BoxStyle(Color.Transparent, FormsIconWidth, FormsIconViewSize);
        /// <summary>
        /// Blue marker bar, 5 by 20 units, placed beside form titles.
        /// </summary>
        public static readonly Style FormsIconViewStyle = BoxStyle(CustomColors.CustomBlueHex, FormsIconWidth, FormsIconViewSize);
        public static readonly Style FormsImageViewStyle = ImageStyle(typeof(Image), MyGridIconSize, null);
        public static readonly Style FormsImageViewStyleNew = ImageStyle(typeof(Image), MyGridIconSize, null);
        public static readonly Style FormsLightGrayIconViewStyle = BoxStyle(CustomColors.LightGrayColor, FormsIconWidth, FormsIconViewSize);
        public static readonly Style FormsTitleNameBlueIconViewStyle = BoxStyle(CustomColors.CustomBlueHex, FormsIconWidth, FormsIconViewSize);
        public static readonly Style FormsTitleNameIconViewStyle = BoxStyle(CustomColors.CustomBlueHex, FormsIconWidth, FormsIconViewSize);
        /// <summary>
        /// Built inline for Frame. The corner radius is written as 5f because Frame.CornerRadius is
        /// a float; a boxed value of a different type would not match the property. Padding is 10
        /// on every side.
        /// </summary>
        public static readonly Style FrmRedeemedReward = new Style(typeof(Frame)) { Setters = { new Setter { Property = Frame.BackgroundColorProperty, Value = CustomColors.CustomLightSkinColor }, new Setter { Property = Frame.CornerRadiusProperty, Value = 5f }, new Setter { Property = Frame.PaddingProperty, Value = new Thickness(10) } } };
        public static readonly Style GroupPlayListLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Green count button at H7, the smaller font used for compact count buttons.
        /// </summary>
        public static readonly Style GroupPlayTeamPlayCountButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H7, 5);
        public static readonly Style GroupPlayTeamPlayInnerDetailsLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style GroupPlayTeamPlayStatusLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style GroupPlayTeamPlayUnavailableButtonStyle = ButtonStyle(CustomColors.CustomRedHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        /// <summary>
        /// Same blue button as DownloadButtonStyle, but at H2. H7DownloadButtonStyle on the next
        /// line is the small variant, so the three differ only in font size.
        /// </summary>
        public static readonly Style H2DownloadButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H2, 5);
        public static readonly Style H7DownloadButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H7, 5);
        public static readonly Style HeaderBarButtonStyle = ImageStyle(typeof(Image), HeaderButtonSize, null);
        /// <summary>
        /// Fixed 60-unit grid filled with the header background color, with no padding or spacing
        /// between columns.
        /// </summary>
        public static readonly Style HeaderBarGridStyle = LayoutStyle(typeof(Grid), HeaderGridHight, CustomColors.HeaderBackgroundColor, 0, 0);
        /// <summary>
        /// Target type View instead of Image, so ImageStyle skips the AspectFit setter. The style
        /// can then be applied to views that are not Image and only sets a 25 by 25 size.
        /// </summary>
        public static readonly Style HomeMenuImageStyle = ImageStyle(typeof(View), MyGridIconSize, null);
        public static readonly Style IntroductionImageStyle = ImageStyle(typeof(Image), MemberImageSize, null);
        public static readonly Style IntroductionLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style JustPlayInvitedStatusIcon = ImageStyle(typeof(Image), MyGridIconSize, null);
        /// <summary>
        /// Blue 5 by 20 marker bar that sits beside the label in a label-and-next-icon cell.
        /// </summary>
        public static readonly Style LabelAndNextIconCellIconViewStyle = BoxStyle(CustomColors.CustomBlueHex, FormsIconWidth, FormsIconViewSize);
        public static readonly Style LabelAndNextIconCellLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Gray text for the secondary line of the same cell, which contrasts with the main label
        /// above.
        /// </summary>
        public static readonly Style LabelAndNextIconCellSubLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.GrayLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style LableStyleBlackH4 = LabelStyle(CustomFonts.H4, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style LableStyleBoldBlackH4 = LabelStyle(CustomFonts.H4, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style LeaveButtonStyle = ButtonStyle(CustomColors.CustomRedHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style LeftAllignBlackNunitoSansLabel = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Despite the name, this is a Button style: white fill with blue text. Because the text is
        /// not white, ButtonStyle uses the blue text color as the border, which gives an outlined
        /// button.
        /// </summary>
        public static readonly Style LightBlueLabelStyle = ButtonStyle(Color.White, CustomColors.CustomBlueHex, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style listLabelAndNextIconCellLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style LoadMoreButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        /// <summary>
        /// An Editor given Entry's 40-unit height, so the location field matches single-line
        /// entries rather than the taller editor styles.
        /// </summary>
        public static readonly Style LocationEntryStyle = InputStyle(typeof(Editor), EntryHeight, CustomFonts.EntryFontSize);
        /// <summary>
        /// Entry at 40 units using the entry font size, with the shared label color for text and
        /// gray for placeholder text.
        /// </summary>
        public static readonly Style LoginMyEntryStyle = InputStyle(typeof(Entry), EntryHeight, CustomFonts.EntryFontSize);
        public static readonly Style LoginScreenButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style LYGGTBoldLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style MatchCardHeaderTxtLabelStyle = LabelStyle(CustomFonts.H3, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MemberDetailMyLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MemberImageStyle = ImageStyle(typeof(Image), MemberImageSize, null);
        /// <summary>
        /// Light gray 5 by 20 marker bar, the neutral counterpart of the blue form markers.
        /// </summary>
        public static readonly Style membershipBoxViewStyle = BoxStyle(CustomColors.LightGrayColor, FormsIconWidth, FormsIconViewSize);
        public static readonly Style MembershipMyLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MemberUserImageStyle = ImageStyle(typeof(Image), MemberImageSize, null);
        public static readonly Style MenuButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style MessageLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Admin colors passed straight through. When the admin text color is not white,
        /// ButtonStyle uses it as the border; otherwise the border matches the fill.
        /// </summary>
        public static readonly Style MovePlayerButtonStyle = ButtonStyle(CustomColors.CustomAdminButtonBGColorHex, CustomColors.CustomAdminButtonTextColorHex, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style MyActivitiesMyLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyBlueLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomBlueHex, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyCenterHeaderLabelStyle = LabelStyle(CustomFonts.H3, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Center);
        public static readonly Style MyCenterLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Center);
        /// <summary>
        /// MyCheckBoxStyle, MyH5CheckBoxStyle and BatFirstMyCheckBoxStyle all call CheckBoxStyle
        /// with H5, so they produce equal but separate Style objects.
        /// </summary>
        public static readonly Style MyCheckBoxStyle = CheckBoxStyle(CustomFonts.H5);
        public static readonly Style MyCommentsLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Multi-line Editor with a literal height of 100. InputStyle also sets
        /// MinimumHeightRequest to 100, so the editor does not shrink below that.
        /// </summary>
        public static readonly Style MyEditorStyle = InputStyle(typeof(Editor), 100, CustomFonts.EntryFontSize);
        // Also set on views without text (CustomTimeEntry), so it holds View properties only.
        public static readonly Style MyEntryStyle = new Style(typeof(View)) { Setters = { new Setter { Property = VisualElement.HeightRequestProperty, Value = 50.0 }, new Setter { Property = VisualElement.BackgroundColorProperty, Value = CustomColors.CustomLightSkinColor } } };
        /// <summary>
        /// Grid for rows that carry an icon, with 5 units of padding and 5 units of spacing.
        /// </summary>
        public static readonly Style MyGridWithIconStyle = LayoutStyle(typeof(Grid), -1, Color.Default, 5, 5);
        public static readonly Style MyH5CheckBoxStyle = CheckBoxStyle(CustomFonts.H5);
        public static readonly Style MyH5LabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyHeaderBlackTxtLabelStyle = LabelStyle(CustomFonts.H3, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyHeaderLabelStyle = LabelStyle(CustomFonts.H3, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyHeaderSmallLabelStyle = LabelStyle(CustomFonts.H3, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyHeaderViewHeaderLabelStyle = LabelStyle(CustomFonts.H3, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyImagePickerLabelGridStyle = LayoutStyle(typeof(Grid), EntryHeight, Color.Default, 0, 0);
        public static readonly Style MyLabelBlackStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Right-aligned H5 label, used where values line up against the right edge of a row.
        /// </summary>
        public static readonly Style MyLabelEndStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.End);
        public static readonly Style MyLabelFooterFontStyle = LabelStyle(CustomFonts.H7, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Italic and right-aligned; it is the only style in this class that passes
        /// FontAttributes.Italic.
        /// </summary>
        public static readonly Style MyLabelItalicAndEndStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.Italic, TextAlignment.End);
        public static readonly Style MyLabelMonthlyCalendarSelectedDateStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.End);
        public static readonly Style MyLabelMonthlyPlayCalendarDateStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.End);
        /// <summary>
        /// The generic MyLabelStyle uses H7, smaller than the H5 most named label styles use.
        /// </summary>
        public static readonly Style MyLabelStyle = LabelStyle(CustomFonts.H7, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyLabelTimeForCommentsStyle = LabelStyle(CustomFonts.H7, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyLabelWhiteFontStyle = LabelStyle(CustomFonts.H5, Color.White, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Red H5 text for a lost ladder result. The next line is the green counterpart for a win,
        /// so the two differ only in color.
        /// </summary>
        public static readonly Style MyLadderLooseResultLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomRedHex, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyLadderWinResultLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomGreenColorHex, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyLinkedDataLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyMessageLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyNewEntryStyle = InputStyle(typeof(Entry), EntryHeight, CustomFonts.EntryFontSize);
        public static readonly Style MyPickerDropdownLabelGridStyle = LayoutStyle(typeof(Grid), EntryHeight, Color.Default, 0, 0);
        public static readonly Style MyPickerLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyPickerLabelStyleNew = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyPopupContentLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Built inline for the project's Controls.CustomRadioButton, setting just its
        /// FontSizeProperty. The (double) cast makes the boxed value a double.
        /// </summary>
        public static readonly Style MyRadioButtonStyle = new Style(typeof(Controls.CustomRadioButton)) { Setters = { new Setter { Property = Controls.CustomRadioButton.FontSizeProperty, Value = (double)CustomFonts.H5 } } };
        public static readonly Style MySmallBlueLabelStyle = LabelStyle(CustomFonts.H7, CustomColors.CustomBlueHex, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// A shorter Editor at 60 units, against MyEditorStyle's 100, with the same font and
        /// colors.
        /// </summary>
        public static readonly Style MySmallEditorStyle = InputStyle(typeof(Editor), 60, CustomFonts.EntryFontSize);
        public static readonly Style MyTabHeaderLabelStyle = LabelStyle(CustomFonts.H3, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Tab labels use H6. MyTabWhiteFontLabelStyle on the next line is the same label in white,
        /// for tabs drawn on a dark fill.
        /// </summary>
        public static readonly Style MyTabLabelStyle = LabelStyle(CustomFonts.H6, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyTabWhiteFontLabelStyle = LabelStyle(CustomFonts.H6, Color.White, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Red H3 text, used for tiered pricing headers.
        /// </summary>
        public static readonly Style MyTieredPricingHeaderLabelStyle = LabelStyle(CustomFonts.H3, CustomColors.CustomRedHex, FontAttributes.None, TextAlignment.Start);
        public static readonly Style MyWizardBlackLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// The network and screen header labels use H2, the largest label size in this class.
        /// </summary>
        public static readonly Style NetworkCategoryLabelStyle = LabelStyle(CustomFonts.H2, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style NetworkCommunityHeaderLabelBoldStyle = LabelStyle(CustomFonts.H2, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style NetworkCommunityScreenHeaderLabel1Style = LabelStyle(CustomFonts.H2, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style NetworkCommunityScreenHeaderLabelSemoBoldStyle = LabelStyle(CustomFonts.H2, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style NewAllActivityGroupPlayCellGridStyle = LayoutStyle(typeof(Grid), -1, Color.Default, 5, 5);
        /// <summary>
        /// Square 20-unit image with the search icon already set as its Source. SearchButtonStyle
        /// further down is built with the same arguments.
        /// </summary>
        public static readonly Style NewSearchButtonStyle = ImageStyle(typeof(Image), HeaderButtonSize, CustomImages.SearchIconImageSource);
        public static readonly Style NewSearchViewStyle = LayoutStyle(typeof(Grid), EntryHeight, Color.Default, 0, 0);
        /// <summary>
        /// Green round button: height 30 with corner radius 20. Since the text is white, the border
        /// matches the green fill.
        /// </summary>
        public static readonly Style PlayerLeagueRoundButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, RoundButtonHeight, CustomFonts.H5, RALRINORRoundButtonBorderRadius);
        /// <summary>
        /// Target StackLayout, so LayoutStyle adds StackLayout's Spacing (5) instead of Grid's row
        /// and column spacing.
        /// </summary>
        public static readonly Style PointsTablesInnerSLStyle = LayoutStyle(typeof(StackLayout), -1, Color.Default, 5, 5);
        public static readonly Style PointsTablesStyle = LayoutStyle(typeof(StackLayout), -1, Color.Default, 5, 5);
        public static readonly Style PostButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style RadioButtonMyLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// The RALRINOR label styles use CustomFonts.RALRINORFontSize14 instead of the H-series
        /// sizes. Bold and non-bold are the only difference among several of them.
        /// </summary>
        public static readonly Style RALRINORBoldLabelStyle = LabelStyle(CustomFonts.RALRINORFontSize14, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style RALRINORButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.RALRINORFontSize14, 5);
        /// <summary>
        /// Carousel header text takes its own font size from CustomFonts, the only style here that
        /// reads RALRINORCarouselHeaderFontSize.
        /// </summary>
        public static readonly Style RALRINORCaruoselMediumLabelStyle = LabelStyle(CustomFonts.RALRINORCarouselHeaderFontSize, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style RALRINORCondensedBoldLabelStyle = LabelStyle(CustomFonts.RALRINORFontSize14, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style RALRINORLabelStyle = LabelStyle(CustomFonts.RALRINORFontSize14, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style RALRINORMediumLabelStyle = LabelStyle(CustomFonts.RALRINORFontSize14, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style RALRINORRegularLabelStyle = LabelStyle(CustomFonts.RALRINORFontSize14, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// White fill with blue text and border, height 40 and radius 20, which gives a pill-shaped
        /// outline button. RALRINORRoundButtonStyle below is the filled version of the same shape.
        /// </summary>
        public static readonly Style RALRINORRoundBorderButtonStyle = ButtonStyle(Color.White, CustomColors.CustomBlueHex, SaveButtonHeight, CustomFonts.RALRINORFontSize14, RALRINORRoundButtonBorderRadius);
        public static readonly Style RALRINORRoundButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.RALRINORFontSize14, RALRINORRoundButtonBorderRadius);
        public static readonly Style RedButtonStyle = ButtonStyle(CustomColors.CustomRedHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style RedFontInNunitoSansLabel = LabelStyle(CustomFonts.H5, CustomColors.CustomRedHex, FontAttributes.None, TextAlignment.Start);
        public static readonly Style ResetScreenRegistrationButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style RewardsLoadMoreButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        /// <summary>
        /// Blue fill with white text: the border takes the fill color. RoleUnSelectedButtonStyle
        /// below swaps fill and text, so the border is blue in both states and the button keeps its
        /// outline when toggled.
        /// </summary>
        public static readonly Style RoleSelectedButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style RoleUnSelectedButtonStyle = ButtonStyle(Color.White, CustomColors.CustomBlueHex, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style RoundBoxCalenderStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, RoundButtonHeight, CustomFonts.H5, RALRINORRoundButtonBorderRadius);
        public static readonly Style RoundButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, RoundButtonHeight, CustomFonts.H5, RALRINORRoundButtonBorderRadius);
        public static readonly Style SaveButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style SaveButtonStyleforTeam = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style ScreenHeaderLabel1Style = LabelStyle(CustomFonts.H2, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style ScreenHeaderLabel2Style = LabelStyle(CustomFonts.H2, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style ScreenHeaderLabel3Style = LabelStyle(CustomFonts.H2, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style SearchButtonStyle = ImageStyle(typeof(Image), HeaderButtonSize, CustomImages.SearchIconImageSource);
        /// <summary>
        /// Entry at SearchViewHeightV2 (40) with its own search font size from CustomFonts.
        /// </summary>
        public static readonly Style SearchEntryStyle = InputStyle(typeof(Entry), SearchViewHeightV2, CustomFonts.SearchEntryFontSize);
        public static readonly Style ShareButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style SignupActiveTabMyLabelStyle = LabelStyle(CustomFonts.H6, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style SignUpButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style SignUpSheetButtonStyle = ButtonStyle(CustomColors.CustomGreenColorHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style SignupTabMyLabelStyle = LabelStyle(CustomFonts.H6, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Target type View, like HomeMenuImageStyle, so no Aspect setter is added and only a 60 by
        /// 60 size is set.
        /// </summary>
        public static readonly Style SliderUserImageStyle = ImageStyle(typeof(View), MemberImageSize, null);
        /// <summary>
        /// StackLayout with a light skin-colored fill, 10 units of padding and 5 units of spacing
        /// between children.
        /// </summary>
        public static readonly Style SUPLayerHeaderStyle = LayoutStyle(typeof(StackLayout), -1, CustomColors.CustomLightSkinColor, 10, 5);
        public static readonly Style TeamDescriptionTextLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style TeamHubSquadActiveTabMyLabelStyle = LabelStyle(CustomFonts.H6, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style TeamHubSquadMessagePaymentTabMyLabelStyle = LabelStyle(CustomFonts.H6, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style TeamHubSquadTabMyLabelStyle = LabelStyle(CustomFonts.H6, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style TeamLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style TeamRequestButtonStyle = ButtonStyle(CustomColors.CustomAdminButtonBGColorHex, CustomColors.CustomAdminButtonTextColorHex, SaveButtonHeight, CustomFonts.H5, 5);
        /// <summary>
        /// Bold red H5 label, for text that must stand out inside a fixture detail frame.
        /// </summary>
        public static readonly Style TeamSheetFixtureDetailFrameBoldLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomRedHex, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style TeamSuspensionMyLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Admin button at ThinSaveButtonHeight (30) rather than 40; otherwise the same as
        /// AdminButtonStyle.
        /// </summary>
        public static readonly Style ThinAdminButtonStyle = ButtonStyle(CustomColors.CustomAdminButtonBGColorHex, CustomColors.CustomAdminButtonTextColorHex, ThinSaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style TimeMyEntryStyle = InputStyle(typeof(Entry), EntryHeight, CustomFonts.EntryFontSize);
        /// <summary>
        /// Square 40-unit arrow image with the down arrow as its Source. TimePickerUpButtonStyle
        /// two lines below matches it except for the up arrow image.
        /// </summary>
        public static readonly Style TimePickerDownButtonStyle = ImageStyle(typeof(Image), TimePickerEntrySize, CustomImages.DownArrowImageSource);
        public static readonly Style TimePickerEntryStyle = LabelStyle(CustomFonts.H7, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style TimePickerUpButtonStyle = ImageStyle(typeof(Image), TimePickerEntrySize, CustomImages.UpArrowImageSource);
        public static readonly Style TitleFontInMontserratBoldLabel = LabelStyle(CustomFonts.H2, CustomColors.CustomLabelColor, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style TMDotImageStyle = ImageStyle(typeof(Image), HeaderButtonSize, null);
        public static readonly Style TMPlayerStatusCountLabelStyle = LabelStyle(CustomFonts.H7, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style TournamentOpponentLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// Height 5 and width -1 turn the thin bar sideways: a blue horizontal line that spans its
        /// layout. U1 and U2 share the same arguments.
        /// </summary>
        public static readonly Style TournamentU1HorizontalIconView = BoxStyle(CustomColors.CustomBlueHex, -1, FormsIconWidth);
        public static readonly Style TournamentU2HorizontalIconView = BoxStyle(CustomColors.CustomBlueHex, -1, FormsIconWidth);
        /// <summary>
        /// Width 5 and height -1: a blue vertical line whose length comes from the layout, joining
        /// the horizontal bars above.
        /// </summary>
        public static readonly Style TournamentVerticalIconView = BoxStyle(CustomColors.CustomBlueHex, FormsIconWidth, -1);
        public static readonly Style TrackerButtonStyle = ButtonStyle(CustomColors.CustomBlueHex, Color.White, SaveButtonHeight, CustomFonts.H5, 5);
        public static readonly Style WeatherDesciptionLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        public static readonly Style WeatherGridStyle = LayoutStyle(typeof(Grid), -1, Color.Default, 5, 5);
        /// <summary>
        /// Light gray 5 by 20 marker bar shown next to weather details.
        /// </summary>
        public static readonly Style WeatherIconBoxViewStyle = BoxStyle(CustomColors.LightGrayColor, FormsIconWidth, FormsIconViewSize);
        public static readonly Style WeatherIconViewStyle = ImageStyle(typeof(Image), MyGridIconSize, null);
        public static readonly Style WeatherTempLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);
        /// <summary>
        /// White bold H5 text, for labels drawn on a colored background.
        /// </summary>
        public static readonly Style WhiteUIBoldLabel = LabelStyle(CustomFonts.H5, Color.White, FontAttributes.Bold, TextAlignment.Start);
        public static readonly Style WidgetDetailLabelStyle = LabelStyle(CustomFonts.H5, CustomColors.CustomLabelColor, FontAttributes.None, TextAlignment.Start);

        /// <summary>
        /// Turns four arguments into a Label style with five setters. Vertical alignment is always
        /// Center, so every style built here centers its text vertically. Only the horizontal
        /// alignment varies (Start, Center or End).
        /// </summary>
        static Style LabelStyle(double fontSize, Color textColor, FontAttributes attributes, TextAlignment alignment)
        {
            // The target type is Label, so the style applies to Label and types derived from it.
            return new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = fontSize },
                    new Setter { Property = Label.TextColorProperty, Value = textColor },
                    new Setter { Property = Label.FontAttributesProperty, Value = attributes },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = alignment },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };
        }

        /// <summary>
        /// Builds a Button style from fill, text color, height, font size and corner radius. The
        /// border is always 1 unit wide, and horizontal padding is 10 with no vertical padding.
        /// cornerRadius is an int to match Button.CornerRadiusProperty.
        /// </summary>
        static Style ButtonStyle(Color background, Color textColor, double height, double fontSize, int cornerRadius)
        {
            // The border color depends on the text color. White text uses the fill, giving a solid
            // button with no visible edge, for example green on green. Any other text color is
            // reused for the border, giving an outline, for example blue text on white with a blue
            // border.
            return new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = background },
                    new Setter { Property = Button.BorderColorProperty, Value = textColor == Color.White ? background : textColor },
                    new Setter { Property = Button.BorderWidthProperty, Value = 1.0 },
                    new Setter { Property = Button.TextColorProperty, Value = textColor },
                    new Setter { Property = Button.FontSizeProperty, Value = fontSize },
                    new Setter { Property = Button.CornerRadiusProperty, Value = cornerRadius },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = height },
                    new Setter { Property = VisualElement.MinimumHeightRequestProperty, Value = height },
                    new Setter { Property = Button.PaddingProperty, Value = new Thickness(10, 0) }
                }
            };
        }

        /// <summary>
        /// Builds a BoxView style that sets only fill color, width and height. Passing -1 for
        /// either dimension leaves that request unset, so a call like BoxStyle(color, 5, -1) gives
        /// a bar whose length is decided by the layout.
        /// </summary>
        static Style BoxStyle(Color color, double width, double height)
        {
            return new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = color },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = width },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = height }
                }
            };
        }

        /// <summary>
        /// Builds a Grid or StackLayout style with height, fill, uniform padding and spacing.
        /// Height -1 leaves the height to the content, and Color.Default leaves the background
        /// unset. Padding is applied equally on all four sides.
        /// </summary>
        static Style LayoutStyle(Type targetType, double height, Color background, double padding, double spacing)
        {
            // The three common setters are created first; the spacing setters are appended
            // afterwards because the spacing property depends on the target type.
            var style = new Style(targetType)
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = height },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = background },
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(padding) }
                }
            };
            // A Grid gets the same value for both column and row spacing, so spacing 5 puts 5
            // units between every pair of rows and every pair of columns.
            if (targetType == typeof(Grid))
            {
                style.Setters.Add(new Setter { Property = Grid.ColumnSpacingProperty, Value = spacing });
                style.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = spacing });
            }
            else
            {
                // Every non-Grid call in this class passes StackLayout, which has a single Spacing
                // property instead of separate row and column values.
                style.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = spacing });
            }
            return style;
        }

        /// <summary>
        /// Builds a square image style: size goes to both height and width, so 25 gives 25 by 25.
        /// Aspect and Source are added only when their conditions are met, so the number of setters
        /// varies between two and four.
        /// </summary>
        static Style ImageStyle(Type targetType, double size, ImageSource source)
        {
            var style = new Style(targetType)
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = size },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = size }
                }
            };
            // AspectFit is added only for an Image target, because Aspect is an Image property.
            // Calls that pass View get size setters only.
            if (targetType == typeof(Image))
            {
                style.Setters.Add(new Setter { Property = Image.AspectProperty, Value = Aspect.AspectFit });
            }
            // A null source leaves the Source out entirely, so the view's own Source is not
            // overridden by the style.
            if (source != null)
            {
                style.Setters.Add(new Setter { Property = Image.SourceProperty, Value = source });
            }
            return style;
        }

        /// <summary>
        /// Builds an Entry or Editor style. Height goes to both HeightRequest and
        /// MinimumHeightRequest, so the field never asks for less than that height. Text uses the
        /// shared label color and placeholder text uses gray.
        /// </summary>
        static Style InputStyle(Type targetType, double height, double fontSize)
        {
            return new Style(targetType)
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = height },
                    new Setter { Property = VisualElement.MinimumHeightRequestProperty, Value = height },
                    new Setter { Property = Entry.FontSizeProperty, Value = fontSize },
                    new Setter { Property = Entry.TextColorProperty, Value = CustomColors.CustomLabelColor },
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = CustomColors.GrayLabelColor }
                }
            };
        }

        /// <summary>
        /// Builds a style for the project's Controls.CheckBox that sets only the font size and the
        /// label color. Each call returns a new Style, so styles built with equal arguments are
        /// still separate objects.
        /// </summary>
        static Style CheckBoxStyle(double fontSize)
        {
            return new Style(typeof(Controls.CheckBox))
            {
                Setters =
                {
                    new Setter { Property = Controls.CheckBox.FontSizeProperty, Value = fontSize },
                    new Setter { Property = Controls.CheckBox.TextColorProperty, Value = CustomColors.CustomLabelColor }
                }
            };
        }
    }
}
