/*
 * Builds a selectable card for one inactive member: a header with a radio button, a profile image
 * and the name, and below it an edit form generated from a list of UserDataFieldForMobile
 * descriptors. LoadData picks a control for each descriptor from its DataType, ValidList,
 * Typeahead and MultiSelect settings. It also fills dictionaries keyed by field name with the
 * stored values, and the control event handlers overwrite those entries as the user edits.
 * GetUserValue flattens the dictionaries into ListOfFieldsValue and writes the values back onto
 * userData. It then checks the child date of birth or the adult email against memberDetails and
 * rebuilds the form through LoadData when that check fails. The form stays disabled until the
 * radio button is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Common;
using RenraRix.Controls;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix
{
    /// <summary>
    /// All edit state lives in this instance's dictionaries. LoadData must run with field data
    /// before GetUserValue has anything to collect, and every such LoadData replaces the
    /// dictionaries.
    /// </summary>
    public class InActiveMemberSubView : ContentView
    {
        /// <summary>
        /// Raised from the radio-button handler with the view's ClassId, which LoadData sets to the
        /// member's UserId, so listeners can tell which card was toggled.
        /// </summary>
        public event EventHandler<string> CheckChanged;
        /// <summary>
        /// Created once per card.
        /// </summary>
        LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// Hold the parts of the stored date last parsed by LoadData; each date field overwrites
        /// them, so after a build they reflect only the last date field processed.
        /// </summary>
        private string Date, Month, Year;
        /// <summary>
        /// A single help popup is reused for every help icon; ShowHelpText only swaps its text.
        /// </summary>
        AlertPopupView popupview = new AlertPopupView();
        /// <summary>
        /// Output of GetUserValue as field name / value pairs. ValidateDateForLinkedData recreates
        /// it at the start of every GetUserValue call, so it is only meaningful after that call.
        /// </summary>
        public List<SelectListItem> ListOfFieldsValue { get; set; }
        /// <summary>
        /// Checkbox state per field name. GetUserValue emits only the true entries, with the value
        /// "on".
        /// </summary>
        Dictionary<string, bool> UserDetailBoolFieldValue = new Dictionary<string, bool>();
        /// <summary>
        /// Current text per field name for free-text, numeric, picker, multi-select, autocomplete,
        /// location and label fields; the handlers overwrite these entries as the user edits.
        /// </summary>
        Dictionary<string, string> UserDetailStringFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Date parts keyed by field name plus "/dd", "/mm" or "/yyyy", the same strings used as
        /// the ClassIds of each date field's three pickers.
        /// </summary>
        Dictionary<string, string> UserDetailDateFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Maps each date field name to itself; its keys are the list of date fields that
        /// ValidateDateForLinkedData reassembles.
        /// </summary>
        Dictionary<string, string> UserDetailDateFieldIdValue = new Dictionary<string, string>();
        Dictionary<string, string> UserDetailLocationFieldIdValue = new Dictionary<string, string>();
        Dictionary<string, string> UserDetailLocationDataValue = new Dictionary<string, string>();
        /// <summary>
        /// Registers time fields by name. GetUserValue does not read these values; it reads the
        /// current time from the control with the same ClassId.
        /// </summary>
        Dictionary<string, string> UserDetailTimeFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Incremented for each shown field with CanEdit false; reset at the start of every build
        /// that has field data.
        /// </summary>
        private int unEditableFieldCount;
        private int fieldsCount;
        /// <summary>
        /// Set during LoadData when a bool field named adminoptout, in any letter case, is built;
        /// adminOptOutValue keeps that checkbox's initial state.
        /// </summary>
        private bool adminOptOutIsPresent;
        private bool adminOptOutValue;
        /// <summary>
        /// True from the moment a location popup is opened until the first address selection is
        /// handled, so one selection is applied once.
        /// </summary>
        bool IsLocationFirstTime { get; set; }
        /// <summary>
        /// ClassId of the location field whose popup is open; used to find the right editor when an
        /// address comes back.
        /// </summary>
        string CurrentLocationField { get; set; }
        bool IsLocationControl = false;
        bool CloseLinkedDataModal = false;

        #region "Layouts"
        /// <summary>
        /// Holds the outerGrid built by LoadData; it is cleared at the start of every load.
        /// </summary>
        StackLayout MainLayout = new StackLayout { Padding = 0, Spacing = 0 };
        /// <summary>
        /// Container for every generated field row. It starts disabled, so nothing can be edited
        /// until the radio button is checked.
        /// </summary>
        public StackLayout UserOtherDetails = new StackLayout { Padding = 5, Spacing = 5, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, IsEnabled = false };
        /// <summary>
        /// Receives the adminoptout checkbox row in place of UserOtherDetails.
        /// </summary>
        StackLayout AdminOptOutCheckBoxSL = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
        /// <summary>
        /// Inner card body; its background switches between white and the skin colour with the
        /// radio button.
        /// </summary>
        public StackLayout slMain = new StackLayout { Padding = 5, Spacing = 5, BackgroundColor = CustomColors.IXVODEXLightSkinColorV3 };
        /// <summary>
        /// Header grid: radio button in column 0, profile image in column 1 and name in column 2,
        /// with two fixed 25-unit columns after them.
        /// </summary>
        Grid gridMemberDetail = new Grid
        {
            ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(25, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(25, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(25, GridUnitType.Absolute) }
                    },
            RowDefinitions = {
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star)},
                },
            RowSpacing = 5,
            ColumnSpacing = 10,
            Padding = 0
        };
        MyLabel lblMemberName = new MyLabel { Style = CustomStyles.MyHeaderLabelStyle };
        /// <summary>
        /// Rounded outer frame; the radio handler recolours it together with slMain.
        /// </summary>
        public CustomFrameBorder frmMainLayout = new CustomFrameBorder
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = 5,
            VerticalOptions = LayoutOptions.FillAndExpand,
            BorderWidth = 1,
            Radius = 10,
            BorderColor = CustomColors.CustomPBlueHex,
            BackgroundColor = CustomColors.IXVODEXLightSkinColorV3
        };
        #endregion

        /// <summary>
        /// Starts with the generic person icon as its source.
        /// </summary>
        CircleImage imgProfile = new CircleImage
        {
            Style = CustomStyles.SliderUserImageStyle,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand,
            BorderColor = CustomColors.LightGrayColor,
            BorderThickness = 1,
            HeightRequest = 35,
            WidthRequest = 35,
            Margin = 0,
            BackgroundColor = Color.Transparent,
            Aspect = Aspect.AspectFit,
            Source = CustomImages.PersonIconSource
        };
        /// <summary>
        /// Selection control for this member; its CheckChanged enables the form and recolours the
        /// card.
        /// </summary>
        public RoundRadioButton rrbMember = new RoundRadioButton("", 17);
        /// <summary>
        /// Field descriptors. GetUserValue writes the edited values back into these objects, so a
        /// following LoadData shows the user's edits.
        /// </summary>
        public List<UserDataFieldForMobile> userData;
        public InActiveMemberDetails memberDetails;
        /// <summary>
        /// Option lists for picker, multi-select and typeahead fields, matched to a descriptor by
        /// FieldName.
        /// </summary>
        List<ValidLists> listOfValidLists;
        /// <summary>
        /// Switches between child and adult rules: which of ChildDOB and StandardMemberEmailAddress
        /// is shown and which one is checked.
        /// </summary>
        public bool isChild;
        /// <summary>
        /// Created and subscribed in the constructor; its handler navigates to a HyperinkURLView
        /// for the tapped label.
        /// </summary>
        TapGestureRecognizer LinkTapGestureRecognizer;

        /// <summary>
        /// Builds the fixed header and frame once. The form below is filled only by LoadData, so
        /// until then the card shows only the header.
        /// </summary>
        public InActiveMemberSubView()
        {
            LinkTapGestureRecognizer = new TapGestureRecognizer();
            LinkTapGestureRecognizer.Tapped += LinkTapGestureRecognizer_Tapped;

            // Subscribed before the view is shown, so the first toggle already enables the form.
            rrbMember.CheckChanged += RrbMember_CheckChanged;

            gridMemberDetail.Children.Add(rrbMember, 0, 1);
            gridMemberDetail.Children.Add(imgProfile, 1, 1);
            gridMemberDetail.Children.Add(lblMemberName, 2, 1);

            // The header grid comes first and MainLayout second, so the generated form always
            // appears under the member line.
            slMain.Children.Add(gridMemberDetail);
            slMain.Children.Add(MainLayout);
            frmMainLayout.Content = slMain;

            Content = frmMainLayout;
        }
        /// <summary>
        /// Rebuilds the whole form from scratch. Null arguments keep the values from the previous
        /// call, which lets GetUserValue redraw the form with its own stored lists. _isChild has no
        /// such fallback: it always comes from the argument and defaults to false. Any exception
        /// ends the build and shows a generic error message. Examples are a null memberDetails on
        /// the first call, a repeated FieldName in userData or a malformed stored date.
        /// </summary>
        public void LoadData(InActiveMemberDetails _memberDetails = null, List<UserDataFieldForMobile> _userData = null, List<ValidLists> _listOfValidLists = null, bool _isChild = false)
        {
            try
            {
                // Both containers are emptied first so a reload does not stack a second copy of
                // every field.
                UserOtherDetails.Children.Clear();
                MainLayout.Children.Clear();

                if (_userData != null)
                {
                    userData = _userData;
                }
                if (_memberDetails != null)
                {
                    memberDetails = _memberDetails;
                }
                if (_listOfValidLists != null)
                {
                    listOfValidLists = _listOfValidLists;
                }
                isChild = _isChild;

                // Column 0 has zero width, so UserOtherDetails, placed in column 1, takes all the
                // visible space.
                Grid outerGrid = new Grid
                {
                    ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Auto) },
                },
                    Padding = 5,
                    ColumnSpacing = 5,
                    RowSpacing = 0,
                };

                // Padded grid with no children, appended after the fields when there are any.
                Grid gridDetails = new Grid
                {
                    ColumnDefinitions = {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                },
                    ColumnSpacing = 5,
                    Padding = new Thickness(10, 10, 15, 10)
                };
                #region "Update the values"
                lblMemberName.Text = memberDetails.Name;
                // ClassId carries the UserId so CheckChanged listeners receive it.
                ClassId = memberDetails.UserId;
                if (imgProfile.Source == null && memberDetails.ProfileURL.IsNotNullOrEmpty())
                {
                    imgProfile.Source = memberDetails.ProfileURL;
                }
               
                    
                // For example, a name of "Sam" is shown as "Sam (Child)".
                if (isChild)
                {
                    lblMemberName.Text += " (Child)";
                }
                #endregion
                #region "User details fields"
                if (userData != null && userData.Count > 0)
                {
                    // Counters, flags and dictionaries are reset only when there is field data.
                    // With a null or empty userData the previous dictionaries stay as they were.
                    unEditableFieldCount = 0;
                    fieldsCount = 0;
                    adminOptOutIsPresent = false;
                    CloseLinkedDataModal = false;
                    UserDetailBoolFieldValue = new Dictionary<string, bool>();
                    UserDetailStringFieldValue = new Dictionary<string, string>();
                    UserDetailDateFieldValue = new Dictionary<string, string>();
                    UserDetailDateFieldIdValue = new Dictionary<string, string>();
                    UserDetailLocationFieldIdValue = new Dictionary<string, string>();
                    UserDetailTimeFieldValue = new Dictionary<string, string>();
                    // The type branches below are independent if statements, so one descriptor can
                    // match more than one of them. For example, an integer field with a ValidList
                    // gets a picker, and one without a ValidList gets a numeric entry.
                    foreach (var DataField in userData)
                    {
                        // The email field is hidden for children and ChildDOB for adults. A
                        // skipped field gets no control and no dictionary entry, so it is absent
                        // from the output.
                        if (isChild && DataField.FieldName.Equals("StandardMemberEmailAddress"))
                            continue;

                        if (!isChild && DataField.FieldName.Equals("ChildDOB"))
                            continue;

                        if (!DataField.CanEdit)
                        {
                            unEditableFieldCount += 1;
                        }
                        // Header row of the field: the label or link label in column 0 and the
                        // help icon in column 1.
                        Grid gridFied = new Grid
                        {
                            ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    },
                            RowDefinitions = {
                        new RowDefinition { Height = new GridLength (1, GridUnitType.Star)},
                    },
                            RowSpacing = 0,
                            ColumnSpacing = 5,
                            Padding = 0,
                        };

                        var labeltext = DataField.Label;
                        // Only the plain label gets the " *" marker; the link variant below is
                        // given the raw Label.
                        if (DataField.IsRequired)
                        {
                            labeltext += " *";
                        }

                        InnerScrollView labelView = new InnerScrollView();
                        StackLayout labelStackLayout = new StackLayout();

                        // When there is a LabelLink and the Label contains both braces, the label
                        // is drawn as a LinksLabel fed the raw label text and the link. Otherwise
                        // a plain label sits in a horizontal scroll view, so a long label stays on
                        // one line.
                        if (DataField.LabelLink.IsNotNullAndEmpty() && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                        {
                            var link = new LinksLabel
                            {

                                IsSignleLinkWithCustomText = true,
                                HorizontalOptions = LayoutOptions.StartAndExpand
                            };
                            link.Link = DataField.LabelLink;
                            link.LinksText = DataField.Label;
                            labelStackLayout = new StackLayout
                            {
                                Padding = 0,
                                Spacing = 0,
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children = { link }
                            };
                        }
                        else
                        {
                            var label = new MyLabel { Text = labeltext, Style = CustomStyles.MyLabelStyle };
                            labelView = new InnerScrollView
                            {
                                Content = new StackLayout
                                {
                                    Padding = 0,
                                    Spacing = 0,
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Children = { label }
                                },
                                Orientation = ScrollOrientation.Horizontal
                            };
                        }

                        // Tinted with the app theme colour, falling back to CustomBlueHex; the
                        // container is hidden when HelpText is empty.
                        MyImage helpImageView = new MyImage { TintColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex), Source = CustomImages.HelpQuestionSource, Aspect = Aspect.AspectFit, HeightRequest = CustomStyles.HeaderButtonSize, WidthRequest = CustomStyles.HeaderButtonSize, VerticalOptions = LayoutOptions.Center };
                        StackLayout help = new StackLayout { Padding = 0, Spacing = 0, Children = { helpImageView }, IsVisible = !String.IsNullOrEmpty(DataField.HelpText) };
                        // The same recognizer goes on the image and on its container, and the
                        // lambda captures this field's HelpText.
                        var TapGuesture = new TapGestureRecognizer();
                        TapGuesture.Tapped += (object sender, EventArgs e) =>
                        {
                            ShowHelpText(DataField.HelpText);
                        };
                        helpImageView.GestureRecognizers.Add(TapGuesture);
                        help.GestureRecognizers.Add(TapGuesture);
                        // Uses the same condition as above, so the header view that was built is
                        // the one placed.
                        if (DataField.LabelLink.IsNotNullAndEmpty() && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                        {
                            gridFied.Children.Add(labelStackLayout, 0, 0);
                        }
                        else
                        {
                            gridFied.Children.Add(labelView, 0, 0);
                        }
                        gridFied.Children.Add(help, 1, 0);
                        #region "data types"

                        // Free-text entry, used only without a ValidList. The value is committed
                        // on Unfocused, so text typed without leaving the entry never reaches the
                        // dictionary.
                        if (DataField.DataType.ToLower().Equals("string") && string.IsNullOrEmpty(DataField.ValidList))
                        {
                            MyEntry entry = new MyEntry { Style = CustomStyles.MyEntryStyle, Text = string.IsNullOrEmpty(DataField.UsersValue) ? "" : DataField.UsersValue, IsEnabled = DataField.CanEdit, ClassId = DataField.FieldName, Placeholder = DataField.Label };
                            entry.Unfocused += TextBoxLabelEntry_Unfocused;
                            // Add throws when the same FieldName was already added, which aborts
                            // the whole build through the outer catch.
                            UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                            UserOtherDetails.Children.Add(gridFied);
                            UserOtherDetails.Children.Add(entry);
                            outerGrid.Children.Add(UserOtherDetails, 1, 0);
                        }

                        // Numeric entry, used only without a ValidList. It shows the numeric
                        // keyboard, but the value is still kept and sent as text.
                        if (DataField.DataType.ToLower().Equals("integer") || DataField.DataType.ToLower().Equals("decimal"))
                        {
                            if (string.IsNullOrEmpty(DataField.ValidList))
                            {
                                MyEntry entry = new MyEntry { Style = CustomStyles.MyEntryStyle, Text = string.IsNullOrEmpty(DataField.UsersValue) ? "" : DataField.UsersValue, IsEnabled = DataField.CanEdit, ClassId = DataField.FieldName, Placeholder = DataField.Label, Keyboard = Keyboard.Numeric, };
                                entry.Unfocused += TextBoxLabelEntry_Unfocused;
                                UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                UserOtherDetails.Children.Add(gridFied);
                                UserOtherDetails.Children.Add(entry);
                                outerGrid.Children.Add(UserOtherDetails, 1, 0);
                            }
                        }

                        // Time entry. A stored value that SetTime rejects is ignored, and the
                        // entry keeps its default time.
                        if (DataField.DataType.ToLower().Equals("time") && string.IsNullOrEmpty(DataField.ValidList))
                        {
                            CustomTimeEntry entry = new CustomTimeEntry(false) { IsEnabled = DataField.CanEdit, ClassId = DataField.FieldName };
                            try
                            {
                                if (!string.IsNullOrEmpty(DataField.UsersValue))
                                {
                                    entry.SetTime(DataField.UsersValue);
                                }

                            }
                            catch (Exception)
                            {

                            }
                            // Records the field so GetUserValue can find this control by ClassId.
                            // The entry is added directly to UserOtherDetails, where that lookup
                            // searches.
                            UserDetailTimeFieldValue.Add(entry.ClassId, DataField.UsersValue);
                            UserOtherDetails.Children.Add(gridFied);
                            UserOtherDetails.Children.Add(entry);
                        }

                        // Single-choice picker. The options are built only when a ValidLists entry
                        // with the same FieldName exists; without one the field gets no row and no
                        // dictionary entry.
                        if (!string.IsNullOrEmpty(DataField.ValidList) && !DataField.Typeahead && !DataField.MultiSelect)
                        {
                            var customPicker = new CustomListPicker(DataField.Label, null, null, true, null, null, false, false, true, false, false)
                            {
                                IsEnabled = DataField.CanEdit,
                                ClassId = DataField.FieldName
                            };
                            foreach (var item in listOfValidLists)
                            {
                                if (item.FieldName == DataField.FieldName)
                                {
                                    var validItemSource = new List<ListData>();
                                    // The first option is a header titled with the field label and
                                    // an empty value, so choosing it stores "".
                                    var initializeItem = new ListData()
                                    {
                                        Title = DataField.Label,
                                        Value = ""
                                    };
                                    validItemSource.Add(initializeItem);
                                    foreach (var s in item.ValidList)
                                    {
                                        ListData itemSource = new ListData()
                                        {
                                            Title = s,
                                            Value = s
                                        };
                                        validItemSource.Add(itemSource);
                                    }
                                    customPicker.ItemSource(validItemSource);
                                    // An empty stored value leaves the header option showing.
                                    if (!string.IsNullOrEmpty(DataField.UsersValue))
                                    {
                                        ListData selectedValue = new ListData()
                                        {
                                            Title = DataField.UsersValue,
                                            Value = DataField.UsersValue
                                        };
                                        customPicker.SetItemValue(selectedValue);
                                    }
                                    // Selections update the string dictionary through
                                    // CustomPicker_ItemSelected.
                                    customPicker.ItemSelected += CustomPicker_ItemSelected;
                                    UserOtherDetails.Children.Add(gridFied);
                                    UserOtherDetails.Children.Add(customPicker);
                                    UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                    outerGrid.Children.Add(UserOtherDetails, 1, 0);
                                }
                            }
                        }
                        //Custom Multiselect with checkmark
                        if (!string.IsNullOrEmpty(DataField.ValidList) && !DataField.Typeahead && (DataField.MultiSelect))
                        {
                            // Multi-select picker; like the single picker it appears only when a
                            // matching ValidLists entry exists.
                            var customMultiItemPicker = new CustomMultiItemListPicker(DataField.Label, false, true, "Item(s)", false, false, false, false, false, true, true, false, false)
                            {
                                IsEnabled = DataField.CanEdit,
                                ClassId = DataField.FieldName
                            };

                            foreach (var item in listOfValidLists)
                            {
                                if (item.FieldName == DataField.FieldName)
                                {
                                    var validItemSource = new List<MultiSelectList>();
                                    foreach (var s in item.ValidList)
                                    {
                                        MultiSelectList itemSource = new MultiSelectList()
                                        {
                                            Title = s,
                                            Value = s
                                        };
                                        validItemSource.Add(itemSource);
                                    }

                                    if (!string.IsNullOrEmpty(DataField.UsersValue))
                                    {
                                        // The stored value is a comma-joined list, and each option
                                        // is matched by exact Title with no trimming. For example,
                                        // "Red,Blue" marks Red and Blue, while "Red, Blue" leaves
                                        // " Blue" unmatched.
                                        var userValues = DataField.UsersValue.Split(',').ToList();
                                        validItemSource = validItemSource.Select(x =>
                                            {
                                                // Each matching item is changed in place: it gets
                                                // the selected image and IsSelected is set to true.
                                                if (userValues.Any(s => s == x.Title))
                                                {
                                                    x.SelectedImageName = (string)CustomImages.InactiveWizardImageSource;
                                                    x.IsSelected = true;
                                                }
                                                return x;
                                            }).ToList();
                                    }

                                    customMultiItemPicker.ItemSource(validItemSource);
                                    customMultiItemPicker.MultiItemSelected += CustomMultiItemListPicker_ItemsSelected;

                                    UserOtherDetails.Children.Add(gridFied);
                                    UserOtherDetails.Children.Add(customMultiItemPicker);
                                    UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                }
                            }
                        }
                        // Typeahead text box. Its options are gathered from every matching
                        // ValidLists entry; unlike the pickers, the box is still created with an
                        // empty list when no entry matches.
                        if (!string.IsNullOrEmpty(DataField.ValidList) && DataField.Typeahead)
                        {
                            var validItemSource= new List<ListData>();
                            foreach (var item in listOfValidLists)
                            {
                                if (item.FieldName == DataField.FieldName)
                                {
                                    var initializeItem = new ListData()
                                    {
                                        Title = DataField.Label,
                                        Value = ""
                                    };
                                    validItemSource.Add(initializeItem);
                                    foreach (var s in item.ValidList)
                                    {
                                        ListData itemSource = new ListData()
                                        {
                                            Title = s,
                                            Value = s
                                        };
                                        validItemSource.Add(itemSource);
                                    }
                                }

                            }
                            // Text and ItemSource are set before LOadControl is called.
                            var autoCompleteTextBox = new AutoCompleteTextBox(false) { IsEnabled = DataField.CanEdit, ClassId = DataField.FieldName, ItemSource = validItemSource, PlaceHolder = DataField.Label };
                            if (!string.IsNullOrEmpty(DataField.UsersValue))
                            {

                                autoCompleteTextBox.Text = DataField.UsersValue;
                            }
                            autoCompleteTextBox.LOadControl();
                            // The FocusChanged handler stores the text it receives, which updates
                            // this field's dictionary entry.
                            autoCompleteTextBox.FocusChanged += AutoCompleteTextBox_FocusChanged;
                            UserOtherDetails.Children.Add(gridFied);
                            UserOtherDetails.Children.Add(autoCompleteTextBox);
                            UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                        }

                        // The location editor never keeps focus. Focusing it opens an
                        // AutoCompleteLocationPopup, and the chosen address comes back through the
                        // static SelectAddressEvent.
                        if (DataField.DataType.ToLower().Equals("location"))
                        {
                            IsLocationControl = true;
                            var Location = new LocationEditor
                            {
                                WidthRequest = 200,
                                Style = CustomStyles.LocationEntryStyle,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Placeholder = CustomStrings.Location_Placeholder,
                                Text = CustomStrings.Location_Placeholder,
                                IsEnabled = DataField.CanEdit,
                                ClassId = DataField.FieldName
                            };
                            Location.Focused += (sender, e) =>
                            {
                                Location.Unfocus();
                                IsLocationFirstTime = true;
                                CurrentLocationField = Location.ClassId;
                                var autoCompleteLocationPopup = new AutoCompleteLocationPopup(false) { ClassId = DataField.FieldName };
                                // The popup is shown on the current page when MainPage is a
                                // NavigationPage and on MainPage otherwise; both are cast to
                                // CustomContentPage.
                                if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                                {
                                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(autoCompleteLocationPopup, 0, 0);
                                }
                                else
                                {
                                    ((CustomContentPage)Application.Current.MainPage).ShowPopup(autoCompleteLocationPopup, 0, 0);
                                }
                            };
                            // The event is static, so the handler is attached to the popup class
                            // rather than to one popup. Each handler runs only while
                            // IsLocationFirstTime is set and clears it, so a selection is applied
                            // once.
                            AutoCompleteLocationPopup.SelectAddressEvent += (sender, selectedAddress) =>
                            {
                                if (IsLocationFirstTime)
                                {
                                    try
                                    {
                                        // The editor is found among UserOtherDetails children by
                                        // CurrentLocationField. If no child or several match,
                                        // Single throws and the selection is dropped silently.
                                        var locationPicker = (LocationEditor)UserOtherDetails.Children.Single(a => !string.IsNullOrEmpty(a.ClassId) && a.ClassId.Equals(CurrentLocationField));
                                        if (selectedAddress != null)
                                        {
                                            locationPicker.Text = selectedAddress.Address;
                                            Location.Unfocus();
                                            UserDetailStringFieldValue[locationPicker.ClassId] = selectedAddress.Address;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                    IsLocationFirstTime = false;
                                }
                            };
                            // The dictionary starts with "" even though the editor shows the
                            // placeholder text, so an empty location is sent as an empty string.
                            UserDetailStringFieldValue.Add(DataField.FieldName, "");
                            if (!string.IsNullOrEmpty(DataField.UsersValue))
                            {
                                Location.Text = DataField.UsersValue;
                                UserDetailStringFieldValue[DataField.FieldName] = DataField.UsersValue;
                            }
                            UserOtherDetails.Children.Add(gridFied);
                            UserOtherDetails.Children.Add(Location);
                            outerGrid.Children.Add(UserOtherDetails, 1, 0);
                        }

                        // Date field made of three pickers laid out year, month, day, with
                        // ClassIds "<field>/yyyy", "/mm" and "/dd". Every selection is stored
                        // through DayPicker_ItemSelected.
                        if (DataField.DataType.ToLower().Equals("date"))
                        {
                            var DayPicker = new CustomListPicker("Day", null, null, true, null, null, false, false, false, false, false) { IsEnabled = DataField.CanEdit, ClassId = DataField.FieldName + "/dd" };
                            var MonthPicker = new CustomListPicker("Month", null, null, true, null, null, false, false, false, false, false) { IsEnabled = DataField.CanEdit, ClassId = DataField.FieldName + "/mm" };
                            var YearPicker = new CustomListPicker("Year", null, null, true, null, null, false, false, false, false, false) { IsEnabled = DataField.CanEdit, ClassId = DataField.FieldName + "/yyyy" };
                            DayPicker.ItemSelected += DayPicker_ItemSelected;
                            MonthPicker.ItemSelected += DayPicker_ItemSelected;
                            YearPicker.ItemSelected += DayPicker_ItemSelected;

                            Grid gridDate = new Grid
                            {
                                ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                         new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                              new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    },
                                ColumnSpacing = 2,
                                RowSpacing = 0,
                            };

                            gridDate.Children.Add(YearPicker, 0, 0);
                            gridDate.Children.Add(MonthPicker, 1, 0);
                            gridDate.Children.Add(DayPicker, 2, 0);

                            // Despite its name, this list holds months. Values are two-digit "01"
                            // to "12" and titles are the culture's abbreviated month names; for
                            // example, count 3 gives Value "03".
                            List<ListData> Days = new List<ListData>();
                            Days.Clear();
                            string vcal = null;
                            var dtinfo = System.Globalization.DateTimeFormatInfo.GetInstance(null);
                            for (int count = 1; count <= 12; count++)
                            {
                                if (count < 10)
                                {
                                    vcal = "0" + Convert.ToString(count);
                                }
                                else
                                {
                                    vcal = Convert.ToString(count);
                                }
                                string monthName = dtinfo.GetAbbreviatedMonthName(count);
                                Days.Add(new ListData
                                {
                                    Title = monthName,
                                    Value = vcal
                                });
                            }
                            MonthPicker.ItemSource(Days);

                            List<ListData> Years = new List<ListData>();
                            Years.Clear();
                            UserDataFieldValidation monthRange = new UserDataFieldValidation();
                            try
                            {
                                // Looks for the single comparison rule (GreaterThan, LessThan, >
                                // or <). If more than one rule matches, SingleOrDefault throws and
                                // an empty rule is used.
                                monthRange = DataField.Validation.SingleOrDefault(m => !string.IsNullOrEmpty(m.OperatorName) && (m.OperatorName.Equals("GreaterThan") || m.OperatorName.Equals("LessThan") || m.OperatorName.Equals(">") || m.OperatorName.Equals("<")));
                            }
                            catch
                            {
                                monthRange = new UserDataFieldValidation();
                            }
                            // With the current year Y, the list runs from Y+15 down to Y-100,
                            // newest first, which is 116 entries.
                            int yearMaximum = DateTime.Now.Year + 15;
                            int yearMinimum = DateTime.Now.Year - 100;
                            for (int count = yearMaximum; count >= yearMinimum; count--)
                            {
                                Years.Add(new ListData
                                {
                                    Title = Convert.ToString(count),
                                    Value = Convert.ToString(count),
                                });
                            }
                            YearPicker.ItemSource(Years);

                            // The day list starts with 31 entries before any month is chosen.
                            int dayCount = 31;
                            // Replaces the day options with 1 to count, without leading zeros. It
                            // also clears the day selection and resets a stored day to "01".
                            // During the first build the key does not exist yet, so the
                            // ContainsKey check skips that reset.
                            Action<int> SetDayPickerItems = count =>
                           {
                               List<ListData> DaysI = new List<ListData>();
                               DaysI.Clear();
                               DayPicker.SetItemValue(null);
                               if (UserDetailDateFieldValue.ContainsKey(DayPicker.ClassId))
                               {
                                   UserDetailDateFieldValue[DayPicker.ClassId] = "01";
                               }
                               for (int countI = 1; countI <= count; countI++)
                               {
                                   DaysI.Add(new ListData
                                   {
                                       Title = Convert.ToString(countI),
                                       Value = Convert.ToString(countI)
                                   });
                               }
                               DayPicker.ItemSource(DaysI);
                           };
                            // On a month change, the day count comes from DaysInMonth for the
                            // selected year, or for the current year when no year is selected. For
                            // example, month "02" with year "2023" gives 28 days. Any failure
                            // leaves the day list unchanged.
                            var CustomListPicker3_ItemSelected = new EventHandler<ListData>((sender, e) =>
                           {
                               try
                               {
                                   if (YearPicker.SelectedItem == null)
                                   {
                                       SetDayPickerItems(DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                   }
                                   else
                                   {
                                       SetDayPickerItems(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                   }

                               }
                               catch (Exception ex)
                               {

                               }

                           });
                            // On a year change, the days are recomputed only when February is
                            // selected, since only February's length depends on the year: "2024"
                            // gives 29 and "2023" gives 28.
                            var CustomListPicker4_ItemSelected = new EventHandler<ListData>((sender, e) =>
                           {
                               try
                               {
                                   if (MonthPicker.SelectedItem != null && MonthPicker.SelectedItem.Value.Equals("02"))
                                   {
                                       SetDayPickerItems(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                   }
                               }
                               catch (Exception)
                               {


                               }
                           });

                            // The initial 31-day fill happens before the length handlers are
                            // attached and before the date keys exist.
                            SetDayPickerItems(dayCount);
                            MonthPicker.ItemSelected += CustomListPicker3_ItemSelected;
                            YearPicker.ItemSelected += CustomListPicker4_ItemSelected;

                            UserOtherDetails.Children.Add(gridFied);
                            UserOtherDetails.Children.Add(gridDate);
                            outerGrid.Children.Add(UserOtherDetails, 1, 0);

                            // "01", "01" and "0001" mark an unset date; ValidateDateForLinkedData
                            // joins them into "01/01/0001".
                            UserDetailDateFieldValue.Add(DayPicker.ClassId, "01");
                            UserDetailDateFieldValue.Add(MonthPicker.ClassId, "01");
                            UserDetailDateFieldValue.Add(YearPicker.ClassId, "0001");
                            // A stored value is parsed only when it is not one of the unset forms.
                            // The part before the first space is split on '/' as day/month/year.
                            // For example, "15/03/1990 00:00:00" gives Date "15", Month "03" and
                            // Year "1990". A value with fewer than two slashes throws here and
                            // ends the build.
                            if (DataField.UsersValue != "01 Jan 0001" && DataField.UsersValue != "01/01/0001" && DataField.UsersValue != "01/01/0001 00:00:00" && !string.IsNullOrEmpty(DataField.UsersValue))
                            {
                                var dateArray = DataField.UsersValue.Split(' ')[0].Split('/');
                                Date = dateArray[0];
                                Month = dateArray[1];
                                Year = dateArray[2];

                                // Month "03" becomes 3 to look up its abbreviated name for the
                                // title, while the value keeps the stored text.
                                int monthNumber = Convert.ToInt32(Month);
                                var dtinfo2 = System.Globalization.DateTimeFormatInfo.GetInstance(null);
                                DayPicker.SetItemValue(new ListData
                                {
                                    Title = Date,
                                    Value = Date
                                });
                                MonthPicker.SetItemValue(new ListData
                                {
                                    Title = dtinfo2.GetAbbreviatedMonthName(monthNumber),
                                    Value = Convert.ToString(Month)
                                });
                                YearPicker.SetItemValue(new ListData
                                {
                                    Title = Year,
                                    Value = Year
                                });
                                // The stored parts overwrite the "01"/"01"/"0001" defaults, so an
                                // unchanged date is sent back as it was loaded.
                                UserDetailDateFieldValue[DayPicker.ClassId] = Date;
                                UserDetailDateFieldValue[MonthPicker.ClassId] = Month;
                                UserDetailDateFieldValue[YearPicker.ClassId] = Year;
                            }

                            // Registers the field so ValidateDateForLinkedData assembles it.
                            UserDetailDateFieldIdValue.Add(DataField.FieldName, DataField.FieldName);
                        }
                        // Checked when the stored value is "true" or "on" in any letter case;
                        // anything else, including empty, is unchecked.
                        if (DataField.DataType.ToLower().Equals("bool"))
                        {
                            var CheckBoxData = new Controls.CheckBox
                            {
                                IsEnabled = DataField.CanEdit,
                                Style = CustomStyles.MyCheckBoxStyle,
                                DefaultText = labeltext,
                                ClassId = DataField.FieldName,
                                Checked = string.IsNullOrEmpty(DataField.UsersValue) ? false : DataField.UsersValue.ToLower().Equals("true") || DataField.UsersValue.ToLower().Equals("on") ? true : false
                            };
                            CheckBoxData.CheckedChanged += CheckBoxData_CheckedChanged;

                            // Starts with the stored value, so an unchanged checked box is still
                            // sent as checked.
                            UserDetailBoolFieldValue.Add(DataField.FieldName, CheckBoxData.Checked);
                            // The checkbox carries its own label, so the header row is cleared of
                            // the separate label and the help icon is added back afterwards.
                            gridFied.Children.Clear();
                            // With a link label, the checkbox text is cleared and a LinksLabel
                            // sits in a second column beside the box.
                            if (DataField.LabelLink.IsNotNullAndEmpty() && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                            {
                                CheckBoxData.DefaultText = string.Empty;
                                CheckBoxData.VerticalOptions = LayoutOptions.CenterAndExpand;
                                var link = new LinksLabel
                                {
                                    IsSignleLinkWithCustomText = true,
                                    HorizontalOptions = LayoutOptions.StartAndExpand,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                };
                                link.Link = DataField.LabelLink;
                                link.LinksText = DataField.Label;
                                Grid gridLabelLink = new Grid
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    ColumnDefinitions = {
                                        new ColumnDefinition {
                                            Width = new GridLength(CustomStyles.MyGridIconSize + 5, GridUnitType.Absolute)
                                        },
                                        new ColumnDefinition {
                                            Width = new GridLength(10, GridUnitType.Auto)
                                        },
                                    },
                                    Style = CustomStyles.FormGridStyle,
                                    RowSpacing = 5,
                                    Padding = 0
                                };
                                gridLabelLink.Children.Add(CheckBoxData, 0, 0);
                                gridLabelLink.Children.Add(link, 1, 0);
                                gridFied.Children.Add(gridLabelLink, 0, 0);
                            }
                            else
                            {
                                gridFied.Children.Add(CheckBoxData, 0, 0);
                            }
                            gridFied.Children.Add(help, 1, 0);
                            // The adminoptout row goes to AdminOptOutCheckBoxSL rather than the
                            // form, and its initial state is recorded in the admin flags.
                            if (DataField.FieldName.ToLower().Equals("adminoptout"))
                            {
                                gridFied.Padding = new Thickness(5, 0, 5, 0);
                                AdminOptOutCheckBoxSL.Children.Add(gridFied);
                                adminOptOutIsPresent = true;
                                adminOptOutValue = CheckBoxData.Checked;
                            }
                            else
                            {
                                UserOtherDetails.Children.Add(gridFied);
                                outerGrid.Children.Add(UserOtherDetails, 1, 0);
                            }
                        }
                        // Read-only field: the stored value is displayed and sent back unchanged
                        // by GetUserValue.
                        if (DataField.DataType.ToLower().Equals("label"))
                        {
                            MyLabel DataLabel = new MyLabel
                            {
                                Text = DataField.UsersValue,
                                Style = CustomStyles.MyLinkedDataLabelStyle
                            };
                            UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                            UserOtherDetails.Children.Add(gridFied);
                            UserOtherDetails.Children.Add(DataLabel);
                        }
                        #endregion
                        // Each validation rule with DisplayValidationText set adds red text under
                        // its field. GetUserValue sets this flag and reloads the form to make the
                        // message appear.
                        foreach (var item in DataField.Validation)
                        {
                            if (item.DisplayValidationText)
                            {
                                var lblHeader = new MyLabel
                                {
                                    Text = item.ValidationText,
                                    TextColor = CustomColors.CustomRedHex,
                                    Style = CustomStyles.MyLabelStyle
                                };
                                UserOtherDetails.Children.Add(lblHeader);
                                outerGrid.Children.Add(UserOtherDetails, 1, 0);
                            }
                        }
                        // Adds a separator after every field except the last one in userData; the
                        // check uses the full list, including fields skipped above.
                        if (userData.IndexOf(DataField) != userData.Count - 1)
                        {
                            UserOtherDetails.Children.Add(new SeparatorView());
                        }
                        outerGrid.Children.Add(UserOtherDetails, 1, 0);
                    }
                }
                #endregion
                // Uses the same condition as the field loop, so the padded grid appears only when
                // fields were built.
                if (userData != null && userData.Count > 0)
                {
                    UserOtherDetails.Children.Add(gridDetails);
                }
                MainLayout.Children.Add(outerGrid);
            }
            catch (Exception)
            {
                MethodExtensions.ErrorMessage();
            }
           

        }
        /// <summary>
        /// Collects the form into ListOfFieldsValue in this order: dates, checked bools, strings,
        /// then times. Returns false when the child's date of birth or the adult's email does not
        /// match memberDetails, or when anything throws; otherwise it returns true.
        /// </summary>
        public bool GetUserValue()
        {
            // Stays true unless a ChildDOB or StandardMemberEmailAddress check below fails; with
            // neither field present the method returns true.
            bool isValidDOBorEmailAddress = true;
            try
            {
                // ValidateDateForLinkedData also creates the new ListOfFieldsValue and puts the
                // dates in it first.
                if (ValidateDateForLinkedData())
                {
                    // Unchecked boxes are left out entirely, so their UsersValue becomes null in
                    // the write-back below.
                    foreach (var item in UserDetailBoolFieldValue)
                    {
                        if (item.Value)
                        {
                            ListOfFieldsValue.Add(new SelectListItem
                            {
                                Text = item.Key.ToString(),
                                Value = "on",
                            });
                        }
                    }
                    // Null values are sent as "".
                    foreach (var item in UserDetailStringFieldValue)
                    {
                        ListOfFieldsValue.Add(new SelectListItem
                        {
                            Text = item.Key.ToString(),
                            Value = item.Value == null ? "" : item.Value.ToString(),
                        });
                    }
                    try
                    {
                        // Time values are read from the live control, found by ClassId among
                        // UserOtherDetails children. If that control is not found, the field is
                        // sent with a null value. An exception here skips the remaining time
                        // fields, and the method carries on.
                        foreach (var item in UserDetailTimeFieldValue)
                        {
                            var tmeEntryView = (UserOtherDetails.Children.SingleOrDefault(x => !string.IsNullOrEmpty(x.ClassId) && x.ClassId.Equals(item.Key)));
                            if (tmeEntryView != null)
                            {
                                var tmeEntry = (CustomTimeEntry)tmeEntryView;
                                ListOfFieldsValue.Add(new SelectListItem
                                {
                                    Text = item.Key,
                                    Value = tmeEntry.GetTime(),
                                });
                            }
                            else
                            {
                                ListOfFieldsValue.Add(new SelectListItem
                                {
                                    Text = item.Key,
                                    Value = null,
                                });
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

                    // All is used as a loop here: the lambda always returns true, so every
                    // descriptor is visited. Each UsersValue is replaced by the first
                    // ListOfFieldsValue entry with the same name, or by null when there is none.
                    userData.All(arg =>
                    {
                        arg.UsersValue = ListOfFieldsValue.FirstOrDefault(x => x.Text == arg.FieldName)?.Value;

                        // The child's date of birth must equal ValidDateOFBirth exactly as text,
                        // in the "dd/mm/yyyy" form built from the pickers. For example, day "5",
                        // month "03" and year "1990" give "05/03/1990". The result sets the flag
                        // on the first Validation rule, so the reload shows or hides its message.
                        if (isChild && arg.FieldName == "ChildDOB")
                        {
                            arg.Validation[0].DisplayValidationText = arg.UsersValue != memberDetails.ValidDateOFBirth;
                            isValidDOBorEmailAddress = !arg.Validation[0].DisplayValidationText;
                        }
                        else if (!isChild && arg.FieldName == "StandardMemberEmailAddress")
                        {
                            // The email is compared case-insensitively. A null UsersValue makes
                            // ToLower throw, and the catch then returns false.
                            arg.Validation[0].DisplayValidationText = arg.UsersValue.ToLower() != memberDetails.ValidEmailAddress.ToLower();
                            isValidDOBorEmailAddress = !arg.Validation[0].DisplayValidationText;
                        }
                        else if (arg.FieldName == "ChildDOB" || arg.FieldName == "StandardMemberEmailAddress")
                        { arg.Validation[0].DisplayValidationText = false; }

                        return true;
                    });

                    // On a failed check, the form is rebuilt from the updated userData so the
                    // flagged message appears and the edits stay; then a toast is shown.
                    if (!isValidDOBorEmailAddress)
                    {
                        LoadData(memberDetails, userData, listOfValidLists, isChild);
                        DependencyService.Get<IToastNotification>().ShowMessage("Please add correct detail to adopt this account", false);
                    }
                }
                else
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).DisplayAlert("Warning", "Please select valid date", "Cancel");
                }


                return isValidDOBorEmailAddress;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Only the text of the shared popup changes. The code casts MainPage to a NavigationPage
        /// whose current page is a CustomContentPage.
        /// </summary>
        private void ShowHelpText(string text)
        {
            popupview.HelpLabel.Text = text;
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(popupview, 0, 0, true);
        }
        /// <summary>
        /// Starts a new ListOfFieldsValue and adds one "dd/mm/yyyy" entry for each registered date
        /// field, then returns true. A single-digit day gets a leading zero, because day picker
        /// values have none, while month values are already two digits. Each part is appended only
        /// when it is non-empty. The entry itself is added only when a year is present. LoadData
        /// adds all three keys for every registered field, so the lookups find them.
        /// </summary>
        private bool ValidateDateForLinkedData()
        {
            ListOfFieldsValue = new List<SelectListItem>();
            foreach (var item in UserDetailDateFieldIdValue)
            {
                string fieldValue = "";
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[item.Key + "/dd"]))
                {
                    // For example, a day of "5" becomes "05/".
                    if (UserDetailDateFieldValue[item.Key + "/dd"].Length == 1)
                    {
                        fieldValue = "0";
                    }
                    fieldValue += UserDetailDateFieldValue[item.Key + "/dd"] + "/";
                }
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[item.Key + "/mm"]))
                {
                    fieldValue += UserDetailDateFieldValue[item.Key + "/mm"] + "/";
                }

                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[item.Key + "/yyyy"]))
                {
                    fieldValue += UserDetailDateFieldValue[item.Key + "/yyyy"];
                    ListOfFieldsValue.Add(new SelectListItem
                    {
                        Text = item.Key,
                        Value = fieldValue
                    });
                }
            }
            return true;
        }

        #region " Control Events"
        /// <summary>
        /// Updates only fields registered by LoadData; the sender's ClassId is the field name.
        /// </summary>
        void CheckBoxData_CheckedChanged(object sender, EventArgs<bool> e)
        {
            var entry = (Controls.CheckBox)sender;
            if (UserDetailBoolFieldValue.ContainsKey(entry.ClassId))
            {
                UserDetailBoolFieldValue[entry.ClassId] = entry.Checked;
            }
        }

        /// <summary>
        /// Stores the entry text when focus leaves; ClassIds that were never registered are
        /// ignored.
        /// </summary>
        void TextBoxLabelEntry_Unfocused(object sender, FocusEventArgs e)
        {
            var entry = (MyEntry)sender;
            if (UserDetailStringFieldValue.ContainsKey(entry.ClassId))
            {
                UserDetailStringFieldValue[entry.ClassId] = entry.Text;
            }
        }
        /// <summary>
        /// Stores the chosen option's Value, so the header option stores "".
        /// </summary>
        private void CustomPicker_ItemSelected(object sender, ListData e)
        {
            var picker = (CustomListPicker)sender;
            if (UserDetailStringFieldValue.ContainsKey(picker.ClassId))
            {
                UserDetailStringFieldValue[picker.ClassId] = e.Value;
            }
        }
        /// <summary>
        /// Shared by the day, month and year pickers of every date field; the ClassId suffix
        /// selects which part is stored. Unlike most handlers, a missing key is added here.
        /// </summary>
        private void DayPicker_ItemSelected(object sender, ListData e)
        {
            try
            {
                var picker = (CustomListPicker)sender;
                if (UserDetailDateFieldValue.ContainsKey(picker.ClassId))
                {
                    UserDetailDateFieldValue[picker.ClassId] = e.Value;
                }
                else
                {
                    UserDetailDateFieldValue.Add(picker.ClassId, e.Value);
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Stores TimeSpan.ToString, which has the "hh:mm:ss" form; for example, 9 h 30 min becomes
        /// "09:30:00". The value goes into the string dictionary under the picker's ClassId, and a
        /// missing key is added.
        /// </summary>
        void TimePickerFeild_TimeChanged(object sender, System.TimeSpan e)
        {
            var picker = (CustomTimePicker)sender;
            if (UserDetailStringFieldValue.ContainsKey(picker.ClassId))
            {
                UserDetailStringFieldValue[picker.ClassId] = e.ToString();
            }
            else
            {
                UserDetailStringFieldValue.Add(picker.ClassId, e.ToString());
            }
        }
        /// <summary>
        /// The label's ClassId is passed to HyperinkURLView; an exception while pushing the page is
        /// ignored.
        /// </summary>
        private void LinkTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var lblLinkLabel = (MyLabelWithUnderLine)sender;
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(lblLinkLabel.ClassId));
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The sender is cast to ListView and its ClassId is used as the key; a missing key is
        /// added.
        /// </summary>
        private void AutoCompleteTextBox_FocusChanged(object sender, string e)
        {
            var tempListView = (ListView)sender;
            if (UserDetailStringFieldValue.ContainsKey(tempListView.ClassId))
            {
                UserDetailStringFieldValue[tempListView.ClassId] = e;
            }
            else
            {
                UserDetailStringFieldValue.Add(tempListView.ClassId, e);
            }
        }
        /// <summary>
        /// Joins the selected values with commas, the same separator LoadData splits on. For
        /// example, ["Red","Blue"] becomes "Red,Blue", and an empty selection becomes "".
        /// </summary>
        private void CustomMultiItemListPicker_ItemsSelected(object sender, List<string> e)
        {
            try
            {
                var picker = (CustomMultiItemListPicker)sender;
                var resultantVal = string.Join(",", e);
                if (UserDetailStringFieldValue.ContainsKey(picker.ClassId))
                {
                    UserDetailStringFieldValue[picker.ClassId] = resultantVal;
                }
                else
                {
                    UserDetailStringFieldValue.Add(picker.ClassId, resultantVal);
                }
            }
            catch (Exception)
            {


            }
        }
        /// <summary>
        /// Checking enables the form and turns the card white; unchecking disables the form and
        /// restores the skin colour. CheckChanged fires in both cases.
        /// </summary>
        private void RrbMember_CheckChanged(object sender, bool e)
        {
            try
            {
                UserOtherDetails.IsEnabled = e;
                if (e)
                {
                    frmMainLayout.BackgroundColor = slMain.BackgroundColor = Color.White;

                }
                else
                {
                    frmMainLayout.BackgroundColor = slMain.BackgroundColor = CustomColors.IXVODEXLightSkinColorV3;
                }
                CheckChanged?.Invoke(this, ClassId);

            }
            catch (Exception ex)
            {
                MethodExtensions.ErrorMessage();
            }
        }
        #endregion
    }
}
