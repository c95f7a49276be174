using System;
using System.Collections.Generic;
using System.Linq;
using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Rating of a spectrum against noise curves: ISO R 1996 (NR) and ANSI/ASA S12.2 (NC, RNC). The
    /// averages, the background correction and the tolerances are those of IEC 61260; the rated
    /// spectrum is the corrected one where there is one, else the L1 average, taken back to Z
    /// weighting, which the curves are drawn for. DIN 15996 draws no curves and gives no rating:
    /// the table of its GK limit curves is not available.
    /// </summary>
    internal class RtaNoiseCurvesPartition : RtaIec61260Partition
    {
        /// <summary>
        /// NR curves: L = a + b·NR per octave, 31.5 Hz to 8 kHz (octave indices 2 … 10).
        /// </summary>
        private static readonly double[] NrA = { 55.4, 35.5, 22.0, 12.0, 4.8, 0.0, -3.5, -6.1, -8.0 };
        private static readonly double[] NrB = { 0.681, 0.790, 0.870, 0.930, 0.974, 1.000, 1.015, 1.025, 1.030 };

        /// <summary>
        /// NC curves NC-15 … NC-70 per octave, 16 Hz to 8 kHz (octave indices 1 … 10).
        /// </summary>
        private static readonly double[][] Nc =
        {
            new double[] { 78, 61, 47, 36, 29, 22, 17, 14, 12, 11 },
            new double[] { 79, 63, 51, 40, 33, 26, 22, 19, 17, 16 },
            new double[] { 80, 65, 54, 44, 37, 31, 27, 24, 22, 21 },
            new double[] { 81, 68, 57, 48, 41, 35, 31, 29, 28, 27 },
            new double[] { 82, 71, 60, 52, 45, 40, 36, 34, 33, 32 },
            new double[] { 84, 74, 64, 56, 50, 45, 41, 39, 38, 37 },
            new double[] { 85, 76, 67, 60, 54, 49, 46, 44, 43, 42 },
            new double[] { 87, 79, 71, 64, 58, 54, 51, 49, 48, 47 },
            new double[] { 89, 82, 74, 67, 62, 58, 56, 54, 53, 52 },
            new double[] { 90, 85, 77, 71, 67, 63, 61, 59, 58, 57 },
            new double[] { 90, 88, 80, 75, 71, 68, 66, 64, 63, 62 },
            new double[] { 90, 90, 83, 79, 75, 72, 71, 70, 69, 68 }
        };

        /// <summary>
        /// RNC curves: L = n / K2 + K1 per octave, 16 Hz to 8 kHz (octave indices 1 … 10); above
        /// RNC-50 the four lowest bands run parallel, L = n + offset.
        /// </summary>
        private static readonly double[] RncK1 = { 64.33, 51, 37.67, 24.33, 11, 6, 2, -2, -6, -10 };
        private static readonly double[] RncK2 = { 3, 2, 1.5, 1.2, 1, 1, 1, 1, 1, 1 };
        private static readonly double[] RncParallel = { 31, 26, 21, 16 };

        private readonly StandardFamily _family;
        private readonly Weighting _weighting;

        internal RtaNoiseCurvesPartition(IList<Measurement> measurements, Resolution resolution, Mapping mapping, ToleranceSetObject tolerance,
            StandardFamily family, RtaResult rtaResult, Weighting weighting, int minFrequencyIndex, int maxFrequencyIndex)
            : base(measurements, resolution, mapping, tolerance, rtaResult, minFrequencyIndex, maxFrequencyIndex)
        {
            _family = family;
            _weighting = weighting;
        }

        internal override void Calculate()
        {
            base.Calculate();

            switch (_family)
            {
                case StandardFamily.RtaIsoR1996:
                    AddCurves("NR", Enumerable.Range(0, 21).Select(i => 5.0 * i), nr => Octaves(k => NrA[k - 2] + NrB[k - 2] * nr, 2, 10));
                    Rate("NR", (k, level) => (level - NrA[k - 2]) / NrB[k - 2], 2);
                    break;
                case StandardFamily.RtaAnsiAsaNc:
                    AddCurves("NC", Enumerable.Range(0, Nc.Length).Select(i => 15.0 + 5 * i), nc => Octaves(k => Nc[(int)(nc - 15) / 5][k - 1], 1, 10));
                    Rate("NC", NcOfBand, 1);
                    break;
                case StandardFamily.RtaAnsiAsaRnc:
                    AddCurves("RNC", Enumerable.Range(0, 13).Select(i => 10.0 + 5 * i), rnc => Octaves(k => k <= 4 && rnc > 50 ? rnc + RncParallel[k - 1] : rnc / RncK2[k - 1] + RncK1[k - 1], 1, 10));
                    Rate("RNC", (k, level) => k <= 4 && level - RncParallel[k - 1] > 50 ? level - RncParallel[k - 1] : (level - RncK1[k - 1]) * RncK2[k - 1], 1);
                    break;
            }
        }

        private void AddCurves(string name, IEnumerable<double> numbers, Func<double, double[]> curve)
        {
            foreach (var number in numbers)
                NoiseCurves.Add(new Calculation(CalculationType.NoiseCurve, new Block(Group.Result, 0), "dB", curve(number), Mapping, false, $"{name} {number}"));
        }

        /// <summary>
        /// The rating is the lowest curve, to the whole number above, that no band of the rated
        /// spectrum exceeds; a band without a level is left out.
        /// </summary>
        private void Rate(string name, Func<int, double, double> numberOfBand, int from)
        {
            var spectrum = Calc ?? AvgL1;
            if (spectrum == null)
                return;
            var levels = WeightingCalculator.Calculate(spectrum, Weightings.ToChar(_weighting), 'Z');
            var numbers = Enumerable.Range(from, 11 - from).Where(k => !double.IsNaN(levels[k]) && !double.IsInfinity(levels[k])).Select(k => numberOfBand(k, levels[k])).ToList();
            if (!numbers.Any())
                return;
            var rating = Math.Ceiling(Math.Round(numbers.Max(), 6));
            RatingValues.Add(new RatingValues(Resources.Text_NoiseCurvesResult, new List<RatingValue> { new RatingValue { Value = $"{name} {rating}" } }));
        }

        /// <summary>
        /// The NC value of a band: linear between the two curves around the level, and along the
        /// nearest rising step below NC-15 or above NC-70 (the 16 Hz curves are flat from NC-60).
        /// </summary>
        private static double NcOfBand(int k, double level)
        {
            var i = 0;
            while (i < Nc.Length - 2 && level > Nc[i + 1][k - 1])
                i++;
            while (Nc[i + 1][k - 1] == Nc[i][k - 1])
                i--;
            return 15 + 5 * i + 5 * (level - Nc[i][k - 1]) / (Nc[i + 1][k - 1] - Nc[i][k - 1]);
        }
    }
}
