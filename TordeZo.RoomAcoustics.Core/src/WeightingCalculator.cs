using System;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Calculator to recalculate measurements from one weighting to another.
    /// </summary>
    public class WeightingCalculator
    {
        /// <summary>
        /// Calculates the correction of a specific value.
        /// </summary>
        /// <param name="value">The value to calculate.</param>
        /// <param name="source">The source weighting the value is based on.</param>
        /// <param name="destination">The destination weighting the value is calculated for.</param>
        /// <param name="index">The index of this value in the measurement array.</param>
        /// <param name="multiplier">The multiplier of this value in the measurement array.</param>
        /// <returns>The recalculated value.</returns>
        /// <exception cref="ArgumentException">Weighting</exception>
        public static double Calculate(double value, char source, char destination, int index, int multiplier)
        {
            // Checked before the letters are validated, so equal letters return the value unchanged
            // even if they are not 'A', 'C' or 'Z'.
            if (source == destination)
            {
                return value;
            }

            var f = Const.ExactMidBandFreq(index, multiplier);
            // A-weighting gain in dB: poles at 20.6, 107.7, 737.9 and 12194 Hz over an f⁴
            // numerator. Squaring inside Log10 makes this 20·log10 of the ratio, and subtracting
            // -2.0 adds 2.0 dB.
            var aGain = 10 * Math.Log10(
                        Math.Pow(
                            Math.Pow(12194, 2) * Math.Pow(f, 4) /
                            ((Math.Pow(f, 2) + Math.Pow(20.6, 2)) *
                             Math.Pow(
                                 Math.Pow(f, 2) + Math.Pow(107.7, 2)
                                 , 0.5) *
                             Math.Pow(
                                 Math.Pow(f, 2) + Math.Pow(737.9, 2)
                                 , 0.5) *
                             (Math.Pow(f, 2) + Math.Pow(12194, 2)))
                            , 2)) - (-2.0);
            // C-weighting gain in dB: poles at 20.6 and 12194 Hz over an f² numerator, raised
            // by 0.062 dB.
            var cGain = 10 * Math.Log10(
                        Math.Pow(
                            Math.Pow(12194, 2) * Math.Pow(f, 2) /
                            ((Math.Pow(f, 2) + Math.Pow(20.6, 2)) *
                             (Math.Pow(f, 2) + Math.Pow(12194, 2)))
                            , 2)) - (-0.062);

            // Z is the base: going to 'A' adds the A gain, going to 'C' adds the C gain, leaving
            // either removes that same gain, and A to C or back passes through Z.
            switch (source)
            {
                case 'A':
                    switch (destination)
                    {
                        case 'C':
                            return value - aGain + cGain;
                        case 'Z':
                            return value - aGain;
                    }

                    break;

                case 'C':
                    switch (destination)
                    {
                        case 'A':
                            return value - cGain + aGain;
                        case 'Z':
                            return value - cGain;
                    }

                    break;

                case 'Z':
                    switch (destination)
                    {
                        case 'A':
                            return value + aGain;
                        case 'C':
                            return value + cGain;
                    }

                    break;
            }

            // Any other letter pair throws.
            throw new ArgumentException(nameof(Weighting));
        }

        /// <summary>
        /// Calculates the correction of specific values.
        /// </summary>
        /// <param name="values">The values to calculate.</param>
        /// <param name="source">The source weighting the value is based on.</param>
        /// <param name="destination">The destination weighting the value is calculated for.</param>
        /// <returns>The recalculated values.</returns>
        public static double[] Calculate(double[] values, char source, char destination)
        {
            // Null in, null out; an empty array gives an empty result.
            if (values == null)
                return null;

            // 36 values are taken as third-octave bands (multiplier 3); every other length is
            // treated as octave bands.
            var multiplier = (values.Length == 36) ? 3 : 1;
            var resultset = new double[values.Length];

            for (var index = 0; index < values.Length; index++)
            {
                resultset[index] = Calculate(values[index], source, destination, index, multiplier);
            }

            return resultset;
        }
    }
}
