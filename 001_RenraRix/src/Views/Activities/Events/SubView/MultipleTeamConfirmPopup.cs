/*
 * Shows a centred popup card that asks how many teams to add for an event category and hands the
 * answer back to the caller. LoadData fills the labels from a model and must run before Continue
 * is pressed, because the Continue handler writes the count into that same model. Typed text is
 * filtered to digits, and Continue is enabled only for a non-empty value other than a lone "0".
 * Continue parses the count and raises Success. Cancel closes the popup through the current page.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RenraRix.Common;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace RenraRix.Views.Activities.Events.SubView
{
    public class MultipleTeamConfirmPopup : ContentView
    {

        #region Member
        MyLabel lblHeader;
        MyLabel lblcategoryHeader;
        MyLabel lblPrice;
        MyLabel lblConfirmMsg;
        MyLabel lblWarningMsg;
        MyLabel lblMultipleTeamWarning;
        MyEntry entTeamCount;
        MyButton btnCancel;
        MyButton btnContinue;
        Grid gridConfirm;
        Grid gridButton;
        /// <summary>
        /// Raised with the same model instance given to LoadData, after its NoOfTeams has been set
        /// from the entry.
        /// </summary>
        public event EventHandler<MultipleTeamConfirmPopupModel> Success;
        /// <summary>
        /// Null until LoadData runs. A Continue click before that throws in the handler, and the
        /// exception helper receives it.
        /// </summary>
        private MultipleTeamConfirmPopupModel Model { get; set; }
        #endregion

        #region Constructor
        public MultipleTeamConfirmPopup()
        {
            this.lblHeader = new MyLabel
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                Margin = new Thickness(0, 10, 0, 10),
            };

            this.lblcategoryHeader = new MyLabel()
            {
                Style = CustomStyles.MyHeaderLabelStyle,
                FontFamily = "Nunito-Regular",
                Margin = new Thickness(0, 10, 0, 0),
            };

            this.lblPrice = new MyLabel
            {
                Style = CustomStyles.MyLabelStyle,
                FontSize = CustomFonts.H5,
                FontFamily = "Nunito-Regular",
                Margin = 0
            };


            this.lblConfirmMsg = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = "How many teams do you want to add?",
                Margin = 0,
                FontSize = CustomFonts.H5,
                FontFamily = "Nunito-Regular",
            };
            this.lblWarningMsg = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = "This number is larger than the number of entrant teams available.",
                Margin = 0,
                FontSize = CustomFonts.H5,
                FontFamily = "Nunito-Regular",
                TextColor = Color.Red,
                IsVisible = false,
            };
            this.lblMultipleTeamWarning = new MyLabel()
            {
                Style = CustomStyles.MyLabelStyle,
                Text = "Only this category\'s Team Administrators can enter teams into this Competition",
                Margin = 0,
                FontSize = CustomFonts.H5,
                FontFamily = "Nunito-Regular",
                IsVisible = false,
            };
            this.entTeamCount = new MyEntry()
            {
                Style = CustomStyles.MyEntryStyle,
            };
            this.btnCancel = new MyButton
            {
                Text = "Cancel",
                Style = CustomStyles.SaveButtonStyleforTeam,
                FontSize = CustomFonts.H5,
            };
            // Starts disabled. Only the entry's TextChanged handler enables it.
            this.btnContinue = new MyButton
            {
                Text = "Continue",
                Style = CustomStyles.SaveButtonStyleforTeam,
                BackgroundColor = CustomColors.PrimaryColorHex,
                TextColor = Color.White,
                FontSize = CustomFonts.H5,
                IsEnabled = false,

            };



            // The message fills the star column, and the entry gets a fixed 100-unit column beside
            // it.
            gridConfirm = new Grid
            {
                ColumnDefinitions = {
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(100) }
                                    },
                ColumnSpacing = 10,
            };

            // The two 0.5-star outer columns leave the buttons in columns 1 and 2 centred with
            // equal widths.
            gridButton = new Grid
            {
                ColumnDefinitions =
                                {
                                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star)},
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star)},

                                },
                ColumnSpacing = 10,
                Margin = new Thickness(10, 20, 10, 10),

            };


            gridConfirm.Children.Add(lblConfirmMsg, 0, 0);
            gridConfirm.Children.Add(entTeamCount, 1, 0);

            gridButton.Children.Add(btnCancel, 1, 0);
            gridButton.Children.Add(btnContinue, 2, 0);


            var mainStack = new StackLayout
            {

                Padding = new Thickness(20, 10, 20, 10),
                Spacing = 10,
                Children = { lblHeader,
                    new ColoredSeparatorView(CustomColors.DarkGrayColor),
                             lblcategoryHeader,lblPrice, gridConfirm,lblWarningMsg,lblMultipleTeamWarning, gridButton
                },
            };


            var mainFrame = new PancakeView()
            {
                Content = mainStack,
                BackgroundColor = Color.White,
                Border = new Border { Color = CustomColors.DarkGrayColor, Thickness = 1 },
                CornerRadius = 10,
            };

            Content = new ContentView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 10, 10, 10),
                Content = mainFrame
            };

            btnContinue.Clicked  += BtnContinue_Clicked;
            btnCancel.Clicked += BtnCancel_Clicked;
            entTeamCount.TextChanged += EntTeamCount_TextChanged;


        }

        #endregion

        #region Methods

        /// <summary>
        /// Controls the Continue button's state and strips non-digit input one character at a time.
        /// </summary>
        private async void EntTeamCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // && binds tighter than ||, so this means "empty, or exactly the single character 0".
            // Longer zero strings such as "00" go on to the digit check.
            if (entTeamCount.Text.IsNullOrEmpty() || entTeamCount.Text.Length == 1 && entTeamCount.Text == "0")
            {
                btnContinue.IsEnabled = false;
            }
            else
            {
                // Accepts one or more ASCII-style digits across the whole text, with no sign,
                // spaces or separators.
                Regex regexPattern = new Regex(@"^\d+$");
                if (regexPattern.IsMatch(entTeamCount.Text))
                {
                    btnContinue.IsEnabled = true;
                }
                else
                {
                    // Drops only the last character. Assigning Text raises TextChanged again, so
                    // the shorter text is rechecked. For example, "12a" becomes "12", and that
                    // second pass enables Continue. This branch does not change the button's state
                    // itself.
                    var modifiedValue = entTeamCount.Text.Remove(entTeamCount.Text.Length - 1);
                    entTeamCount.Text = modifiedValue;
                    await Application.Current.MainPage.DisplayAlert("Alert", "Please enter number only.", ServiceHelper.ErrorMessageOKText);
                }
            }
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // Both casts use "as". If the main page is not a NavigationPage, or its current page
            // is not a CustomContentPage, the next member access throws NullReferenceException.
            var page = Application.Current.MainPage as NavigationPage;
            var currentPage = page.CurrentPage as ViewModels.CustomContentPage;
            currentPage.ClosePopup();
        }

        private async void BtnContinue_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToInt32 throws OverflowException for digit strings beyond int range,
                // such as "9999999999". In that case Success is not raised, and the exception goes
                // to the helper.
                Model.NoOfTeams = Convert.ToInt32(entTeamCount.Text);
                if (Success != null)
                    Success(this, Model);

            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
            }
        }
        /// <summary>
        /// Stores the model for the Continue handler and copies its texts into the labels. The
        /// visibility switches here only ever turn warnings on and never reset them, so reusing one
        /// instance keeps earlier warnings visible.
        /// </summary>
        public void LoadData(MultipleTeamConfirmPopupModel model)
        {
            Model = model;
            lblHeader.Text = model.EventName;
            lblcategoryHeader.Text = model.CategoryName;
            lblPrice.Text = model.PriceMessage;
            if (model.MultipleTeamWarning)
            {
                lblMultipleTeamWarning.IsVisible = true;
                // Hides the message and entry row, so the user cannot type a count. Continue then
                // stays disabled unless a prefilled count enables it below.
                gridConfirm.IsVisible = false;
            }
            if (model.ErrorMessage.IsNotNullAndEmpty())
            {
                lblWarningMsg.Text = model.ErrorMessage;
                lblWarningMsg.IsVisible = true;
            }
            // Writing the count into the entry raises TextChanged, so a prefilled 3 enables
            // Continue, while 0 leaves it disabled.
            if (model.NoOfTeams.IsNotNull())
            {
                entTeamCount.Text = model.NoOfTeams.ToString();
            }
        }

        #endregion


    }
}
