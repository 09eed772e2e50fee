/*
 * Draws a horizontal row of tabs from Bindings, one grid column each, with a label and an
 * underline per tab, and tracks which tab the user taps. Bind clears the grid and rebuilds it from
 * the current property values, so Bindings and the styling properties must be set before calling
 * it. Child ClassIds tie the parts together: a tab's stack carries its index, its label "lbl" plus
 * the index and its underline "TB" plus the index. ChangeTab and ActivateTab find controls by
 * these ids. One tap recognizer is shared by all tabs and receives the tapped stack as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.ViewModels.Pickers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;

namespace RenraRix
{
    public partial class TabView : ContentView
    {
        /// <summary>
        /// Raised with the tapped tab's name on every tap, including a tap on the tab already
        /// active.
        /// </summary>
        public EventHandler<string> SelectedIndexChanged { get; set; }
        /// <summary>
        /// Zero-based; reset to 0 on each rebuild and updated only by a tap, not by ActivateTab.
        /// </summary>
        public int SelectedIndex { get; set; }
        public string SelectedTabName { get; set; }
        public List<TabBindings> Bindings { get; set; }
        public bool ShowActiveTabs { get; set; }
        public bool TopPadding { get; set; }
        public bool IsCurrentTabClickable { get; set; }
        /// <summary>
        /// Read during a rebuild to choose the underlined tab by name, and cleared by any tap.
        /// </summary>
        public string ActiveTabName { get; set; }
        public double TabFontSize { get; set; }
        /// <summary>
        /// Switches to the bold header style and turns on the font-family rules for active and
        /// inactive tabs.
        /// </summary>
        public bool IsBold { get; set; }
        /// <summary>
        /// With IsBold, keeps every tab semi-bold instead of giving inactive tabs the light font.
        /// </summary>
        public bool IsInActiveTabBold { get; set; }
        /// <summary>
        /// With IsBold, keeps the 5-unit side margin on the underline; otherwise the margin is
        /// removed.
        /// </summary>
        public bool SetActiveTabMargin { get; set; }
        /// <summary>
        /// Tab text colour; white, on the theme colour, unless a page sets it.
        /// </summary>
        public Color TextColor { get; set; } = Color.White;
        /// <summary>
        /// Colour of the active tab's underline.
        /// </summary>
        public Color SelectedTabBoxColor { get; set; } = Color.White;
        /// <summary>
        /// Tab background; null keeps the theme colour.
        /// </summary>
        public Color? TabBackgroundColor { get; set; }
        /// <summary>
        /// Holds only the tab stacks, in row 0; ChangeTab and ActivateTab cast every child to
        /// StackLayout.
        /// </summary>
        private Grid MainContentGrid;

        /// <summary>
        /// showBelowUnderline underlines the active tab (ShowActiveTabs); itemTabSpacing keeps a
        /// gap between the tabs. Upper-case names and separators are not drawn by this control.
        /// </summary>
        public TabView(bool upperCase = false, bool showSeprator = false, bool showBelowUnderline = false, bool itemTabSpacing = true)
        {
            MainContentGrid = new Grid
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = itemTabSpacing ? 5 : 0
            };
            ShowActiveTabs = showBelowUnderline;
            TabFontSize = CustomFonts.H6;
            Content = MainContentGrid;
        }

        /// <summary>
        /// Tabs named by the items' titles, the first one underlined.
        /// </summary>
        public TabView(List<ListData> tabs) : this(true, false, true)
        {
            Bindings = tabs.Select(tab => new TabBindings { TabName = tab.Title }).ToList();
            // Properties set after construction take effect only after another Bind call.
            Bind();
        }
        public void Bind(string _ActiveTabName = "")
        {
            ActiveTabName = _ActiveTabName;
            // Clearing first keeps old stacks from sharing columns with the new ones.
            this.MainContentGrid.Children.Clear();
            SetupControl();
        }

        public void SetupControl()
        {
            try
            {
                var TapGesturerecogniserTab = new TapGestureRecognizer();

                TapGesturerecogniserTab.Tapped -= ChangeTab;
                TapGesturerecogniserTab.Tapped += ChangeTab;



                // Reset to 0 even when ActiveTabName underlines a different tab.
                SelectedIndex = 0;

                if (Bindings != null && Bindings.Count > 0)
                {
                    for (int i = 0; i < Bindings.Count; i++)
                    {
                        var _data = Bindings[i];
                      
                        var label1 = new MyLabel
                        {
                            Style = IsBold ? CustomStyles.MyTabHeaderLabelStyle : CustomStyles.MyTabWhiteFontLabelStyle,
                            Text = _data.TabName,
                            TextColor = TextColor,
                            ClassId = "lbl" + i.ToString(),
                            FontSize = TabFontSize
                        };

                        var gridLine1 = new BoxView
                        {
                            ClassId = "TB" + i.ToString(),
                            Style = CustomStyles.ActiveTabBootomWhiteViewStyle,
                            BackgroundColor = SelectedTabBoxColor,
                            IsVisible = i == 0 && string.IsNullOrEmpty(ActiveTabName) || ActiveTabName == _data.TabName,
                            Margin = IsBold ? new Thickness(5, 0, 5, 0) : 0
                        };
                        if (IsBold && !SetActiveTabMargin)
                        {
                            gridLine1.Margin =  0;
                        }
                        if (IsBold)
                        {
                            // The initial font keys on index 0, not on ActiveTabName, so with a
                            // named active tab the semi-bold tab can differ from the underlined
                            // one.
                            if (!IsInActiveTabBold && i != 0)
                            {
                                label1.FontFamily = "Nunito-Light";
                            }
                            else
                            {
                                label1.FontFamily = "Nunito-SemiBold";
                            }
                        }
                        var tabstack = new StackLayout
                        {
                            ClassId = i.ToString(),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BackgroundColor = CustomColors.GetColorFromString(Helpers.Settings.AppThemeColor1, CustomColors.CustomBlueHex),
                            Padding = 0,
                            Spacing = 10,
                            Children = { label1, gridLine1 }
                        };
                        if (TopPadding)
                        {
                            tabstack.Padding = new Thickness(0, 10, 0, 0);
                        }
                        // An explicit TabBackgroundColor overrides the theme colour set above.
                        if (TabBackgroundColor.HasValue)
                        {
                            tabstack.BackgroundColor = TabBackgroundColor.Value;
                        }

                        // Hiding the underline works by painting it in the tab's background colour.
                        if (!ShowActiveTabs)
                        {
                            gridLine1.BackgroundColor = tabstack.BackgroundColor;
                        }
                        tabstack.GestureRecognizers.Clear();
                        // Every tab shares one recognizer; ChangeTab tells the tabs apart through
                        // the sender.
                        tabstack.GestureRecognizers.Add(TapGesturerecogniserTab);

                        // Column i, row 0 of the grid.
                        MainContentGrid.Children.Add(tabstack, i, 0);

                    }
                }



            }
            catch (Exception err) { }
        }

		public void ChangeTab(object sender, EventArgs e)
		{
			try
			{
				ActiveTabName = "";
				// The sender is the tapped stack; its ClassId holds the tab index.
				var CurrentControl = (StackLayout)sender;
				if (MainContentGrid.Children != null && MainContentGrid.Children.Count > 0)
				{
					foreach (StackLayout item in MainContentGrid.Children)
					{
						var _CurrentControl = item;

						// Looks up the underline and label through the ClassId scheme set in
						// SetupControl.
						var GridLine = (BoxView)_CurrentControl.Children.SingleOrDefault(m => m.ClassId == "TB" + _CurrentControl.ClassId);
						var LBL = (MyLabel)_CurrentControl.Children.SingleOrDefault(m => m.ClassId == "lbl" + _CurrentControl.ClassId);
						if (_CurrentControl.ClassId == CurrentControl.ClassId)
						{
							GridLine.IsVisible = true;
							SelectedTabName = LBL.Text;
							// The ClassId is the index as text, so the stack with ClassId "2"
							// gives SelectedIndex 2.
							SelectedIndex = Convert.ToInt32(_CurrentControl.ClassId);
							if (IsBold && !IsInActiveTabBold)
							{
								LBL.FontFamily = "Nunito-SemiBold";
							}
							if (SelectedIndexChanged != null)
							{
								// Raised from inside the loop, so tabs after the tapped one still
								// show their old underline and font while handlers run.
								SelectedIndexChanged.Invoke(this, SelectedTabName);
							}
						}
						else
						{
							GridLine.IsVisible = false;
							if (IsBold && !IsInActiveTabBold)
							{
								LBL.FontFamily = "Nunito-Light";
							}
						}
					}
				}
			}
			catch (Exception err) { }
		}
        public void ActivateTab(int id)
        {
            try
            {
                // The id is 1-based: ActivateTab(1) underlines column 0.
                id--;
                if (MainContentGrid.Children != null && MainContentGrid.Children.Count > 0)
                {
                    foreach (StackLayout item in MainContentGrid.Children)
                    {
                        var _CurrentControl = item;

                        var GridLine = (BoxView)_CurrentControl.Children.SingleOrDefault(m => m.ClassId == "TB" + _CurrentControl.ClassId);
                        var LBL = (MyLabel)_CurrentControl.Children.SingleOrDefault(m => m.ClassId == "lbl" + _CurrentControl.ClassId);
                        // Only underlines change; SelectedIndex, SelectedTabName and fonts stay as
                        // they were, and no event is raised. An id outside 1 to the tab count
                        // hides every underline.
                        if (_CurrentControl.ClassId == id.ToString())
                        {
                            GridLine.IsVisible = true;
                        }
                        else
                        {
                            GridLine.IsVisible = false;
                        }
                    }
                }
            }
            catch (Exception err) { }
        }
    }

    /// <summary>
    /// Describes one tab; TabView reads only TabName.
    /// </summary>
    public class TabBindings
    {
        public string TabName { get; set; }
        public string BindedControlName { get; set; }
        public int TabId { get; set; }
        public string Count { get; set; }
        public string finderTypes { get; set; }

    }
}
