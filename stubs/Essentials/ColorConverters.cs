// Stand-in for Xamarin.Essentials.ColorConverters (HSL to RGB).
using System;
using System.Drawing;

namespace Xamarin.Essentials
{
    /// <summary>
    /// HSL (hue 0-360, saturation and luminosity 0-100) to an RGB colour.
    /// </summary>
    public static class ColorConverters
    {
        public static Color FromHsl(float hue, float saturation, float luminosity)
        {
            var h = ((hue % 360f) + 360f) % 360f / 60f;
            var s = Math.Clamp(saturation / 100f, 0f, 1f);
            var l = Math.Clamp(luminosity / 100f, 0f, 1f);
            var chroma = (1f - Math.Abs(2f * l - 1f)) * s;
            var x = chroma * (1f - Math.Abs(h % 2f - 1f));
            float r = 0, g = 0, b = 0;
            switch ((int)h)
            {
                case 0: r = chroma; g = x; break;
                case 1: r = x; g = chroma; break;
                case 2: g = chroma; b = x; break;
                case 3: g = x; b = chroma; break;
                case 4: r = x; b = chroma; break;
                default: r = chroma; b = x; break;
            }
            var m = l - chroma / 2f;
            return Color.FromArgb(255, ToByte(r + m), ToByte(g + m), ToByte(b + m));
        }

        static int ToByte(float value)
        {
            return (int)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }
    }
}
