/*
 * Collects one or more team entries for a group-play signup, then either submits them to the
 * signup service or hands them to the payment page. Each tap on the add icon asks the server for a
 * row model through GetTeamDetailRow, stores the result in Model, and has AddNewTeamRow build that
 * row's controls with the row number as their ClassId. Event handlers write the user's choices
 * into dictionaries keyed by the row number, or by a "fieldName|row|*" key for the extra data
 * fields. SignupButton_Clicked walks rows 0 to Index-1, reads those dictionaries back, validates
 * them and fills Model.GroupPlayInput.TeamDetails. Index is both the count of built rows and the
 * number the next row will get.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RenraRix.Common;
using RenraRix.Common.Models.Community;
using RenraRix.Common.Models.GroupPlay;
using RenraRix.Controls;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.Pickers;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;

namespace RenraRix
{
    public class TeamSignupEnterTeamDetail : CustomContentPage
    {

        /// <summary>
        /// Public header shown above the scrolling form. It is built in the constructor with a
        /// back-navigation header type.
        /// </summary>
        public HeaderView MyHeader;
        /// <summary>
        /// Busy popup shown while a row model is fetched or the direct signup call runs.
        /// </summary>
        LoadingView ProgressLoadingView;
        /// <summary>
        /// Replaced by every row request, so at signup it holds the model from the last fetch. Its
        /// TeamDetails list is rebuilt from the dictionaries before it is sent.
        /// </summary>
        DisplayGroupPlayManagerView Model;

        /// <summary>
        /// Row counter. AddNewTeamRow tags controls and dictionary keys with Index.ToString(), and
        /// the add handler then increments it. The remove handler decrements it. The signup loop
        /// treats it as the number of rows.
        /// </summary>
        int Index = 0;

        private const string GeneralCategoryKey = "general";

        /// <summary>
        /// Passed through to the submitted GroupPlayInput and to the payment move model.
        /// </summary>
        string GroupPlayManagerId { get; set; }
        string GroupPlayId { get; set; }
        /// <summary>
        /// Chooses the signup route. When true, the payment page handles the signup. When false,
        /// TeamSignup is called directly.
        /// </summary>
        bool EnablePayGate { get; set; }

        /// <summary>
        /// Passed on to the payment model as EnableOfflinePayments.
        /// </summary>
        bool enableOfflinePayments{get;set;}

        // For payment

        double Amount { get; set; }

        /// <summary>
        /// Date parts of the most recent saved date field that was prefilled. They are shared by
        /// all date fields of all rows, and each prefill overwrites them.
        /// </summary>
        string Date;
        string Month;
        string Year;
        /// <summary>
        /// Read from the first row's response only. UpdateTeamName uses them to decide which text
        /// goes before and after the free-text name.
        /// </summary>
        CustomNaming CustomSuffix, CustomPrefix;
        /// <summary>
        /// Per-row selections keyed by the row number string. AddNewTeamRow seeds each key with
        /// null, so the signup loop can read every index below Index without a missing-key
        /// exception.
        /// </summary>
        Dictionary<string, ListData> CategoryPickerListData = new Dictionary<string, ListData>();
        Dictionary<string, ListData> TeamTypePickerListData = new Dictionary<string, ListData>();
        Dictionary<string, ListData> CaptainPickerListData = new Dictionary<string, ListData>();
        Dictionary<string, ListData> ExistingTeamPickerListData = new Dictionary<string, ListData>();
        /// <summary>
        /// TeamName holds the raw text typed for each row. ResultantTeamName holds the composed
        /// name that UpdateTeamName built from it.
        /// </summary>
        Dictionary<string, string> TeamName = new Dictionary<string, string>();
        Dictionary<string, string> ResultantTeamName = new Dictionary<string, string>();
        /// <summary>
        /// Set once, when row 0 is fetched. They decide whether a new team must have a category or
        /// a type before signup.
        /// </summary>
        bool TeamCatRequired, TeamTypeRequired;

        // Data for extra fields
        Dictionary<string, bool> UserDetailBoolFieldValue = new Dictionary<string, bool>();
        /// <summary>
        /// Text, number and list values of extra fields, keyed by FieldKey. Multi-select values are
        /// joined with "|".
        /// </summary>
        Dictionary<string, string> UserDetailStringFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Date field parts, keyed by the field key plus "/dd", "/mm" or "/yyyy". The value of each
        /// key is the chosen picker Value.
        /// </summary>
        Dictionary<string, string> UserDetailDateFieldValue = new Dictionary<string, string>();
        /// <summary>
        /// Registers every date field key (mapped to itself) so that ValidateDate knows which key
        /// triples to assemble.
        /// </summary>
        Dictionary<string, string> UserDetailDateFieldIdValue = new Dictionary<string, string>();
        /// <summary>
        /// Extra field definitions of each row, keyed by the integer row number. Only rows whose
        /// model had such fields get an entry.
        /// </summary>
        Dictionary<int, List<TeamLinkedDataInputField>> TeamsLinkedData = new Dictionary<int, List<TeamLinkedDataInputField>>();
        string PaymentRecipient { get; set; }
        string PaymentRecipientId { get; set; }
        /// <summary>
        /// Sent to the payment page as the member's current balance.
        /// </summary>
        double MemberBalanceForMerchant { get; set; }
        string StripePublishableKey { get; set; }
        /// <summary>
        /// Assembled "dd/MM/yyyy" date strings keyed by field key. The signup loop resets it for
        /// each row and fills it through ValidateDate.
        /// </summary>
        Dictionary<string, string> ListOfDateFieldsValue = new Dictionary<string, string>();
        string Category { get; set; }
        string GroupPlayManagerName { get; set; }
        /// <summary>
        /// Holds one MainLayout per row in row order, so its child count tracks the rows that exist
        /// on screen.
        /// </summary>
        StackLayout FormContent = new StackLayout
        {
            Spacing = 5,
            Padding = 0,
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
        };
        /// <summary>
        /// Two equal-width columns for the Cancel and Sign Up buttons.
        /// </summary>
        Grid ButtonGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } },
            RowSpacing = 0,
            ColumnSpacing = 5,
            Padding = 5
        };
        /// <summary>
        /// Two auto-width columns for the add and remove icons.
        /// </summary>
        Grid AddRemoveGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) } },
            RowSpacing = 0,
            ColumnSpacing = 5,
            Padding = 5
        };



        MyButton BackButton = new MyButton()
        {
            Text = "Cancel",
            Style = CustomStyles.SaveButtonStyleforTeam,
            BackgroundColor = CustomColors.CustomBlueHex,
            TextColor = Color.White,
            FontSize = CustomFonts.H7
        };
        MyButton SignupButton = new MyButton()
        {
            Style = CustomStyles.SaveButtonStyleforTeam,
            Text = "Sign Up",
            FontSize = CustomFonts.H7
        };
        MyImage AddIcon = new MyImage
        {
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex),
            Source = CustomImages.AddButtonImageSource,
            HeightRequest = 30,
            WidthRequest = 30,
            HorizontalOptions = LayoutOptions.Center
        };
        /// <summary>
        /// Hidden until a second row exists, so the remove tap cannot take away the only row.
        /// </summary>
        MyImage RemoveIcon = new MyImage
        {
            TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
            Source = CustomImages.MinusImageSource,
            HeightRequest = 30,
            WidthRequest = 30,
            HorizontalOptions = LayoutOptions.Center,
            IsVisible = false
        };
        /// <summary>
        /// Its text is set by AddNewTeamRow from the team title setting, for example "Add Team".
        /// </summary>
        MyLabel TitleLable = new MyLabel
        {
            Style = CustomStyles.MyHeaderLabelStyle,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalOptions = LayoutOptions.Start,
            TextColor = CustomColors.CustomBlueHex,
            Margin = new Thickness(5, 8, 5, 5)
        };

        /// <summary>
        /// Falls back to DateTime.MinValue when the constructor gets null. It is used only in the
        /// pay-gate route.
        /// </summary>
        DateTime GroupPlayDate;
        /// <summary>
        /// Stores the signup parameters, wires the buttons and icons, and builds the page shell
        /// around an empty FormContent. No row exists yet; OnAppearing adds the first one.
        /// </summary>
        public TeamSignupEnterTeamDetail(string _GroupPlayManagerId, string _GroupPlayId, bool _EnablePayGate, double _Amount, string _PaymentRecipient, string _PaymentRecipientId, double _MemberBalanceForMerchant, string _StripePublishableKey, string _Category, string _GroupPlayManagerName, DateTime? _GroupPlayDate, bool enableOfflinePayments)
        {
            MyHeader = new HeaderView(MyHeaderType.AfterSelectCommunityWithBack, "");
            ProgressLoadingView = new LoadingView("Loading");
            GroupPlayManagerId = _GroupPlayManagerId;
            GroupPlayId = _GroupPlayId;
            EnablePayGate = _EnablePayGate;
            PaymentRecipient = _PaymentRecipient;
            PaymentRecipientId = _PaymentRecipientId;
            MemberBalanceForMerchant = _MemberBalanceForMerchant;
            StripePublishableKey = _StripePublishableKey;
            Amount = _Amount;
            Category = _Category;
            // GetValueOrDefault turns a null date into DateTime.MinValue, and that value is later
            // formatted into the move model and set as the payment event date.
            GroupPlayDate = _GroupPlayDate.GetValueOrDefault();
            GroupPlayManagerName = _GroupPlayManagerName;
            this.enableOfflinePayments=enableOfflinePayments;
            Model = new DisplayGroupPlayManagerView();
            TapGestureRecognizer AddTGR = new TapGestureRecognizer();
            AddTGR.Tapped += AddTGR_Tapped;
            TapGestureRecognizer RemoveTGR = new TapGestureRecognizer();
            RemoveTGR.Tapped += RemoveTGR_Tapped;
            AddIcon.GestureRecognizers.Add(AddTGR);
            // Cancel leaves the page without submitting anything.
            BackButton.Clicked += (object sender, EventArgs e) => { Application.Current.MainPage.Navigation.PopAsync(); };
            SignupButton.Clicked += SignupButton_Clicked;
            RemoveIcon.GestureRecognizers.Add(RemoveTGR);
            ButtonGrid.Children.Add(BackButton, 0, 0);
            ButtonGrid.Children.Add(SignupButton, 1, 0);
            AddRemoveGrid.Children.Add(AddIcon, 0, 0);
            AddRemoveGrid.Children.Add(RemoveIcon, 1, 0);
            StackLayout Content = new StackLayout
            {
                Children = {
                    TitleLable,
                    new SeparatorView(),
                    FormContent,
                    AddRemoveGrid,
                    new SeparatorView(),
                    ButtonGrid
                },
                BackgroundColor = Color.White
            };
            ScrollView scrollView = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = {
                        Content
                    },
                    Spacing = 0,
                    Padding = 0
                }
            };
            PageContent = new StackLayout
            {
                Children = { MyHeader, scrollView },
                Spacing = 0
            };
            UpdateContent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The first appearance requests and adds row 0. Later appearances keep the rows as
            // they are.
            if (Index == 0)
            {
                // The handler ignores sender and arguments, so nulls are accepted here. Because
                // the request is async, Index stays 0 until the response arrives and the row is
                // built.
                AddTGR_Tapped(null, null);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection every time the page stops being shown. This also
            // happens when the payment page is pushed on top of it.
            GC.Collect();
        }

        /// <summary>
        /// Builds the controls of row Index from the current Model and appends them to FormContent.
        /// The caller must set Model first and increment Index afterwards. Any exception is
        /// swallowed, so a failure can leave a partly built row while the caller still counts it.
        /// </summary>
        private void AddNewTeamRow()
        {
            try
            {
                string teamTitleString = "Team";
                string categorySingleString = "Category";
                string teamType = "Team Type";
                string teamCaptain = "Captain";
                // Each label falls back to a default word when the setting is empty. With
                // TeamTitleString "Squad", for example, the buttons read "Create A New Squad" and
                // "Select Existing Squad".
                if (Model.Settings.TeamCaptainSingleString.IsNotNullAndEmpty())
                {
                    teamCaptain = Model.Settings.TeamCaptainSingleString;
                }
                if (Model.Settings.TeamTitleString.IsNotNullAndEmpty())
                {
                    teamTitleString = Model.Settings.TeamTitleString;
                }
                if (Model.Settings.TeamCategorySingleString.IsNotNullAndEmpty())
                {
                    categorySingleString = Model.Settings.TeamCategorySingleString;
                }
                if (Model.Settings.TeamTypeSingleString.IsNotNullAndEmpty())
                {
                    teamType = Model.Settings.TeamTypeSingleString;
                }
                TitleLable.Text = "Add " + teamTitleString;
                // Starts hidden so that the existing-team picker shows first. The two buttons swap
                // the visibility of this layout and ExistingTeamLayout. Validation finds this
                // layout through its ClassId.
                StackLayout NewTeamLayout = new StackLayout
                {
                    IsVisible = false,
                    Padding = 10,
                    ClassId = Index.ToString()
                };
                StackLayout ExistingTeamLayout = new StackLayout();
                // TeamDetailLayout has no ClassId. Validation reaches it as the frame's Content,
                // not by searching for it.
                StackLayout TeamDetailLayout = new StackLayout
                {
                    Children = { ExistingTeamLayout, NewTeamLayout },
                    Spacing = 0,
                    Padding = 0
                };

                // Outer container of one row. Validation finds it among the FormContent children
                // by its row-number ClassId.
                StackLayout MainLayout = new StackLayout
                {
                    Padding = new Thickness(5, 0, 5, 5),
                    Spacing = 5,
                    ClassId = Index.ToString()
                };

                MyButton CreateNewTeamButton = new MyButton
                {
                    Style = CustomStyles.SaveButtonStyle,
                    Text = "Create A New " + teamTitleString,
                    HorizontalOptions = LayoutOptions.Fill,
                    ClassId = Index.ToString(),
                };
                MyButton SelectExistingTeamButton = new MyButton
                {
                    Style = CustomStyles.SaveButtonStyle,
                    Text = "Select Existing " + teamTitleString,
                    HorizontalOptions = LayoutOptions.Fill,
                    ClassId = Index.ToString(),
                };
                CustomListPicker ExistingTeamPicker = new CustomListPicker("Existing " + teamTitleString)
                {
                    ClassId = Index.ToString()
                };
                CustomListPicker CategoryPicker = new CustomListPicker(categorySingleString)
                {
                    ClassId = Index.ToString()
                };
                AutoCompleteTextBox CaptainPicker = new AutoCompleteTextBox()
                {
                    ClassId = Index.ToString(),
                    PlaceHolder = teamCaptain
                };
                CustomListPicker TeamTypePicker = new CustomListPicker(teamType)
                {
                    ClassId = Index.ToString()
                };
                MyEntry TeamNameEntry = new MyEntry
                {
                    Placeholder = teamTitleString + " name",
                    Style = CustomStyles.MyEntryStyle,
                    ClassId = Index.ToString()
                };


                MyLabel ExistingText = new MyLabel
                {
                    Text = "OR",
                    Style = CustomStyles.MyLabelStyle,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    ClassId = Index.ToString()
                };
                MyLabel NewText = new MyLabel
                {
                    Text = "OR",
                    Style = CustomStyles.MyLabelStyle,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    ClassId = Index.ToString()
                };

                MyLabel ResultantNamelbl = new MyLabel
                {
                    Style = CustomStyles.MyLabelStyle,
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    ClassId = Index.ToString()
                };

                // Frame around the row. Its ClassId must equal the row number, because Validation
                // looks for it inside MainLayout.
                CustomFrameBorder myFrame = new CustomFrameBorder
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    Padding = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = TeamDetailLayout,
                    BorderWidth = 1,
                    Radius = 10,
                    BorderColor = CustomColors.CustomPBlueHex,

                    ClassId = Index.ToString()
                };

                // Spacer placed above every row except the first.
                BoxView SeparatorLine = new BoxView
                {
                    HeightRequest = 5
                };

                // Seeds every per-row key with null, so that handlers which read the other
                // pickers' entries and the signup loop never hit a missing key. This also resets
                // any values left by a row that was removed and then added again.
                CategoryPickerListData[Index.ToString()] = null;
                TeamTypePickerListData[Index.ToString()] = null;

                CaptainPickerListData[Index.ToString()] = null;
                ExistingTeamPickerListData[Index.ToString()] = null;

                TeamName[Index.ToString()] = null;
                ResultantTeamName[Index.ToString()] = null;

                List<ListData> ExistingTeamListItems = new List<ListData>();
                List<ListData> CategoryListItems = new List<ListData>();
                List<ListData> CaptainListItems = new List<ListData>();
                List<ListData> TeamTypeListItems = new List<ListData>();


                ExistingTeamPicker.ItemSelected += ExistingTeamPicker_ItemSelected;

                // Switches to the new-team form and clears the existing-team choice, so the row is
                // then treated as a new team (ExistingTeamId null) at signup.
                CreateNewTeamButton.Clicked += (object sender, EventArgs e) =>
                {
                    NewTeamLayout.IsVisible = !NewTeamLayout.IsVisible;
                    ExistingTeamLayout.IsVisible = !ExistingTeamLayout.IsVisible;

                    ExistingTeamPickerListData[CreateNewTeamButton.ClassId] = null;
                    ExistingTeamPicker.SetItemValue(null);
                };

                // Switches back to the existing-team picker. The stored existing-team choice stays
                // null until the user picks an item again.
                SelectExistingTeamButton.Clicked += (object sender, EventArgs e) =>
                {
                    NewTeamLayout.IsVisible = !NewTeamLayout.IsVisible;
                    ExistingTeamLayout.IsVisible = !ExistingTeamLayout.IsVisible;
                };
                // All these handlers read the row number from the control's ClassId. A change of
                // category, type or name recomposes the row's name from the three current values
                // and stores it under the row number.
                CategoryPicker.ItemSelected += (object sender, ListData e) =>
                {
                    CustomListPicker picker = (CustomListPicker)sender;
                    CategoryPickerListData[picker.ClassId] = picker.SelectedItem;
                    ResultantNamelbl.Text = UpdateTeamName(picker.SelectedItem, TeamTypePickerListData[picker.ClassId], TeamNameEntry.Text);
                    ResultantTeamName[ResultantNamelbl.ClassId] = ResultantNamelbl.Text;
                };
                // Captain selection comes from the autocomplete box's focus-change event, not from
                // a picker selection event.
                CaptainPicker.FocusChangedWithListData += (object sender, ListData e) =>
                {
                    CaptainPickerListData[CaptainPicker.ClassId] = e;
                };
                TeamTypePicker.ItemSelected += (object sender, ListData e) =>
                {
                    var picker = (CustomListPicker)sender;
                    TeamTypePickerListData[picker.ClassId] = picker.SelectedItem;
                    ResultantNamelbl.Text = UpdateTeamName(CategoryPickerListData[picker.ClassId], picker.SelectedItem, TeamNameEntry.Text);
                    ResultantTeamName[ResultantNamelbl.ClassId] = ResultantNamelbl.Text;

                };

                // Updates on every keystroke, while the Unfocused handler below repeats the same
                // step when the entry loses focus.
                TeamNameEntry.TextChanged += (object sender, TextChangedEventArgs e) =>
                {
                    MyEntry entry = (MyEntry)sender;
                    TeamName[entry.ClassId] = entry.Text;
                    ResultantNamelbl.Text = UpdateTeamName(CategoryPickerListData[entry.ClassId], TeamTypePickerListData[entry.ClassId], TeamNameEntry.Text);
                    ResultantNamelbl.IsVisible = true;
                    ResultantTeamName[ResultantNamelbl.ClassId] = ResultantNamelbl.Text;
                };

                TeamNameEntry.Unfocused += (object sender, FocusEventArgs e) =>
                {
                    MyEntry entry = (MyEntry)sender;
                    TeamName[entry.ClassId] = entry.Text;
                    ResultantNamelbl.Text = UpdateTeamName(CategoryPickerListData[entry.ClassId], TeamTypePickerListData[entry.ClassId], TeamNameEntry.Text);
                    ResultantTeamName[ResultantNamelbl.ClassId] = ResultantNamelbl.Text;
                };

                // Each source list that is null or empty leaves its picker with no items and its
                // stored value null.
                if (Model.ExistingTeams != null && Model.ExistingTeams.Count > 0)
                {
                    ExistingTeamListItems = Model.ExistingTeams.Select(x => new ListData
                    {
                        Title = x.Text,
                        Value = x.Value
                    }).ToList();
                }
                if (Model.Categories != null && Model.Categories.Count > 0)
                {
                    CategoryListItems = Model.Categories.Select(x => new ListData
                    {

                        Title = x.Text,
                        Value = x.Value
                    }).ToList();
                }
                if (Model.AllMembers != null && Model.AllMembers.Count > 0)
                {
                    CaptainListItems = Model.AllMembers.Select(x => new ListData
                    {
                        Title = x.Text,
                        Value = x.Value
                    }).ToList();
                }
                if (Model.TeamTypes != null && Model.TeamTypes.Count > 0)
                {
                    TeamTypeListItems = Model.TeamTypes.Select(x => new ListData
                    {
                        Title = x.Text,
                        Value = x.Value
                    }).ToList();
                }

                ExistingTeamPicker.ItemSource(ExistingTeamListItems);
                CategoryPicker.ItemSource(CategoryListItems);
                CaptainPicker.SetItemSource(CaptainListItems);
                CaptainPicker.LOadControl();
                TeamTypePicker.ItemSource(TeamTypeListItems);
                // The first item of each list is preselected and stored. A row left untouched
                // therefore submits the first existing team, category, captain and type. For
                // example, with categories [Senior, Junior] the row submits Senior.
                if (ExistingTeamListItems.Count > 0)
                {
                    ExistingTeamPicker.SetItemValue(ExistingTeamListItems[0]);
                    ExistingTeamPickerListData[ExistingTeamPicker.ClassId] = ExistingTeamListItems[0];
                }
                if (CategoryListItems.Count > 0)
                {
                    CategoryPicker.SetItemValue(CategoryListItems[0]);
                    CategoryPickerListData[CategoryPicker.ClassId] = CategoryListItems[0];
                }
                if (CaptainListItems.Count > 0)
                {
                    CaptainPicker.Text = CaptainListItems[0].Title;
                    CaptainPickerListData[CaptainPicker.ClassId] = CaptainListItems[0];
                }
                if (TeamTypeListItems.Count > 0)
                {
                    TeamTypePicker.SetItemValue(TeamTypeListItems[0]);
                    TeamTypePickerListData[TeamTypePicker.ClassId] = TeamTypeListItems[0];
                }

                if (Model.Settings.TeamNamingType == TeamNamingType.FreeTextWithNoRestraint || Model.Settings.TeamNamingType == TeamNamingType.FreeTextCategoryType)
                {
                    NewTeamLayout.Children.Add(ResultantNamelbl);
                    NewTeamLayout.Children.Add(TeamNameEntry);
                    if (Model.CompetitionManagementSettings.UseTeamCategories)
                    {
                        NewTeamLayout.Children.Add(CategoryPicker);
                    }

                    if (Model.CompetitionManagementSettings.UseTeamTypes)
                    {
                        NewTeamLayout.Children.Add(TeamTypePicker);
                    }
                }
                else
                if (Model.Settings.TeamNamingType == TeamNamingType.AutoGenerated)
                {
                    NewTeamLayout.Children.Add(ResultantNamelbl);
                    NewTeamLayout.Children.Add(CategoryPicker);
                    NewTeamLayout.Children.Add(TeamTypePicker);
                }


                // The captain box is added for every naming type.
                NewTeamLayout.Children.Add(CaptainPicker);
                if (Model.TeamLinkedDataInputFields.IsNotNullAndEmpty())
                {

                    MyLabel UserDetailLable = new MyLabel
                    {
                        Text = "Additional Data",
                        Style = CustomStyles.MyHeaderLabelStyle,
                        Margin = new Thickness(0, 5, 0, 0)
                    };

                    NewTeamLayout.Children.Add(UserDetailLable);
                    foreach (var field in Model.TeamLinkedDataInputFields)
                    {
                        // Four columns: a wide label column, two auto columns and a fixed 5-unit
                        // gap. The toggle case below replaces these columns.
                        Grid FieldGrid = new Grid
                        {
                            ColumnDefinitions = {
                                new ColumnDefinition
                                {
                                    Width = new GridLength(1, GridUnitType.Star)
                                },
                                new ColumnDefinition
                                {
                                    Width = new GridLength(1, GridUnitType.Auto)
                                },
                                new ColumnDefinition
                                {
                                    Width = new GridLength(5, GridUnitType.Absolute)
                                },
                                new ColumnDefinition
                                {
                                    Width = new GridLength(1, GridUnitType.Auto)
                                }
                            },
                            RowDefinitions ={
                                new RowDefinition{
                                Height =new GridLength(1,GridUnitType.Auto)
                                }
                            },
                            RowSpacing = 0,
                            ColumnSpacing = 5,
                            Padding = 0
                        };

                        string val = field.Label;
                        // Writes the per-row key into the field object taken from Model. For field
                        // "Height" on row 2, required, the key is "Height|2|*". The signup loop
                        // reads the third segment to decide whether the field is required.
                        field.Key = FieldKey(field.FieldName, Index, field.Required);

                        InnerScrollView LabelScrollView = new InnerScrollView
                        {
                        };
                        FormattedString Fullname = new FormattedString();
                        Span fname = new Span { Text = val + " " };
                        fname.TextColor = CustomColors.CustomLabelColor;
                        fname.FontSize = CustomFonts.H7;
                        fname.FontFamily = "Nunito-Regular";
                        Fullname.Spans.Add(fname);
                        // Required fields get a red asterisk after the label text.
                        if (field.Required)
                        {
                            Span asterisk = new Span { Text = "*" };
                            asterisk.TextColor = CustomColors.IXVODEXDarkRed;
                            asterisk.FontSize = CustomFonts.H4;
                            asterisk.FontFamily = "Nunito-SemiBold";
                            Fullname.Spans.Add(asterisk);
                        }

                        MyLabel FLlabel = new MyLabel
                        {
                            Style = CustomStyles.MyLabelStyle,
                            FormattedText = Fullname
                        };

                        // The label sits in a horizontal scroller in column 0, so long labels can
                        // scroll instead of stretching the grid.
                        InnerScrollView InnerScroller = new InnerScrollView();
                        InnerScroller.Content = new StackLayout
                        {
                            Spacing = 0,
                            Padding = 0,
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children = { FLlabel }
                        };
                        InnerScroller.Orientation = ScrollOrientation.Horizontal;
                        LabelScrollView = InnerScroller;
                        FieldGrid.Children.Add(LabelScrollView, 0, 0);
                        if (field.DataType == LinkedDataType.Alphabetical)
                        {
                            // Prefilled with the saved string value, or with "" when no value is
                            // stored.
                            MyEntry FLeditor = new MyEntry
                            {
                                Style = CustomStyles.MyEntryStyle,
                                Text = field?.FieldValue?.StringValue ?? "",
                                ClassId = field.Key,
                                Placeholder = field.Label
                            };
                            FLeditor.TextChanged += TextBoxLabelEntry_TextChanged;
                            // Seeds the key with the prefilled text. TextBoxLabelEntry_TextChanged
                            // only updates keys that already exist.
                            UserDetailStringFieldValue[field.Key] = FLeditor.Text;
                            NewTeamLayout.Children.Add(FieldGrid);
                            NewTeamLayout.Children.Add(FLeditor);

                        }

                        if (field.DataType == LinkedDataType.Integer || field.DataType == LinkedDataType.Decimal)
                        {
                            MyEntry FLeditor = new MyEntry
                            {
                                Style = CustomStyles.MyEntryStyle,
                                ClassId = field.Key,
                                Placeholder = field.Label,
                                Keyboard = Keyboard.Numeric
                            };
                            // The saved number is shown through ToString. When FieldValue is null,
                            // the text is null.
                            if (field.DataType == LinkedDataType.Integer)
                            {
                                FLeditor.Text = field?.FieldValue?.IntegerValue.ToString();
                            }
                            else
                            {
                                FLeditor.Text = field?.FieldValue?.DecimalValue.ToString();
                            }

                            FLeditor.TextChanged += TextBoxLabelEntry_TextChanged;
                            UserDetailStringFieldValue[field.Key] = FLeditor.Text;
                            NewTeamLayout.Children.Add(FieldGrid);
                            NewTeamLayout.Children.Add(FLeditor);

                        }

                        if (field.DataType == LinkedDataType.ItemList)
                        {
                            if (field.IsMultiSelect)
                            {
                                // Multi-select list whose ClassId is the field key, so
                                // CustomMultiItemListPicker_ItemsSelected can store the choice
                                // under that key.
                                var picker = new CustomMultiItemListPicker(field.Label, false, true, "Item(s)", false, false, isCaptain: false, isOfficial: false, false, true, enableAll: true, isTeam: false) { ClassId = field.Key };

                                var listItems = new List<MultiSelectList>();
                                if (field.ValidList.IsNotNullOrEmpty())
                                {
                                    listItems = field.ValidList.Select(x => new MultiSelectList
                                    {
                                        Title = x,
                                        Value = x
                                    }).ToList();
                                }
                                // Items are sorted alphabetically by title, whether or not a valid
                                // list was given.
                                listItems = listItems.OrderBy(x => x.Title).ToList();

                                var userValue = field.FieldValue?.ListValue;
                                if (userValue.IsNotNullAndEmpty())
                                {

                                    // Items whose title matches a saved value are marked selected
                                    // before the list is bound.
                                    listItems = listItems.Select(x =>
                                    {
                                        if (userValue.Any(s => s == x.Title))
                                        {
                                            x.SelectedImageName = CustomImages.InactiveWizardImageSource;
                                            x.IsSelected = true;
                                        }
                                        return x;
                                    }).ToList();
                                }

                                picker.ItemSource(listItems);
                                picker.MultiItemSelected += CustomMultiItemListPicker_ItemsSelected;

                                NewTeamLayout.Children.Add(FieldGrid);
                                NewTeamLayout.Children.Add(picker);
                                // Saved values are stored joined with "|". For example, saved
                                // [Red, Blue] is stored as "Red|Blue"; no saved value gives "".
                                UserDetailStringFieldValue[field.Key] = userValue.IsNotNullAndEmpty() ? string.Join("|", userValue) : string.Empty;
                            }
                            else
                            {

                                var listItems = new List<ListData>();
                                if (field.ValidList.IsNotNullOrEmpty())
                                {
                                    listItems = field.ValidList.Select(x => new ListData
                                    {
                                        Title = x,
                                        Value = x
                                    }).ToList();
                                }
                                listItems = listItems.OrderBy(x => x.Title).ToList();



                                // Single-select list. Only the first saved value is used, both as
                                // the preselected item and as the stored value.
                                CustomListPicker picker = new CustomListPicker(field.Label, null, null, true, null, null, false, false, true, false, false)
                                {
                                    ClassId = field.Key
                                };
                                picker.ItemSource(listItems);
                                var userValue = field.FieldValue?.ListValue;
                                if (userValue.IsNotNullAndEmpty())
                                {
                                    var userItem = new ListData
                                    {
                                        Title = userValue[0],
                                        Value = userValue[0]
                                    };
                                    picker.SetItemValue(userItem);
                                }
                                picker.ItemSelected += CustomPicker_ItemSelected;

                                NewTeamLayout.Children.Add(FieldGrid);
                                NewTeamLayout.Children.Add(picker);
                                UserDetailStringFieldValue[field.Key] = userValue.IsNotNullAndEmpty() ? userValue[0] : string.Empty;
                            }
                        }

                        if (field.DataType == LinkedDataType.DateTime)
                        {
                            Grid DatePickerGrid = new Grid
                            {
                                ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } },
                                ColumnSpacing = 2,
                                RowSpacing = 0
                            };

                            // The three date pickers share the field key and differ only in their
                            // suffix. All three feed DayPicker_ItemSelected, which stores the
                            // picked Value under that suffixed key.
                            CustomListPicker DayPicker = new CustomListPicker("Day")
                            {
                                ClassId = field.Key + "/dd"
                            };
                            CustomListPicker MonthPicker = new CustomListPicker("Month")
                            {
                                ClassId = field.Key + "/mm"
                            };
                            CustomListPicker YearPicker = new CustomListPicker("Year")
                            {
                                ClassId = field.Key + "/yyyy"
                            };

                            DayPicker.ItemSelected += DayPicker_ItemSelected;
                            MonthPicker.ItemSelected += DayPicker_ItemSelected;
                            YearPicker.ItemSelected += DayPicker_ItemSelected;

                            // Laid out year, month, day from left to right.
                            DatePickerGrid.Children.Add(YearPicker, 0, 0);
                            DatePickerGrid.Children.Add(MonthPicker, 1, 0);
                            DatePickerGrid.Children.Add(DayPicker, 2, 0);

                            var ListItems = new List<ListData> { };
                            ListItems.Clear();
                            string monthnuber = null;
                            DateTimeFormatInfo DateFormat = DateTimeFormatInfo.GetInstance(null);
                            // Month values are zero-padded, "01" to "12". The titles are the
                            // current culture's abbreviated month names.
                            for (int i = 1; i <= 12; i++)
                            {
                                if (i < 10)
                                {
                                    monthnuber = "0" + Convert.ToString(i);
                                }
                                else
                                {
                                    monthnuber = Convert.ToString(i);
                                }
                                string month = DateFormat.GetAbbreviatedMonthName(i);
                                ListItems.Add(new ListData { Title = month, Value = monthnuber });
                            }
                            MonthPicker.ItemSource(ListItems);
                            // Local helper that rebuilds the day list as 1..count and clears the
                            // day picker. It also resets the stored day to "01", so any day chosen
                            // before a month or year change is replaced by "01".
                            void CalculatingDays(int count)
                            {
                                var DayItems = new List<ListData> { };
                                DayItems.Clear();

                                DayPicker.SetItemValue(null);
                                UserDetailDateFieldValue[DayPicker.ClassId] = "01";
                                for (int i = 1; i <= count; i++)
                                {
                                    DayItems.Add(new ListData { Title = Convert.ToString(i), Value = Convert.ToString(i) });
                                }
                                DayPicker.ItemSource(DayItems);
                            }

                            // Uses the chosen year, or the current year when none is picked. For
                            // example, month "02" with year 2023 gives DaysInMonth(2023, 2) = 28,
                            // so the days run 1..28. A parse failure leaves the day list
                            // unchanged.
                            void MonthPicker_ItemSelected(object sender, ListData e)
                            {
                                try
                                {
                                    if (YearPicker.SelectedItem == null)
                                    {
                                        CalculatingDays(DateTime.DaysInMonth(Convert.ToInt32(DateTime.Now.Year), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                    }
                                    else
                                    {
                                        CalculatingDays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }

                            // A year change only matters for February, so the day list is rebuilt
                            // only when month "02" is selected. For example, changing the year
                            // from 2023 to 2024 gives 29 days.
                            void YearPicker_ItemSelected(object sender, ListData e)
                            {
                                try
                                {
                                    if (MonthPicker.SelectedItem != null && MonthPicker.SelectedItem.Value.Equals("02"))
                                    {
                                        CalculatingDays(DateTime.DaysInMonth(Convert.ToInt32(YearPicker.SelectedItem.Value), Convert.ToInt32(MonthPicker.SelectedItem.Value)));
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }

                            var ListItemsYear = new List<ListData> { };
                            ListItemsYear.Clear();

                            int Yearcount = 0;
                            // Years run in descending order from 15 years ahead to 100 years back,
                            // 116 entries in all.
                            int _count = DateTime.Now.Year + 15;
                            Yearcount = DateTime.Now.Year - 100;
                            for (int i = _count; i >= Yearcount; i--)
                            {
                                ListItemsYear.Add(new ListData { Title = Convert.ToString(i), Value = Convert.ToString(i) });
                            }
                            YearPicker.ItemSource(ListItemsYear);


                            // Starts with 31 days. The month and year handlers are attached after
                            // this, so they run after DayPicker_ItemSelected has stored the new
                            // month or year.
                            CalculatingDays(31);
                            MonthPicker.ItemSelected += MonthPicker_ItemSelected;

                            YearPicker.ItemSelected += YearPicker_ItemSelected;

                            NewTeamLayout.Children.Add(FieldGrid);
                            NewTeamLayout.Children.Add(DatePickerGrid);
                            // An untouched field stores day "01", month "01" and year "0001".
                            // ValidateDate turns exactly "01/01/0001" into an empty value, so such
                            // a field counts as not filled in.
                            UserDetailDateFieldValue[DayPicker.ClassId] = "01";
                            UserDetailDateFieldValue[MonthPicker.ClassId] = "01";
                            UserDetailDateFieldValue[YearPicker.ClassId] = "0001";

                            DateTime? UserDOB = field.FieldValue.DateValue;
                            if (UserDOB.IsNotNull())
                            {
                                // The day is not zero-padded (for example "5"). ValidateDate adds
                                // the leading zero later. The month uses the "00" format, so March
                                // gives "03".
                                Date = UserDOB.Value.Day.ToString();
                                Month = UserDOB.Value.Month.ToString("00");
                                Year = UserDOB.Value.Year.ToString();

                                int monthnum = Convert.ToInt32(Month);
                                DateTimeFormatInfo myDateInfo2 = DateTimeFormatInfo.GetInstance(null);

                                DayPicker.SetItemValue(new ListData { Title = Date, Value = Date });

                                MonthPicker.SetItemValue(new ListData { Title = myDateInfo2.GetAbbreviatedMonthName(monthnum), Value = Convert.ToString(Month) });
                                YearPicker.SetItemValue(new ListData { Title = Year, Value = Year });

                                UserDetailDateFieldValue[DayPicker.ClassId] = Date;
                                UserDetailDateFieldValue[MonthPicker.ClassId] = Month;
                                UserDetailDateFieldValue[YearPicker.ClassId] = Year;
                            }
                            // Registers the date field so that ValidateDate assembles its three
                            // parts at signup.
                            UserDetailDateFieldIdValue[field.Key] = field.Key;

                        }


                        if (field.DataType == LinkedDataType.ToggleButton)
                        {
                            // Toggle fields start from the saved boolean value.
                            bool CB_UserPrivacy = field.FieldValue.BooleanValue;
                            RenraRix.Controls.CheckBox checkBoxData = new RenraRix.Controls.CheckBox()
                            {
                                Style = CustomStyles.MyCheckBoxStyle,
                                DefaultText = "",
                                ClassId = field.Key,
                                Checked = CB_UserPrivacy
                            };
                            checkBoxData.CheckedChanged += CheckBoxData_CheckedChanged;
                            UserDetailBoolFieldValue[field.Key] = checkBoxData.Checked;

                            // The grid is rebuilt with a checkbox column sized from the icon size
                            // and a star column holding the label. The label scroller added above
                            // is removed.
                            FieldGrid.Children.Clear();
                            FieldGrid.ColumnDefinitions.Clear();
                            FieldGrid.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Width = new GridLength(CustomStyles.MyGridIconSize + 5, GridUnitType.Absolute)
                            });
                            FieldGrid.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Width = new GridLength(1, GridUnitType.Star)
                            });
                            FieldGrid.Children.Add(checkBoxData, 0, 0);
                            FieldGrid.Children.Add(FLlabel, 1, 0);

                            NewTeamLayout.Children.Add(FieldGrid);

                        }
                        // Hidden required-field message. Its ClassId is "Validation|" plus the
                        // field key, for example "Validation|Height|2|*", so Validation can find
                        // and show it.
                        MyLabel FLValidationlabel = new MyLabel
                        {
                            Text = "This field is required",
                            Style = CustomStyles.MyLabelStyle,
                            TextColor = CustomColors.CustomRedHex,
                            ClassId = "Validation|" + field.Key,
                            IsVisible = false
                        };

                        NewTeamLayout.Children.Add(FLValidationlabel);
                        NewTeamLayout.Children.Add(new SeparatorView());
                    }
                    // Keeps this row's field definitions so the signup loop can read back their
                    // values by the keys written above.
                    TeamsLinkedData[Index] = Model.TeamLinkedDataInputFields;
                }

                NewTeamLayout.Children.Add(NewText);
                NewTeamLayout.Children.Add(SelectExistingTeamButton);
                ExistingTeamLayout.Children.Add(ExistingTeamPicker);
                ExistingTeamLayout.Children.Add(ExistingText);
                ExistingTeamLayout.Children.Add(CreateNewTeamButton);
                // Spacer only between rows, never above the first.
                if (Index != 0)
                {
                    MainLayout.Children.Add(SeparatorLine);
                }

                MainLayout.Children.Add(myFrame);
                FormContent.Children.Add(MainLayout);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the chosen existing team under the picker's row number.
        /// </summary>
        private void ExistingTeamPicker_ItemSelected(object sender, ListData e)
        {
            CustomListPicker picker = (CustomListPicker)sender;
            ExistingTeamPickerListData[picker.ClassId] = picker.SelectedItem;
        }

        /// <summary>
        /// Builds the displayed team name from category title, type title and typed text, according
        /// to the naming type. A null category or type adds nothing, because null strings
        /// concatenate as empty. Naming types not handled here give an empty name.
        /// </summary>
        string UpdateTeamName(ListData cat, ListData type, string freeText)
        {
            string teamName = string.Empty;
            string c = cat?.Title;
            string t = type?.Title;
            switch (Model.Settings.TeamNamingType)
            {
                case TeamNamingType.FreeTextWithNoRestraint:

                    teamName = freeText;

                    break;
                case TeamNamingType.FreeTextCategoryType:
                    var Suffix = "";
                    var Prefix = "";
                    #region Prefix

                    // With prefix CategoryAndType, category "Senior" and type "Mixed", the prefix
                    // is "Senior Mixed".
                    switch (CustomPrefix)
                    {
                        case CustomNaming.None:

                            break;
                        case CustomNaming.Category:
                            Prefix = c;
                            break;
                        case CustomNaming.Type:
                            Prefix = t;
                            break;
                        case CustomNaming.CategoryAndType:
                            Prefix = c + " " + t;

                            break;
                        case CustomNaming.TypeAndCategory:
                            Prefix = t + " " + c;

                            break;
                        default:
                            break;
                    }
                    #endregion


                    #region Sufix

                    switch (CustomSuffix)
                    {
                        case CustomNaming.None:
                            break;
                        case CustomNaming.Category:
                            Suffix = c;
                            break;
                        case CustomNaming.Type:
                            Suffix = t;
                            break;
                        case CustomNaming.CategoryAndType:
                            Suffix = c + " " + t;
                            break;
                        case CustomNaming.TypeAndCategory:
                            Suffix = t + " " + c;
                            break;
                        default:
                            break;
                    }
                    #endregion
                    // For example, prefix Category, suffix Type, "Senior", "Mixed" and free text
                    // "Eagles" give "Senior Eagles Mixed". With both None the result is " Eagles
                    // ", which the final Trim turns into "Eagles".
                    teamName = Prefix + " " + freeText + " " + Suffix;
                    break;
                case TeamNamingType.AutoGenerated:
                    // For example, "Senior", "Mixed" and TeamCountSuffix 3 give "Senior Mixed
                    // [3]".
                    teamName = c + " " + t + " [" + Model.CompetitionManagementSettings.TeamCountSuffix.ToString() + "]";
                    break;

                default:
                    break;
            }
            // Trim removes only outer spaces. Inner double spaces, such as those left by an empty
            // free text, stay.
            return teamName.Trim();
        }

        /// <summary>
        /// Requests the model for row Index and, on success, builds that row and increments Index.
        /// Server errors show the first error and add no row. A null response shows a generic
        /// error. Because Model is assigned before these checks, a failed request also replaces the
        /// previous Model.
        /// </summary>
        private async void AddTGR_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The request carries the community id, the current row number, the manager id and
                // the user name.
                GroupPlayServices Services = new GroupPlayServices();
                var TeamDetailRow = new TeamDetailRow
                {
                    Id = Settings.CurrentCommunityIdWithoutCollection,
                    Index = Index,
                    InnerId = GroupPlayManagerId,
                    Username = Settings.UserName
                };

                ShowPopup(ProgressLoadingView, true);

                var res = await Services.GetTeamDetailRow(TeamDetailRow);

                Model = res;

                ClosePopup();

                if (Model != null)
                {
                    if (Model.Errors != null && Model.Errors.Count > 0)
                    {
                        await MethodExtensions.ErrorMessage(null, Model.Errors[0]);
                    }
                    else
                    {
                        // The naming rules are fixed from the first row's response. Later rows
                        // reuse them even if their responses differ.
                        if (Index == 0)
                        {
                            CustomPrefix = Model.CompetitionManagementSettings.CustomPrefix;
                            CustomSuffix = Model.CompetitionManagementSettings.CustomSuffix;
                            TeamCatRequired = false;
                            TeamTypeRequired = false;
                            if (Model.Settings.TeamNamingType == TeamNamingType.FreeTextCategoryType)
                            {
                                TeamCatRequired = CustomPrefix == CustomNaming.Category || CustomPrefix == CustomNaming.CategoryAndType
                                     || CustomPrefix == CustomNaming.TypeAndCategory || CustomSuffix == CustomNaming.Category
                                     || CustomSuffix == CustomNaming.CategoryAndType || CustomSuffix == CustomNaming.TypeAndCategory;
                                TeamTypeRequired = CustomPrefix == CustomNaming.Type || CustomPrefix == CustomNaming.CategoryAndType
                                   || CustomPrefix == CustomNaming.TypeAndCategory || CustomSuffix == CustomNaming.Type
                                   || CustomSuffix == CustomNaming.CategoryAndType || CustomSuffix == CustomNaming.TypeAndCategory;
                            }
                            else if (Model.Settings.TeamNamingType == TeamNamingType.AutoGenerated)
                            {
                                TeamCatRequired = true;
                                TeamTypeRequired = true;
                            }
                        }
                        AddNewTeamRow();
                        Index++;

                    }
                }
                else
                {
                    await MethodExtensions.ErrorMessage(null);
                }
                // Once a second row exists, the remove icon is shown.
                if (FormContent.Children.Count > 1)
                {
                    RemoveIcon.IsVisible = true;
                }
            }
            catch (Exception)
            {
                ClosePopup();
                await MethodExtensions.ErrorMessage(null);
            }
        }

        /// <summary>
        /// Removes the last row's controls and lowers Index. The removed row's dictionary entries
        /// stay, but the signup loop stops below Index and AddNewTeamRow reseeds those keys if that
        /// row number is used again.
        /// </summary>
        private void RemoveTGR_Tapped(object sender, EventArgs e)
        {
            Index--;
            if (FormContent.Children.Count > 0)
            {
                FormContent.Children.RemoveAt(FormContent.Children.Count - 1);
            }
            // With one row left the remove icon is hidden, so the UI cannot remove the last row.
            if (FormContent.Children.Count == 1)
            {
                RemoveIcon.IsVisible = false;
            }
        }

        /// <summary>
        /// Rebuilds TeamDetails from the per-row dictionaries and validates every row. It then
        /// either opens the payment page or calls TeamSignup directly. A missing name or
        /// category/type stops at the first failing row. Missing required extra fields are
        /// collected across all rows first.
        /// </summary>
        private async void SignupButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                Model.GroupPlayInput.TeamDetails = new List<TeamDetail>();
                bool ValidationPassed = true;
                for (int i = 0; i < Index; i++)
                {
                    var teamDetail = new TeamDetail();
                    // These dictionary reads rely on AddNewTeamRow having seeded every key from 0
                    // to Index-1.
                    teamDetail.ExistingTeamId = ExistingTeamPickerListData[i.ToString()]?.Value;
                    teamDetail.Name = TeamName[i.ToString()];
                    teamDetail.CategoryId = CategoryPickerListData[i.ToString()]?.Value;
                    teamDetail.CaptainId = CaptainPickerListData[i.ToString()]?.Value;
                    teamDetail.TeamTypeId = TeamTypePickerListData[i.ToString()]?.Value;
                    teamDetail.ResultantName = ResultantTeamName[i.ToString()];
                    teamDetail.TeamLinkedDataInputFields = new List<TeamLinkedDataInputField>();
                    if (Model.Settings.TeamNamingType != TeamNamingType.AutoGenerated
                        && teamDetail.ExistingTeamId.IsNullOrEmpty() && teamDetail.Name.IsNullOrEmpty())
                    {

                        await DisplayAlert("Warning", "Please fill out the Name field", "Cancel");
                        return;
                    }

                    if (teamDetail.ExistingTeamId.IsNullOrEmpty() && Model.Settings.TeamNamingType != TeamNamingType.FreeTextWithNoRestraint)
                    {

                        // && binds tighter than ||, so this reads (no category and category
                        // required) or (no type and type required).
                        if (teamDetail.CategoryId.IsNullOrEmpty() && TeamCatRequired || teamDetail.TeamTypeId.IsNullOrEmpty() && TeamTypeRequired)
                        {
                            await DisplayAlert("Warning", "A team category/type is needed to add a team", "Cancel");
                            return;
                        }


                    }
                    // Extra data is collected only for new teams. A row that picked an existing
                    // team sends an empty field list.
                    if (TeamsLinkedData.IsNotNullAndEmpty() && teamDetail.ExistingTeamId.IsNullOrEmpty())
                    {
                        List<TeamLinkedDataInputField> TeamLinkedDataInputFields = TeamsLinkedData[i];
                        // Cleared for each row. ValidateDate then refills it for every registered
                        // date field, including those of other rows.
                        ListOfDateFieldsValue = new Dictionary<string, string>();
                        foreach (var field in TeamLinkedDataInputFields)
                        {
                            // Each field gets a fresh value object built from its definition, and
                            // the value read back from the dictionaries is set on it.
                            field.FieldValue = new TeamLinkedDataField(field);
                            if (field.DataType == LinkedDataType.Alphabetical)
                            {
                                var Datacheck = UserDetailStringFieldValue.FirstOrDefault(x => x.Key == field.Key);

                                if (Datacheck.IsNotNull())
                                {
                                    // The third segment of the key is "*" only for required
                                    // fields, as written by FieldKey.
                                    if (Datacheck.Key.Split('|')[2] == "*" && Datacheck.Value.IsNullOrEmpty())
                                    {
                                        Validation(Datacheck.Key, i.ToString());
                                        ValidationPassed = false;
                                    }
                                    field.FieldValue.StringValue = Datacheck.Value;
                                    teamDetail.TeamLinkedDataInputFields.Add(field);
                                }

                            }
                            else if (field.DataType == LinkedDataType.Integer || field.DataType == LinkedDataType.Decimal)
                            {
                                var Datacheck = UserDetailStringFieldValue.FirstOrDefault(x => x.Key == field.Key);

                                if (Datacheck.IsNotNull())
                                {
                                    if (Datacheck.Key.Split('|')[2] == "*" && Datacheck.Value.IsNullOrEmpty())
                                    {
                                        Validation(Datacheck.Key, i.ToString());
                                        ValidationPassed = false;
                                    }

                                    if (Datacheck.Value.IsNotNullOrEmpty() && field.DataType == LinkedDataType.Integer)
                                    {
                                        field.FieldValue.IntegerValue = (int)Convert.ToDouble(Datacheck.Value);
                                    }
                                    else if (Datacheck.Value.IsNotNullOrEmpty() && field.DataType == LinkedDataType.Decimal)
                                    {
                                        field.FieldValue.DecimalValue = Convert.ToDecimal(Datacheck.Value);
                                    }
                                    teamDetail.TeamLinkedDataInputFields.Add(field);
                                }

                            }
                            else if (field.DataType == LinkedDataType.ItemList)
                            {
                                var Datacheck = UserDetailStringFieldValue.FirstOrDefault(x => x.Key == field.Key);

                                if (Datacheck.IsNotNull())
                                {
                                    if (Datacheck.Key.Split('|')[2] == "*" && Datacheck.Value.IsNullOrEmpty())
                                    {
                                        Validation(Datacheck.Key, i.ToString());
                                        ValidationPassed = false;
                                    }

                                    if (Datacheck.Value.IsNotNullAndEmpty())
                                    {
                                        // The "|" joined multi-select string is split back into a
                                        // list. For example, "Red|Blue" becomes [Red, Blue].
                                        field.FieldValue.ListValue = Datacheck.Value.Split('|').ToList();
                                    }
                                    teamDetail.TeamLinkedDataInputFields.Add(field);
                                }
                            }
                            else if (field.DataType == LinkedDataType.DateTime)
                            {
                                // ValidateDate runs at most once per row, at that row's first date
                                // field.
                                if (ListOfDateFieldsValue.IsNullOrEmpty())
                                {
                                    ValidateDate();
                                }
                                var Datacheck = ListOfDateFieldsValue.FirstOrDefault(x => x.Key == field.Key);
                                if (Datacheck.IsNotNull())
                                {
                                    if (Datacheck.Key.Split('|')[2] == "*" && Datacheck.Value.IsNullOrEmpty())
                                    {
                                        Validation(Datacheck.Key, i.ToString());
                                        ValidationPassed = false;
                                    }
                                    if (Datacheck.Value.IsNotNullAndEmpty())
                                    {
                                        // Assembled dates are "dd/MM/yyyy", parsed with the
                                        // invariant culture. For example, "05/03/1990" becomes 5
                                        // March 1990.
                                        field.FieldValue.DateValue = DateTime.ParseExact(Datacheck.Value, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    teamDetail.TeamLinkedDataInputFields.Add(field);
                                }
                            }

                            else if (field.DataType == LinkedDataType.ToggleButton)
                            {
                                var Datacheck = UserDetailBoolFieldValue.FirstOrDefault(x => x.Key == field.Key);

                                if (Datacheck.IsNotNull())
                                {
                                    // A required toggle counts as filled in only when it is
                                    // checked.
                                    if (Datacheck.Key.Split('|')[2] == "*" && !Datacheck.Value)
                                    {
                                        Validation(Datacheck.Key, i.ToString());
                                        ValidationPassed = false;
                                    }
                                    field.FieldValue.BooleanValue = Datacheck.Value;
                                    teamDetail.TeamLinkedDataInputFields.Add(field);
                                }
                            }
                        }
                    }
                    // The row is added even when a required field is missing, because the overall
                    // flag is checked only after every row has been processed.
                    Model.GroupPlayInput.TeamDetails.Add(teamDetail);
                }

                if (!ValidationPassed)
                {
                    await DisplayAlert("Warning", "Please fill out all required fields", "Cancel");
                    return;
                }


                // All four date strings are overwritten with the same fixed literal in the
                // /Date(...)/ form before the model is sent.
                Model.SelectedDate = "/Date(1541010600000)/";
                Model.NextGroupPlay = "/Date(1541010600000)/";
                Model.PreviousGroupPlay = "/Date(1541010600000)/";
                Model.CurrentGroupPlay = "/Date(1541010600000)/";
                Model.GroupPlayInput.GroupPlayManagerId = GroupPlayManagerId;
                Model.GroupPlayInput.Id = GroupPlayId;
                // The picker source lists are set to null, so the model that is sent no longer
                // carries them.
                Model.ExistingTeams = null;
                Model.Categories = null;
                Model.AllMembers = null;
                Model.Username = Settings.UserName;
                Model.Id = Settings.CurrentCommunityIdWithoutCollection;

                // Pay-gate route: the payment page gets a move model and the team signup model.
                // The charge is the per-team Amount times the number of rows; for example, 15.0 ×
                // 3 teams = 45.0.
                if (EnablePayGate)
                {
                    MovePlayers MPModel = new MovePlayers();
                    MPModel.ActionType = "MakeAvailable";
                    MPModel.Category = Category;
                    // Keeps the text after the first "/" of the community id. When there is no
                    // "/", IndexOf returns -1, so Substring(0) keeps the whole id.
                    MPModel.Id = Settings.CurrentCommunityId.Substring(Settings.CurrentCommunityId.IndexOf("/") + 1);
                    MPModel.AvailablePlayers = null;
                    MPModel.GroupPlayId = GroupPlayId;
                    MPModel.GroupPlayManagerId = GroupPlayManagerId;
                    MPModel.Username = Settings.UserName;
                    // The group-play date is formatted with the invariant culture. A null
                    // constructor date gives "01/01/0001 00:00".
                    MPModel.GroupPlayDateTime = GroupPlayDate.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                    MPModel.MakeRefundOnRemove = true;
                    MPModel.EnablePayGate = EnablePayGate;
                    MPModel.GroupPlayManagerName = GroupPlayManagerName;
                    MPModel.IsLadderSignup = Model.IsLadderSignup;
                    MPModel.ActivityType = Model.ActivityType;
                    MakePaymentModel makePaymentModel = new MakePaymentModel
                    {
                        RoutInfo = "GroupPlay",
                        MerchantId = PaymentRecipientId,
                        MerchantName = PaymentRecipient,
                        StripeKey = StripePublishableKey,
                        ChargeAmount = Amount * Model.GroupPlayInput.TeamDetails.Count(),
                        CurrentBalance = MemberBalanceForMerchant,
                        EventName = GroupPlayManagerName,
                        EventDate = GroupPlayDate,
                        EnableOfflinePayments = enableOfflinePayments
                    };
                    // The push is not awaited, so this handler returns while the payment page is
                    // opening.
                    Application.Current.MainPage.Navigation.PushAsync(new MakePayment(makePaymentModel, null, MPModel, _IsTeamSignup: true, _TeamSignupDetail: Model));
                }

                else
                {
                    GroupPlayServices Services = new GroupPlayServices();

                    ShowPopup(ProgressLoadingView, true);
                    var res = await Services.TeamSignup(Model);
                    ClosePopup();

                    // A result of 0 means success. The manager view is flagged for refresh and
                    // this page is closed; any other result shows a generic error.
                    if (res == 0)
                    {
                        MethodExtensions.RefreshGroupPlayManager = true;
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        await MethodExtensions.ErrorMessage(null);
                    }
                }

            }
            catch (Exception)
            {
                ClosePopup();
                await MethodExtensions.ErrorMessage(null);
            }
        }
        /// <summary>
        /// Only keys seeded in AddNewTeamRow are updated. An entry whose key was never seeded
        /// changes nothing.
        /// </summary>
        private void TextBoxLabelEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            MyEntry editor = (MyEntry)sender;
            if (UserDetailStringFieldValue.ContainsKey(editor.ClassId))
            {
                UserDetailStringFieldValue[editor.ClassId] = editor.Text;
            }
        }

        /// <summary>
        /// Stores the picked item's Value under the picker's field key, again only when the key was
        /// seeded.
        /// </summary>
        private void CustomPicker_ItemSelected(object sender, ListData e)
        {
            CustomListPicker picker = (CustomListPicker)sender;
            if (UserDetailStringFieldValue.ContainsKey(picker.ClassId))
            {
                UserDetailStringFieldValue[picker.ClassId] = e.Value;
            }
        }

        /// <summary>
        /// Shared by the day, month and year pickers. The suffix in the ClassId decides which date
        /// part is written. Unlike the text handlers, it adds a key that is missing.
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
        /// Stores the new checked state under the field key, only when the key was seeded.
        /// </summary>
        private void CheckBoxData_CheckedChanged(object sender, EventArgs<bool> e)
        {
            RenraRix.Controls.CheckBox checkbox = (RenraRix.Controls.CheckBox)sender;
            if (UserDetailBoolFieldValue.ContainsKey(checkbox.ClassId))
            {
                UserDetailBoolFieldValue[checkbox.ClassId] = checkbox.Checked;
            }
        }

        /// <summary>
        /// Turns each registered date field's three parts into a "dd/MM/yyyy" string in
        /// ListOfDateFieldsValue. For example, day "5", month "03" and year "1990" give
        /// "05/03/1990". A field that is never touched gives "01/01/0001", which is stored as "". A
        /// field's entry is added only when its year part is non-empty.
        /// </summary>
        private Dictionary<string, string> ValidateDate()
        {
            foreach (var UserDetailField in UserDetailDateFieldIdValue)
            {
                string DOB = "";
                // All three suffixed keys must exist, because the indexer throws otherwise.
                // AddNewTeamRow seeds them for every date field it registers.
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[UserDetailField.Key + "/dd"]))
                {
                    if (UserDetailDateFieldValue[UserDetailField.Key + "/dd"].Length == 1)
                    {
                        DOB = "0";
                    }
                    DOB = DOB + UserDetailDateFieldValue[UserDetailField.Key + "/dd"] + "/";
                }
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[UserDetailField.Key + "/mm"]))
                {
                    DOB = DOB + UserDetailDateFieldValue[UserDetailField.Key + "/mm"] + "/";
                }
                if (!string.IsNullOrEmpty(UserDetailDateFieldValue[UserDetailField.Key + "/yyyy"]))
                {
                    DOB = DOB + UserDetailDateFieldValue[UserDetailField.Key + "/yyyy"];
                    if (DOB.IsNotNullAndEmpty() &&
                        DOB == "01/01/0001")
                    {
                        DOB = string.Empty;
                    }

                    // Add throws on a duplicate key. The signup loop clears the dictionary before
                    // each call, and the keys come from a dictionary, so they are unique.
                    ListOfDateFieldsValue.Add(UserDetailField.Key, DOB);
                }
            }
            return ListOfDateFieldsValue;
        }


        /// <summary>
        /// Joins the chosen values with "|" and stores them under the picker's field key, adding
        /// the key if it is missing. For example, [Red, Blue] is stored as "Red|Blue".
        /// </summary>
        private void CustomMultiItemListPicker_ItemsSelected(object sender, List<string> e)
        {
            try
            {
                var multiListPicker = (CustomMultiItemListPicker)sender;
                var value = string.Join("|", e);
                if (UserDetailStringFieldValue.ContainsKey(multiListPicker.ClassId))
                {
                    UserDetailStringFieldValue[multiListPicker.ClassId] = value;
                }
                else
                {
                    UserDetailStringFieldValue.Add(multiListPicker.ClassId, value);
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Builds the per-row key of an extra field. For example, ("Shirt", 2, true) gives
        /// "Shirt|2|*" and ("Shirt", 2, false) gives "Shirt|2|". Splitting on '|' yields three
        /// segments, and the third marks a required field.
        /// </summary>
        private string FieldKey(string fieldName, int index, bool required)
        {
            if (required)
            {
                return $"{fieldName}|{index}|*";
            }
            return $"{fieldName}|{index}|";
        }

        /// <summary>
        /// Shows a row's "This field is required" label. It walks FormContent to MainLayout, then
        /// to the frame, then to the frame's Content, then to NewTeamLayout, matching each step by
        /// the row-number ClassId, and finally matches "Validation|" plus the key. If any step
        /// finds nothing, the null-conditional chain leaves the label unchanged.
        /// </summary>
        private void Validation(string key, string index)
        {
            try
            {

                key = "Validation|" + key;
                // The ClassId check skips children that have no ClassId, such as separators and
                // layouts without one.
                var rootStackLayout = (StackLayout)FormContent.Children.FirstOrDefault(x => x.ClassId.IsNotNullAndEmpty() && x.ClassId == index);
                var Framelayout = (StackLayout)((CustomFrameBorder)rootStackLayout?.Children?.FirstOrDefault(x => x.ClassId.IsNotNullAndEmpty() && x.ClassId == index))?.Content;
                var newTeamLayout = (StackLayout)(Framelayout?.Children?.FirstOrDefault(x => x.ClassId.IsNotNullAndEmpty() && x.ClassId == index));
                var ValidationField = newTeamLayout?.Children?.FirstOrDefault(x => x.ClassId.IsNotNullAndEmpty() && x.ClassId == key);
                if (ValidationField.IsNotNull())
                {
                    ValidationField.IsVisible = true;
                }
            }
            catch (Exception c)
            {
                ExceptionHelper.CommanException(c);
            }
        }
    }
}
