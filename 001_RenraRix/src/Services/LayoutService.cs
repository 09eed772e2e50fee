/*
 * Scales font sizes, dimensions, spacings and margins to the device and stores them as named
 * application resources for styles to look up. Init works out every value through
 * sizeConvertAsPerDevice or MarginPaddingConvertAsPerDevice. Both pick a divisor from the idiom
 * and the screen height, then pass each number to CalculateSize. Phones no taller than
 * SmallDeviceSize shrink values by a quarter, non-phone idioms grow them by half, and taller
 * phones keep them as given. ContentPageInit reads the SafeAreaPadding entry, so Init must run
 * before it.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace RenraRix.Services
{
    public static class LayoutService
    {
        /// <summary>
        /// Screen height in device-independent units at or below which a phone counts as small.
        /// </summary>
        static double SmallDeviceSize;
        static LayoutService()
        {
            SmallDeviceSize = 700;
        }
        /// <summary>
        /// The padding is assigned after the iOS safe-area call. It reads the SafeAreaPadding key
        /// that Init stores.
        /// </summary>
        public static void ContentPageInit(ContentPage page)
        {
            NavigationPage.SetHasNavigationBar(page, false);
            if (Device.RuntimePlatform.Equals(Device.iOS))
            {
                page.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            }
            page.Padding = (Thickness)Application.Current.Resources["SafeAreaPadding"];
            page.BackgroundColor = Color.White;
        }

        public static void Init()
        {
            Application.Current.Resources["PrimaryColor"] = Color.FromHex("#004b65");
            Application.Current.Resources["SecondaryColor"] = Color.FromHex("#7cae22");
            // Zero by default. Only iOS versions below 11.0 get a 20-unit top inset instead.
            Application.Current.Resources["SafeAreaPadding"] = new Thickness(0, 0, 0, 0);
            if (Device.RuntimePlatform.Equals(Device.iOS) && DeviceInfo.Version < Version.Parse("11.0"))
            {
                Application.Current.Resources["SafeAreaPadding"] = new Thickness(0, 20, 0, 0);
            }

            Application.Current.Resources["FontSize10"] = sizeConvertAsPerDevice(10);
            Application.Current.Resources["FontSize11"] = sizeConvertAsPerDevice(11);
            Application.Current.Resources["FontSize12"] = sizeConvertAsPerDevice(12);
            Application.Current.Resources["FontSize13"] = sizeConvertAsPerDevice(13);
            Application.Current.Resources["FontSize14"] = sizeConvertAsPerDevice(14);
            Application.Current.Resources["FontSize15"] = sizeConvertAsPerDevice(15);
            Application.Current.Resources["FontSize16"] = sizeConvertAsPerDevice(16);
            Application.Current.Resources["FontSize17"] = sizeConvertAsPerDevice(17);
            Application.Current.Resources["FontSize18"] = sizeConvertAsPerDevice(18);
            Application.Current.Resources["FontSize19"] = sizeConvertAsPerDevice(19);
            Application.Current.Resources["FontSize20"] = sizeConvertAsPerDevice(20);
            Application.Current.Resources["HeightWidth10"] = sizeConvertAsPerDevice(10);
            Application.Current.Resources["HeightWidth20"] = sizeConvertAsPerDevice(20);
            Application.Current.Resources["HeightWidth30"] = sizeConvertAsPerDevice(30);
            Application.Current.Resources["HeightWidth40"] = sizeConvertAsPerDevice(40);
            Application.Current.Resources["HeightWidth50"] = sizeConvertAsPerDevice(50);
            Application.Current.Resources["HeightWidth60"] = sizeConvertAsPerDevice(60);
            Application.Current.Resources["HeightWidth70"] = sizeConvertAsPerDevice(70);
            Application.Current.Resources["HeightWidth80"] = sizeConvertAsPerDevice(80);
            Application.Current.Resources["HeightWidth90"] = sizeConvertAsPerDevice(90);
            Application.Current.Resources["HeightWidth100"] = sizeConvertAsPerDevice(100);
            Application.Current.Resources["GridHeightWidth10"] = (GridLength)sizeConvertAsPerDevice(10);
            Application.Current.Resources["Spacing10"] = sizeConvertAsPerDevice(10);
            Application.Current.Resources["CornerRadius10"] = (float)sizeConvertAsPerDevice(10);
            Application.Current.Resources["ButtonCornerRadius10"] = (int)sizeConvertAsPerDevice(10);
            Application.Current.Resources["MarginPadding10"] = MarginPaddingConvertAsPerDevice(10, 10, 10, 10);
            Application.Current.Resources["MarginPadding20_30_20_30"] = MarginPaddingConvertAsPerDevice(20, 30, 20, 30);
            Application.Current.Resources["MarginPadding0_m10_m20_m10"] = MarginPaddingConvertAsPerDevice(0, -10, -20, -10);
            // The int casts truncate, so on a small phone 60 becomes 45 and RowHeight70 gives
            // 52.5, stored as 52.
            Application.Current.Resources["RowHeight60"] = (int)sizeConvertAsPerDevice(60);
            Application.Current.Resources["RowHeight70"] = (int)sizeConvertAsPerDevice(70);
        }

        /// <summary>
        /// Scales the magnitude of val by 1/d and keeps its sign: phones subtract that share and
        /// other idioms add it. A d of 0 returns val unchanged, which is how taller phones keep
        /// their values. Examples: 10 with d=4 on a phone gives 10 - 2.5 = 7.5, 10 with d=2 on a
        /// tablet gives 15, and -10 with d=4 on a phone gives -7.5.
        /// </summary>
        static double CalculateSize(double val, double d)
        {
            if(d == 0)
            {
                return val;
            }
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if(val > 0)
                {
                    var doubleValue = val / d;
                    val -= doubleValue;
                    
                }else if(val < 0)
                {
                    var doubleValue = Math.Abs(val) / d;
                    val = -(Math.Abs(val) - doubleValue);
                }
            }
            else
            {
                if (val > 0)
                {
                    var doubleValue = val / d;
                    val = val + doubleValue;
                }
                else if (val < 0)
                {
                    var doubleValue = Math.Abs(val) / d;
                    val = -(Math.Abs(val) + doubleValue);
                }
            }
            return val;
        }
        /// <summary>
        /// Any zero or negative size returns 0. If an exception is thrown, it is swallowed and the
        /// unscaled size is returned.
        /// </summary>
        public static double sizeConvertAsPerDevice(double size)
        {
            try
            {
                if (size == 0 || size < 0)
                {
                    return 0;
                }
                // This stays 0 for phones taller than SmallDeviceSize, so CalculateSize leaves
                // their values unscaled.
                var divideAmount = 0;
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    var displayInfo = DeviceDisplay.MainDisplayInfo;
                    // Pixels divided by density give the height in device-independent units. For
                    // example, 1920 px at density 3 gives 640, which is at most 700, so the
                    // divisor is 4.
                    var heightInDp = displayInfo.Height / displayInfo.Density;
                    if (heightInDp <= SmallDeviceSize)
                    {
                        divideAmount = 4;
                    }
                }
                else
                {
                    divideAmount = 2;
                }
                size = CalculateSize(size, divideAmount);
            }
            catch (Exception)
            {

            }
            return size;
        }
        /// <summary>
        /// Chooses the divisor the same way as sizeConvertAsPerDevice, but negative sides are
        /// scaled by magnitude instead of clamped to 0, as in MarginPadding0_m10_m20_m10. If an
        /// exception is thrown, sides already converted keep their new values.
        /// </summary>
        public static Thickness MarginPaddingConvertAsPerDevice(double left, double top, double right, double bottom)
        {
            try
            {
                var divideAmount = 0;
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    var displayInfo = DeviceDisplay.MainDisplayInfo;
                    var heightInDp = displayInfo.Height / displayInfo.Density;
                    if (heightInDp <= SmallDeviceSize)
                    {
                        divideAmount = 4;
                    }
                }
                else
                {
                    divideAmount = 2;
                }
                left = CalculateSize(left, divideAmount);
                top = CalculateSize(top, divideAmount);
                right = CalculateSize(right, divideAmount);
                bottom = CalculateSize(bottom, divideAmount);
            }
            catch (Exception)
            {

            }
            return new Thickness(left, top, right, bottom);
        }
    }
}
