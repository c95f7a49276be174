using System;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Defines the available units for measurements.
    /// </summary>
    public enum Unit
    {
        /// <summary>
        /// The metric unit.
        /// </summary>
        Metric,

        /// <summary>
        /// The imperial unit.
        /// </summary>
        Imperial
    }

    /// <summary>
    /// Defines extension methods for <see cref="Unit"/>.
    /// </summary>
    public static class Units
    {
        /// <summary>
        /// Gets the abbreviation for the given unit.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns>The abbreviation.</returns>
        public static string GetAbbreviationForLength(this Unit unit)
        {
            // Values outside the enum throw instead of falling back to a default abbreviation.
            switch (unit)
            {
                case Unit.Metric:
                    return "m";
                case Unit.Imperial:
                    return "ft";
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }

        /// <summary>
        /// Gets the abbreviation for the given unit.
        /// </summary>
        /// <param name="unit">The unit.</param>
        /// <returns>The abbreviation.</returns>
        public static string GetAbbreviationForTemperature(this Unit unit)
        {
            switch (unit)
            {
                case Unit.Metric:
                    return "°C";
                case Unit.Imperial:
                    return "°F";
                default:
                    throw new ArgumentOutOfRangeException(nameof(unit), unit, null);
            }
        }

        /// <summary>
        /// Converts the given temperature from a unit to another one.
        /// </summary>
        /// <param name="fromUnit">The origin unit.</param>
        /// <param name="toUnit">The destination unit.</param>
        /// <param name="value">The temperature.</param>
        /// <returns>The converted value.</returns>
        public static double TemperatureConverter(Unit fromUnit, Unit toUnit, double value)
        {
            if (fromUnit == toUnit)
                return value;

            // Any differing pair other than Imperial to Metric takes the Celsius-to-Fahrenheit
            // path, including enum values outside Metric and Imperial.
            if (fromUnit == Unit.Imperial)
            {
                // Fahrenheit to Celsius, e.g. 212 gives (180 × 5) / 9 = 100.
                return ((value - 32) * 5) / 9;
            }

            // Celsius to Fahrenheit, e.g. 20 gives 180 / 5 + 32 = 68.
            return ((value * 9) / 5) + 32;
        }
    }
}
