/*
 * Builds an editable form for one linked-data record from the field list in a
 * LinkedDataPartialView, then sends the edited values back through UserServices. LoadData walks
 * UserDataForMobile once. It picks controls from each field's DataType, ValidList, Typeahead and
 * MultiSelect flags, and seeds dictionaries keyed by field name; date parts are keyed by the name
 * plus "/dd", "/mm" or "/yyyy". Control event handlers keep those dictionaries current while the
 * user edits. The Save button only raises SaveClicked. The actual save is
 * SaveLinkedDataButton_Clicked, which must run after LoadData because it reads the dictionaries
 * and UserDetail set there. It flattens them into ListOfFieldsValue, dates first, and posts the
 * result.
 */
using RenraRix.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using RenraRix.Helpers;
using System.Linq;

namespace RenraRix
{
    public class UserLinkedDataDetailSubView : ContentView
    {
        /// <summary>
        /// Raised by the Save button in place of saving directly, so the code that owns this view
        /// decides when SaveLinkedDataButton_Clicked runs.
        /// </summary>
        public event System.EventHandler<EventArgs> SaveClicked;
        /// <summary>
        /// Current check state per bool field name, seeded in LoadData and updated by
        /// CheckBoxData_CheckedChanged; at save only true entries are sent, as "on".
        /// </summary>
        Dictionary<string, bool> UserDetailBoolFieldValue = new Dictionary<string, bool>();
        /// <summary>
        /// Current value per field name for text, number, list, multi-select, typeahead, location
        /// and label fields; every entry is sent at save, with null sent as an empty string.
        /// </summary>
        Dictionary<string, string> UserDetailStringFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Date parts keyed by field name plus "/dd", "/mm" or "/yyyy"; ValidateDateForLinkedData
        /// reads all three keys for each date field, so each date field must have all three seeded.
        /// </summary>
        Dictionary<string, string> UserDetailDateFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Maps each date field name to itself; its keys are the list of date fields that
        /// ValidateDateForLinkedData turns into "dd/mm/yyyy" values.
        /// </summary>
        Dictionary<string, string> UserDetailDateFieldIdValue = new Dictionary<string, string>();
        Dictionary<string, string> UserDetailLocationFieldIdValue = new Dictionary<string, string>();
        Dictionary<string, string> UserDetailLocationDataValue = new Dictionary<string, string>();
        /// <summary>
        /// Only the keys are used at save; the time itself is read back from the CustomTimeEntry
        /// whose ClassId matches the key.
        /// </summary>
        Dictionary<string, string> UserDetailTimeFieldValue = new Dictionary<string, string>();
        string communityCode, linkedDataName;

        /// <summary>
        /// One loading popup instance, shown while SaveLinkedData runs and closed once it returns.
        /// </summary>
        private RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
        /// <summary>
        /// Replaced with a new list by ValidateDateForLinkedData at the start of every save, so
        /// values from an earlier save are not carried over.
        /// </summary>
        public List<SelectListItem> ListOfFieldsValue { get; set; }

        /// <summary>
        /// Hold the day, month and year text of the last date field parsed in LoadData; each date
        /// field overwrites them.
        /// </summary>
        private string Date, Month, Year;
        /// <summary>
        /// UserDetail is replaced by the record passed to LoadData, and its LinkedDataId is what
        /// the save posts against.
        /// </summary>
        LinkedDataPartialView UserDetailLinkedData = new LinkedDataPartialView(), UserDetail = new LinkedDataPartialView();
        /// <summary>
        /// A single help popup reused for every field; ShowHelpText only swaps its label text
        /// before showing it.
        /// </summary>
        AlertPopupView popupview = new AlertPopupView();
        /// <summary>
        /// Reset at the start of each LoadData run that has fields, then counts fields whose
        /// CanEdit is false.
        /// </summary>
        int unEditableFieldCount;
        int fieldsCount;
        /// <summary>
        /// adminOptOutValue records the check state of the "adminoptout" field as loaded, not later
        /// toggles.
        /// </summary>
        bool adminOptOutIsPresent = false, adminOptOutValue = false, IsLocationControl = false;
        StackLayout MainLayout = new StackLayout() { Padding = 0, Spacing = 0 };
        /// <summary>
        /// Shared across LoadData calls and holds all field controls in order; the time-entry
        /// lookup at save and the location lookup search its direct children by ClassId.
        /// </summary>
        StackLayout UserOtherDetails = new StackLayout()
        {
            Padding = new Thickness(5, 0, 5, 5),
            VerticalOptions = LayoutOptions.FillAndExpand,
            Spacing = 5,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        /// <summary>
        /// Receives the FieldGrid of the "adminoptout" check box instead of the normal field list.
        /// </summary>
        StackLayout AdminOptOutCheckBoxSL = new StackLayout() { Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
        bool CloseLinkedDataModal;
        /// <summary>
        /// One recognizer shared by all link labels; the handler tells them apart through the
        /// tapped label's ClassId, which holds the link.
        /// </summary>
        TapGestureRecognizer LinkTapGestureRecognizer = new TapGestureRecognizer();
        /// <summary>
        /// Stays true until the first LoadData run that has fields, so the top separator cell is
        /// added only once.
        /// </summary>
        bool isFirst = true;

        public UserLinkedDataDetailSubView()
        {
            LinkTapGestureRecognizer.Tapped += LinkTapGestureRecognizer_Tapped;
            // MainLayout is wrapped once here; each LoadData call appends a new InnerLayout to it.
            Content = new StackLayout { Spacing = 0, Children = { MainLayout } };
        }

        /// <summary>
        /// Set by a location editor's Focused handler and cleared by the first SelectAddressEvent
        /// handler that runs; it stops the other location fields' handlers from also acting on the
        /// same address.
        /// </summary>
        private bool IsLocationFirstTime { get; set; }
        /// <summary>
        /// The ClassId of the location editor that opened the address popup, so the selected
        /// address is written to that editor whichever field's handler handles the event.
        /// </summary>
        private string CurrentLocationField { get; set; }


        /// <summary>
        /// Builds the field controls for userDetail and returns true on success; any exception,
        /// including a duplicate field name hitting Dictionary.Add, is caught, shows the generic
        /// error message and returns false.
        /// </summary>
        public async Task<bool> LoadData(string communitytype, string LinkedDataName, RenraRix.Common.LinkedDataPartialView userDetail)
        {
            communityCode = communitytype;
            linkedDataName = LinkedDataName;
            UserDetail = userDetail;

            try
            {
                // Column 0 has zero width and column 1 takes the rest; the separator cell spans
                // both, while the field list always sits in column 1.
                Grid InnerLayout = new Grid
                {
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Absolute) },
                        new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) },
                    },
                    Padding = new Thickness(5, 0, 5, 5),
                    ColumnSpacing = 5,
                    RowSpacing = 0
                };

                Grid GridLayout = new Grid
                {
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    },
                    ColumnSpacing = 5,
                    Padding = new Thickness(10, 10, 15, 10)

                };
                // ClassId and StyleId carry the community type and linked-data name on the button
                // itself.
                MyButton SaveLinkedDataButton = new MyButton
                {
                    Style = CustomStyles.SaveButtonStyle,
                    ClassId = communitytype,
                    StyleId = LinkedDataName,
                    Text = "Save"
                };

                // The click handler only raises SaveClicked; nothing in this class calls the save
                // method from here.
                SaveLinkedDataButton.Clicked += SaveLinkedDataButton_Clicked1;
                GridLayout.Children.Add(SaveLinkedDataButton, 0, 0);

                MessageInnerCell SeperatorCell = new MessageInnerCell("-----");

                if (UserDetail != null)
                {
                    if (UserDetail.UserDataForMobile != null && UserDetail.UserDataForMobile.Count > 0)
                    {
                        // Counters, flags and most value dictionaries are reset only when the
                        // record has fields. An empty or null field list leaves the state of the
                        // previous load in place.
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
                        // A field can match more than one of the type checks below. Each matching
                        // check adds its own control and dictionary entry, so a second Add for the
                        // same name throws and ends the load.
                        foreach (var DataField in UserDetail.UserDataForMobile)
                        {
                            if (!DataField.CanEdit)
                            {
                                unEditableFieldCount = unEditableFieldCount + 1;
                            }

                            Grid FieldGrid = new Grid
                            {
                                ColumnDefinitions = {
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                            },
                                RowDefinitions = {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                            },
                                RowSpacing = 0,
                                ColumnSpacing = 5,
                                Padding = new Thickness(0, 0, 0, 0)
                            };

                            string _datafieldlabel = DataField.Label;
                            // Required fields get " *" on their plain label; the link label in the
                            // branch below uses the raw Label and so shows no asterisk.
                            if (DataField.IsRequired)
                            {
                                _datafieldlabel += " *";
                            }

                            RenraRix.Controls.InnerScrollView innerscrollview = new Controls.InnerScrollView();
                            StackLayout layout = new StackLayout();
                            // A link label is used only when LabelLink is set and Label contains
                            // both braces; otherwise the plain label goes in a horizontal inner
                            // scroll view so long text can scroll sideways.
                            if (MethodExtensions.IsNotNullAndEmpty(DataField.LabelLink) && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                            {
                                LinksLabel linklabel = new LinksLabel { IsSignleLinkWithCustomText = true, HorizontalOptions = LayoutOptions.StartAndExpand };
                                linklabel.Link = DataField.LabelLink;
                                linklabel.LinksText = DataField.Label;
                                StackLayout linklabellayout = new StackLayout() { Spacing = 0, Padding = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
                                linklabellayout.Children.Add(linklabel);
                                layout = linklabellayout;
                            }
                            else
                            {
                                MyLabel FeildLabel = new MyLabel
                                {
                                    Text = _datafieldlabel,
                                    Style = CustomStyles.MyLabelStyle
                                };
                                RenraRix.Controls.InnerScrollView innsv = new Controls.InnerScrollView();
                                StackLayout sl = new StackLayout()
                                {
                                    Spacing = 0,
                                    Padding = 0,
                                    Orientation = StackOrientation.Horizontal,
                                    HorizontalOptions = LayoutOptions.FillAndExpand
                                };
                                sl.Children.Add(FeildLabel);
                                innsv.Content = sl;
                                innsv.Orientation = ScrollOrientation.Horizontal;
                                innerscrollview = innsv;
                            }
                            MyImage FieldInformation = new MyImage
                            {
                                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                                Source = CustomImages.HelpQuestionSource,
                                Aspect = Aspect.AspectFit,
                                HeightRequest = CustomStyles.HeaderButtonSize,
                                WidthRequest = CustomStyles.HeaderButtonSize,
                                VerticalOptions = LayoutOptions.Center
                            };

                            StackLayout TitleFieldInformation = new StackLayout()
                            {
                                Padding = 0,
                                Spacing = 0,
                                Children = { FieldInformation },
                                IsVisible = string.IsNullOrEmpty(DataField.HelpText) ? false : true
                            };

                            var fieldHelpTapped = new TapGestureRecognizer();
                            // The lambda captures this iteration's DataField, so each icon shows
                            // its own field's help text.
                            fieldHelpTapped.Tapped += (sender, e) =>
                            {
                                ShowHelpText(DataField.HelpText);
                            };
                            FieldInformation.GestureRecognizers.Add(fieldHelpTapped);
                            TitleFieldInformation.GestureRecognizers.Add(fieldHelpTapped);

                            // The same condition as above decides which of the two label
                            // containers goes into column 0 of the field grid.
                            if (MethodExtensions.IsNotNullAndEmpty(DataField.LabelLink) && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                            {
                                FieldGrid.Children.Add(layout, 0, 0);
                            }
                            else
                            {
                                FieldGrid.Children.Add(innerscrollview, 0, 0);
                            }
                            FieldGrid.Children.Add(TitleFieldInformation, 1, 0);
                            // Plain text entry only when the type is "string" with no valid list;
                            // a "string" field with a ValidList is handled by the picker branches
                            // below instead.
                            if (DataField.DataType.ToLower().Equals("string") && string.IsNullOrEmpty(DataField.ValidList))
                            {
                                MyEntry myentry = new MyEntry
                                {
                                    Style = CustomStyles.MyEntryStyle,
                                    Text = string.IsNullOrEmpty(DataField.UsersValue) ? "" : DataField.UsersValue,
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName,
                                    Placeholder = DataField.Label
                                };
                                BoxView boxView = new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle };
                                // The stored value is updated only when the entry loses focus, not
                                // on each keystroke.
                                myentry.Unfocused += TextBoxLabelEntry_Unfocused;
                                // Seeded with the saved value, which may be null; the save turns
                                // null into an empty string.
                                UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                UserOtherDetails.Children.Add(FieldGrid);
                                UserOtherDetails.Children.Add(myentry);
                                InnerLayout.Children.Add(UserOtherDetails, 1, 0);
                            }
                            // Integer and decimal fields differ from text only in the numeric
                            // keyboard; the value is still stored and sent as a string.
                            if (DataField.DataType.ToLower().Equals("integer") || DataField.DataType.ToLower().Equals("decimal"))
                            {
                                if (string.IsNullOrEmpty(DataField.ValidList))
                                {
                                    MyEntry myentry = new MyEntry
                                    {
                                        Style = CustomStyles.MyEntryStyle,
                                        Text = string.IsNullOrEmpty(DataField.UsersValue) ? "" : DataField.UsersValue,
                                        IsEnabled = DataField.CanEdit,
                                        ClassId = DataField.FieldName,
                                        Placeholder = DataField.Label,
                                        Keyboard = Keyboard.Numeric
                                    };
                                    BoxView boxView = new BoxView { Style = CustomStyles.FormsIconViewStyle };
                                    myentry.Unfocused += TextBoxLabelEntry_Unfocused;
                                    UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                    UserOtherDetails.Children.Add(FieldGrid);
                                    UserOtherDetails.Children.Add(myentry);
                                    InnerLayout.Children.Add(UserOtherDetails, 1, 0);
                                }
                            }
                            // Time fields store their key in UserDetailTimeFieldValue, not the
                            // string dictionary, because the save reads the current time straight
                            // from the control.
                            if (DataField.DataType.ToLower().Equals("time") && string.IsNullOrEmpty(DataField.ValidList))
                            {
                                CustomTimeEntry Timefiel = new CustomTimeEntry(false)
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName
                                };
                                try
                                {
                                    // A saved value that SetTime cannot parse is swallowed,
                                    // leaving the control without a value rather than failing the
                                    // whole load.
                                    if (!string.IsNullOrEmpty(DataField.UsersValue))
                                    {
                                        Timefiel.SetTime(DataField.UsersValue);
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                                UserDetailTimeFieldValue.Add(Timefiel.ClassId, DataField.UsersValue);
                                UserOtherDetails.Children.Add(FieldGrid);
                                UserOtherDetails.Children.Add(Timefiel);
                            }
                            // Single-choice picker for fields with a valid list that are neither
                            // typeahead nor multi-select.
                            if (!string.IsNullOrEmpty(DataField.ValidList) && !DataField.Typeahead && !DataField.MultiSelect)
                            {
                                RenraRix.ViewModels.Pickers.CustomListPicker ListValue = new ViewModels.Pickers.CustomListPicker(DataField.Label, null, null, true, null, null, false, false, true)
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName
                                };
                                // Options come from the ListOfValidLists entry whose FieldName
                                // matches. With no match, neither the picker nor a dictionary
                                // entry is added, so the field is shown without an input and is
                                // not sent.
                                foreach (var ValidLists in UserDetail.ListOfValidLists)
                                {
                                    if (ValidLists.FieldName == DataField.FieldName)
                                    {
                                        List<RenraRix.ViewModels.Pickers.ListData> ListDataValues = new List<ViewModels.Pickers.ListData>();
                                        foreach (var list in ValidLists.ValidList)
                                        {
                                            ListDataValues.Add(new ViewModels.Pickers.ListData() { Title = list, Value = list });
                                        }
                                        ListValue.ItemSource(ListDataValues);
                                        // The saved value is selected by building an item with the
                                        // same title and value; a saved value outside the list is
                                        // still passed to the picker as is.
                                        if (!string.IsNullOrEmpty(DataField.UsersValue))
                                        {
                                            RenraRix.ViewModels.Pickers.ListData SelectedItem = new ViewModels.Pickers.ListData() { Title = DataField.UsersValue, Value = DataField.UsersValue };
                                            ListValue.SetItemValue(SelectedItem);
                                        }
                                        BoxView boxView = new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle };
                                        ListValue.ItemSelected += CustomPicker_ItemSelected;
                                        UserOtherDetails.Children.Add(FieldGrid);
                                        UserOtherDetails.Children.Add(ListValue);
                                        // Added inside the match loop, so two valid-list entries
                                        // with the same FieldName would add the key twice and
                                        // throw.
                                        UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                        InnerLayout.Children.Add(UserOtherDetails, 1, 0);
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(DataField.ValidList) && !DataField.Typeahead && DataField.MultiSelect)
                            {
                                // Multi-select picker; its ItemsSelected handler stores the chosen
                                // titles joined with commas.
                                CustomMultiItemListPicker ListValue = new CustomMultiItemListPicker(DataField.Label, false, true, "Item(s)", false, false, false, false, false, true, true)
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName
                                };
                                foreach (var ValidLists in UserDetail.ListOfValidLists)
                                {
                                    if (ValidLists.FieldName == DataField.FieldName)
                                    {
                                        List<MultiSelectList> ListDataValues = new List<MultiSelectList>();
                                        foreach (var list in ValidLists.ValidList)
                                        {
                                            ListDataValues.Add(new MultiSelectList() { Title = list, Value = list });
                                        }
                                        if (!string.IsNullOrEmpty(DataField.UsersValue))
                                        {
                                            // The saved value is split on commas and each option
                                            // whose title matches exactly is marked selected. For
                                            // example "Red,Blue" selects "Red" and "Blue", but
                                            // "Red, Blue" would not match "Blue" because of the
                                            // space.
                                            List<string> userValues = DataField.UsersValue.Split(',').ToList();
                                            ListDataValues = ListDataValues.Select(x =>
                                            {
                                                if (userValues.Any(s => s == x.Title))
                                                {
                                                    x.SelectedImageName = CustomImages.InactiveWizardImageSource;
                                                    x.IsSelected = true;
                                                }
                                                return x;
                                            }).ToList();
                                        }
                                        ListValue.ItemSource(ListDataValues);
                                        ListValue.MultiItemSelected += CustomMultiItemListPicker_ItemsSelected;
                                        UserOtherDetails.Children.Add(FieldGrid);
                                        UserOtherDetails.Children.Add(ListValue);
                                        UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                    }
                                }
                            }

                            // Typeahead takes priority over MultiSelect; the options are the
                            // matching valid list with a first entry whose title is the field
                            // label and whose value is empty.
                            if (!string.IsNullOrEmpty(DataField.ValidList) && DataField.Typeahead)
                            {
                                List<RenraRix.ViewModels.Pickers.ListData> ListDataValues = new List<ViewModels.Pickers.ListData>();
                                foreach (var ValidLists in UserDetail.ListOfValidLists)
                                {
                                    if (ValidLists.FieldName == DataField.FieldName)
                                    {
                                        RenraRix.ViewModels.Pickers.ListData DefaultListData = new ViewModels.Pickers.ListData()
                                        {
                                            Title = DataField.Label,
                                            Value = ""
                                        };
                                        ListDataValues.Add(DefaultListData);
                                        foreach (var list in ValidLists.ValidList)
                                        {
                                            ListDataValues.Add(new ViewModels.Pickers.ListData() { Title = list, Value = list });
                                        }
                                    }
                                }
                                AutoCompleteTextBox cmbox = new AutoCompleteTextBox(false)
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName,
                                    ItemSource = ListDataValues,
                                    PlaceHolder = DataField.Label
                                };
                                if (!string.IsNullOrEmpty(DataField.UsersValue))
                                {
                                    // Text is set before LOadControl so the saved value is in
                                    // place when the control initialises.
                                    cmbox.Text = DataField.UsersValue;
                                }
                                cmbox.LOadControl();
                                // The typeahead's value is stored only through its FocusChanged
                                // handler.
                                cmbox.FocusChanged += AutoCompleteTextBox_FocusChanged;
                                UserOtherDetails.Children.Add(FieldGrid);
                                UserOtherDetails.Children.Add(cmbox);
                                UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                            }
                            if (DataField.DataType.ToLower().Equals("location"))
                            {
                                // Location fields open an address search popup instead of
                                // accepting typed text.
                                IsLocationControl = true;
                                LocationEditor Location = new LocationEditor
                                {
                                    WidthRequest = 200,
                                    Style = CustomStyles.LocationEntryStyle,
                                    VerticalOptions = LayoutOptions.FillAndExpand,
                                    Placeholder = CustomStrings.Location_Placeholder,
                                    Text = CustomStrings.Location_Placeholder,
                                    ClassId = DataField.FieldName,
                                    IsEnabled = DataField.CanEdit,
                                };
                                // Focus is dropped at once so no keyboard shows. The field's
                                // ClassId is recorded and the popup is opened on the navigation
                                // stack's current page, or on the main page directly when there is
                                // no NavigationPage.
                                Location.Focused += (object sender, FocusEventArgs e) =>
                                {
                                    Location.Unfocus();
                                    IsLocationFirstTime = true;
                                    CurrentLocationField = Location.ClassId;
                                    var addresspopup = new AutoCompleteLocationPopup(false)
                                    {
                                        ClassId = DataField.FieldName
                                    };
                                    if (Application.Current.MainPage.GetType() == typeof(NavigationPage))
                                    {
                                        (((NavigationPage)Application.Current.MainPage).CurrentPage as ViewModels.CustomContentPage).ShowPopup(addresspopup, 0, 0, true);
                                    }
                                    else
                                    {
                                        (Application.Current.MainPage as ViewModels.CustomContentPage).ShowPopup(addresspopup, 0, 0, true);
                                    }


                                };
                                // SelectAddressEvent is subscribed on the type, once per location
                                // field per load, so one selection can reach several handlers. The
                                // IsLocationFirstTime flag lets only the first one update
                                // CurrentLocationField's editor.
                                AutoCompleteLocationPopup.SelectAddressEvent += (object sender1, AddressModel selectedAddress) =>
                                {

                                    if (IsLocationFirstTime)
                                    {
                                        try
                                        {
                                            // Single throws if no direct child, or more than one,
                                            // has that ClassId; the catch swallows it and the flag
                                            // is still cleared.
                                            LocationEditor entryControll = (LocationEditor)UserOtherDetails.Children.Single(a => !string.IsNullOrEmpty(a.ClassId) && a.ClassId.Equals(CurrentLocationField));
                                            if (selectedAddress != null)
                                            {
                                                entryControll.Text = selectedAddress.Address;
                                                Location.Unfocus();
                                                // A null selectedAddress leaves the editor text and
                                                // the stored value unchanged.
                                                UserDetailStringFieldValue[entryControll.ClassId] = selectedAddress.Address;
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        IsLocationFirstTime = false;
                                    }
                                };
                                // Seeded as empty rather than null, and replaced by the saved
                                // value when one exists.
                                UserDetailStringFieldValue.Add(DataField.FieldName, "");
                                if (!string.IsNullOrEmpty(DataField.UsersValue))
                                {
                                    Location.Text = DataField.UsersValue;
                                    UserDetailStringFieldValue[DataField.FieldName] = DataField.UsersValue;
                                }
                                BoxView boxView = new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle };
                                UserOtherDetails.Children.Add(FieldGrid);
                                UserOtherDetails.Children.Add(Location);
                                InnerLayout.Children.Add(UserOtherDetails, 1, 0);
                            }
                            // A date is three pickers whose ClassIds are the field name with
                            // "/dd", "/mm" and "/yyyy"; the shared DayPicker_ItemSelected handler
                            // uses those suffixed ids as dictionary keys.
                            if (DataField.DataType.ToLower().Equals("date"))
                            {
                                RenraRix.ViewModels.Pickers.CustomListPicker DayPicker = new ViewModels.Pickers.CustomListPicker("Day")
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName + "/dd"
                                };
                                RenraRix.ViewModels.Pickers.CustomListPicker MonthPicker = new ViewModels.Pickers.CustomListPicker("Month")
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName + "/mm"
                                };
                                RenraRix.ViewModels.Pickers.CustomListPicker YearPicker = new ViewModels.Pickers.CustomListPicker("Year")
                                {
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName + "/yyyy"
                                };

                                // Rebuilds the day list from 1 to count and clears the day
                                // selection. If the day key is already stored it resets it to
                                // "01", so a month or year change that rebuilds the days leaves
                                // the saved day as 01 until a day is picked again.
                                Action<int> DayPickerValue = (int count) =>
                                {
                                    List<RenraRix.ViewModels.Pickers.ListData> DayPickerValues = new List<ViewModels.Pickers.ListData>();
                                    DayPickerValues.Clear();
                                    DayPicker.SetItemValue(null);
                                    if (UserDetailDateFieldValue.ContainsKey(DayPicker.ClassId))
                                    {
                                        UserDetailDateFieldValue[DayPicker.ClassId] = "01";
                                    }

                                    for (int i = 1; i <= count; i++)
                                    {
                                        DayPickerValues.Add(new RenraRix.ViewModels.Pickers.ListData { Title = Convert.ToString(i), Value = Convert.ToString(i) });
                                    }
                                    DayPicker.ItemSource(DayPickerValues);
                                };
                                // All three pickers first copy the picked value into
                                // UserDetailDateFieldValue; the month and year handlers below run
                                // after that copy because they are subscribed later.
                                DayPicker.ItemSelected += DayPicker_ItemSelected;
                                MonthPicker.ItemSelected += DayPicker_ItemSelected;
                                YearPicker.ItemSelected += DayPicker_ItemSelected;
                                // Resizes the day list for the chosen month, using the current
                                // year when no year is picked. For example month "02" with year
                                // 2023 gives 28 days, and with 2024 gives 29.
                                MonthPicker.ItemSelected += (object sender, RenraRix.ViewModels.Pickers.ListData e) =>
                                {
                                    try
                                    {
                                        if (YearPicker.SelectedItem == null)
                                        {
                                            DayPickerValue(DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                        }
                                        else
                                        {
                                            DayPickerValue(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                };
                                // A year change only matters for February, so the day list is
                                // rebuilt only when month "02" is selected; leap and non-leap
                                // years then give 29 or 28 days.
                                YearPicker.ItemSelected += (object sender, RenraRix.ViewModels.Pickers.ListData e) =>
                                {
                                    try
                                    {
                                        if (MonthPicker.SelectedItem != null && MonthPicker.SelectedItem.Value.Equals("02"))
                                        {
                                            DayPickerValue(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                };
                                Grid Dategrd = new Grid
                                {
                                    ColumnDefinitions = {
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                                    },
                                    ColumnSpacing = 2,
                                    RowSpacing = 0
                                };
                                #region Data
                                // Columns run year, month, day from left to right, whatever format
                                // the saved value uses.
                                Dategrd.Children.Add(YearPicker, 0, 0);
                                Dategrd.Children.Add(MonthPicker, 1, 0);
                                Dategrd.Children.Add(DayPicker, 2, 0);
                                List<RenraRix.ViewModels.Pickers.ListData> MonthPickerValues = new List<ViewModels.Pickers.ListData>();
                                MonthPickerValues.Clear();

                                string m = null;
                                DateTimeFormatInfo mfi = DateTimeFormatInfo.GetInstance(null);
                                // Month values are zero-padded ("01" to "12") with titles from the
                                // current culture's abbreviated month names; the padding gives
                                // two-digit months in the "dd/mm/yyyy" string built at save.
                                for (int i = 1; i <= 12; i++)
                                {
                                    if (i < 10)
                                    {
                                        m = "0" + Convert.ToString(i);
                                    }
                                    else
                                    {
                                        m = Convert.ToString(i);
                                    }
                                    var n = mfi.GetAbbreviatedMonthName(i);
                                    MonthPickerValues.Add(new RenraRix.ViewModels.Pickers.ListData { Title = n, Value = m });
                                }
                                MonthPicker.ItemSource(MonthPickerValues);
                                List<RenraRix.ViewModels.Pickers.ListData> YearPickerValues = new List<ViewModels.Pickers.ListData>();
                                YearPickerValues.Clear();
                                try
                                {
                                    var UserDataFieldValidation = (from validation in DataField.Validation
                                                                   where !string.IsNullOrEmpty(validation.OperatorName) && (validation.OperatorName.Equals("GreaterThan") || validation.OperatorName.Equals("LessThan") || validation.OperatorName.Equals(">") || validation.OperatorName.Equals("<"))
                                                                   select validation).SingleOrDefault();
                                }
                                catch (Exception)
                                {
                                    UserDataFieldValidation UserDataFieldValidation = new UserDataFieldValidation();
                                }

                                // Years run from 15 after the current year down to 100 before it,
                                // newest first: 116 entries in all.
                                for (int i = System.DateTime.Now.Year + 15; i >= System.DateTime.Now.Year - 100; i--)
                                {
                                    YearPickerValues.Add(new RenraRix.ViewModels.Pickers.ListData { Title = Convert.ToString(i), Value = Convert.ToString(i) });
                                }
                                YearPicker.ItemSource(YearPickerValues);
                                // Called before the day key is stored, so the reset-to-"01" step
                                // inside is skipped here.
                                DayPickerValue(31);
                                #endregion
                                BoxView boxView = new BoxView { Style = CustomStyles.FormsAutoHeightIconViewStyle };
                                UserOtherDetails.Children.Add(FieldGrid);
                                UserOtherDetails.Children.Add(Dategrd);

                                InnerLayout.Children.Add(UserOtherDetails, 1, 0);
                                // Defaults give "01/01/0001" at save when nothing is picked or
                                // loaded. They are replaced only when the saved value parses
                                // below.
                                UserDetailDateFieldValue.Add(DayPicker.ClassId, "01");
                                UserDetailDateFieldValue.Add(MonthPicker.ClassId, "01");
                                UserDetailDateFieldValue.Add(YearPicker.ClassId, "0001");
                                // Empty values and the three min-date forms are treated as "no
                                // date" and leave the pickers unset.
                                if (DataField.UsersValue != "01 Jan 0001" && DataField.UsersValue != "01/01/0001" && DataField.UsersValue != "01/01/0001 00:00:00" && !string.IsNullOrEmpty(DataField.UsersValue))
                                {
                                    // Takes the text before the first space and splits it on "/"
                                    // as day/month/year. For example "15/03/1990 00:00:00" gives
                                    // Date "15", Month "03", Year "1990", and the month title
                                    // comes from the culture's name for month 3.
                                    string[] DateMonthYear = DataField.UsersValue.Split(' ')[0].Split('/');
                                    Date = DateMonthYear[0]; Month = DateMonthYear[1]; Year = DateMonthYear[2];
                                    int monthNumber = Convert.ToInt32(Month);
                                    DateTimeFormatInfo dateFormat = DateTimeFormatInfo.GetInstance(null);
                                    DayPicker.SetItemValue(new RenraRix.ViewModels.Pickers.ListData() { Title = Date, Value = Date });
                                    MonthPicker.SetItemValue(new RenraRix.ViewModels.Pickers.ListData() { Title = dateFormat.GetAbbreviatedMonthName(monthNumber), Value = Convert.ToString(Month) });

                                    YearPicker.SetItemValue(new RenraRix.ViewModels.Pickers.ListData() { Title = Year, Value = Year });
                                    UserDetailDateFieldValue[DayPicker.ClassId] = Date;
                                    UserDetailDateFieldValue[MonthPicker.ClassId] = Month;
                                    UserDetailDateFieldValue[YearPicker.ClassId] = Year;
                                }
                                // Registers the field so ValidateDateForLinkedData builds its date
                                // string at save.
                                UserDetailDateFieldIdValue.Add(DataField.FieldName, DataField.FieldName);
                            }
                            if (DataField.DataType.ToLower().Equals("bool"))
                            {
                                RenraRix.Controls.CheckBox Check = new RenraRix.Controls.CheckBox
                                {
                                    Style = CustomStyles.MyCheckBoxStyle,
                                    DefaultText = _datafieldlabel,
                                    IsEnabled = DataField.CanEdit,
                                    ClassId = DataField.FieldName,
                                    Checked = (string.IsNullOrEmpty(DataField.UsersValue) ? false : (DataField.UsersValue.ToLower().Equals("true") ? true : false)),
                                };
                                Check.CheckedChanged += CheckBoxData_CheckedChanged;
                                // Seeded with the saved state, so an already-ticked box that the
                                // user never toggles is still sent as "on".
                                UserDetailBoolFieldValue.Add(DataField.FieldName, Check.Checked);
                                // The bool field replaces the label column with the check box
                                // itself, so the grid is cleared and rebuilt with the box (or box
                                // plus link label) and the help icon.
                                FieldGrid.Children.Clear();
                                if (MethodExtensions.IsNotNullAndEmpty(DataField.LabelLink) && DataField.Label.Contains("}") && DataField.Label.Contains("{"))
                                {
                                    // With a link label, the check box text is blanked and the
                                    // link label beside it carries the caption.
                                    Check.DefaultText = string.Empty;
                                    Check.VerticalOptions = LayoutOptions.CenterAndExpand;
                                    LinksLabel linklabel = new LinksLabel { IsSignleLinkWithCustomText = true, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                                    linklabel.Link = DataField.LabelLink;
                                    linklabel.LinksText = DataField.Label;
                                    Grid grddata = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(CustomStyles.MyGridIconSize + 5, GridUnitType.Absolute) }, new ColumnDefinition() { Width = new GridLength(10, GridUnitType.Star) } }, Style = CustomStyles.FormGridStyle, RowSpacing = 5, Padding = 0 };
                                    grddata.Children.Add(Check, 0, 0);
                                    grddata.Children.Add(linklabel, 1, 0);
                                    FieldGrid.Children.Add(grddata, 0, 0);
                                }
                                else
                                {
                                    FieldGrid.Children.Add(Check, 0, 0);
                                }
                                FieldGrid.Children.Add(TitleFieldInformation, 1, 0);
                                // A field named "adminoptout" in any letter case goes into
                                // AdminOptOutCheckBoxSL instead of the normal list, and its
                                // initial state is recorded.
                                if (DataField.FieldName.ToLower().Equals("adminoptout"))
                                {
                                    FieldGrid.Padding = new Thickness(5, 0, 5, 0);
                                    AdminOptOutCheckBoxSL.Children.Add(FieldGrid);
                                    adminOptOutIsPresent = true;
                                    adminOptOutValue = Check.Checked;
                                }
                                else
                                {
                                    UserOtherDetails.Children.Add(FieldGrid);
                                    InnerLayout.Children.Add(UserOtherDetails, 1, 0);
                                }
                            }
                            // Read-only display of the saved value; it is still stored so the same
                            // value is sent back at save.
                            if (DataField.DataType.ToLower().Equals("label"))
                            {
                                MyLabel myPickerClient = new MyLabel
                                {
                                    Text = DataField.UsersValue,
                                    Style = CustomStyles.MyLinkedDataLabelStyle
                                };

                                UserDetailStringFieldValue.Add(DataField.FieldName, DataField.UsersValue);
                                UserOtherDetails.Children.Add(FieldGrid);
                                UserOtherDetails.Children.Add(myPickerClient);
                            }
                            // Each validation marked DisplayValidationText is shown in red under
                            // the field, but only when the field has a non-null saved value.
                            if (MethodExtensions.IsNotNullAndEmpty(DataField.Validation))
                            {
                                foreach (var validation in DataField.Validation)
                                {
                                    if (DataField.UsersValue != null && validation.DisplayValidationText)
                                    {
                                        MyLabel ErrorText = new MyLabel
                                        {
                                            Text = validation.ValidationText,
                                            TextColor = CustomColors.CustomRedHex,
                                            Style = CustomStyles.MyLabelStyle
                                        };
                                        UserOtherDetails.Children.Add(ErrorText);
                                        InnerLayout.Children.Add(UserOtherDetails, 1, 0);
                                    }
                                }
                            }
                            // Separators go between fields but not after the last one.
                            if (UserDetail.UserDataForMobile.IndexOf(DataField) != UserDetail.UserDataForMobile.Count - 1)
                            {
                                UserOtherDetails.Children.Add(new SeparatorView());
                            }
                            InnerLayout.Children.Add(UserOtherDetails, 1, 0);
                        }
                        // The top separator cell is added only on the first load that has fields.
                        if (isFirst)
                        {
                            InnerLayout.Children.Add(SeperatorCell, 0, 0);
                            Grid.SetColumnSpan(SeperatorCell, 2);
                            isFirst = false;
                        }
                        #region LinkedData >> Links
                        // Links are laid out two per row. For example five links fill cells (0,0),
                        // (1,0), (0,1), (1,1), (0,2).
                        if (UserDetail.LinksForMobile != null && UserDetail.LinksForMobile.Count > 0)
                        {
                            Grid LinksGrid = new Grid
                            {
                                ColumnDefinitions = {
                                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                                   new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
                            },

                                RowSpacing = 5,
                                ColumnSpacing = 0,
                                Padding = new Thickness(10, 0, 10, 0)
                            };
                            int count = 0;
                            int row = 0;
                            UserOtherDetails.Children.Add(new SeparatorView());
                            foreach (var links in UserDetail.LinksForMobile)
                            {
                                MyLabelWithUnderLine LinkText = new MyLabelWithUnderLine
                                {
                                    Text = links.Text,
                                    ClassId = links.Link,
                                    Style = CustomStyles.MyLabelStyle,
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    HorizontalOptions = LayoutOptions.CenterAndExpand
                                };
                                LinkText.GestureRecognizers.Add(LinkTapGestureRecognizer);
                                // After two links in a row, the column resets and the next row
                                // starts.
                                if (count == 2)
                                {
                                    count = 0;
                                    row = row + 1;
                                }
                                LinksGrid.Children.Add(LinkText, count++, row);
                                // A single link is added straight to the field list instead of
                                // being shown through the grid.
                                if (UserDetail.LinksForMobile.Count == 1)
                                {
                                    UserOtherDetails.Children.Add(LinkText);
                                }
                            }
                            if (UserDetail.LinksForMobile.Count != 1)
                            {
                                UserOtherDetails.Children.Add(LinksGrid);
                            }
                        }
                        #endregion LinkedData >> Links
                        // The Save button grid goes last, after fields and links.
                        if (UserDetail.UserDataForMobile != null && UserDetail.UserDataForMobile.Count > 0)
                        {
                            UserOtherDetails.Children.Add(GridLayout);
                        }
                    }
                }
                else
                {
                    // With no record at all, only the separator cell is shown, and isFirst stays
                    // true so a separator view is also added to MainLayout below.
                    InnerLayout.Children.Add(SeperatorCell, 0, 0);
                    Grid.SetColumnSpan(SeperatorCell, 2);
                }

                // Each call appends a new InnerLayout; earlier ones stay in MainLayout.
                MainLayout.Children.Add(InnerLayout);
                if (isFirst)
                {
                    MainLayout.Children.Add(new SeparatorView());
                }
                return true;

            }
            catch (Exception Ex)
            {
                // Any failure while building shows the generic error message and the method
                // returns false.
                await MethodExtensions.ErrorMessage();
            }
            return false;
        }

        /// <summary>
        /// Empties only the shared field list; the value dictionaries keep their entries until the
        /// next LoadData that has fields.
        /// </summary>
        public void ClearData()
        {
            UserOtherDetails.Children.Clear();
        }
        /// <summary>
        /// Raises SaveClicked if anyone is subscribed; exceptions from subscribers go to the common
        /// exception handler.
        /// </summary>
        private void SaveLinkedDataButton_Clicked1(object sender, EventArgs e)
        {
            try
            {
                if (SaveClicked.IsNotNull())
                {
                    SaveClicked.Invoke(this, new EventArgs());
                }
            }
            catch (Exception Ex)
            {
                ExceptionHelper.CommanException(Ex);
                return;
            }
        }

        /// <summary>
        /// Returns true only when the server replies "success" in any case. The order is date
        /// strings, ticked check boxes, string values, then times read from their controls, all
        /// sent as one LinkedDataPartialView.
        /// </summary>
        public async Task<bool> SaveLinkedDataButton_Clicked()
        {
            if (ValidateDateForLinkedData())
            {
                foreach (var MyBoolPair in UserDetailBoolFieldValue)
                {
                    // Unticked boxes are left out of the list rather than sent as "off".
                    if (MyBoolPair.Value)
                    {
                        ListOfFieldsValue.Add(new SelectListItem { Text = MyBoolPair.Key.ToString(), Value = "on" });
                    }
                }
                foreach (var MyStringPair in UserDetailStringFieldValue)
                {
                    ListOfFieldsValue.Add(new SelectListItem { Text = MyStringPair.Key.ToString(), Value = MyStringPair.Value == null ? "" : MyStringPair.Value.ToString() });
                }

                try
                {
                    foreach (var MyStringPair in UserDetailTimeFieldValue)
                    {
                        // Searches only direct children of the field list; a key with no match, or
                        // more than one, is sent with a null value through the else branch or the
                        // catch.
                        View viewstring = UserOtherDetails.Children.SingleOrDefault(x => MethodExtensions.IsNotNullOrEmpty(x.ClassId) && x.ClassId.Equals(MyStringPair.Key));
                        if (viewstring.IsNotNull())
                        {
                            CustomTimeEntry TimeEntry = (CustomTimeEntry)viewstring;
                            ListOfFieldsValue.Add(new SelectListItem { Text = MyStringPair.Key, Value = TimeEntry.GetTime() });
                        }
                        else
                        {
                            ListOfFieldsValue.Add(new SelectListItem { Text = MyStringPair.Key, Value = null });
                        }
                    }
                }
                catch (Exception)
                {
                }

                // The record is tagged with the signed-in user name, the community code from
                // LoadData, the loaded LinkedDataId and the field list just built.
                LinkedDataPartialView item = new LinkedDataPartialView();
                item.Username = Settings.UserName;
                item.CommunityCode = communityCode;
                item.CurrentViewString = null;

                item.IsModal = true;
                item.LinkedDataId = UserDetail.LinkedDataId;
                item.ListOfFieldsValue = ListOfFieldsValue;

                UserServices user = new UserServices();
                (((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage as ViewModels.CustomContentPage).ShowPopup(ProgressLoadingView, true);

                string Status = await user.SaveLinkedData(item);
                (((NavigationPage)Xamarin.Forms.Application.Current.MainPage).CurrentPage as ViewModels.CustomContentPage).ClosePopup();

                // Any status other than "success" shows the generic error message and falls
                // through to return false.
                if (Status.ToLower().Equals("success"))
                {
                    Xamarin.Forms.DependencyService.Get<IToastNotification>(DependencyFetchTarget.GlobalInstance).ShowMessage(linkedDataName + " details have been updated");
                    return true;
                }
                else
                {
                    await MethodExtensions.ErrorMessage();
                }
            }
            else
            {
                await (((NavigationPage)Application.Current.MainPage).CurrentPage as ViewModels.CustomContentPage)
                    .DisplayAlert("Warning",
                    "Please select valid date",
                    "Cancel");
            }
            return false;
        }

        /// <summary>
        /// Reuses the single help popup, replacing its text each time before showing it on the
        /// current page.
        /// </summary>
        private void ShowHelpText(string text)
        {
            popupview.HelpLabel.Text = text;
            (((NavigationPage)Application.Current.MainPage).CurrentPage as ViewModels.CustomContentPage).ShowPopup(popupview, 0, 0, true);
        }

        /// <summary>
        /// Also starts a new ListOfFieldsValue, which is why it must run before the other values
        /// are added. Each date field becomes "dd/mm/yyyy" from its three stored parts.
        /// </summary>
        private bool ValidateDateForLinkedData()
        {
            ListOfFieldsValue = new List<SelectListItem>();
            foreach (var Date in UserDetailDateFieldIdValue)
            {
                string Selecteddate = "";
                // All three keys are seeded in LoadData, so the lookups find them; a part that is
                // an empty string is skipped along with its slash.
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[Date.Key + "/dd"]))
                {
                    // Day values from the picker are unpadded, so a one-character day gets a
                    // leading zero. For example day "7", month "03", year "1990" gives
                    // "07/03/1990".
                    if (UserDetailDateFieldValue[Date.Key + "/dd"].Length == 1)
                    {
                        Selecteddate = "0";
                    }
                    Selecteddate = Selecteddate + UserDetailDateFieldValue[Date.Key + "/dd"] + "/";
                }
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[Date.Key + "/mm"]))
                {
                    Selecteddate = Selecteddate + UserDetailDateFieldValue[Date.Key + "/mm"] + "/";
                }
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[Date.Key + "/yyyy"]))
                {
                    Selecteddate = Selecteddate + UserDetailDateFieldValue[Date.Key + "/yyyy"];

                    // The date is added only when the year part is non-empty.
                    ListOfFieldsValue.Add(new SelectListItem { Text = Date.Key, Value = Selecteddate });
                }
            }
            return true;
        }
        #region Fields Event

        /// <summary>
        /// Updates the stored state only for boxes registered in LoadData; unknown ClassIds are
        /// ignored.
        /// </summary>
        private void CheckBoxData_CheckedChanged(object sender, EventArgs<bool> e)
        {
            RenraRix.Controls.CheckBox CheckboxValue = (RenraRix.Controls.CheckBox)sender;
            if (UserDetailBoolFieldValue.ContainsKey(CheckboxValue.ClassId))
            {
                UserDetailBoolFieldValue[CheckboxValue.ClassId] = CheckboxValue.Checked;
            }
        }

        /// <summary>
        /// Copies the entry's text into the string dictionary on focus loss, for registered field
        /// names only.
        /// </summary>
        private void TextBoxLabelEntry_Unfocused(object sender, FocusEventArgs e)
        {
            MyEntry txtValue = (MyEntry)sender;
            if (UserDetailStringFieldValue.ContainsKey(txtValue.ClassId))
            {
                UserDetailStringFieldValue[txtValue.ClassId] = txtValue.Text;
            }
        }
        /// <summary>
        /// Stores the selected item's value, not its title, under the picker's field name.
        /// </summary>
        private void CustomPicker_ItemSelected(object sender, RenraRix.ViewModels.Pickers.ListData e)
        {
            RenraRix.ViewModels.Pickers.CustomListPicker Picker = (RenraRix.ViewModels.Pickers.CustomListPicker)sender;
            if (UserDetailStringFieldValue.ContainsKey(Picker.ClassId))
            {
                UserDetailStringFieldValue[Picker.ClassId] = e.Value;
            }
        }
        /// <summary>
        /// Adds the key if it is missing, so a picker whose id was not seeded still records its
        /// part. The catch swallows a sender that is not a CustomListPicker.
        /// </summary>
        private void DayPicker_ItemSelected(object sender, RenraRix.ViewModels.Pickers.ListData e)
        {
            try
            {
                RenraRix.ViewModels.Pickers.CustomListPicker Picker = (RenraRix.ViewModels.Pickers.CustomListPicker)sender;
                if (UserDetailDateFieldValue.ContainsKey(Picker.ClassId))
                {
                    UserDetailDateFieldValue[Picker.ClassId] = e.Value;
                }
                else
                {
                    UserDetailDateFieldValue.Add(Picker.ClassId, e.Value);
                }
            }
            catch (Exception Ex)
            {

            }
        }
        /// <summary>
        /// Stores the TimeSpan in its default text form. For example 9:30 is stored as "09:30:00",
        /// and the key is added if missing.
        /// </summary>
        private void TimePickerFeild_TimeChanged(object sender, TimeSpan e)
        {
            RenraRix.ViewModels.Pickers.CustomTimePicker txtValue = (RenraRix.ViewModels.Pickers.CustomTimePicker)sender;
            if (UserDetailStringFieldValue.ContainsKey(txtValue.ClassId))
            {
                UserDetailStringFieldValue[txtValue.ClassId] = e.ToString();
            }
            else
            {
                UserDetailStringFieldValue.Add(txtValue.ClassId, e.ToString());
            }
        }

        /// <summary>
        /// Opens the tapped label's ClassId, the link, in a new pushed page.
        /// </summary>
        private void LinkTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            MyLabelWithUnderLine MyLabel = (MyLabelWithUnderLine)sender;
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(new HyperinkURLView(MyLabel.ClassId));
            }
            catch (Exception Ex)
            {
            }
        }

        /// <summary>
        /// The sender is handled as a ListView so its ClassId can be used as the key; the typed or
        /// chosen text replaces the stored value or is added if missing.
        /// </summary>
        private void AutoCompleteTextBox_FocusChanged(object sender, string e)
        {
            ListView txtValue = (ListView)sender;
            if (UserDetailStringFieldValue.ContainsKey(txtValue.ClassId))
            {
                UserDetailStringFieldValue[txtValue.ClassId] = e;
            }
            else
            {
                UserDetailStringFieldValue.Add(txtValue.ClassId, e);
            }
        }

        /// <summary>
        /// Joins the selected titles with commas, the same format LoadData splits when restoring.
        /// For example ["Red","Blue"] is stored as "Red,Blue".
        /// </summary>
        private void CustomMultiItemListPicker_ItemsSelected(object sender, List<string> e)
        {
            try
            {
                CustomMultiItemListPicker Picker = (CustomMultiItemListPicker)sender;
                string Values = string.Join(",", e);
                if (UserDetailStringFieldValue.ContainsKey(Picker.ClassId))
                {
                    UserDetailStringFieldValue[Picker.ClassId] = Values;
                }
                else
                {
                    UserDetailStringFieldValue.Add(Picker.ClassId, Values);
                }
            }
            catch (Exception Ex)
            {

            }
        }
        #endregion
    }

}
