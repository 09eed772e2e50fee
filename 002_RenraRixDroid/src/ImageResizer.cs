/*
 * Resizes and composes images for shared code: each method takes encoded bytes and returns PNG
 * bytes, or null if any step fails, including input that cannot be decoded. ResizeImage fits an
 * image inside a width by height canvas, keeping its aspect ratio and centring it.
 * createNewBannerImage and createNewAvatarImage run the same steps: they scale the input to a
 * fixed 489 by 489 square, then draw it faint on a new canvas of the given size, centred
 * horizontally and shifted 41 pixels up.
 */
using System;
using System.IO;
using Android.Graphics;
using RenraRix;
using RenraRix.Droid;
using Xamarin.Forms;

[assembly: Dependency(typeof(ImageResizer))]
namespace RenraRix.Droid
{
    public class ImageResizer :IImageResizer
    {

        public byte[] ResizeImage(byte[] imageData,float width,float height)
        {
            try
            {
                // Load the bitmap
                Android.Graphics.Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

                float scale = 1;

                // Scales on the limiting side so the image fits the box, e.g. 1000x500 into 200x200
                // gives a scale of 0.2 and a 200x100 image.
                if (originalImage.Height * width > originalImage.Width * height)
                {
                    scale = height / (float)originalImage.Height;
                }
                else
                {
                    scale = width / (float)originalImage.Width;
                }

                // Truncating to int can drop a fraction of a pixel, e.g. 333.3 becomes 333.
                var scaled = Android.Graphics.Bitmap.CreateScaledBitmap(originalImage, (int)(originalImage.Width * scale), (int)(originalImage.Height * scale), false);

                // The canvas takes the full requested size, so the side that does not limit the
                // scale gets empty margins.
                Android.Graphics.Bitmap destImage = Android.Graphics.Bitmap.CreateBitmap((int)width, (int)height, scaled.GetConfig());

                Canvas canvas = new Canvas(destImage);
                Paint paint = new Paint();


                // These offsets centre the scaled image; for the 1000x500 into 200x200 case they
                // are 0 and (200 - 100) / 2 = 50.
                canvas.DrawBitmap(scaled, (width - originalImage.Width * scale) / 2, (height - originalImage.Height * scale) / 2, paint);


                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // PNG is lossless, so the quality value of 100 does not change the output.
                    destImage.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, memoryStream);
                    return memoryStream.ToArray();
                }
            }
            catch (Exception)
            {
                return null; 
            }
        }

        public byte[] createNewBannerImage(byte[] Avatar,int width,int height)
        {
            try
            {
                Bitmap AvatarImage = BitmapFactory.DecodeByteArray(Avatar, 0, Avatar.Length);

                // The input is stretched to 489 by 489 whatever its aspect ratio.
                AvatarImage = Bitmap.CreateScaledBitmap(AvatarImage, 489, 489, false);


                Android.Graphics.Bitmap ImageWithAvatar = Android.Graphics.Bitmap.CreateBitmap(width, height, AvatarImage.GetConfig());

                Canvas canvas = new Canvas(ImageWithAvatar);
                Paint paint = new Paint();
                

                // Alpha runs from 0 to 255, so 42 draws the image at about a sixth of full
                // opacity.
                paint.Alpha = 42; //Adjust alpha 

                // Integer division makes 489 / 2 equal 244, so for a width of 1080 the image
                // starts at x = 296. The y value of -41 cuts off its top 41 pixels.
                canvas.DrawBitmap(AvatarImage, (width / 2) - (489 / 2), -41, paint);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    ImageWithAvatar.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, memoryStream);
                    return memoryStream.ToArray();
                }
            }
            catch (Exception ex1)
            {
                return null;
            }
        }

        public byte[] createNewAvatarImage(byte[] Avatar, int width, int height)
        {
            try
            {
                Bitmap AvatarImage = BitmapFactory.DecodeByteArray(Avatar, 0, Avatar.Length);

                AvatarImage = Bitmap.CreateScaledBitmap(AvatarImage, 489, 489, false);


                Android.Graphics.Bitmap ImageWithAvatar = Android.Graphics.Bitmap.CreateBitmap(width, height, AvatarImage.GetConfig());

                Canvas canvas = new Canvas(ImageWithAvatar);
                Paint paint = new Paint();


                paint.Alpha = 42; //Adjust alpha 

                canvas.DrawBitmap(AvatarImage, (width / 2) - (489 / 2), -41, paint);

                using (MemoryStream memoryStream = new MemoryStream())
                {
                    ImageWithAvatar.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, memoryStream);
                    return memoryStream.ToArray();
                }
            }
            catch (Exception ex1)
            {
                return null;
            }
        }

    }
}
