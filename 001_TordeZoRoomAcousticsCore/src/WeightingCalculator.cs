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
        /// <param name="i">The value to calculate.</param>
        /// <param name="m">The source weighting the value is based on.</param>
        /// <param name="o">The destination weighting the value is calculated for.</param>
        /// <param name="p">The index of this value in the measurement array.</param>
        /// <param name="s">The multiplier of this value in the measurement array.</param>
        /// <returns>The recalculated value.</returns>
        /// <exception cref="ArgumentException">Weighting</exception>
        public static double Calculate(double i, char m, char o, int p, int s)
        {
            // Checked before the letters are validated, so equal letters return i unchanged even
            // if they are not 'A', 'C' or 'Z'.
            if (m == o)
            {
                return i;
            }

            var f = Const.ExactMidBandFreq(p, s);
            // Gain in dB of the curve with poles at 20.6, 107.7, 737.9 and 12194 Hz over an f⁴
            // numerator. Squaring inside Log10 makes this 20·log10 of the ratio, and subtracting
            // -2.0 adds 2.0 dB.
            var C = 10 * Math.Log10(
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
            // Gain in dB of the curve with poles at 20.6 and 12194 Hz over an f² numerator, raised
            // by 0.062 dB.
            var A = 10 * Math.Log10(
                        Math.Pow(
                            Math.Pow(12194, 2) * Math.Pow(f, 2) /
                            ((Math.Pow(f, 2) + Math.Pow(20.6, 2)) *
                             (Math.Pow(f, 2) + Math.Pow(12194, 2)))
                            , 2)) - (-0.062);

            // Z is the base: going to 'A' adds C, going to 'C' adds A, leaving either removes that
            // same term, and A to C or back passes through Z.
            switch (m)
            {
                case 'A':
                    switch (o)
                    {
                        case 'C':
                            return i - C + A;
                        case 'Z':
                            return i - C;
                    }

                    break;

                case 'C':
                    switch (o)
                    {
                        case 'A':
                            return i - A + C;
                        case 'Z':
                            return i - A;
                    }

                    break;

                case 'Z':
                    switch (o)
                    {
                        case 'A':
                            return i + C;
                        case 'C':
                            return i + A;
                    }

                    break;
            }

            // Any other letter pair throws.
            throw new ArgumentException(nameof(Weighting));
        }

        /// <summary>
        /// Calculates the correction of specific values.
        /// </summary>
        /// <param name="i">The value to calculate.</param>
        /// <param name="m">The source weighting the value is based on.</param>
        /// <param name="o">The destination weighting the value is calculated for.</param>
        /// <returns>The recalculated values.</returns>
        public static double[] Calculate(double[] i, char m, char o)
        {
            // Null in, null out; an empty array gives an empty result.
            if (i == null)
                return null;

            // 36 values are taken as third-octave bands (multiplier 3); every other length is
            // treated as octave bands.
            var multiplier = (i.Length == 36) ? 3 : 1;
            var resultset = new double[i.Length];

            for (var index = 0; index < i.Length; index++)
            {
                resultset[index] = Calculate(i[index], m, o, index, multiplier);
            }

            return resultset;
        }
    }
}
