/*
 * Encodes media as Base64 text by reading its bytes into memory.
 */
using System;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Image = Xamarin.Forms.Image;

namespace RenraRix
{
    public class MediaUtility
    {
        public MediaUtility()
        {
        }

        /// <summary>
        /// Copies the whole stream from GetStream into a MemoryStream so ToArray can return every
        /// byte. Each 3 input bytes become 4 Base64 characters, for example 6 bytes give 8
        /// characters. A null MyFile throws.
        /// </summary>
        public static string ConvertMediaToBase64String(MediaFile MyFile)
        {

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            MyFile.GetStream().CopyTo(ms);
            return Convert.ToBase64String(ms.ToArray());
        }


        public string ImageToBase64(Image image)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                return Convert.ToBase64String(ms.ToArray());
            }
        }



    }
}
