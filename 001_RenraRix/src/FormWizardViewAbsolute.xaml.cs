/*
 * Builds a tabbed wizard header: each entry in Bindings becomes a tappable tab with a step image,
 * an upper-cased name and an indicator bar, laid out in one grid row inside an absolute layout.
 * The constructor creates the containers; Bind or SetupControl must run after Bindings is set to
 * fill them. TabChange handles taps, moves the indicator from the tab numbered by
 * CurrentControlClassId to the tapped one and raises SelectedIndexChanged. ChangeTab moves the
 * indicator and images from one tab to the next from code. All three find a tab's parts by the
 * ClassId values that SetupControl assigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenraRix.Controls;
using RenraRix.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RenraRix
{
    public class FormWizardViewAbsolute : ContentView
    {
        /// <summary>
        /// Raised by TabChange with the tapped tab's index.
        /// </summary>
        public EventHandler<int> SelectedIndexChanged { get; set; }
        public string UsedFrom { get; set; } //GroupPlay,JustPlay,TeamPlay,ArrangeGame
        /// <summary>
        /// TabChange reads this to find the tab whose indicator it hides; no method in this class
        /// assigns it.
        /// </summary>
        public int CurrentControlClassId { get; set; }
        public int SelectedIndex { get; set; }
        public string SelectedTabName { get; set; }
        public List<WizardBindings> Bindings { get; set; }
        /// <summary>
        /// Root content; after SetupControl its only child is MainContentGrid, so the loops over
        /// its children run once.
        /// </summary>
        private AbsoluteLayout peakLayout;
        /// <summary>
        /// One row of tab stacks, with tab i in column i.
        /// </summary>
        private Grid MainContentGrid;
        /// <summary>
        /// A 50-high stack whose horizontal padding SetupControl adjusts for some UsedFrom and
        /// idiom cases.
        /// </summary>
        private StackLayout boxstack;
        public FormWizardViewAbsolute()
        {
            // The root layout takes its background from the first app theme color, falling back to
            // the custom blue.
            AbsoluteLayout layout = new AbsoluteLayout();
            layout.Padding = new Thickness(10, 0, 10, 0);
            layout.BackgroundColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex);
            peakLayout = layout;
            Grid maingrid = new Grid
            {
                ColumnDefinitions = {
                    new ColumnDefinition {
                        Width = new GridLength(1, GridUnitType.Star)
                    }
                },
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            MainContentGrid = maingrid;
            StackLayout boxst = new StackLayout
            {
                HeightRequest=50,
                HorizontalOptions = LayoutOptions.FillAndExpand,   
                VerticalOptions = LayoutOptions.EndAndExpand,
                Padding=new Thickness(27,0),
            };
            boxstack=boxst;
            this.Content = peakLayout;
        }
        /// <summary>
        /// Same as SetupControl.
        /// </summary>
        public void Bind()
        {
            SetupControl();
        }
        /// <summary>
        /// Rebuilds every tab from Bindings and gives each a width chosen by UsedFrom and device
        /// idiom. Exceptions are caught and discarded, which leaves whatever children were already
        /// added.
        /// </summary>
        public void SetupControl()
        {
            try
            {
                // Clearing the containers and resetting the index lets SetupControl be called
                // again after Bindings changes without stacking old tabs.
                peakLayout.Children.Clear();
                boxstack.Children.Clear();
                MainContentGrid.Children.Clear();
                SelectedIndex = 0;
                // One recognizer serves every tab; TabChange tells them apart through the sender,
                // which is the tapped stack.
                var tap = new TapGestureRecognizer();
                tap.Tapped += TabChange;
                double boundsvalue = 0;
                // With null or a single binding nothing is built, which also keeps Count-1 in the
                // next step from being zero.
                if (Bindings != null && Bindings.Count > 1)
                {
                    // The proportional X step between tabs: with 5 bindings it is 0.25, which
                    // gives positions 0, 0.25, 0.5, 0.75 and 1.
                    var increament = 1d / (Bindings.Count-1);
                    for (int i = 0; i < Bindings.Count; i++)
                    {
                        var BoundValues = Bindings[i];
                        // The parts of tab i carry ClassIds "LB"+i for the label, i for the image,
                        // "TB"+i for the indicator box and i for the stack; TabChange and
                        // ChangeTab look them up by these.
                        var label = new MyLabel { Style = CustomStyles.MyTabLabelStyle, Text = BoundValues.TabName.ToUpper(), ClassId = "LB" + i.ToString() };
                        var lbscroll = new MyScrollView { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, Orientation = ScrollOrientation.Horizontal, Padding = 0, Margin = 0 };
                        lbscroll.Content = label;
                        // The step image starts from the binding's stepsource string through
                        // ImageSource's implicit string conversion.
                        var activeimage = new MyImage
                        {                            
							Source = BoundValues.stepsource,
                            HeightRequest = 20,
                            WidthRequest = 20,
                            ClassId = i.ToString()
                        };
                        // Only the first tab shows its indicator at first, matching SelectedIndex
                        // being reset to 0.
                        BoxView topbox = new BoxView { ClassId = "TB" + i.ToString(), Style = CustomStyles.ActiveTabBootomWhiteViewStyle, IsVisible = i == 0 ? true : false };
                        var stack = new StackLayout { 
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Children = { activeimage, lbscroll, topbox }, 
                            Padding = new Thickness(0, 10, 0, 0), 
                            Spacing = 3, 
                            ClassId = i.ToString() 
                        };
                        MainContentGrid.Children.Add(stack, i, 0);
                        if (UsedFrom== "GroupPlay")
                        {
                            // This sets the padding of this view itself, not of boxstack.
                            Padding = new Thickness(0, 0, 0, 10);
							// A six-tab layout on a phone gives "Participant" and "Notification" a
							// narrower 55 width with truncated text, and 70 to the others. The
							// names are compared before upper-casing, so case matters.
							if (Bindings.Count == 6)
								if (Device.Idiom == TargetIdiom.Phone)
								{
									if (BoundValues.TabName == "Participant" || BoundValues.TabName == "Notification")
									{
										label.LineBreakMode = LineBreakMode.TailTruncation;
										stack.WidthRequest = 55;
									}
									else
										stack.WidthRequest = 70;
								}
								else
								{
									boxstack.Padding = new Thickness(37, 0);
									stack.WidthRequest = 80;
								}
							else
							{
								// Any count other than six uses 70 on phones and 80 elsewhere;
								// only five tabs also widen boxstack's padding.
								if (Bindings.Count == 5)
									boxstack.Padding = new Thickness(37, 0);
								if (DeviceInfo.Idiom == DeviceIdiom.Phone)
									stack.WidthRequest = 70;
								else
									stack.WidthRequest = 80;
							}
						}
                        else if (UsedFrom == "JustPlay")
                        {
							// Non-phone idioms overwrite this padding with 44 in the else branch.
							boxstack.Padding = new Thickness(37, 0);
							if (DeviceInfo.Idiom == DeviceIdiom.Phone)
								stack.WidthRequest = 90;
							else
                            {
                                boxstack.Padding = new Thickness(44, 0);
                                stack.WidthRequest = 100;
							}
						}
                        else if (UsedFrom == "TeamPlay")
                        {
                            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                                stack.WidthRequest = 110;
                            else
                            {
                                boxstack.Padding = new Thickness(40, 0);
                                stack.WidthRequest = 120;
                            }
                        }
                        else if (UsedFrom == "ArrangeGame")
                        {
                            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                                stack.WidthRequest = 100;
                            else
                            {
                                boxstack.Padding = new Thickness(44, 0);
                                stack.WidthRequest = 110;
                            }
                        }
                        // If UsedFrom matches none of the four values, no width is requested and
                        // the stack keeps its natural size.
                        stack.GestureRecognizers.Add(tap);

                        if (i == 0)
                        {
                            AbsoluteLayout.SetLayoutFlags(stack, AbsoluteLayoutFlags.PositionProportional);
                            AbsoluteLayout.SetLayoutBounds(stack, new Rectangle(0, 1 , AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                            boundsvalue = 0;
                        }
                        else
                        {
                            // boundsvalue grows by the increment for each tab, so tab i gets X = i
                            // × increment and Y = 1, pinned to the bottom.
                            boundsvalue = boundsvalue + increament;
                            AbsoluteLayout.SetLayoutFlags(stack, AbsoluteLayoutFlags.PositionProportional);
                            AbsoluteLayout.SetLayoutBounds(stack, new Rectangle(boundsvalue,1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                        }
                        // The shared grid is added on the first pass only, so the absolute
                        // layout's child list holds it once.
                        if (i == 0)
                            peakLayout.Children.Add(MainContentGrid);
                    }
                }
            }
            catch(Exception e)
            {

            }
        }
        /// <summary>
        /// Handles a tap on a tab stack. Tabs whose image file is the deactivated wizard image
        /// ignore taps. The cast to FileImageSource means any other source type throws, and the
        /// catch discards the exception.
        /// </summary>
        public void TabChange(object sender, EventArgs e)
        {
            try
            {
                StackLayout TappedStack = (StackLayout)sender;
                int id = Convert.ToInt32(TappedStack.ClassId);
                int CurrId = CurrentControlClassId;
                // Finds the tapped tab's image by the stack's own ClassId, which is the tab index.
                MyImage TappedControl = (MyImage)TappedStack.Children.SingleOrDefault(m => m.ClassId == TappedStack.ClassId);
                BoxView topshow = (BoxView)TappedStack.Children.SingleOrDefault(m => m.ClassId == "TB" + TappedStack.ClassId);
                var TappedLabel = (MyLabel)TappedStack.Children.SingleOrDefault(m => m.ClassId == "LB");

                if (((FileImageSource)TappedControl.Source).File != CustomImages.DeactiveWizardImageSource)
                {
                    foreach (Grid v in peakLayout.Children)
                    {
                        var maingridmain = v;
                        // Finds the previously current tab's stack by CurrentControlClassId.
                        StackLayout CurrentTappedControl = (StackLayout)maingridmain.Children.SingleOrDefault(m => m.ClassId == Convert.ToString(CurrId));
                        MyImage CurrTappedControl = (MyImage)CurrentTappedControl.Children.SingleOrDefault(m => m.ClassId == CurrentTappedControl.ClassId);
                        BoxView topshowold = (BoxView)CurrentTappedControl.Children.SingleOrDefault(m => m.ClassId == "TB" + CurrentTappedControl.ClassId);
                        var tapla = (MyLabel)CurrentTappedControl.Children.SingleOrDefault(m => m.ClassId == "LB");

                        // When the tapped tab is already current, only the event fires.
                        if (CurrTappedControl.ClassId != TappedControl.ClassId)
                        {
                            // The tapped image gets the inactive wizard image, and the old one
                            // keeps the active image only if it already had it.
                            TappedControl.Source = CustomImages.InactiveWizardImageSource;
                            if (CurrTappedControl.Source == CustomImages.ActiveWizardImageSource)
                                CurrTappedControl.Source = CustomImages.ActiveWizardImageSource;
                            else
                                CurrTappedControl.Source = CustomImages.InactiveWizardImageSource;
                            topshowold.IsVisible = false;
                            topshow.IsVisible = true;
                        }
                        // Fires even when the tapped tab was already current.
                        SelectedIndexChanged.Invoke(this, id);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Moves the current-tab state from tabnum to tabnum + 1. tabnum must be below the last
        /// index: otherwise the next stack is not found, and the exception ends the call after the
        /// current image has already changed.
        /// </summary>
        public void ChangeTab(int tabnum)
        {
            try
            {
                foreach (Grid v in peakLayout.Children)
                {
                    var maingridmain = v;
                    var maingridmain1 = v;
                    StackLayout CurrentTappedControl = (StackLayout)maingridmain.Children.SingleOrDefault(m => m.ClassId == Convert.ToString(tabnum));
                    StackLayout TappedControl = (StackLayout)maingridmain1.Children.SingleOrDefault(m => m.ClassId == Convert.ToString(tabnum + 1));
                    MyImage CurrTappedControl = (MyImage)CurrentTappedControl.Children.SingleOrDefault(m => m.ClassId == CurrentTappedControl.ClassId);
                    // The tab being left gets the inactive image, tinted with the second theme
                    // color or white.
                    CurrTappedControl.Source = CustomImages.InactiveWizardImageSource;
                    CurrTappedControl.TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor2, Color.White);
                    MyImage TappedControl1 = (MyImage)TappedControl.Children.SingleOrDefault(m => m.ClassId == TappedControl.ClassId);
                    // The next tab keeps the inactive image if it has it and gets the active image
                    // otherwise.
                    if (TappedControl1.Source == CustomImages.InactiveWizardImageSource)
                        TappedControl1.Source = CustomImages.InactiveWizardImageSource;
                    else
                        TappedControl1.Source = CustomImages.ActiveWizardImageSource;
                    ((BoxView)CurrentTappedControl.Children.SingleOrDefault(m => m.ClassId == "TB" + CurrentTappedControl.ClassId)).IsVisible = false;
                    ((BoxView)TappedControl.Children.SingleOrDefault(m => m.ClassId == "TB" + TappedControl.ClassId)).IsVisible = true;
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
    /// <summary>
    /// Describes one wizard tab: its displayed name and its initial step image.
    /// </summary>
    public class WizardBindings
    {
        public string TabName { get; set; }
        public string stepsource { get; set; }
        public string BindedControlName { get; set; }
        public bool IsBoxviewAvailable { get; set; }
    }
}
