/*
 * Builds a row of tabs from the Bindings list, one grid column per entry, each column a stack
 * holding a label and an underline bar. Bind records which tab starts marked, clears the grid and
 * rebuilds it through SetupControl. Tapping a stack runs ChangeTab, which shows only the tapped
 * tab's bar, stores its name and index and raises SelectedIndexChanged with the name. ActivateTab
 * moves the bar by a one-based number without touching the stored selection or raising the event.
 * ChangeTab and ActivateTab find the children again through ClassId strings built from the column
 * index, so those names must stay in step with SetupControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace RenraRix
{
    public partial class TabViewWithBoldName : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// Invoked by ChangeTab with the tapped tab's name as the argument; being a property,
        /// assigning it replaces any earlier handler rather than adding one.
        /// </summary>
        public System.EventHandler<string> SelectedIndexChanged { get; set; }

        private Grid MainContentGrid;

        /// <summary>
        /// SetupControl resets this to 0 and ChangeTab sets it to the tapped column; ActivateTab
        /// leaves it unchanged.
        /// </summary>
        public int SelectedIndex { get; set; }

        /// <summary>
        /// Set only by ChangeTab, from the text of the tapped tab's label.
        /// </summary>
        public string SelectedTabName { get; set; }

        public List<TabBindings> Bindings { get; set; }

        /// <summary>
        /// When false, the bars still toggle visibility but are painted in the tab background
        /// colour, so no marker can be seen.
        /// </summary>
        public bool ShowActiveTabs { get; set; }

        public bool IsCurrentTabClickable { get; set; }

        /// <summary>
        /// Read during SetupControl to pick the tab that starts with its bar shown; empty means the
        /// first tab.
        /// </summary>
        public string ActiveTabName { get; set; }

        /// <summary>
        /// Tab background; null keeps the default (white).
        /// </summary>
        public Color? TabBGColor { get; set; }

        public TabViewWithBoldName(bool _ShowActiveTabs = true, bool _IsCurrentTabClickable = false)
        {
            // Only one star column is declared; the columns for the other tabs come from the
            // column index passed to Children.Add in SetupControl.
            MainContentGrid = new Grid()
            {
                ColumnDefinitions = {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                },
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0
            };

            ShowActiveTabs = _ShowActiveTabs;
            IsCurrentTabClickable = _IsCurrentTabClickable;

            this.Content = MainContentGrid;
        }

        public void Bind(string _ActiveTabName = "")
        {
            ActiveTabName = _ActiveTabName;
            // SetupControl adds stacks without removing old ones, so without this clear each Bind
            // would place a second set of stacks in the same cells.
            MainContentGrid.Children.Clear();
            SetupControl();
        }

        public void SetupControl()
        {
            try
            {
                // A single recognizer is shared by every stack, so ChangeTab tells tabs apart
                // through the sender, which is the tapped stack.
                TapGestureRecognizer namesTapped = new TapGestureRecognizer();
                namesTapped.Tapped -= ChangeTab;
                namesTapped.Tapped += ChangeTab;

                SelectedIndex = 0;

                if (Bindings != null && Bindings.Count > 0)
                {
                    for (int i = 0; i < Bindings.Count; i++)
                    {
                        var row = Bindings[i];

                        // Two labels with the same text are built per tab and only the one for the
                        // running platform is visible; ChangeTab reads whichever matches the
                        // platform.
                        var lblActive = new MyHelveticaLabel()
                        {
                            Style = CustomStyles.CreateCommunityLabelStyle,
                            TextColor = CustomColors.NetworkBlackLabelColor,
                            IsVisible = DeviceInfo.Platform == DevicePlatform.iOS,
                            FontSize = CustomFonts.H1,
                            Text = row.TabName,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            ClassId = "lbliOS" + i.ToString()
                        };

                        var lblActive2 = new MyLabel()
                        {
                            Style = CustomStyles.NetworkCommunityScreenHeaderLabel1Style,
                            TextColor = CustomColors.NetworkBlackLabelColor,
                            IsVisible = DeviceInfo.Platform == DevicePlatform.Android,
                            HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                            Text = row.TabName,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            ClassId = "lbl" + i.ToString()
                        };

                        // && binds tighter than ||, so the bar shows when this is tab 0 with no
                        // ActiveTabName, or when the names match. With ActiveTabName "" only tab 0
                        // is marked; with a name no tab has, none is; with two tabs of that name,
                        // both are.
                        var ivActive = new BoxView()
                        {
                            ClassId = "TB" + i.ToString(),
                            Style = CustomStyles.ActiveTabBootomWhiteViewStyle,
                            BackgroundColor = CustomColors.GetColorFromString(RenraRix.Helpers.Settings.AppThemeColor1,CustomColors.CustomBlueHex),
                            IsVisible = i == 0 && string.IsNullOrEmpty(ActiveTabName) || ActiveTabName == row.TabName
                        };

                        // The stack's ClassId is the bare index, for example "2", which ChangeTab
                        // compares with the sender and appends to "TB", "lbl" or "lbliOS" to find
                        // this stack's children.
                        var sl = new StackLayout()
                        {
                            ClassId = i.ToString(),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BackgroundColor = Color.White,
                            Padding = new Thickness(0, 10, 0, 0),
                            Spacing = 7,
                            Children ={
                            lblActive2,
                            lblActive,
                            ivActive
                        }
                        };

                        if (TabBGColor.HasValue)
                        {
                            sl.BackgroundColor = TabBGColor.Value;
                        }

                        // Hides the bar by painting it the tab background, which is TabBGColor
                        // when set and white otherwise.
                        if (!ShowActiveTabs)
                        {
                            ivActive.BackgroundColor = sl.BackgroundColor;
                        }

                        sl.GestureRecognizers.Clear();
                        sl.GestureRecognizers.Add(namesTapped);

                        // Column i, row 0, so tabs sit left to right in Bindings order.
                        MainContentGrid.Children.Add(sl, i, 0);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Walks every stack, showing the bar of the one whose ClassId equals the sender's and
        /// hiding the rest; any exception, such as a child that is not a StackLayout, is swallowed
        /// and leaves the bars as far as the loop got.
        /// </summary>
        public void ChangeTab(object sender, EventArgs e)
        {
            try
            {
                // The field matters only while SetupControl builds the bars, so once a tab is
                // tapped the starting choice is dropped.
                ActiveTabName = "";
                var label = (StackLayout)sender;

                if (MainContentGrid.Children != null && MainContentGrid.Children.Count > 0)
                {
                    foreach (View v in MainContentGrid.Children)
                    {
                        var CurrentControl = (StackLayout)v;
                        // For the stack with ClassId "2" this looks up the child with ClassId
                        // "TB2".
                        var currentIV = (BoxView)CurrentControl.Children.SingleOrDefault(m => m.ClassId == "TB" + CurrentControl.ClassId);

                        var currentLbl = "";
                        // The visible label is read for the current platform; both hold the same
                        // TabName.
                        if (DeviceInfo.Platform == DevicePlatform.iOS) { currentLbl = ((MyHelveticaLabel)CurrentControl.Children.SingleOrDefault(m => m.ClassId == "lbliOS" + CurrentControl.ClassId)).Text; }
                        else { currentLbl = ((MyLabel)CurrentControl.Children.SingleOrDefault(m => m.ClassId == "lbl" + CurrentControl.ClassId)).Text; }

                        if (CurrentControl.ClassId == label.ClassId)
                        {
                            currentIV.IsVisible = true;
                            SelectedTabName = currentLbl;
                            SelectedIndex = Convert.ToInt32(CurrentControl.ClassId);

                            // The handler runs inside the loop, so stacks after the tapped one
                            // still show their old bars while it executes.
                            if (SelectedIndexChanged != null)
                            {
                                SelectedIndexChanged(this, SelectedTabName);
                            }
                        }
                        else
                        {
                            currentIV.IsVisible = false;
                        }
                    }
                }
                else if (MainContentGrid.Children != null && MainContentGrid.Children.Count > 0 && IsCurrentTabClickable)
                {
                    foreach (View v in MainContentGrid.Children)
                    {
                        var CurrentControl = (StackLayout)v;
                        var currentIV = (BoxView)CurrentControl.Children.SingleOrDefault(m => m.ClassId == "TB" + CurrentControl.ClassId);

                        var currentLbl = "";
                        if (DeviceInfo.Platform == DevicePlatform.iOS) { currentLbl = ((MyHelveticaLabel)CurrentControl.Children.SingleOrDefault(m => m.ClassId == "lbliOS" + CurrentControl.ClassId)).Text; }
                        else { currentLbl = ((MyLabel)CurrentControl.Children.SingleOrDefault(m => m.ClassId == "lbl" + CurrentControl.ClassId)).Text; }

                        if (CurrentControl.ClassId == label.ClassId)
                        {
                            currentIV.IsVisible = true;
                            SelectedTabName = currentLbl;
                            SelectedIndex = Convert.ToInt32(CurrentControl.ClassId);

                            if (SelectedIndexChanged != null)
                            {
                                SelectedIndexChanged(this, SelectedTabName);
                                break;
                            }
                        }
                        else
                        {
                            currentIV.IsVisible = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Takes a one-based number: ActivateTab(3) becomes 2 and marks the stack with ClassId "2",
        /// the third tab. A number with no matching stack hides every bar.
        /// </summary>
        public void ActivateTab(int id)
        {
            try
            {
                id--;

                if (MainContentGrid.Children != null && MainContentGrid.Children.Count > 0)
                {
                    foreach (View v in MainContentGrid.Children)
                    {
                        var CurrentControl = (StackLayout)v;
                        var currentIV = (BoxView)CurrentControl.Children.SingleOrDefault(m => m.ClassId == "TB" + CurrentControl.ClassId);

                        if (CurrentControl.ClassId == id.ToString())
                        {
                            currentIV.IsVisible = true;
                        }
                        else
                        {
                            currentIV.IsVisible = false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
