/*
 * Builds a popup filter panel from FinderSettings and turns the user's choices into a finder query
 * string. LoadFilter creates one StackLayout per type config and fills it with a control for each
 * supported filter, chosen by the filter's data type. It then appends a shared distance row. Each
 * control gets a ClassId of the form displayName|param or displayName|param|value, and its event
 * handlers write the current value into one of eleven dictionaries under that ClassId. GetURL
 * reads the dictionaries back, keeping only keys whose first segment equals the title it is given.
 * FinderSettings must be assigned before LoadFilter, LoadFilter must run before GetURL or
 * GetSelectedRadiusForMap can see any filter values, and every LoadFilter call discards earlier
 * selections.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using System.Collections.Generic;
using RenraRix.Common;
using RenraRix.ViewModels;
using RenraRix.Controls;
using Xamarin.Forms.PancakeView;
using RenraRix.ViewModels.Pickers;
using System.Globalization;
using RenraRix.ViewModels.PopupLayoutModel;

namespace RenraRix
{
    /// <summary>
    /// Filter sub view
    /// </summary>
    public class FilterSubView : ContentView
    {
        // Controls
        LoadingView ProgressLoadingView =  new LoadingView("Loading");
        MyLabel refineYourSearchLabel = new MyLabel() { Text = "Refine your Search", Style = CustomStyles.MyHeaderLabelStyle, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Start };
        MyLabel sortSessionByLabel = new MyLabel() { Text = "SORT SESSIONS BY", Style = CustomStyles.MyHeaderLabelStyle, HorizontalTextAlignment = TextAlignment.Start };
        MyLabel distanceLabel = new MyLabel() { Text = "FILTER BY DISTANCE", Style = CustomStyles.MyHeaderLabelStyle, HorizontalTextAlignment = TextAlignment.Start, Margin = 20 };
        MyLabel currentLocationLabel = new MyLabel() { Text = "Use Current Location", Style = CustomStyles.MyLabelStyle, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, TextColor = CustomColors.RenneDorDarkBlue, Margin = new Thickness(0, 0, 0, 15), FontSize = CustomFonts.H4 };
        /// <summary>
        /// Tapping this image closes the popup; the constructor wires that up. It is sized to
        /// SearchViewHeight minus 20 so that it fits inside headerSL, whose height is
        /// SearchViewHeight with 10 padding on each side.
        /// </summary>
        MyImage crossImage = new MyImage() { Source = CustomImages.BlackCrossImageSource, HeightRequest = CustomStyles.SearchViewHeight - 20, WidthRequest = CustomStyles.SearchViewHeight - 20, HorizontalOptions = LayoutOptions.End };
        StackLayout headerSL = new StackLayout() { Padding = 10, Spacing = 10, BackgroundColor = Color.White, HeightRequest = CustomStyles.SearchViewHeight, MinimumHeightRequest = CustomStyles.SearchViewHeight, HorizontalOptions = LayoutOptions.FillAndExpand, Orientation = StackOrientation.Horizontal };
        StackLayout sortBySessionSL = new StackLayout() { Padding = new Thickness(20, 10, 10, 10), Spacing = 0, BackgroundColor = CustomColors.RenneDorSkinColor };
        /// <summary>
        /// Tapping Clear All calls LoadFilter, which rebuilds every control and resets the stored
        /// values to the ones the config marks as selected.
        /// </summary>
        MyLabel clearLabel = new MyLabel() { Text = "Clear All", Style = CustomStyles.MyHeaderLabelStyle, HorizontalTextAlignment = TextAlignment.Center, TextColor = CustomColors.RenneDorGray, Margin = 10 };
        /// <summary>
        /// Tapping OK closes the popup and raises FilterApplied. LoadFilter overwrites the text
        /// colour with the configured filter action colour each time it runs.
        /// </summary>
        MyLabel submitLabel = new MyLabel() { Text = "OK", Style = CustomStyles.MyHeaderLabelStyle, HorizontalTextAlignment = TextAlignment.Center, Margin = 10 };
        StackLayout buttonSL = new StackLayout() { Padding = 10, Spacing = 10, Orientation = StackOrientation.Horizontal };

        /// <summary>
        /// Every date sent by GetURL is formatted with this pattern: two-digit day, two-digit
        /// month, four-digit year. The slash in a .NET custom format is the current culture's date
        /// separator, not a literal, so the separator that is sent follows the device culture.
        /// </summary>
        string DateFormate = "dd/MM/yyyy";

        /// <summary>
        /// The OK tap raises this with true after the popup has been closed. Clear All and changes
        /// to individual controls do not raise it.
        /// </summary>
        public EventHandler<bool> FilterApplied { get; set; }

        /// <summary>
        /// LoadFilter sets this to each config's Type in turn. The per-filter skip rules read it,
        /// and after the loop it holds the last config's type.
        /// </summary>
        private FinderType finderTypes;
        /// <summary>
        /// LoadFilter also sets this per config, before building that config's controls. Every
        /// control builder prefixes its ClassId with it, and GetURL matches that prefix against
        /// finderTypestitle, so it must hold the right name while the builders run.
        /// </summary>
        private string finderDisplayName { get; set; }
        /// <summary>
        /// ChangeFilterViewBasedOnActivity sets this to an enum name. LoadFilter compares it with
        /// each config's DisplayName to decide which type layout starts visible, and shows the
        /// first config's layout when it is null or empty.
        /// </summary>
        private string activeTabType { get; set; }
        /// <summary>
        /// Holds one StackLayout per type config, each with ClassId set to its DisplayName,
        /// followed by the distance row, which has no ClassId. ChangeFilterViewBasedOnActivity
        /// casts every child to StackLayout, and ChangeValueOfOtherRadioButton finds a type layout
        /// here by its ClassId.
        /// </summary>
        StackLayout filtersSL = new StackLayout() { Padding = new Thickness(25, 5, 25, 15), Spacing = 0 };
        /// <summary>
        /// LoadFilter creates this, so it is null until the first load and is replaced on every
        /// reload.
        /// </summary>
        StackLayout distanceMainSL;

        /// <summary>
        /// Supplies QueryPath, Id, TypeConfigs, LocationConfig and DisplayConfig. A null
        /// LocationConfig stops LoadFilter at the distance row. It also ends GetURL early for
        /// finder types that go through the location branch.
        /// </summary>
        public FinderBase FinderSettings = new FinderBase();

        // Key to update
        const string DistanceKey = "radius";

        // Dictionary to save values on change
        private Dictionary<string, string> GeneralFilterKeyValue = new Dictionary<string, string>();
        /// <summary>
        /// Keys are display|param|value and the bool is the tick state. GetURL groups the ticked
        /// keys by param and joins their value segments with +.
        /// </summary>
        private Dictionary<string, bool> CheckboxFilterKeyValue = new Dictionary<string, bool>();
        /// <summary>
        /// Keys are display|param|value for RadioList and Gender options; RadioList also adds a
        /// display|param|None entry. Whenever one option changes, ChangeValueOfOtherRadioButton
        /// sets its siblings to false. GetURL never sends the None entry.
        /// </summary>
        private Dictionary<string, bool> RadioButtonFilterKeyValue = new Dictionary<string, bool>();
        /// <summary>
        /// Keyed display|param. Date seeds it with null, and a value appears only after the user
        /// picks a date.
        /// </summary>
        private Dictionary<string, DateTime?> DateFilterKeyValue = new Dictionary<string, DateTime?>();
        /// <summary>
        /// Keyed display|param|day, where day is one of mon to sun; that day segment is what GetURL
        /// sends.
        /// </summary>
        private Dictionary<string, bool> DayOfWeekFilterKeyValue = new Dictionary<string, bool>();
        /// <summary>
        /// Paired with TimeUpperKeyValue under the same display|param key. TimeRange seeds both
        /// with an empty string so that GetURL can index the upper dictionary with every lower key.
        /// Empty means that end of the slider has not been moved.
        /// </summary>
        private Dictionary<string, string> TimeLowerKeyValue = new Dictionary<string, string>();
        /// <summary>
        /// Only the upper-thumb handler writes here. When a value is empty, GetURL sends 24:00:00
        /// for that end.
        /// </summary>
        private Dictionary<string, string> TimeUpperKeyValue = new Dictionary<string, string>();
        /// <summary>
        /// Paired with ToDateKeyValue under one shared key, because both pickers of a range get the
        /// same ClassId. GetURL looks up the To value with each From key, so both dictionaries must
        /// hold every key.
        /// </summary>
        private Dictionary<string, DateTime?> FromDateKeyValue = new Dictionary<string, DateTime?>();
        private Dictionary<string, DateTime?> ToDateKeyValue = new Dictionary<string, DateTime?>();
        /// <summary>
        /// Uses only DistanceKey. It holds the typed text or the chosen band, and right after
        /// LoadFilter it holds the default radius as a string.
        /// </summary>
        private Dictionary<string, string> DistanceKeyValue = new Dictionary<string, string>();
        /// <summary>
        /// Keyed display|param. The value holds the selected values already joined with +, or an
        /// empty string when nothing is chosen.
        /// </summary>
        private Dictionary<string, string> MultiSelectFilterKeyValue = new Dictionary<string, string>();

        /// <summary>
        /// Builds only the fixed chrome: the header, the scrolling body and the button row.
        /// filtersSL stays empty until LoadFilter fills it. An exception anywhere here is caught,
        /// and Content may then remain unset.
        /// </summary>
        public FilterSubView()
        {
            try
            {
                // Every popup close or show in this view casts Application.Current.MainPage to
                // NavigationPage and its CurrentPage to CustomContentPage. The cast throws when
                // the app is showing a different page structure.
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (sender, e) =>
                {
                    ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                };

                crossImage.GestureRecognizers.Add(tapGestureRecognizer);

                headerSL.Children.Add(refineYourSearchLabel);
                headerSL.Children.Add(crossImage);

                sortBySessionSL.Children.Add(sortSessionByLabel);

                buttonSL.Children.Add(clearLabel);
                buttonSL.Children.Add(submitLabel);

                // Clear All rebuilds the whole panel through LoadFilter rather than resetting
                // controls one by one. Values therefore go back to what the config marks as
                // Selected, not to blank.
                var tapGestureRecognizerClear = new TapGestureRecognizer();
                tapGestureRecognizerClear.Tapped += (sender, e) =>
                {
                    try
                    {
                        LoadFilter();
                    }
                    catch (Exception ex) {
                    }
                };
                clearLabel.GestureRecognizers.Add(tapGestureRecognizerClear);

                // The popup is closed before FilterApplied fires, so subscribers run with the
                // panel already dismissed. The dictionaries still hold the chosen values for
                // GetURL.
                var tapGestureRecognizerSubmit = new TapGestureRecognizer();
                tapGestureRecognizerSubmit.Tapped += (sender, e) =>
                {
                    try
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
                        if (FilterApplied != null)
                        {
                            FilterApplied(this, true);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                };
                submitLabel.GestureRecognizers.Add(tapGestureRecognizerSubmit);

                var tapGestureRecognizerCurrentLocation = new TapGestureRecognizer();
                tapGestureRecognizerCurrentLocation.Tapped += async (sender, e) =>
                {                   
                };
                currentLocationLabel.GestureRecognizers.Add(tapGestureRecognizerCurrentLocation);

                // The header and the filters share one scroll view, while the Clear All / OK row
                // sits outside it. The buttons therefore stay in place however long the filter
                // list grows. The frame is centred inside a ContentView padded 10 at the sides and
                // 20 at top and bottom.
                var contentStackLayout = new StackLayout() { Padding = 0, Spacing = 0, Children = { headerSL, filtersSL }, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Margin = 0 };
                ScrollView scrollParent = new ScrollView() { Content = contentStackLayout, VerticalOptions = LayoutOptions.FillAndExpand };
                StackLayout mainSL = new StackLayout { Padding = 0, Spacing = 0, Children = { scrollParent, buttonSL } };
                ContentView contentView = new ContentView()
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 20, 10, 20)
                };
                Frame mainFrame = new Frame()
                {
                    Content = mainSL,
                    OutlineColor = Color.Black,
                    BackgroundColor = Color.White,
                    HorizontalOptions=LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HasShadow = false,
                    Padding=5
                };
                contentView.Content = mainFrame;

                Content = contentView;

                // To handle Notch
                if (Device.RuntimePlatform == Device.iOS && DependencyService.Get<IDevice>().deviceHasNotch())
                    Content.Margin = new Thickness(0, 20, 0, 0);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Method to Get URL
        /// </summary>
        public string GetURL(FinderType finderTypes, int page, string selectedSports, string selectedDateRange, string finderTypestitle, string selectedOptions)
        {
            // The result starts from the configured QueryPath and grows by string concatenation.
            // type= is appended with no separator, so the base has to end in ? or &, as the
            // fallback below does. If anything throws, the catch returns whatever had been built
            // up to that point.
            string queryPath = FinderSettings.QueryPath;

            string filterString = string.Empty;
            try
            {
                // Only the config whose DisplayName equals finderTypestitle contributes tag
                // parameters. FirstOrDefault gives null when no config matches, and the whole
                // block is then skipped.
                FinderTypeConfig FinderTypeConfig = FinderSettings.TypeConfigs.FirstOrDefault(x => x.DisplayName == finderTypestitle);

                if (FinderTypeConfig.IsNotNull() && FinderTypeConfig.FilterGroups.IsNotNullAndEmpty())
                {
                    foreach (var filterGroup in FinderTypeConfig.FilterGroups)
                    {
                        if (filterGroup.Filters.IsNotNullAndEmpty())
                        {
                            // Each TagListExclusive filter is sent straight from the config, not
                            // from user input. It becomes &param= followed by every SelectList
                            // value run together with no separator, so values a and b give
                            // &param=ab, and an empty list gives &param= with nothing after it.
                            foreach (var itemGrouped in filterGroup.Filters.Where(x => x.DataType == FinderDataType.TagListExclusive))
                            {
                                if (itemGrouped.IsNotNull())
                                {
                                    filterString += "&" + itemGrouped.Param + "=";
                                    if (itemGrouped.ValidValues.IsNotNull() && itemGrouped.ValidValues.SelectList.IsNotNullAndEmpty())
                                    {
                                        foreach (var date in itemGrouped.ValidValues.SelectList)
                                        {
                                            filterString += date.Value;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (queryPath.IsNullOrEmpty())
                {
                    // The fallback ends with ? so that the type= appended next starts the query
                    // string correctly.
                    queryPath = string.Format("{0}{1}", ServiceHelper.ServiceUrl, "Finders/CustomFinderSettings?");
                }

                // The fixed part comes in this order: type (the enum name, for example Clubs),
                // then the tag string, then finderid, pagesize and pagenum.
                queryPath = queryPath + "type=" + finderTypes.ToString();
                queryPath = queryPath + filterString;
                queryPath = queryPath + "&" + "finderid=" + FinderSettings.Id.ToString();

                // For Pagination
                queryPath = queryPath + "&" + "pagesize=" + (25).ToString();
                // pagesize is fixed at 25 and page is passed through unchanged, so page 2 yields
                // &pagesize=25&pagenum=2.
                queryPath = queryPath + "&" + "pagenum=" + page.ToString();

                // Only Sportsdates and Clubs use the selectedSports and selectedDateRange
                // arguments. Every other type ignores them and gets a latlng and a radius instead.
                switch (finderTypes)
                {
                    case FinderType.Sportsdates:
                        // The sport is sent only when it is non-empty and not all in any letter
                        // case, so All and ALL are skipped too. The sport is URI-escaped, while
                        // the date range below is appended as given.
                        if (selectedSports.IsNotNullOrEmpty() && !selectedSports.ToLower().Equals("all"))
                        {
                            queryPath = queryPath + string.Format("{0}{1}", "&sport=", Uri.EscapeUriString(selectedSports));
                        }
                        if (selectedDateRange.IsNotNullOrEmpty())
                        {
                            queryPath = queryPath + string.Format("{0}{1}", "&daterange=", selectedDateRange);
                        }
                        break;
                    case FinderType.Clubs:
                        if (selectedSports.IsNotNullOrEmpty() && !selectedSports.ToLower().Equals("all"))
                        {
                            queryPath = queryPath + string.Format("{0}{1}", "&sport=", Uri.EscapeUriString(selectedSports));
                        }
                        break;
                    default:
                        // The selected address wins when it exists and at least one of its
                        // coordinates is non-zero. Otherwise the user's current location is used,
                        // and when neither is present no latlng is sent. Latitude 10.5 and
                        // longitude 20 give &latlng=10.5+20, using the current culture's number
                        // format.
                        if (BEActivityFinderHomePage.selectedAddressModel.IsNotNull() && (BEActivityFinderHomePage.selectedAddressModel.Latitude != 0 || BEActivityFinderHomePage.selectedAddressModel.Longitude != 0))
                        {
                            queryPath = queryPath + "&" + "latlng=" + BEActivityFinderHomePage.selectedAddressModel.Latitude.ToString() + "+" + BEActivityFinderHomePage.selectedAddressModel.Longitude.ToString();
                        }
                        else if (BEActivityFinderHomePage.UserCurrentLocation.IsNotNull())
                        {
                            queryPath = queryPath + "&" + "latlng=" + BEActivityFinderHomePage.UserCurrentLocation.Latitude.ToString() + "+" + BEActivityFinderHomePage.UserCurrentLocation.Longitude.ToString();
                        }


                        string distanceText;
                        double distanceValue;
                        // distanceText stays null when LoadFilter has not seeded DistanceKey.
                        DistanceKeyValue.TryGetValue(DistanceKey, out distanceText);
                        switch (FinderSettings.LocationConfig.DistanceMeasure)
                        {
                            // Kilometres are sent as the stored text, even when it is empty, which
                            // gives &radius= with no value.
                            case DistanceMeasurement.Kilometres:
                                queryPath = queryPath + "&" + "radius=" + distanceText;
                                break;

                            // Miles are converted to kilometres and rounded with Math.Round's
                            // default round-half-to-even rule, so 3 miles becomes 4.828 and sends
                            // radius=5. Text that does not parse sends no radius at all, and
                            // neither does any measure other than these two.
                            case DistanceMeasurement.Miles:
                                if (double.TryParse(distanceText, out distanceValue))
                                    queryPath = queryPath + "&" + "radius=" + (Math.Round(distanceValue * 1.60934)).ToString();
                                break;
                        }

                        break;
                }

                // orderpriorities is added whenever selectedOptions is not null, so an empty
                // string yields &orderpriorities= with no value.
                if (selectedOptions.IsNotNull())
                {
                    queryPath += "&" + "orderpriorities=" + selectedOptions;
                }

                // General entries come from free text, numeric text and single dropdowns, keyed
                // display|param. Only non-empty values for this title are sent, and each is
                // escaped with Uri.EscapeDataString, so a space or an & in the value is
                // percent-encoded.
                foreach (var item in GeneralFilterKeyValue)
                {
                    string[] filterType = item.Key.Split('|');
                    if (!item.Value.IsNullOrEmpty() && filterType[0].Equals(finderTypestitle))
                    {
                        queryPath = queryPath + "&" + filterType[1] + "=" + Uri.EscapeDataString(item.Value);
                    }
                }

                // param only records whether any checkbox for this title is ticked; the grouped
                // query below then emits one parameter per param segment. With title T and ticked
                // keys T|age|u10, T|age|u12 and T|level|2, the output is &age=u10+u12&level=2.
                List<string> param = new List<string>();
                string queryParam = string.Empty;

                foreach (var item in CheckboxFilterKeyValue)
                {
                    string[] filterType = item.Key.Split('|');
                    queryParam = filterType[1];
                    if (item.Value && filterType[0].Equals(finderTypestitle))
                    {
                        param.Add(filterType[2]);
                    }
                }

                if (param.IsNotNullAndEmpty())
                {
                    foreach (var group in CheckboxFilterKeyValue.Where(x => x.Value && x.Key.Split('|')[0].Equals(finderTypestitle)).GroupBy(x => x.Key.Split('|')[1]))
                        queryPath = queryPath + "&" + group.Key + "=" + string.Join("+", group.Select(x => x.Key.Split('|')[2]));
                }

                // Each checked RadioList or Gender option for this title becomes &param=value,
                // taken from the third key segment. The None option is never sent, so choosing it
                // leaves the parameter out.
                foreach (var item in RadioButtonFilterKeyValue)
                {
                    string[] filterType = item.Key.Split('|');
                    if (item.Value && filterType[0].Equals(finderTypestitle) && filterType[2] != "None")
                    {
                        queryPath = queryPath + "&" + filterType[1] + "=" + filterType[2];
                    }
                }

                // Each picked date for this title becomes &param= followed by the date in
                // DateFormate.
                foreach (var item in DateFilterKeyValue)
                {
                    string[] filterType = item.Key.Split('|');
                    if (!item.Value.IsNull() && filterType[0].Equals(finderTypestitle))
                    {
                        queryPath = queryPath + "&" + filterType[1] + "=" + item.Value.Value.ToString(DateFormate);
                    }
                }

                // All ticked day codes for this title go into one parameter. Its name is
                // queryParam, which holds the param segment of the last key enumerated. Ticking
                // mon and wed gives name=mon+wed.
                param = new List<string>();
                queryParam = string.Empty;

                foreach (var item in DayOfWeekFilterKeyValue)
                {
                    string[] filterType = item.Key.Split('|');
                    queryParam = filterType[1];
                    if (item.Value && filterType[0].Equals(finderTypestitle))
                    {
                        param.Add(filterType[2]);
                    }
                }

                if (param.IsNotNullAndEmpty())
                {
                    queryPath = queryPath + "&" + queryParam + "=" + string.Join("+", param);
                }

                // A range is sent when either end has moved, and the missing end defaults to
                // 06:00:00 or 24:00:00. Moving only the lower thumb to 09:30:00 gives
                // &param=09:30:00-24:00:00. The upper lookup relies on TimeRange having seeded the
                // same key in both dictionaries.
                foreach (var item in TimeLowerKeyValue)
                {
                    string[] filterType = item.Key.Split('|');
                    if (!item.Value.IsNullOrEmpty() || !TimeUpperKeyValue[item.Key].IsNullOrEmpty())
                    {
                        if (filterType[0].Equals(finderTypestitle))
                        {
                            string time = string.Empty;
                            if (item.Value.IsNullOrEmpty())
                            {
                                time = "06:00:00";
                            }
                            else
                            {
                                time = item.Value;
                            }

                            time += "-";

                            if (TimeUpperKeyValue[item.Key].IsNullOrEmpty())
                            {
                                time += "24:00:00";
                            }
                            else
                            {
                                time += TimeUpperKeyValue[item.Key];
                            }

                            queryPath = queryPath + "&" + filterType[1] + "=" + time;
                        }
                    }
                }
                // Sportsdates always gets &timerange=0-23:59, whether or not a slider range was
                // added above. Courts gets it only when the query does not already contain
                // &timerange=, and other types never get it.
                if (finderTypes == FinderType.Sportsdates || (finderTypes == FinderType.Courts && !queryPath.Contains("&timerange=")))
                    queryPath = queryPath + "&timerange=0-23:59";

                // A range is sent when either date is set. With only one date, both ends use that
                // date, so a From date alone gives D-D; with both set, it gives From-To, each in
                // DateFormate.
                foreach (var item in FromDateKeyValue)
                {
                    string[] filterType = item.Key.Split('|');
                    if (!item.Value.IsNull() || !ToDateKeyValue[item.Key].IsNull())
                    {
                        if (filterType[0].Equals(finderTypestitle))
                        {
                            string dateRange = string.Empty;
                            if (item.Value.IsNull())
                            {
                                dateRange = ToDateKeyValue[item.Key].Value.ToString(DateFormate);
                            }
                            else
                            {
                                dateRange = item.Value.Value.ToString(DateFormate);
                            }

                            dateRange += "-";

                            if (ToDateKeyValue[item.Key].IsNull())
                            {
                                dateRange += item.Value.Value.ToString(DateFormate);
                            }
                            else
                            {
                                dateRange += ToDateKeyValue[item.Key].Value.ToString(DateFormate);
                            }

                            queryPath = queryPath + "&" + filterType[1] + "=" + dateRange;
                        }
                    }
                }

                // Multi-select values are appended as stored, already joined with + and not
                // escaped, for example &param=a+b.
                foreach (var item in MultiSelectFilterKeyValue)
                {
                    string[] filterType = item.Key.Split('|');
                    if (!item.Value.IsNullOrEmpty() && filterType[0].Equals(finderTypestitle))
                    {
                        queryPath = queryPath + "&" + filterType[1] + "=" + item.Value;
                    }
                }

            }
            catch (Exception ex)
            {
            }

            return queryPath;
        }

        /// <summary>
        /// Turns a number's text form into HH:MM:00 by splitting on the dot. 9 gives 09:00:00, 9.3
        /// gives 09:30:00 and 13.45 gives 13:45:00.
        /// </summary>
        private string GetFormatedTime(string time)
        {
            try
            {
                var timeList = time.Split('.').ToList();

                // A one-digit hour is left-padded so that the hour always has two digits.
                if (timeList[0].Length == 1)
                    timeList[0] = "0" + timeList[0];

                if (timeList.Count == 1)
                    return timeList[0] + ":00:00";

                // A single digit after the dot is read as tens of minutes, so 13.3 becomes
                // 13:30:00 and not 13:03:00.
                if (timeList[1].Length == 1)
                    return timeList[0] + ":" + timeList[1] + "0:00";

                return timeList[0] + ":" + timeList[1] + ":00";
            }
            catch (Exception ex)
            { }
            // Reached only when the split or the indexing throws, for example on null input; the
            // input is then returned unchanged.
            return time;
        }

        /// <summary>
        /// Returns the chosen radius in kilometres multiplied by 1000. An empty distance uses 5,
        /// giving 5000, and 3 miles becomes round(4.828) = 5, also 5000. A missing key or
        /// non-numeric text throws before the multiplication, so the result is then 1000.
        /// </summary>
        public double GetSelectedRadiusForMap()
        {
            double val = 1000;
            double distance = 5;
            try
            {
                if (DistanceKeyValue[DistanceKey].IsNotNullOrEmpty())
                    distance = FinderSettings.LocationConfig.DistanceMeasure == DistanceMeasurement.Miles ? Math.Round(Convert.ToDouble(DistanceKeyValue[DistanceKey]) * 1.60934) : Convert.ToDouble(DistanceKeyValue[DistanceKey]);

                val = val * distance;
            }
            catch (Exception ex)
            { }
            return val;
        }

        /// <summary>
        /// Method to Load Filter
        /// </summary>
        public void LoadFilter()
        {
            try
            {
                // GetColorFromString receives the label's current colour as its second argument
                // when the config has no filter action colour.
                submitLabel.TextColor = CustomColors.GetColorFromString(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, submitLabel.TextColor);
                List<FinderTypeConfig> FindertypeConfigs = FinderSettings.TypeConfigs;
                // Both the visual tree and all eleven dictionaries are emptied before rebuilding.
                // The keys seeded by the builders below then match the controls now on screen, and
                // no key from a removed control reaches GetURL.
                filtersSL.Children.Clear();

                ClearDictionaryData();

                // With no type configs, only the distance row is built.
                if (FindertypeConfigs.IsNotNullAndEmpty())
                {
                    // i counts across all configs and groups, giving each group layout a StyleId
                    // of 1, 2, 3 and so on. RadioList and Gender receive that id as their group
                    // name, and ChangeValueOfOtherRadioButton uses it to find the group again.
                    int i = 0;
                    foreach (var item in FindertypeConfigs)
                    {
                        // The ClassId is the config's DisplayName, which the radio lookup and
                        // ChangeFilterViewBasedOnActivity use to find this layout. A null
                        // DisplayName throws here, and the outer catch then ends the whole build,
                        // distance row included.
                        StackLayout FilterTypeSL = new StackLayout() { Padding = 0, Spacing = 0, ClassId = item.DisplayName.ToString() }; // For header stack layout

                        // By default only first layout will be visible. Other layouts will be visible when user will apply finders by swiping.
                        if (activeTabType.IsNullOrEmpty() && FindertypeConfigs.IndexOf(item) == 0)
                        {
                            FilterTypeSL.IsVisible = true;
                        }
                        else if (item.DisplayName.ToString().Equals(activeTabType))
                        {
                            FilterTypeSL.IsVisible = true;
                        }
                        else
                        {
                            FilterTypeSL.IsVisible = false;
                        }

                        // These fields must be set before the builders run, because every ClassId
                        // created for this config starts with finderDisplayName.
                        finderTypes = item.Type;
                        finderDisplayName = item.DisplayName;
                        // Only the first named group of a config gets a separator with a top
                        // margin of 10; later named groups get plain separators.
                        var RemoveLaterallParam = true;

                        if (item.FilterGroups.IsNotNullAndEmpty())
                        {
                            foreach (var filterGroup in item.FilterGroups)
                            {
                                if (filterGroup.Filters.IsNotNullAndEmpty())
                                {
                                    // A group layout is created only for groups that have filters;
                                    // ++i makes its StyleId unique across the whole panel.
                                    var groupFilterSL = new StackLayout() { Padding = 0, Spacing = 0, StyleId = (++i).ToString() };
                                    MyImage imgRightArrow = null;
                                    // A named group's own content starts with a separator, which
                                    // is hidden and shown together with the group.
                                    if (filterGroup.Name.IsNotNullAndEmpty())
                                    {
                                        groupFilterSL.Children.Add(new ColoredSeparatorView(Color.Black));

                                    }

                                    foreach (var filter in filterGroup.Filters)
                                    {
                                            // Sportsdates skips its sports and daterange filters
                                            // and Clubs skips sports. For these types GetURL
                                            // appends sport and daterange from its arguments
                                            // instead.
                                            if (finderTypes == FinderType.Sportsdates && (filter.Param == "sports" || filter.Param == "daterange"))
                                            { 
                                                continue;
                                            }
                                            if (finderTypes == FinderType.Clubs && filter.Param == "sports")
                                            {
                                                continue;
                                            }

                                            // The heading is added before the control. The default
                                            // case removes it again, so unsupported data types
                                            // leave no label behind.
                                            MyLabel groupHeadingLabel = new MyLabel() { Text = filter.Name, Style = CustomStyles.ActivityFinderFilterLabelStyle, Margin = new Thickness(0, 10, 10, 10) };
                                            groupFilterSL.Children.Add(groupHeadingLabel);

                                        // The data type chooses the control and, through it, the
                                        // dictionary that receives the value. Dates go to
                                        // DateFilterKeyValue and spans to the From/To pair. Days,
                                        // time spans, gender and order lists, text and single
                                        // dropdowns, multi-select and check lists each have their
                                        // own dictionary.
                                        switch (filter.DataType)
                                        {
                                            case FinderDataType.DatePicker:
                                                groupFilterSL.Children.Add(Date(filter));
                                                break;

                                            case FinderDataType.DateSpanPicker:
                                                groupFilterSL.Children.Add(DateRange(filter));
                                                break;

                                            case FinderDataType.DaysOfWeek:
                                                groupFilterSL.Children.Add(DayOfWeek(filter));
                                                break;

                                            case FinderDataType.DefaultTimeSpan:
                                                groupFilterSL.Children.Add(TimeRange(filter));
                                                break;

                                            case FinderDataType.Gender:
                                                // Gender and OrderExclusive receive the group's
                                                // StyleId so that their options can later be found
                                                // and cleared as one radio group.
                                                groupFilterSL.Children.Add(Gender(filter, groupFilterSL.StyleId));
                                                break;

                                            case FinderDataType.FreeText:
                                                groupFilterSL.Children.Add(FreeText(filter));
                                                break;

                                            case FinderDataType.NumericText:
                                                groupFilterSL.Children.Add(NumberText(filter));
                                                break;

                                            case FinderDataType.CustomListExclusive:
                                                groupFilterSL.Children.Add(DropDownList(filter));
                                                break;

                                            case FinderDataType.MultiSelectCustomListExclusive:
                                                groupFilterSL.Children.Add(MultiSelectDropdownList(filter));
                                                break;

                                            case FinderDataType.CustomListInclusive:
                                                // CustomListInclusive becomes a single dropdown,
                                                // stored in GeneralFilterKeyValue, only for the
                                                // sports and auto-allactivities params. Any other
                                                // param becomes a check list whose ticks are sent
                                                // joined with +.
                                                if (filter.Param == "sports" || filter.Param == "auto-allactivities")
                                                {
                                                    groupFilterSL.Children.Add(DropDownList(filter));
                                                }
                                                else
                                                {
                                                    groupFilterSL.Children.Add(CheckList(filter));
                                                }
                                                break;

                                            case FinderDataType.OrderExclusive:
                                                groupFilterSL.Children.Add(RadioList(filter, groupFilterSL.StyleId));
                                                break;

                                            case FinderDataType.MultiTagSelect:
                                                groupFilterSL.Children.Add(CheckList(filter));
                                                break;

                                            default:
                                                // Types without a case here, TagListExclusive among
                                                // them, get no control. GetURL sends
                                                // TagListExclusive values straight from the config.
                                                groupFilterSL.Children.Remove(groupHeadingLabel);
                                                break;
                                        }

                                    }

                                    if (filterGroup.Name.IsNotNullAndEmpty())
                                    {
                                        // A named group starts collapsed behind a header grid of
                                        // label and arrow. Tapping the header toggles the group's
                                        // visibility and turns the arrow 90 degrees when it opens
                                        // and back to 0 when it closes.
                                        groupFilterSL.IsVisible = false;
                                        MyLabel groupHeadingLabel = new MyLabel() { Text = filterGroup.Name, Style = CustomStyles.ActivityFinderFilterLabelStyle, TextColor=Color.Black, Margin = new Thickness(0, 10, 10, 10) };
                                        imgRightArrow = new MyImage() { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, Source = "right_arrow.png", TintColor = Color.Black, HeightRequest = 10, WidthRequest = 10, Margin = new Thickness(0, 0, 15, 0) };

                                        var grdHeader = new Grid { ColumnSpacing = 10, ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) } }, RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } }, BackgroundColor = Color.White, RowSpacing = 0 };
                                        grdHeader.Children.Add(groupHeadingLabel, 0, 0);
                                        grdHeader.Children.Add(imgRightArrow, 1, 0);

                                        var tapGestureRecognizerDay = new TapGestureRecognizer();
                                        grdHeader.GestureRecognizers.Add(tapGestureRecognizerDay);

                                        tapGestureRecognizerDay.Tapped += async (sender, e) =>
                                        {
                                            try
                                            {

                                                if (groupFilterSL.IsVisible == false)
                                                {
                                                    groupFilterSL.IsVisible = true;
                                                    imgRightArrow.Rotation = 90;
                                                }
                                                else if (groupFilterSL.IsVisible == true)
                                                {
                                                    groupFilterSL.IsVisible = false;
                                                    imgRightArrow.Rotation = 0;
                                                }
                                            }
                                            catch (Exception ex) {
                                                ExceptionHelper.CommanException(ex);
                                            }
                                        };

                                        // This gives the first named group of the config a
                                        // separator with extra top space and every later one a
                                        // plain separator, always placed just above the header.
                                        if (RemoveLaterallParam == true)
                                        {
                                            FilterTypeSL.Children.Add(new ColoredSeparatorView(Color.Black) { Margin = new Thickness(0, 10, 0, 0) });
                                            RemoveLaterallParam = false;
                                        }
                                        else
                                        {
                                            FilterTypeSL.Children.Add(new ColoredSeparatorView(Color.Black));
                                        }
                                        FilterTypeSL.Children.Add(grdHeader);
                                    }
                                    // The group layout follows its header when the group is named,
                                    // and is added directly when it is not.
                                    FilterTypeSL.Children.Add(groupFilterSL);

                                    if (filterGroup.Name.IsNotNullAndEmpty())
                                    {
                                        // Expanded named groups get 10 bottom padding before
                                        // whatever follows.
                                        groupFilterSL.Padding = new Thickness(0, 0, 0, 10);
                                    }

                                    try
                                    {

                                        // Closing separators: one is added when the next group is
                                        // unnamed, or when this is the last group and the previous
                                        // one was named. For groups [A named, B unnamed], A gets
                                        // one because B is unnamed, and B gets one because it is
                                        // last after a named group.
                                        if (item.FilterGroups.IndexOf(filterGroup) < item.FilterGroups.Count() - 1 && item.FilterGroups[item.FilterGroups.IndexOf(filterGroup) + 1].Name.IsNullOrEmpty())
                                        {
                                            FilterTypeSL.Children.Add(new ColoredSeparatorView(Color.Black));
                                        }
                                        else if (item.FilterGroups.IndexOf(filterGroup) != 0 && item.FilterGroups.IndexOf(filterGroup) == item.FilterGroups.Count() - 1 && item.FilterGroups[item.FilterGroups.IndexOf(filterGroup) - 1].Name.IsNotNullAndEmpty())
                                        {
                                            FilterTypeSL.Children.Add(new ColoredSeparatorView(Color.Black));
                                        }
                                    }
                                    catch (Exception ex) {
                                        ExceptionHelper.CommanException(ex);
                                    }
                                }
                            }
                        }

                        // Each config's layout goes into filtersSL in config order, before the
                        // distance row.
                        filtersSL.Children.Add(FilterTypeSL);
                    }
                }

                // Used only when LocationConfig has distance bands. A chosen band replaces the
                // stored distance, and both selection and closing call ShowPopup with this view so
                // that the filter panel is shown again after the picker.
                var DistanceselPickerGeneral = new CustomListPicker("-- Select --", null, null, true, null);
                DistanceselPickerGeneral.ItemSelected += (sender, e) =>
                {
                    try
                    {
                        DistanceKeyValue[DistanceKey] = e.Value;
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
                    }
                    catch (Exception ex)
                    {
                    }
                };
                DistanceselPickerGeneral.PickerClosed += (sender, e) =>
                {
                    try
                    {
                        ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
                    }
                    catch (Exception ex)
                    {
                    }
                };
                DistanceselPickerGeneral.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour,FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);

                // Its text is set below from the distance measure; any other measure leaves it
                // empty.
                var unitLabel = new MyLabel() { Style = CustomStyles.ActivityFinderFilterLabelStyle, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(10, 10, 0, 10) };

                // Add label for in which unit the distance will be calculated.

                var distanceLabel = new MyLabel() { Text = "Show results within", Style = CustomStyles.ActivityFinderFilterLabelStyle, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Margin = new Thickness(0, 10, 10, 10) };
                // Used only when there are no distance bands. Both handlers write the entry's text
                // into DistanceKeyValue without validating it.
                var distanceList = new MyEntry() { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Numeric, WidthRequest = 100, MinimumWidthRequest = 100,  Margin = 0, Placeholder = "Distance", PlaceholderColor = Color.Black };

                distanceList.Unfocused += DistanceEntry_Unfocused;
                distanceList.TextChanged += DistanceEntry_TextChanged;

                var distanceFilterSL = new StackLayout() { Padding = 0, Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.CenterAndExpand };

                distanceFilterSL.Children.Add(distanceLabel);
                distanceFilterSL.Children.Add(distanceList);
                distanceFilterSL.Children.Add(DistanceselPickerGeneral);
                distanceFilterSL.Children.Add(unitLabel);

                // Exactly one input stays in the row: the free entry when there are no bands,
                // otherwise the band picker. A null DistanceBands counts as empty.
                if (FinderSettings.LocationConfig.DistanceBands.IsNullOrEmpty())
                {
                    distanceFilterSL.Children.Remove(DistanceselPickerGeneral);
                }
                else
                {
                    distanceFilterSL.Children.Remove(distanceList);

                    var distanceValuesList = FinderSettings.LocationConfig.DistanceBands.Select(x => new ListData { Title = x.ToString(), Value = x.ToString() }).ToList();
                    DistanceselPickerGeneral.ItemSource(distanceValuesList);

                    // The picker is preset to DefaultRadius, and the end of LoadFilter stores the
                    // same value, so GetURL sends the default until another band is picked.
                    DistanceselPickerGeneral.SetItemValue(new ListData { Title = FinderSettings.LocationConfig.DefaultRadius.ToString(), Value = FinderSettings.LocationConfig.DefaultRadius.ToString() });
                }

                // Kilometres and miles set both the unit label and the entry placeholder; the
                // entry's Distance placeholder stays for any other measure.
                switch (FinderSettings.LocationConfig.DistanceMeasure)
                {
                    case DistanceMeasurement.Kilometres:
                        unitLabel.Text = "kilometers";
                        distanceList.Placeholder = "kilometers";
                        break;

                        case DistanceMeasurement.Miles:
                        unitLabel.Text = "miles";
                        distanceList.Placeholder = "miles";
                        break;
                }


                // Add distance filter
                MyLabel distanceHeadingLabel = new MyLabel() { Text = "Filter by distance", Style = CustomStyles.ActivityFinderFilterLabelStyle, Margin = new Thickness(0, 10, 10, 10) };
                distanceMainSL = new StackLayout() { Padding = 0, Spacing = 0 };
                distanceMainSL.Children.Add(distanceHeadingLabel);
                distanceMainSL.Children.Add(distanceFilterSL);

                // For First Time
                if (activeTabType.IsNotNullAndEmpty()) { 
                // The distance row starts hidden when the active tab is Sportsdates or Clubs,
                // matching ChangeFilterViewBasedOnActivity and GetURL, which sends no radius for
                // those types.
                if(activeTabType.Equals(FinderType.Sportsdates.ToString()) || activeTabType.Equals(FinderType.Clubs.ToString()))
                    {
                        distanceMainSL.IsVisible = false;
                    }
                }
                    
                // The distance row is added last and has no ClassId, which
                // ChangeFilterViewBasedOnActivity relies on to treat it apart from the type
                // layouts. The Add that follows cannot hit a duplicate key because
                // ClearDictionaryData emptied the dictionary earlier in this call.
                filtersSL.Children.Add(distanceMainSL);

                // Adding to dictionary so that if nothing changed from distance layout will get default value which was bind on screen.
                DistanceKeyValue.Add(DistanceKey, FinderSettings.LocationConfig.DefaultRadius.ToString());

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Returns the Selected items in their list order, an empty list for null or empty input,
        /// and null if anything throws. Callers use only the first item's Value as the preset.
        /// </summary>
        public List<DependantSelectItem> PreSelectedValues(DependantSelectListFormatter<DependantSelectItem> validValues)
        {
            try
            {
                List<DependantSelectItem> preSelectedValue = new List<DependantSelectItem>();
                if (validValues != null && validValues.SelectList != null && validValues.SelectList.Count > 0)
                {
                    for (var i = 0; i < validValues.SelectList.Count; i++)
                    {
                        if (validValues.SelectList[i].Selected == true)
                        {
                            preSelectedValue.Add(validValues.SelectList[i]);
                        }
                    }
                }
                return preSelectedValue;
            }
            catch (Exception ex)
            {
                ExceptionHelper.CommanException(ex);
                return null;
            }
        }

        /// <summary>
        /// Stores the enum name so that a later LoadFilter starts on the same tab, then shows every
        /// type layout whose config has this Type. Several configs with the same type are therefore
        /// all shown. Before the first LoadFilter, filtersSL is empty and nothing changes.
        /// </summary>
        public void ChangeFilterViewBasedOnActivity(FinderType finderTypes)
        {
            try
            {
                activeTabType = finderTypes.ToString();
                foreach (StackLayout finderTabView in filtersSL.Children)
                {

                    finderTabView.IsVisible = finderTabView.ClassId.IsNullOrEmpty() || FinderSettings.TypeConfigs.Any(x => x.Type == finderTypes && x.DisplayName == finderTabView.ClassId);
                    // The distance row is hidden for Sportsdates and Clubs and shown for every
                    // other type.
                    distanceMainSL.IsVisible = !(finderTypes == FinderType.Sportsdates || finderTypes == FinderType.Clubs );

                }
            }
            catch (Exception ex)
            {

            }
        }
        #region Distance Events

        /// <summary>
        /// TextChanged stores every keystroke and Unfocused stores the final text again.
        /// Non-numeric text is kept as typed, and GetURL and GetSelectedRadiusForMap each handle it
        /// in their own way.
        /// </summary>
        private void DistanceEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                MyEntry item = sender as MyEntry;
                DistanceKeyValue[DistanceKey] = item.Text;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Stores the same text as TextChanged so that DistanceKeyValue ends with the entry's final
        /// value.
        /// </summary>
        private void DistanceEntry_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                MyEntry item = sender as MyEntry;
                DistanceKeyValue[DistanceKey] = item.Text;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Controls Binding

        /// <summary>
        /// The ClassId display|param is the key the DateChanged handler writes and GetURL reads. It
        /// is seeded with null so that nothing is sent until a date is picked.
        /// </summary>
        private CustomDatePicker Date(FinderFilterConfig filter)
        {
            // Add custom picker  
            CustomDatePicker datePicker = new CustomDatePicker(filter.Name, false, "dd/MM/yyyy", "-") { ClassId = finderDisplayName + "|" + filter.Param, Margin = new Thickness(10, 0, 10, 0) };
            datePicker.DateChanged += DatePicker_DateChanged;
            // When the date popup closes, the filter panel is shown again.
            datePicker.PopupClosed += CustomMultiItemListPicker_PopupClosed;

            DateFilterKeyValue[datePicker.ClassId] = null;
            datePicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);
            return datePicker;
        }

        /// <summary>
        /// Both pickers get the same ClassId on purpose: the From and To handlers then write to the
        /// two dictionaries under one key, which GetURL pairs into a single from-to value.
        /// </summary>
        private Grid DateRange(FinderFilterConfig filter)
        {
            // Add custom picker  
            CustomDatePicker fromDatePicker = new CustomDatePicker("From", false, "dd/MM/yyyy", "-") { ClassId = finderDisplayName + "|" + filter.Param };
            CustomDatePicker toDatePicker = new CustomDatePicker("To", false, "dd/MM/yyyy", "-") { ClassId = finderDisplayName + "|" + filter.Param };

            Grid formDateToDateGrid = new Grid() { Margin = new Thickness(10, 0, 10, 0), HorizontalOptions = LayoutOptions.FillAndExpand };
            formDateToDateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            formDateToDateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            formDateToDateGrid.Children.Add(fromDatePicker, 0, 0);
            formDateToDateGrid.Children.Add(toDatePicker, 1, 0);

            fromDatePicker.DateChanged += FromDatePicker_DateChanged;
            fromDatePicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);

            toDatePicker.DateChanged += ToDatePicker_DateChanged;
            toDatePicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);

            fromDatePicker.PopupClosed += CustomMultiItemListPicker_PopupClosed;
            toDatePicker.PopupClosed += CustomMultiItemListPicker_PopupClosed;

            FromDateKeyValue[fromDatePicker.ClassId] = null;
            // Both seeds use fromDatePicker.ClassId. The To picker has the same id, so this is
            // also the key its handler writes.
            ToDateKeyValue[fromDatePicker.ClassId] = null;
            return formDateToDateGrid;
        }

        /// <summary>
        /// Builds seven day checkboxes whose ClassIds end in mon to sun, seeded unticked. At most
        /// one day is preset: the first three letters of the first Selected value, lowercased, so
        /// Monday ticks mon.
        /// </summary>
        private StackLayout DayOfWeek(FinderFilterConfig filter)
        {
            List<DependantSelectItem> preSelValue = PreSelectedValues(filter.ValidValues);
            string PrevalueSelected = preSelValue.IsNotNullAndEmpty() ? preSelValue[0].Value : "";

            RoundCheckbox monCheckbox = new RoundCheckbox("Mon") { ClassId = finderDisplayName + "|" + filter.Param + "|mon" };
            RoundCheckbox tueCheckbox = new RoundCheckbox("Tue") { ClassId = finderDisplayName + "|" + filter.Param + "|tue" };
            RoundCheckbox wedCheckbox = new RoundCheckbox("Wed") { ClassId = finderDisplayName + "|" + filter.Param + "|wed" };
            RoundCheckbox thuCheckbox = new RoundCheckbox("Thu") { ClassId = finderDisplayName + "|" + filter.Param + "|thu" };
            RoundCheckbox friCheckbox = new RoundCheckbox("Fri") { ClassId = finderDisplayName + "|" + filter.Param + "|fri" };
            RoundCheckbox satCheckbox = new RoundCheckbox("Sat") { ClassId = finderDisplayName + "|" + filter.Param + "|sat" };
            RoundCheckbox sunCheckbox = new RoundCheckbox("Sun") { ClassId = finderDisplayName + "|" + filter.Param + "|sun" };

            DayOfWeekFilterKeyValue[monCheckbox.ClassId] = false;
            DayOfWeekFilterKeyValue[tueCheckbox.ClassId] = false;
            DayOfWeekFilterKeyValue[wedCheckbox.ClassId] = false;
            DayOfWeekFilterKeyValue[thuCheckbox.ClassId] = false;
            DayOfWeekFilterKeyValue[friCheckbox.ClassId] = false;
            DayOfWeekFilterKeyValue[satCheckbox.ClassId] = false;
            DayOfWeekFilterKeyValue[sunCheckbox.ClassId] = false;

            // A preset shorter than three characters makes Substring throw. The exception is not
            // caught here, so LoadFilter's outer catch ends the rest of the build.
            if (PrevalueSelected.IsNotNullOrEmpty())
            {
                switch (PrevalueSelected.ToLower().Substring(0, 3))
                {
                    case "mon":
                        monCheckbox.Checked = true;
                        DayOfWeekFilterKeyValue[monCheckbox.ClassId] = true;
                        break;

                    case "tue":
                        tueCheckbox.Checked = true;
                        DayOfWeekFilterKeyValue[tueCheckbox.ClassId] = true;
                        break;

                    case "wed":
                        wedCheckbox.Checked = true;
                        DayOfWeekFilterKeyValue[wedCheckbox.ClassId] = true;
                        break;

                    case "thu":
                        thuCheckbox.Checked = true;
                        DayOfWeekFilterKeyValue[thuCheckbox.ClassId] = true;
                        break;

                    case "fri":
                        friCheckbox.Checked = true;
                        DayOfWeekFilterKeyValue[friCheckbox.ClassId] = true;
                        break;

                    case "sat":
                        satCheckbox.Checked = true;
                        DayOfWeekFilterKeyValue[satCheckbox.ClassId] = true;
                        break;

                    case "sun":
                        sunCheckbox.Checked = true;
                        DayOfWeekFilterKeyValue[sunCheckbox.ClassId] = true;
                        break;
                }
            }

            // Handlers are attached only after the preset, so setting Checked above does not pass
            // through DayOfWeekCheckbox_CheckChanged; the dictionary is updated by hand instead.
            monCheckbox.CheckChanged += DayOfWeekCheckbox_CheckChanged;
            tueCheckbox.CheckChanged += DayOfWeekCheckbox_CheckChanged;
            wedCheckbox.CheckChanged += DayOfWeekCheckbox_CheckChanged;
            thuCheckbox.CheckChanged += DayOfWeekCheckbox_CheckChanged;
            friCheckbox.CheckChanged += DayOfWeekCheckbox_CheckChanged;
            satCheckbox.CheckChanged += DayOfWeekCheckbox_CheckChanged;
            sunCheckbox.CheckChanged += DayOfWeekCheckbox_CheckChanged;

            // Days are laid out in two centred rows, Mon to Thu and then Fri to Sun.
            StackLayout firstStackLayout = new StackLayout() { Margin = new Thickness(10, 0, 10, 0), Spacing = 10, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
            firstStackLayout.Children.Add(monCheckbox);
            firstStackLayout.Children.Add(tueCheckbox);
            firstStackLayout.Children.Add(wedCheckbox);
            firstStackLayout.Children.Add(thuCheckbox);

            StackLayout secondStackLayout = new StackLayout() { Margin = new Thickness(10, 0, 10, 0), Spacing = 10, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
            secondStackLayout.Children.Add(friCheckbox);
            secondStackLayout.Children.Add(satCheckbox);
            secondStackLayout.Children.Add(sunCheckbox);

            StackLayout mainSL = new StackLayout() { Padding = 0, Spacing = 10 };
            mainSL.Children.Add(firstStackLayout);
            mainSL.Children.Add(secondStackLayout);

            return mainSL;
        }
        /// <summary>
        /// Builds a two-thumb slider over the 6 to 24 range with labels for both ends. The two
        /// handlers share the captured MinTimeValue and MaxTimeValue strings, so each handler
        /// rewrites both labels.
        /// </summary>
        private StackLayout TimeRange(FinderFilterConfig filter)
        {
            string MinTimeValue = "6.00 am";
            string MaxTimeValue = "12 MIDNIGHT";

            // The ClassId display|param keys both time dictionaries. Both thumbs start at the ends
            // of the range, which matches the 06:00:00 and 24:00:00 defaults GetURL uses for an
            // unmoved end.
            MyRangeSlider timeSlider = new MyRangeSlider() { MinimumValue = 6, MaximumValue = 24, LowerValue = 6, UpperValue = 24, StepValue = (float)0.15, HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(10, 0, 15, 0), ClassId = finderDisplayName + "|" + filter.Param };


            MyLabel timeLowerValueLabel = new MyLabel() { Text = "6:00 AM", Style = CustomStyles.ActivityFinderFilterLabelStyle, HorizontalOptions = LayoutOptions.StartAndExpand, HorizontalTextAlignment = TextAlignment.Start, VerticalOptions = LayoutOptions.Start, Margin = 0 };
            MyLabel timeUpperValueLabel = new MyLabel() { Text = "Midnight", Style = CustomStyles.ActivityFinderFilterLabelStyle, HorizontalOptions = LayoutOptions.EndAndExpand, HorizontalTextAlignment = TextAlignment.End, VerticalOptions = LayoutOptions.Start, Margin = 0 };

            StackLayout valueLabelSL = new StackLayout() { Padding = 0, Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            valueLabelSL.Children.Add(timeLowerValueLabel);
            valueLabelSL.Children.Add(timeUpperValueLabel);

            timeSlider.LowerValueChanged += (sender, e) =>
            {
                try
                {
                    var lowerValue = timeSlider.LowerValue;

                    var percentage = timeSlider.StepValue * 100;

                    // This snaps the thumb to quarter steps: percentage is 15, so a lower value of
                    // 7.3 gives round(7.3 × 60 / 15) = 29, and 29 × 15 / 60 = 7.25. A result of 0
                    // keeps the raw value.
                    var nearestIncrementLocation = (float)Math.Round((lowerValue * 60 / percentage));
                    if (nearestIncrementLocation == 0)
                    {
                        timeSlider.LowerValue = (float)lowerValue;
                    }
                    else
                    {
                        timeSlider.LowerValue = nearestIncrementLocation * percentage / 60;
                    }

                    var lowerRegularValue = timeSlider.LowerValue.SetTimeSlidervalue();
                    // The snapped value goes through SetTimeSlidervalue and then GetFormatedTime
                    // before it is stored.
                    TimeLowerKeyValue[timeSlider.ClassId] = GetFormatedTime(lowerRegularValue.ToString());

                    // Exactly 12 is labelled NOON. Values above 12 have their setTime text parsed
                    // as H:m and shown as hh:mm with PM, and anything lower gets AM.
                    if (lowerRegularValue == 12)
                    {
                        MinTimeValue = lowerRegularValue.setTime() + " NOON";
                    }
                    else if (lowerRegularValue > 12)
                    {
                        var doo = DateTime.ParseExact(lowerRegularValue.setTime(), "H:m", null);
                        var dateWithAMPM = doo.ToString("hh:mm", CultureInfo.InvariantCulture);
                        MinTimeValue = dateWithAMPM + " PM";
                    }
                    else
                    {
                        MinTimeValue = lowerRegularValue.setTime() + " AM";
                    }
                    timeLowerValueLabel.Text = MinTimeValue;
                    timeUpperValueLabel.Text = MaxTimeValue;
                }
                catch (Exception ex)
                {
                }
            };

            timeSlider.UpperValueChanged += (sender, e) =>
            {
                try
                {
                    var upperValue = timeSlider.UpperValue;
                    var percentage = timeSlider.StepValue * 100;

                    // Upper-thumb snapping uses the same quarter-step rounding as the lower thumb.
                    var nearestIncrementLocation = (float)Math.Round(upperValue * 60 / percentage);
                    if (nearestIncrementLocation == 0)
                    {
                        timeSlider.UpperValue = (float)upperValue;
                    }
                    else
                    {
                        timeSlider.UpperValue = nearestIncrementLocation * percentage / 60;
                    }

                    var upperRegularValue = timeSlider.UpperValue.SetTimeSlidervalue();
                    TimeUpperKeyValue[timeSlider.ClassId] = GetFormatedTime(upperRegularValue.ToString());

                    // The upper label follows the same rules as the lower one, plus a case that
                    // shows MIDNIGHT for 24.
                    if (upperRegularValue == 12)
                    {
                        MaxTimeValue = upperRegularValue.setTime() + " NOON";
                    }
                    else if (upperRegularValue == 24)
                    {
                        MaxTimeValue = "MIDNIGHT";
                    }
                    else if (upperRegularValue > 12)
                    {
                        var doo = DateTime.ParseExact(upperRegularValue.setTime(), "H:m", null);
                        var dateWithAMPM = doo.ToString("hh:mm", CultureInfo.InvariantCulture);
                        MaxTimeValue = dateWithAMPM + " PM";
                    }
                    else
                    {
                        MaxTimeValue = upperRegularValue.setTime() + " AM";
                    }
                    timeLowerValueLabel.Text = MinTimeValue;
                    timeUpperValueLabel.Text = MaxTimeValue;
                }
                catch (Exception ex)
                {
                }
            };

            // Both ends are seeded empty under the same key so that GetURL's upper lookup always
            // succeeds and nothing is sent until a thumb moves.
            TimeLowerKeyValue[timeSlider.ClassId] = string.Empty;
            TimeUpperKeyValue[timeSlider.ClassId] = string.Empty;

            StackLayout timeRangePickerMainSL = new StackLayout() { Padding = 0, Spacing = 0 };
            timeRangePickerMainSL.Children.Add(timeSlider);
            timeRangePickerMainSL.Children.Add(valueLabelSL);

            return timeRangePickerMainSL;
        }

        /// <summary>
        /// The entry is seeded with an empty string or with the first Selected value. Handlers are
        /// attached after the preset text is set, so that assignment does not pass through them.
        /// TextChanged and Unfocused both write the same display|param entry.
        /// </summary>
        private MyEntry FreeText(FinderFilterConfig filter)
        {
            List<DependantSelectItem> preSelValue = PreSelectedValues(filter.ValidValues);
            string PrevalueSelected = preSelValue.IsNotNullAndEmpty() ? preSelValue[0].Value : "";

            MyEntry freeTextEntry = new MyEntry() { Style = CustomStyles.MyEntryStyle, Margin = new Thickness(10, 0, 10, 0), ClassId = finderDisplayName + "|" + filter.Param, Placeholder = filter.Name, PlaceholderColor = Color.Black };
            GeneralFilterKeyValue[freeTextEntry.ClassId] = string.Empty;
           
            if (PrevalueSelected.IsNotNullOrEmpty())
            {
                freeTextEntry.Text = PrevalueSelected;
                GeneralFilterKeyValue[freeTextEntry.ClassId] = PrevalueSelected;
            }

            freeTextEntry.TextChanged += FreeTextEntry_TextChanged;
            freeTextEntry.Unfocused += FreeTextEntry_Unfocused;
            return freeTextEntry;
        }

        /// <summary>
        /// Works like FreeText but shows a numeric keyboard; the value is still stored as a string
        /// and escaped by GetURL like any general value.
        /// </summary>
        private MyEntry NumberText(FinderFilterConfig filter)
        {
            List<DependantSelectItem> preSelValue = PreSelectedValues(filter.ValidValues);
            string PrevalueSelected = preSelValue.IsNotNullAndEmpty() ? preSelValue[0].Value : "";

            MyEntry numericalTextEntry = new MyEntry() { Style = CustomStyles.MyEntryStyle, Keyboard = Keyboard.Numeric, Margin = new Thickness(10, 0, 10, 0), ClassId = finderDisplayName + "|" + filter.Param, Placeholder = filter.Name, PlaceholderColor = Color.Black };
            GeneralFilterKeyValue[numericalTextEntry.ClassId] = string.Empty;
            if (PrevalueSelected.IsNotNullOrEmpty())
            {
                numericalTextEntry.Text = PrevalueSelected;
                GeneralFilterKeyValue[numericalTextEntry.ClassId] = PrevalueSelected;
            }
            numericalTextEntry.TextChanged += FreeTextEntry_TextChanged;
            numericalTextEntry.Unfocused += FreeTextEntry_Unfocused;
            return numericalTextEntry;
        }

        /// <summary>
        /// Item titles fall back to Value when Text is empty. An entry in GeneralFilterKeyValue is
        /// seeded only when the filter has valid values, so a list-less dropdown adds no key until
        /// something is selected. The first Selected item becomes the preset.
        /// </summary>
        private CustomListPicker DropDownList(FinderFilterConfig filter)
        {
            CustomListPicker selPickerGeneral = new CustomListPicker(filter.Name, null, null, true, null) { ClassId = finderDisplayName + "|" + filter.Param, Margin = new Thickness(10, 0, 10, 0) };
            selPickerGeneral.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);
            if (filter.ValidValues.IsNotNull() && filter.ValidValues.SelectList.IsNotNullAndEmpty())
            {
                var sprtsList = filter.ValidValues.SelectList.Select(x => new ListData { Title = (x.Text.IsNotNullAndEmpty() ? x.Text : x.Value), Value = x.Value }).ToList();
                selPickerGeneral.ItemSource(sprtsList);
                GeneralFilterKeyValue[selPickerGeneral.ClassId] = string.Empty;

                var setItemSelected = filter.ValidValues.SelectList.FirstOrDefault(x => x.Selected == true);

                if (setItemSelected.IsNotNull())
                {
                    selPickerGeneral.SetItemValue(new ListData { Title = setItemSelected.Text.IsNotNullAndEmpty() ? setItemSelected.Text : setItemSelected.Value, Value = setItemSelected.Value });
 
                    GeneralFilterKeyValue[selPickerGeneral.ClassId] = setItemSelected.Value;
                }
            }

            selPickerGeneral.ItemSelected += CustomPicker_ItemSelected;
            selPickerGeneral.PickerClosed += CustomMultiItemListPicker_PopupClosed;
            return selPickerGeneral;
        }

        /// <summary>
        /// Selected items are shown as selected and their values are joined with + into the seed,
        /// so selections a and b store a+b. The entry is seeded even when nothing is selected;
        /// GetURL skips its empty value.
        /// </summary>
        private CustomMultiItemListPicker MultiSelectDropdownList(FinderFilterConfig filter)
        {
            CustomMultiItemListPicker customPicker = new CustomMultiItemListPicker(filter.Name, false, true, "Item(s)", false, false, false, false, false, true, false, false, false)
            {
                ClassId = finderDisplayName + "|" + filter.Param,
                Margin = new Thickness(10, 0, 10, 0)
            };

            List<MultiSelectList> items = new List<MultiSelectList>();
            string PrevalueSelected = string.Empty;

            if (filter.ValidValues.IsNotNull() && filter.ValidValues.SelectList.IsNotNullAndEmpty())
            {
                foreach (var item in filter.ValidValues.SelectList)
                {
                    var multiSelectListItem = new MultiSelectList();
                    multiSelectListItem.Title = item.Text;
                    multiSelectListItem.Value = item.Value;
                    if (item.Selected)
                    {
                        if (PrevalueSelected.IsNotNullOrEmpty())
                        {
                            PrevalueSelected += "+";
                        }

                        PrevalueSelected += item.Value;
                        multiSelectListItem.SelectedImageName = (string)CustomImages.InactiveWizardImageSource;
                        multiSelectListItem.IsSelected = true;
                    }

                    items.Add(multiSelectListItem);
                }
            }
            customPicker.MultiItemSelected += CustomMultiItemListPicker_MultiItemSelected;
            customPicker.PopupClosed += CustomMultiItemListPicker_PopupClosed;
            customPicker.ItemSource(items);
            customPicker.ApplyTheme(FinderSettings?.DisplayConfig?.FilterConfig?.FilterActionColour, FinderSettings?.DisplayConfig?.FilterConfig?.FilterTextColour);
            MultiSelectFilterKeyValue[customPicker.ClassId] = PrevalueSelected;
            return customPicker;
        }

        /// <summary>
        /// One checkbox per valid value, keyed display|param|value. Each is seeded with its
        /// Selected flag, and its handler is attached after the preset so that the preset does not
        /// fire it.
        /// </summary>
        private StackLayout CheckList(FinderFilterConfig filter)
        {
            StackLayout mainSL = new StackLayout() { Padding = 0, Spacing = 5 };

            if (filter.ValidValues.IsNotNull() && filter.ValidValues.SelectList.IsNotNullAndEmpty())
            {
                foreach (var item in filter.ValidValues.SelectList)
                {
                    var checkbox = new RoundCheckbox(item.Text) { ClassId = finderDisplayName + "|" + filter.Param + "|" + item.Value, Margin = new Thickness(10, 0, 10, 0) };

                    CheckboxFilterKeyValue[checkbox.ClassId] = false;

                    if (item.Selected)
                    {
                        checkbox.Checked = true;
                        CheckboxFilterKeyValue[checkbox.ClassId] = true;
                    }

                    checkbox.CheckChanged += Checkbox_CheckChanged;
                    mainSL.Children.Add(checkbox);
                }
            }

            return mainSL;
        }

        /// <summary>
        /// The container's ClassId is display|param followed directly by RadioList with no
        /// separator, and ChangeValueOfOtherRadioButton builds the same string to find it. A None
        /// option comes first. With no valid values, the layout is returned empty and no keys are
        /// seeded.
        /// </summary>
        private StackLayout RadioList(FinderFilterConfig filter,string groupName)
        {
            StackLayout mainSL = new StackLayout() { Padding = 0, Spacing = 5, ClassId = finderDisplayName + "|" + filter.Param + "RadioList" };

            if (filter.ValidValues.IsNotNull() && filter.ValidValues.SelectList.IsNotNullAndEmpty())
            {
                var defaultNone = new RoundCheckbox("None") { ClassId = finderDisplayName + "|" + filter.Param + "|None", Margin = new Thickness(10, 0, 10, 0), StyleId = groupName };
                defaultNone.CheckChanged += RadioButton_CheckChanged;
                mainSL.Children.Add(defaultNone);
                RadioButtonFilterKeyValue[defaultNone.ClassId] = false;

                foreach (var item in filter.ValidValues.SelectList)
                {
                    var checkbox = new RoundCheckbox(item.Text) { ClassId = finderDisplayName + "|" + filter.Param + "|" + item.Value, Margin = new Thickness(10, 0, 10, 0), StyleId = groupName };

                    RadioButtonFilterKeyValue[checkbox.ClassId] = false;

                    if (item.Selected)
                    {
                        checkbox.Checked = true;
                        RadioButtonFilterKeyValue[checkbox.ClassId] = true;
                    }

                    checkbox.CheckChanged += RadioButton_CheckChanged;
                    mainSL.Children.Add(checkbox);
                }
            }

            return mainSL;
        }

        /// <summary>
        /// Builds a horizontal row of radio-style options sharing the group's StyleId, without a
        /// None option.
        /// </summary>
        private StackLayout Gender(FinderFilterConfig filter, string groupName)
        {
            bool isAuto = false;
            List<DependantSelectItem> preSelValue = PreSelectedValues(filter.ValidValues);
            string PrevalueSelected = preSelValue.IsNotNullAndEmpty() ? preSelValue[0].Value : "";
           
            // Hard coded values to be used in new phase value will be from server.
            if (filter.ValidValues == null || filter.ValidValues.SelectList.IsNullOrEmpty())
            {
                // When the config has no values, the three fallback options are used, with Mixed
                // sending n. isAuto makes the Selected flags irrelevant. The preset was read
                // before the fallback was built, so in this case nothing starts ticked.
                isAuto = true;
                filter.ValidValues = new DependantSelectListFormatter<DependantSelectItem>();
                filter.ValidValues.SelectList = new List<DependantSelectItem>() { new DependantSelectItem() { Text = "Male", Value = "Male" }, new DependantSelectItem() { Text = "Female", Value = "Female" }, new DependantSelectItem() { Text = "Mixed", Value = "n" } };
            }

            StackLayout mainSL = new StackLayout() { Padding = 0, Spacing = 20, HorizontalOptions = LayoutOptions.CenterAndExpand, ClassId = finderDisplayName + "|" + filter.Param + "RadioList", Orientation = StackOrientation.Horizontal };

            if (filter.ValidValues.IsNotNull() && filter.ValidValues.SelectList.IsNotNullAndEmpty())
            {
                foreach (var item in filter.ValidValues.SelectList)
                {
                    var checkbox = new RoundCheckbox(item.Text) { ClassId = finderDisplayName + "|" + filter.Param + "|" + item.Value, StyleId = groupName };

                    RadioButtonFilterKeyValue[checkbox.ClassId] = false;

                    // An option starts ticked when it is marked Selected in a server-provided
                    // list, or when its Text matches the first preselected value, ignoring case.
                    if ((!isAuto && item.Selected) || (PrevalueSelected.IsNotNullOrEmpty() && PrevalueSelected.ToLower() == item.Text.ToLower()))
                    {
                        checkbox.Checked = true;
                        RadioButtonFilterKeyValue[checkbox.ClassId] = true;
                    }

                    checkbox.CheckChanged += RadioButton_CheckChanged;
                    mainSL.Children.Add(checkbox);
                }
            }
            // The config's ValidValues is cleared after building. A later LoadFilter, such as
            // Clear All, therefore finds it null, builds the fallback options and ignores the
            // config's Selected flags for this filter.
            filter.ValidValues = null;
            return mainSL;
        }
        #endregion

        #region Control Events
        /// <summary>
        /// Hard casts to MyEntry and stores the text under the entry's display|param key.
        /// </summary>
        private void FreeTextEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                MyEntry item = (MyEntry)sender;
                GeneralFilterKeyValue[item.ClassId] = item.Text;
            }
            catch (Exception ex)
            {
            }
        }

        private void FreeTextEntry_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                MyEntry item = (MyEntry)sender;
                GeneralFilterKeyValue[item.ClassId] = item.Text;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Stores the chosen value under the picker's display|param key, then shows the filter
        /// panel again.
        /// </summary>
        private void CustomPicker_ItemSelected(object sender, ListData e)
        {
            try
            {
                CustomListPicker item = (CustomListPicker)sender;
                GeneralFilterKeyValue[item.ClassId] = e.Value;
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The selected values are joined with +, so a and b become a+b; an empty list stores an
        /// empty string, which GetURL skips.
        /// </summary>
        private void CustomMultiItemListPicker_MultiItemSelected(object sender, List<string> e)
        {
            try
            {
                CustomMultiItemListPicker item = (CustomMultiItemListPicker)sender;
                string result;

                result = string.Join("+", e);
                MultiSelectFilterKeyValue[item.ClassId] = result;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Shared by date pickers, single dropdowns and multi-select pickers so that closing any of
        /// their popups shows the filter panel again.
        /// </summary>
        private void CustomMultiItemListPicker_PopupClosed(object sender, bool e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Stores the new tick state under the checkbox's display|param|value key.
        /// </summary>
        private void Checkbox_CheckChanged(object sender, bool e)
        {
            try
            {
                RoundCheckbox item = sender as RoundCheckbox;
                CheckboxFilterKeyValue[item.ClassId] = e;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// The new state is stored first, and then every sibling in the same radio group is set to
        /// false, whether this option was ticked or unticked.
        /// </summary>
        private void RadioButton_CheckChanged(object sender, bool e)
        {
            try
            {
                RoundCheckbox item = sender as RoundCheckbox;
                RadioButtonFilterKeyValue[item.ClassId] = e;
                ChangeValueOfOtherRadioButton(item.ClassId, item.StyleId);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Walks from filtersSL to the type layout whose ClassId equals the key's first segment,
        /// then to its child whose StyleId is the group name, then to the display|paramRadioList
        /// container. Each SingleOrDefault throws on duplicates, and a miss leads to a null cast,
        /// so either case leaves the siblings unchanged.
        /// </summary>
        private void ChangeValueOfOtherRadioButton(string currentKey,string groupName)
        {
            try
            {


                foreach (RoundCheckbox item in ((StackLayout)((((StackLayout)(((StackLayout)(filtersSL.Children.SingleOrDefault(x => x.ClassId == currentKey.Split('|')[0]))).Children.SingleOrDefault(x=>x.StyleId.IsNotNullAndEmpty() && x.StyleId == groupName)))).Children.SingleOrDefault(x => x.ClassId == currentKey.Split('|')[0] + "|" + currentKey.Split('|')[1] + "RadioList"))).Children)
                {
                    // Every option in the container other than the current key is cleared, because
                    // all of them share the display|param prefix.
                    if (item.ClassId.Contains(currentKey.Split('|')[0] + "|" + currentKey.Split('|')[1]) && item.ClassId != currentKey)
                    {
                        // The handler is detached while unchecking so that clearing a sibling does
                        // not run RadioButton_CheckChanged and this method again.
                        item.CheckChanged -= RadioButton_CheckChanged;
                        RadioButtonFilterKeyValue[item.ClassId] = false;
                        item.Checked = false;
                        item.CheckChanged += RadioButton_CheckChanged;

                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// The filter panel is shown again before the picked date is stored under the picker's
        /// display|param key.
        /// </summary>
        private void DatePicker_DateChanged(object sender, DateTime e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
                var item = (CustomDatePicker)sender;
                DateFilterKeyValue[item.ClassId] = e;
            }
            catch (Exception ex)
            {
            }
        }

        private void DayOfWeekCheckbox_CheckChanged(object sender, bool e)
        {
            try
            {
                RoundCheckbox item = sender as RoundCheckbox;
                DayOfWeekFilterKeyValue[item.ClassId] = e;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The From date is stored under the range's shared key, which GetURL pairs with the To
        /// date.
        /// </summary>
        private void FromDatePicker_DateChanged(object sender, DateTime e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
                var item = sender as CustomDatePicker;
                FromDateKeyValue[item.ClassId] = e;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// The To date is stored under the same key as the From date because both pickers share one
        /// ClassId.
        /// </summary>
        private void ToDatePicker_DateChanged(object sender, DateTime e)
        {
            try
            {
                ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(this, 0, 0, true);
                var item = sender as CustomDatePicker;
                ToDateKeyValue[item.ClassId] = e;
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Clear Filter
        /// <summary>
        /// Empties all eleven value dictionaries. LoadFilter calls it before rebuilding so that
        /// only keys seeded by the new controls remain.
        /// </summary>
        void ClearDictionaryData()
        {
            GeneralFilterKeyValue.Clear();
            CheckboxFilterKeyValue.Clear();
            RadioButtonFilterKeyValue.Clear();
            DateFilterKeyValue.Clear();
            DayOfWeekFilterKeyValue.Clear();
            TimeLowerKeyValue.Clear();
            TimeUpperKeyValue.Clear();
            FromDateKeyValue.Clear();
            ToDateKeyValue.Clear();
            DistanceKeyValue.Clear();
            MultiSelectFilterKeyValue.Clear();

        }
        #endregion
    }
}
