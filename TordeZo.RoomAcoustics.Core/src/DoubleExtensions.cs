using System.Globalization;

namespace TordeZo.RoomAcoustics.Core
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// A value as the program shows and copies it: levels in dB with one decimal, everything
        /// else with two.
        /// </summary>
        public static string ToNtiString(this double value, string unit)
        {
            if (double.IsNaN(value))
                return "NaN";
            var digits = unit == "dB" ? 1 : 2;
            return value.Round(digits).ToString("F" + digits, CultureInfo.CurrentCulture);
        }

        public static double Round(this double value, int digits)
        {
            return Partition.Round(value, digits);
        }
    }
}
