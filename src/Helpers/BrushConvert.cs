using System.Windows.Media;

namespace TotalControlLite.Helpers
{
    public static class BrushConvert
    {
        /// <summary>
        /// Turns a colour string such as #FF660066 (alpha, red, green, blue) into a brush.
        /// </summary>
        public static Brush GetBrushFromColourString(string colour)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(colour));
        }
    }
}
