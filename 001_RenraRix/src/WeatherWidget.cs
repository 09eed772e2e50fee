/*
 * Shows a weather forecast for one address and date inside a Xamarin.Forms view, with a loading
 * popup on the navigation page's current page while it works. The constructor answers an empty
 * address or a date outside the forecast window with a message. Otherwise it runs
 * loadWeatherDetailsByAddressAndDate off the main thread and lays out the result once it returns.
 * That lookup fetches a forecast list by address, picks the entry whose day matches the requested
 * date, and packs description, icon file name and temperature into a WeatherMyResult.
 * loadWeatherDetails fetches by coordinates and updates the same three views in place.
 */
using System;
using System.Threading.Tasks;
using RenraRix.Common;
using RenraRix.Helpers;
using RenraRix.ViewModels;
using RenraRix.ViewModels.PopupLayoutModel;
using Xamarin.Forms;


namespace RenraRix
{
    /// <summary>
    /// The first branch that matches replaces Content, and the popup opened at the start is closed
    /// on every path once the content is set.
    /// </summary>
    public class WeatherWidget : ContentView
    {
        private LoadingView ProgressLoadingView = new LoadingView("Loading");
        /// <summary>
        /// The image, temperature label and description label are built once and shared by both
        /// load paths, which only change their Source or Text.
        /// </summary>
        MyImage WeatherImage = new MyImage() { TintColor = CustomColors.GetColorFromString(Settings.AppThemeColor1, CustomColors.CustomBlueHex), Style = CustomStyles.WeatherIconViewStyle };
        MyLabel WeatherTeamp = new MyLabel() { Style = CustomStyles.WeatherTempLabelStyle };
        MyLabel WeatherDescription = new MyLabel() { Style = CustomStyles.WeatherDesciptionLabelStyle, Text = "Loading weather details..." };


        public WeatherWidget(string address,DateTime WeatherDate)
        {
            // Both casts throw if the main page is not a NavigationPage or its current page is not
            // a CustomContentPage.
            CustomContentPage page = (CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage;
            page.ShowPopup(ProgressLoadingView,true);
            if (string.IsNullOrEmpty(address))
            {
                StackLayout s = new StackLayout();
                s.Children.Add(new NoRecordMessageView("No forecast available for this location"));
                s.Spacing = 0;
                s.Padding = new Thickness(10, 0, 10, 10);
                Content = s;
            }
            else if((WeatherDate-DateTime.Now).Days>16 || (WeatherDate - DateTime.Now).Days < 0)
            {
                // TimeSpan.Days truncates toward zero, so a date up to 16 whole days ahead passes,
                // and so does one less than a full day in the past (e.g. -0.9 days gives 0).
                StackLayout s = new StackLayout();
                s.Children.Add(new NoRecordMessageView("No forecast available for this date"));
                s.Spacing = 0;
                s.Padding = new Thickness(10, 0, 10, 10);
                Content = s;
            }
            else
            {
                // The lambda below overwrites this captured variable, and the continuation reads
                // the overwritten value.
                WeatherMyResult WMR = new WeatherMyResult();
                // Task.Run runs the lookup on a thread-pool thread, and the continuation builds the
                // content and closes the loading popup on the main thread once it ends, so the
                // constructor returns at once and the popup can show while the lookup runs.
                Task<WeatherMyResult> task = Task.Run(async () => WMR = await loadWeatherDetailsByAddressAndDate(address, WeatherDate));
                task.ContinueWith(t => Device.BeginInvokeOnMainThread(() =>
                {
                // The continuation runs only after the task has ended, so this is true
                // whenever it is reached. The lookup catches all exceptions.
                if (task.IsCompleted)
                {

                    if (WMR.Valid)
                    {
                        // Updating the shared views here, on the main thread, keeps UI changes off
                        // the thread-pool thread.
                        this.WeatherImage.Source = ImageHelper.getFileImageSource(WMR.IconName);
                        this.WeatherDescription.Text = WMR.Description;
                        this.WeatherTeamp.Text = WMR.TempValue;


                        // Three columns in one row: a fixed width for the temperature, the rest
                        // for the description, and a fixed width for the icon, matching the column
                        // indexes 0, 1 and 2 used below.
                        Grid grid = new Grid()
                        {

                            ColumnDefinitions = new ColumnDefinitionCollection()
                                {
                                    new ColumnDefinition { Width = new GridLength(CustomStyles.WeatherTempLabelWidth, GridUnitType.Absolute) },
                                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                    new ColumnDefinition { Width = new GridLength(CustomStyles.WeatherIconSize, GridUnitType.Absolute) },
                                },
                            Style = CustomStyles.WeatherGridStyle
                        };

                        grid.Children.Add(WeatherTeamp, 0, 0);
                        grid.Children.Add(WeatherDescription, 1, 0);
                        grid.Children.Add(WeatherImage, 2, 0);
                        StackLayout s = new StackLayout();
                        s.Children.Add(new NoRecordMessageView("Forecast for this date and location:"));
                        s.Children.Add(grid);
                        s.Spacing = 0;
                        s.Padding = new Thickness(10, 0, 10, 10);
                        Content = s;

                    }
                    else
                    {

                        StackLayout s = new StackLayout();
                        s.Children.Add(new NoRecordMessageView("No forecast available for this location and date"));
                        s.Spacing = 0;
                        s.Padding = new Thickness(10, 0, 10, 10);
                        Content = s;
                    }


                }
                page.ClosePopup();
                }));
                // Returning here skips the ClosePopup below, because the continuation closes the
                // popup once the lookup ends.
                return;
            }
            page.ClosePopup();
        }
       

        /// <summary>
        /// Being async void, callers cannot await it. Any exception is swallowed, so the views
        /// simply keep their previous values and the popup still closes.
        /// </summary>
        public async void loadWeatherDetails(string lon, string lat)
        {
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ShowPopup(ProgressLoadingView, true);

            try
            {
                WeatherDetails WeatherResult = await new WeatherServices().LoadWeatherDetailsByCordinates(lon, lat);
                // With an empty weather list, the image and description keep their old values, but
                // the temperature below is still set.
                if (WeatherResult.weather.Count > 0)
                {
                    this.WeatherImage.Source = ImageHelper.getFileImageSource("w" + WeatherResult.weather[0].icon + ".png");
                    this.WeatherDescription.Text = WeatherResult.weather[0].description;
                }
                // The "#.#" format rounds to one decimal and drops zeros: 21.46 gives "21.5°C",
                // 0.5 gives ".5°C", and 0 gives just "°C".
                this.WeatherTeamp.Text = WeatherResult.main.temp.ToString("#.#") + "°C";

            }
            catch (Exception)
            {

            }
            ((CustomContentPage)((NavigationPage)Application.Current.MainPage).CurrentPage).ClosePopup();
        }

     
        public async Task<WeatherMyResult> loadWeatherDetailsByAddressAndDate(string address, DateTime mydate)
        {

            WeatherMyResult WMR = new WeatherMyResult();
            try
            {
                // The epoch is given no DateTimeKind, so each dt converted from it gives the
                // forecast's UTC calendar day. That day is compared with the local date string of
                // mydate.
                DateTime defualtdate = new DateTime(1970, 1, 1);//using default date to convert from unix time
                NewWeatherDetails WeatherResults = await new WeatherServices().LoadWeatherDetailsByAddress(address);
                // The response code is compared as the string "200", not as a number.
                if (WeatherResults.cod == "200")
                {
                    //response is valid
                    if (WeatherResults.list.Count > 0)
                    {

                        // Only the date part is compared, so the first list entry falling on the
                        // requested day is used. Find returns null when no entry matches.
                        newweather result = WeatherResults.list.Find(m => defualtdate.AddSeconds((double)m.dt).ToString("dd-MM-yyyy") == mydate.ToString("dd-MM-yyyy"));
                        if (result != null)
                        {
                            if (result.weather != null)
                            {
                                if (result.weather.Count > 0)
                                {
                                    WMR.Description = result.weather[0].description;
                                    WMR.IconName = "w" + result.weather[0].icon + ".png";
                                    WMR.Valid = true;
                                }
                                else
                                {
                                    WMR.Valid = false;
                                }
                            }
                            else
                            {
                                WMR.Valid = false;
                            }
                            // This check replaces the Valid value set above, so Valid follows the
                            // temperature alone. If weather is missing but temp is present, Valid
                            // ends true while Description and IconName are never set here.
                            if (result.temp != null)
                            {
                                WMR.TempValue = result.temp.day.ToString("#.#") + "°C";
                                WMR.Valid = true;
                            }
                            else
                            {
                                WMR.Valid = false;
                            }

                        }
                        else
                        {
                            WMR.Valid = false;
                        }

                    }
                    else
                    {
                        WMR.Valid = false;
                    }

                }
                else
                {
                    WMR.Valid = false;
                }

            }
            catch (Exception)
            {
                // Any failure in the service call or the parsing yields an invalid result instead
                // of an exception, so the constructor's continuation always gets a value to read.
                WMR.Valid = false;
            }
            return WMR;
        }
    }
}
