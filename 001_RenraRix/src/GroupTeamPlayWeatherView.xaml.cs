/*
 * Shows a weather widget for Address on PlayDate, which must both be set before UpdateWeatherView
 * is called. UpdateWeatherView geocodes Address, reverse-geocodes the first result into a
 * placemark and passes it to GetCityofAddress. That method fills the shared addressModel field
 * from the placemark's parts. UpdateWeatherView then joins those parts into a search text for a
 * new WeatherWidget. Without a placemark or addressModel, the raw Address string is used instead.
 */
using RenraRix.Common;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenraRix
{
    /// <summary>
    /// Designer of GroupTeamPlayWeatherView
    /// </summary>
    public class GroupTeamPlayWeatherView : ContentView
    {
        AddressModel addressModel = new AddressModel();
        ContentView WeatherView = new ContentView();
        public string Address { get; set; }

        public DateTime PlayDate { get; set; }
        public GroupTeamPlayWeatherView()
        {
            Content = WeatherView;
            BackgroundColor = Color.White;
        }

        /// <summary>
        /// As async void, this cannot be awaited. Any exception is swallowed and leaves the
        /// previous widget in place, including the one thrown when geocoding returns no location
        /// and first is null.
        /// </summary>
        public async void UpdateWeatherView()
        {
            try
            {
                var location = await Geocoding.GetLocationsAsync(Address);
                var first = location?.FirstOrDefault();
                var places = await Geocoding.GetPlacemarksAsync(first.Latitude, first.Longitude);
                var place = places?.FirstOrDefault();
                if (place != null)
                {
                    await GetCityofAddress(place);
                    if (addressModel != null)
                    {
                        // Starting from null works because concatenation treats null as empty.
                        // Example: City Austin, State Texas and Country United States give
                        // "Austin,Texas,United States". A missing city or state is skipped along
                        // with its comma, but Country is always appended.
                        string searchText = null;
                        if (!string.IsNullOrEmpty(addressModel.City))
                        {
                            searchText = searchText + addressModel.City + ',';
                        }
                        if (!string.IsNullOrEmpty(addressModel.State))
                        {
                            searchText = searchText + addressModel.State + ',';
                        }
                        searchText += addressModel.Country;




                        WeatherView.Content = new WeatherWidget(searchText, PlayDate);

                    }
                    else
                    {
                        WeatherView.Content = new WeatherWidget(Address, PlayDate);
                    }
                }
                else
                {
                    WeatherView.Content = new WeatherWidget(Address, PlayDate);
                }


            }
            catch (Exception ex)
            {

            }
          

        }
        /// <summary>
        /// Rebuilds addressModel from the placemark, or sets it to null when the placemark is null
        /// or reading it throws. State comes from AdminArea, except for "United Kingdom", where it
        /// becomes the country name. Outside the United Kingdom, an empty City falls back to
        /// SubAdminArea.
        /// </summary>
        public async Task GetCityofAddress(Placemark place)
        {
            try
            {
                addressModel = new AddressModel();
                if (place != null)
                {
                    addressModel.City = place.Locality;
                    addressModel.Country = place.CountryName;

                    if (string.IsNullOrEmpty(addressModel.State))
                    {
                        addressModel.State = place.AdminArea;
                    }
                    if (place.CountryName == "United Kingdom")
                    {
                        addressModel.State = place.CountryName;
                    }
                    else if (string.IsNullOrEmpty(addressModel.City))
                    {
                        addressModel.City = place.SubAdminArea;
                    }
                    addressModel.ZipCode = place.PostalCode;
                }
                else
                {
                    addressModel = null;
                }
            }
            catch (Exception ex)
            {
                addressModel = null;
            }
        }
    }
}
