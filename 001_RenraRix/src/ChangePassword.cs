/*
 * Builds a change-password form with three masked entries for the current, new and confirmed
 * password, and submits them for the user stored in Settings.UserName. The constructor assembles
 * the header, an icon-and-entry grid and a button inside a scroll view, then hands the layout to
 * the base page through PageContent. On a click, the entries are copied into a
 * ChangePasswordInputModel and checked locally by ChangePasswordUtility.Validate. Only input that
 * passes is sent to UserServices.ChangePassword, while the shared loading popup is shown. A
 * "Success" reply stores the new password in Settings and leaves the page; any other reply text is
 * shown as an alert.
 */
using System;
using Xamarin.Forms;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    public class ChangePassword : ViewModels.CustomContentPage
    {
        /// <summary>
        /// One loading view is created per page and reused for every ShowPopup call.
        /// </summary>
        LoadingView ProgressLoadingView = null;
        HeaderView MyHeader;
        HeaderWithLableView LabelHeaderView;
        MyEntry CurrentPasswrodTextbox;
        MyEntry NewPasswordTextbox;
        MyEntry ConfirmPasswordTextbox;
        MyButton ChangePasswordButton;
        /// <summary>
        /// Three separate image instances are needed because a view can sit in only one place in
        /// the grid; each marks one of the three password rows.
        /// </summary>
        MyImage PasswordIcon, CPasswordIcon, CurrentPasswordIcon;
        public ChangePassword()
        {
            ProgressLoadingView = new LoadingView("Loading");

            MyHeader = new HeaderView(MyHeaderType.AfterLoginWithBack, "");
            LabelHeaderView = new HeaderWithLableView();

            CurrentPasswrodTextbox = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Placeholder = "Current Password",
                IsPassword = true
            };

            NewPasswordTextbox = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Placeholder = "New Password",
                IsPassword = true
            };

            ConfirmPasswordTextbox = new MyEntry
            {
                Style = CustomStyles.MyEntryStyle,
                Placeholder = "Confirm New Password",
                IsPassword = true

            };

            ChangePasswordButton = new MyButton
            {
                Text = "Change Password",
                Style = CustomStyles.SaveButtonStyle,
            };

            // The tint is taken from the second theme colour held in Settings, with the green hex
            // passed as the alternative value. It is read once here, so a later change of that
            // setting does not recolour this page.
            PasswordIcon= new MyImage
            {
              TintColor=CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
              Source=CustomImages.PasswordImageSource,
              Margin=7,
            };

            CPasswordIcon = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.PasswordImageSource,
                Margin = 7,
            };


            CurrentPasswordIcon = new MyImage
            {
                TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, CustomColors.CustomGreenColorHex),
                Source = CustomImages.PasswordImageSource,
                Margin = 7,
            };

            LabelHeaderView.HeaderlblText.Text = "Change Password";
            LabelHeaderView.HeaderlblText.Style = CustomStyles.MyLabelFooterFontStyle;
            LabelHeaderView.LeftImageStack.IsVisible = false;


            Grid PasswordGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(CustomStyles.LabelAndNextIconCellIconViewWidth, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(CustomStyles.NameDescriptionNameLabelWidth, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) }
                },
                Style = CustomStyles.FormGridStyle
            };



            // Column 0 is a fixed margin, column 1 holds the icon (icon size plus 5), column 2
            // stretches to take the entry, and column 3 is a 5-unit right margin. Rows are created
            // implicitly by the Children.Add calls below, 10 apart.
            Grid PasswordFormGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(CustomStyles.LabelAndNextIconCellIconViewWidth, GridUnitType.Absolute)},
                    new ColumnDefinition { Width = new GridLength(CustomStyles.MyGridIconSize+5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                },
                Style = CustomStyles.FormGridStyle,
                RowSpacing=10,
                Padding=new Thickness(0,10,0,0)
            };

            MyLabel CPasswordLabel = new MyLabel
            {
                Text = "Current Password",
                Style = CustomStyles.MyLabelStyle
            };

            MyLabel PasswordLabel = new MyLabel
            {
                Text = "New Password",
                Style = CustomStyles.MyLabelStyle
            };


            MyLabel CnfmPasswordLabel = new MyLabel
            {
                Text = "Confirm New Password",
                Style = CustomStyles.MyLabelStyle
            };




            BoxView dayAddressIcon = new BoxView
            {
                Style = CustomStyles.FormsTitleNameBlueIconViewStyle
            };

            BoxView dobAddressIcon = new BoxView
            {
                Style = CustomStyles.FormsTitleNameBlueIconViewStyle
            };


            BoxView portalAddressIcon = new BoxView
            {
                Style = CustomStyles.FormsTitleNameBlueIconViewStyle
            };




            // Children.Add takes the column before the row, so each icon goes to column 1 and its
            // entry to column 2, giving rows 0, 1 and 2 for the current, new and confirmed
            // password.
            PasswordFormGrid.Children.Add(CurrentPasswordIcon, 1, 0);
            PasswordFormGrid.Children.Add(CurrentPasswrodTextbox, 2, 0);
            PasswordFormGrid.Children.Add(PasswordIcon, 1, 1);
            PasswordFormGrid.Children.Add(NewPasswordTextbox, 2, 1);
            PasswordFormGrid.Children.Add(CPasswordIcon, 1, 2);
            PasswordFormGrid.Children.Add(ConfirmPasswordTextbox, 2, 2);
           

            StackLayout buttonStackPassword = new StackLayout
            {
                Children = { ChangePasswordButton },
                Spacing = 5,
                Padding = new Thickness(25,20,25, 0)
            };


            ScrollView SignContent = new ScrollView
            {
                Content = new StackLayout
                {
                    Children = { LabelHeaderView, PasswordFormGrid, buttonStackPassword },
                    Spacing = 0,
                    Padding = 0
                },
            };


            ChangePasswordButton.Clicked += ChangePasswordButton_Clicked;
            StackLayout ViewStack = new StackLayout
            {
                Children = { MyHeader, SignContent },
                Spacing = 0,
                BackgroundColor = Xamarin.Forms.Color.White
            };

            // The finished layout is handed to the base page through PageContent before
            // UpdateContent is called.
            PageContent = ViewStack;

            UpdateContent();

            Content.SizeChanged += (sender, e) =>
            {

            };
        }




        async void ChangePasswordButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The model is filled straight from the entries with no trimming or checks of its
                // own; all checks are left to Validate.
                ChangePasswordInputModel inputModel = new ChangePasswordInputModel();
                inputModel.CurrentUser = Settings.UserName;
                inputModel.OldPassword = CurrentPasswrodTextbox.Text;
                inputModel.NewPassword = NewPasswordTextbox.Text;
                inputModel.ConfirmNewPassword = ConfirmPasswordTextbox.Text;

                // Validate returns the literal "Success" when the input passes. Any other string
                // is treated as a message for the user and shown unchanged in the alert below,
                // without contacting the server.
                var validmodel = ChangePasswordUtility.Validate(inputModel);
                if (validmodel == "Success")
                {
                    UserServices service = new UserServices();
                    string result = "";
                    ShowPopup(ProgressLoadingView, true);
                    // The finally block closes the popup whether the request returns or throws, so
                    // a failed call does not leave the loading view over the page; the exception
                    // then reaches the outer catch.
                    try
                    {
                        result = await service.ChangePassword(inputModel);
                    }
                    finally
                    {
                        ClosePopup();
                    }

                    // The service also reports its outcome as a string: "Success" means the change
                    // went through, and anything else is error text to display.
                    if (result == "Success")
                    {
                        // The stored password is replaced only after the server confirms, so
                        // Settings keeps the old value when the change is refused or throws.
                        Settings.Password = NewPasswordTextbox.Text;
                        await DisplayAlert("Change Password", "Your password has been changed.", "OK");
                        Application.Current.MainPage.Navigation.PopAsync();
                    }
                    else
                    {
                        await DisplayAlert("Change Password", result, "Cancel");
                    }

                }
                else
                {
                    await DisplayAlert("Change Password", validmodel, "Cancel");
                }
            }
            catch (Exception)
            {
                // Any exception from building the model, validating or calling the service ends
                // here with one generic message, so the user never sees exception details.
                DisplayAlert("Change Password", "Sorry!! server is busy.", "Cancel");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            GC.Collect();
        }
    }
}
