// Device stand-in: the settings the stand-in device reads (not part of the Essentials API).
using System;
using System.IO;

namespace Xamarin.Essentials
{
    static class DeviceSettings
    {
        /// <summary>
        /// Folder that holds the device's stored values. The host sets it through AppContext data;
        /// a plain run reads the environment variable of the same name.
        /// </summary>
        public static string Folder
        {
            get
            {
                var folder = Read("RENRARIX_DEVICE_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RenraRix", "device");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// The device's position as "latitude,longitude"; empty means location services are off.
        /// </summary>
        public static string Location => Read("RENRARIX_LOCATION");

        public static string Read(string name)
        {
            return AppContext.GetData(name) as string ?? Environment.GetEnvironmentVariable(name);
        }

        /// <summary>
        /// What the device prints for the user (browser, maps, sign-in pages) goes to standard output.
        /// </summary>
        public static void Print(string kind, string text)
        {
            Console.WriteLine("[" + kind + "] " + text);
        }
    }
}
