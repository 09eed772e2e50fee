/*
 * Builds a text entry with a suggestion list beneath it that filters a list of ListData items by
 * title as the user types. Each text change re-filters ItemSource and sizes the list to zero, one
 * or two rows. Picking a row copies its title into the entry and raises FocusChanged and
 * FocusChangedWithListData. The searchFound flag links the handlers: a text change clears it, a
 * pick sets it, and on losing focus a dropdownSelectionOnly box empties itself while the flag is
 * still clear. Text, PlaceHolder and IsEnabled are plain fields, so they reach the entry only when
 * LOadControl is called after they are set.
 */
using RenraRix.ViewModels.Pickers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;

namespace RenraRix
{
    public class AutoCompleteTextBox : ContentView
    {
        /// <summary>
        /// Items the typed text is filtered against; BindData fills the list directly without
        /// touching this.
        /// </summary>
        public List<ListData> ItemSource { get; set; }
        /// <summary>
        /// Mirrors the entry's text after each change, pick or focus loss; set it before
        /// LOadControl to prefill the entry.
        /// </summary>
        public string Text;
        public string PlaceHolder;
        public bool IsEnabled;
        public EventHandler<string> FocusChanged { get; set; }
        public EventHandler<ListData> FocusChangedWithListData { get; set; }

        /// <summary>
        /// True only while LOadControl writes the entry, so programmatic text does not open the
        /// suggestion list.
        /// </summary>
        private bool render = false;
        /// <summary>
        /// Set only by a pick from the list and cleared by every later text change, so typing after
        /// a pick counts as unmatched again.
        /// </summary>
        private bool searchFound;
        ListView DataListView;
        MyEntry txtEntry;
        readonly bool dropdownSelectionOnly;
        public AutoCompleteTextBox(bool dropdownSelectionOnly = false, Color? bgColor = null)
        {
            // Text and PlaceHolder are still null when copied to the entry below; only IsEnabled's
            // true reaches it here, and LOadControl copies all three again.
            IsEnabled = true;

            DataListView = new ListView
                   {
                       ItemTemplate = new DataTemplate(typeof(CustomPickerCell)),
                       VerticalOptions = LayoutOptions.StartAndExpand,
                       HorizontalOptions = LayoutOptions.FillAndExpand,
                       SeparatorVisibility = SeparatorVisibility.None,
                       BackgroundColor = Color.White,
                       RowHeight = 40,
                       IsVisible = false
                   };

            txtEntry = new MyEntry
            {
               
                Style = CustomStyles.MyEntryStyle
            };
            this.dropdownSelectionOnly = dropdownSelectionOnly;
            txtEntry.TextChanged += txtEntry_TextChanged;
            DataListView.ItemSelected += DataListView_IteamSelected;
            txtEntry.Unfocused += txtEntry_Unfocused;
            if (bgColor.IsNotNull())
            {
                txtEntry.bgColor = bgColor.Value;
            }
            txtEntry.Text = Text;
            txtEntry.Placeholder = PlaceHolder;
            txtEntry.IsEnabled = IsEnabled;
            this.Content = new StackLayout
            {
                Padding = 0,
                Spacing = 0,
                Children = 
                {
                    txtEntry,
                    DataListView
                }
            };

        }

        private void txtEntry_Unfocused(object sender, EventArgs e)
        {
            try
            {
                Text = txtEntry.Text;
                DataListView.IsVisible = false;
               
                // In selection-only mode, text not chosen from the list is discarded. The handler
                // is detached so that clearing does not re-filter, and listeners receive an empty
                // ListData in place of an item.
                if (dropdownSelectionOnly && !searchFound)
                {
                    txtEntry.TextChanged -= txtEntry_TextChanged;
                    txtEntry.Text = string.Empty;
                    Text = string.Empty;
                    txtEntry.TextChanged += txtEntry_TextChanged;
                    if (FocusChangedWithListData != null)
                    {
                        FocusChangedWithListData.Invoke(sender, new ListData());
                    }
                }

                if (FocusChanged != null)
                {
                    // Text follows any clearing, so listeners get the value left in the field.
                    FocusChanged.Invoke(sender, Text);

                }
                
            }
            catch (Exception err) { }
        }
        private void txtEntry_TextChanged(object sender, EventArgs e)
        {
            try
            {
                searchFound = false;

                var autovisible = true;
                var _MyEntry = (MyEntry)sender;
                Text = _MyEntry.Text;
                if (!render)
                {
                    // A null ItemSource makes the query below throw; the catch then leaves the
                    // list as it was.
                    if (!string.IsNullOrEmpty(Text) || ItemSource != null)
                    {
                        // Case-insensitive substring match on Title, with null titles treated as
                        // empty; empty text matches every item.
                        var _data = ItemSource.Where(X => (X.Title ?? "").ToLower().Contains(Text.ToLower())).ToList();
                        DataListView.ItemsSource = _data;
                        // Height follows the match count at 40 per row, capped at two rows: 0
                        // matches hides the list, 1 gives 40, and 3 give 80 with the rest
                        // scrolling.
                        if (_data.Count < 2)
                        {
                            if (_data.Count != 0)
                            {
                                DataListView.HeightRequest = 40;
                            }
                            else
                            {
                                DataListView.HeightRequest = 0;
                                autovisible = false;
                            }
                        }
                        else
                        {
                            DataListView.HeightRequest = 80;
                        }
                        DataListView.IsVisible = autovisible;
                    }
                }
            }
            catch (Exception err) { }
        }

        void DataListView_IteamSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (e.SelectedItem != null)
                {
                    var _data = (ListData)e.SelectedItem;
                    var _title = _data.Title;
                    // Setting the entry fires TextChanged, which reopens the list and clears
                    // searchFound, so hiding the list and setting searchFound must come after this
                    // line.
                    txtEntry.Text = _title;
                    Text = _title;
                    DataListView.IsVisible = false;
                    // Clearing the selection lets the same row be picked again; the null selection
                    // event this raises is ignored by the check above.
                    DataListView.SelectedItem = null;
                    if (FocusChanged != null)
                    {
                        FocusChanged.Invoke(sender, Text);
                    }
                    if (FocusChangedWithListData != null)
                    {
                       
                        FocusChangedWithListData.Invoke(sender, (ListData)e.SelectedItem);
                    }

                    searchFound = true;
                }
            }
            catch (Exception err) { }
        }
        public void RemoveText()
        {
            // This fires TextChanged, which re-filters on empty text and clears searchFound; the
            // list is hidden afterwards.
            txtEntry.Text = "";
            DataListView.IsVisible = false;
        }
        public void BindData(List<ListData> Source)
        {
            // Shows the given items without filtering; the next keystroke replaces them with
            // matches from ItemSource.
            DataListView.ItemsSource = Source;
        }
        public void SetItemSource(List<ListData> Source)
        {
            ItemSource = Source;
        }
        public void LOadControl()
        {

            render = true;

            txtEntry.Text = Text;
            txtEntry.Placeholder = PlaceHolder;
            txtEntry.IsEnabled= IsEnabled;
            DataListView.ClassId = this.ClassId;
            render = false;

        }
    }
}
