/*
 * Converts hue, saturation and value, each expected in the range 0 to 1, into an RGB Color using
 * the six-sector HSV formula.
 */
namespace OpticalDiskExpAnalyzer.Visualization
{
    using System;
    using System.Drawing;

    public class ColorUtils
    {
        public static Color ColorFromHSV(double hue, double saturation, double value)
        {
            // Sector 0 to 5 of the colour wheel; hue 1 wraps to sector 0, which is red.
            int i = (int)(Math.Abs(hue * 6 % 6));
            // Position within the sector; s is the lowest channel, t falls and q rises across the
            // sector. Example with hue 0.25, saturation 1 and value 1: sector 1, f 0.5, giving
            // (127, 255, 0).
            double f = (hue * 6 - Math.Floor(hue * 6));

            double s = value * (1 - saturation);
            double t = value * (1 - f * saturation);
            double q = value * (1 - (1 - f) * saturation);

            switch (i)
            {
                // Values above 1 give channels over 255, which Color.FromArgb rejects with an
                // exception.
                case 0: return Color.FromArgb((int)(value * 255.0), (int)(q * 255.0), (int)(s * 255.0));
                case 1: return Color.FromArgb((int)(t * 255.0), (int)(value * 255.0), (int)(s * 255.0));
                case 2: return Color.FromArgb((int)(s * 255.0), (int)(value * 255.0), (int)(q * 255.0));
                case 3: return Color.FromArgb((int)(s * 255.0), (int)(t * 255.0), (int)(value * 255.0));
                case 4: return Color.FromArgb((int)(q * 255.0), (int)(s * 255.0), (int)(value * 255.0));
                case 5: return Color.FromArgb((int)(value * 255.0), (int)(s * 255.0), (int)(t * 255.0));
                default: break;
            }

            throw new Exception("Never should get here :)");
        }
    }
}
