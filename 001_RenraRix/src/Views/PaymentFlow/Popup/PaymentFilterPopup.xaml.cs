/*
 * Builds a popup of filter controls for a transaction list: a type picker, two date pickers and a
 * searchable member picker, each placed into a frame declared in XAML. The constructor sets
 * binding paths on each picker, fills the type list with four fixed entries, and fills the member
 * list with one entry per distinct OtherName in the given transactions. Typing in the member
 * picker narrows that list through PickerName_ItemSearched, always filtering from the full member
 * list. The two overrides keep the popup open when the background is tapped or the back button is
 * pressed.
 */
using RenraRix.Common.Models.Payments;
using RenraRix.ViewModels.Payments;
using RenraRix.ViewModels.PopupLayoutModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenraRix.ViewModels.Pickers;
using RenraRix.Common.Models;
using RenraRix.Services;

namespace RenraRix.Views.PaymentFlow.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class PaymentFilterPopup : Rg.Plugins.Popup.Pages.PopupPage
    {

        CustomListPicker pickerName = new CustomListPicker("Search for a member", null, null, false, null, null, true);
        CustomListPicker pickerRecipients = new CustomListPicker("Type", null, null, false, null, null, false);
        CustomDatePicker pickerFromDate = new CustomDatePicker("Date from", false, "dd/MM/yyyy", "-");
        CustomDatePicker pickerToDate = new CustomDatePicker("Date to", false, "dd/MM/yyyy", "-");
        RenraRix.ViewModels.PopupLayoutModel.LoadingView ProgressLoadingView = new RenraRix.ViewModels.PopupLayoutModel.LoadingView("Loading");
        TransactionsDetailViewModel ViewModel = new TransactionsDetailViewModel();
        /// <summary>
        /// Full, unfiltered member list; searches read from it but never change it, so clearing a
        /// search can show every member again.
        /// </summary>
        List<ListData> MarchantpickerData = new List<ListData>();

        public MyTransactions MyTransactions { get; set; }
        public PaymentFilterPopup(MyTransactions myTransactions)
        {
            InitializeComponent();
            try
            {
                MyTransactions = myTransactions;
                frmFromDate.Content = pickerFromDate;
                frmToDate.Content = pickerToDate;
                // Chained assignment sets all three labels to size 20.
                pickerRecipients.PickerLabel.FontSize = pickerToDate.PickerLabel.FontSize = pickerFromDate.PickerLabel.FontSize = 20;
                pickerFromDate.PickerLabel.VerticalOptions = pickerToDate.PickerLabel.VerticalOptions = pickerRecipients.PickerLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                // These paths are resolved against the pickers' BindingContext, which this
                // constructor does not set.
                pickerRecipients.SetBinding(CustomListPicker.SelectedItemProperty, "SelectedType");
                pickerRecipients.SetBinding(CustomListPicker.ShowPickerProperty, "ShowPicker");
                pickerFromDate.SetBinding(CustomDatePicker.SelectedItemProperty, "FromDate");
                pickerFromDate.SetBinding(CustomDatePicker.ShowPickerProperty, "ShowPicker");
                pickerToDate.SetBinding(CustomDatePicker.SelectedItemProperty, "ToDate");
                pickerToDate.SetBinding(CustomDatePicker.ShowPickerProperty, "ShowPicker");
                pickerName.SetBinding(CustomListPicker.SelectedItemProperty, "SelectedName");
                pickerName.SetBinding(CustomListPicker.ShowPickerProperty, "ShowPicker");
                pickerName.ItemSearched += PickerName_ItemSearched;

                pickerRecipients.PickerLabel.Style = CustomStyles.RadioButtonMyLabelStyle;
                pickerRecipients.InnerCell.HeightRequest = pickerRecipients.InnerCell.MinimumHeightRequest = 50;
                pickerRecipients.Innerfrm.Padding = new Thickness(10, 7, 10, 5);
                pickerRecipients.drpImg.Margin = new Thickness(0, 0, 0, 2);

                pickerName.PickerLabel.Style = CustomStyles.RadioButtonMyLabelStyle;
                pickerName.InnerCell.HeightRequest = pickerRecipients.InnerCell.MinimumHeightRequest = 50;
                pickerName.Innerfrm.Padding = new Thickness(10, 7, 10, 5);
                pickerName.drpImg.Margin = new Thickness(0, 0, 0, 2);

                frmType.Content = pickerRecipients;
                frmSelectRecipients.Content = pickerName;

                var pickerData = new List<ListData>();
                // Each Value is the name of a Going member as a string, so the bound SelectedType
                // receives a string such as the one for Going.Out rather than the enum itself.
                pickerData.Add(new ListData { Title = "All", Value = Going.Both.ToString() });
                pickerData.Add(new ListData { Title = "Payment", Value = Going.Out.ToString() });
                pickerData.Add(new ListData { Title = "Credit", Value = Going.In.ToString() });
                pickerData.Add(new ListData { Title = "Charge", Value = Going.Auto.ToString() });
                pickerRecipients.ItemSource(pickerData);
                // Starts on "All" so the type filter has a value before the user picks one.
                pickerRecipients.SetItemValue(pickerData[0]);

                // When there are no rows, the member picker gets no item source at all.
                if (myTransactions.Rows.IsNotNullAndEmpty())
                {
                    // Grouping by OtherName removes duplicates in first-seen order, e.g. rows
                    // named A, B, A give the entries A, B.
                    var rows = myTransactions.Rows.GroupBy(a => a.OtherName).ToList();
                    MarchantpickerData = rows.Select(x => new ListData { Title = x.Key, Value = x.Key, }).ToList();
                    pickerName.ItemSource(MarchantpickerData);
                }

            }
            catch (Exception ex)
            {
                // A failure here leaves the popup partly built, with only the steps before the
                // throw applied.
                ex.CommanException();
            }
        }

        private void PickerName_ItemSearched(object sender, string e)
        {
            // Case-insensitive substring match, e.g. "an" matches "Dan" and "Anna".
            var list = MarchantpickerData.Where(x => x.Title.ToLower().Contains(e.ToLower()));
            // With no match, the picker keeps whatever items it showed before.
            if (list.IsNotNullAndEmpty())
            {
                List<ListData> filterdData = new List<ListData>();
                // New ListData copies are handed to the picker, not the instances held in
                // MarchantpickerData.
                filterdData = list.Select(x => new ListData { Title = x.Title, Value = x.Value }).ToList();
                pickerName.ItemSource(filterdData);
            }
            // Focus is restored on every keystroke, whether or not the item list changed.
            pickerName.ForceFoucas();
        }

        protected override bool OnBackgroundClicked()
        {
            // Returning false tells Rg.Plugins.Popup not to close the page on a background tap.
            return false;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup is not popped by it.
            return true;
        }
    }
}
