/*
 * Evaluates two groups of level spectra, L1 and L2, against tolerances chosen by usage type and
 * publishes averaged spectra, a normalized result curve and pass/fail ratings. The constructor
 * builds fixed tables keyed by the six supported RtaUsageType values and collects the enabled
 * measurements. Calculate averages each group as a mean pressure amplitude, combines the averages
 * into Diff, and subtracts a reference level taken over the usage type's relevant bands. It then
 * sets the High and Low curves, rates, and adds results. The band-range switches throw for any
 * other usage type, so Calculate cannot finish for one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.Core
{
    internal class RtaGb50371Partition : Partition
    {
        private readonly RtaUsageType _usageType;
        /// <summary>
        /// Lower tolerance curve per usage type: 36 entries indexed by band, with NaN meaning no
        /// limit. In each table the finite entries span exactly MinRelevantFreqIndex − 3 to
        /// MaxRelevantFreqIndex + 3, the same bands where Calculate sets High to 4.0.
        /// </summary>
        private readonly Dictionary<RtaUsageType, double[]> _spectrumShapingTolerance;
        /// <summary>
        /// Minimum transmission gain per usage type; RatingValue passes when the L1 − L2 average is
        /// at or above it.
        /// </summary>
        private readonly Dictionary<RtaUsageType, double> _tolerance;
        /// <summary>
        /// Maps band index to the largest allowed spread (max − min, dB) of the individual L1
        /// measurements at that band; Art1 checks three bands and every other type checks two.
        /// </summary>
        private readonly Dictionary<RtaUsageType, Dictionary<int, double>> _bandwidthTolerance;

        internal double[] AvgL1, AvgL2, Diff, Result;
        /// <summary>
        /// Each of these six types has an entry in every table and a case in every switch below.
        /// </summary>
        public static RtaUsageType[] Gb50371RtaUsageTypes = { RtaUsageType.Art1, RtaUsageType.Art2, RtaUsageType.Multi1, RtaUsageType.Multi2, RtaUsageType.Conf1, RtaUsageType.Conf2 };

        private readonly List<double[]> _l1Measures;
        private readonly List<double[]> _l2Measures;

        /// <summary>
        /// Set in Calculate before any rating code reads them.
        /// </summary>
        private int _minRelevantFreqIndex, _maxRelevantFreqIndex;

        private double _referenceLevel;

        protected List<double[]> L1 => _l1Measures;
        protected List<double[]> L2 => _l2Measures;

        internal RtaGb50371Partition(IList<Measurement> measurements, Mapping mapping, RtaUsageType usageType) : base(measurements, mapping)
        {
            _spectrumShapingTolerance = new Dictionary<RtaUsageType, double[]>
            {
                {
                    RtaUsageType.Art1, new []
                    {
                        double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN,
                        -10.0, -8.0, -6.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0,
                        -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -6.0, -8.0, -10.0, double.NaN
                    }
                },
                {
                    RtaUsageType.Art2, new []
                    {
                        double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN,
                        double.NaN, -10.0, -8.0, -6.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0,
                        -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -6.0, -8.0, -10.0, double.NaN, double.NaN
                    }
                },
                {
                    RtaUsageType.Multi1, new []
                    {
                        double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN,
                        double.NaN, -10.0, -8.0, -6.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0,
                        -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -4.0, -6.0, -8.0, -10.0, double.NaN, double.NaN
                    }
                },
                {
                    RtaUsageType.Multi2, new []
                    {
                        double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN,
                        double.NaN, double.NaN, -12.0, -10.0, -8.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0,
                        -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -8.0, -10.0, -12.0, double.NaN, double.NaN,
                        double.NaN, double.NaN
                    }
                },
                {
                    RtaUsageType.Conf1, new []
                    {
                        double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN,
                        double.NaN, double.NaN, -12.0, -10.0, -8.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0,
                        -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -8.0, -10.0, -12.0, double.NaN, double.NaN,
                        double.NaN, double.NaN
                    }
                },
                {
                    RtaUsageType.Conf2, new []
                    {
                        double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN,
                        double.NaN, double.NaN, -15.0, -12.0, -9.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0,
                        -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -6.0, -9.0, -12.0, -15.0, double.NaN, double.NaN,
                        double.NaN, double.NaN
                    }
                }
            };

            _tolerance = new Dictionary<RtaUsageType, double>
            {
                { RtaUsageType.Art1, -8 }, { RtaUsageType.Art2, -8 }, { RtaUsageType.Multi1, -8 }, { RtaUsageType.Multi2, - 10 }, { RtaUsageType.Conf1, -10 }, { RtaUsageType.Conf2, -12 }
            };
            _bandwidthTolerance = new Dictionary<RtaUsageType, Dictionary<int, double>>
            {
                {
                    RtaUsageType.Art1, new Dictionary<int, double> { { 12, 10 }, { 22, 6 }, { 31, 8 } }
                },
                {
                    RtaUsageType.Art2, new Dictionary<int, double> { { 22, 8 }, { 28, 8 } }
                },
                {
                    RtaUsageType.Multi1, new Dictionary<int, double> { { 22, 6 }, { 28, 8 } }
                },
                {
                    RtaUsageType.Multi2, new Dictionary<int, double> { { 22, 8 }, { 28, 8 } }
                },
                {
                    RtaUsageType.Conf1, new Dictionary<int, double> { { 22, 8 }, { 28, 8 } }
                },
                {
                    RtaUsageType.Conf2, new Dictionary<int, double> { { 22, 10 }, { 28, 10 } }
                }
            };
            // The usage type is not validated here; an unsupported value first fails in
            // MinRelevantFreqIndex during Calculate.
            _usageType = usageType;
            _l1Measures = EnabledMeasurements(Group.L1);
            _l2Measures = EnabledMeasurements(Group.L2);
        }

        /// <summary>
        /// Both groups are checked before returning, so when both are empty Missing ends up naming
        /// L2.
        /// </summary>
        protected override bool EnoughData()
        {
            if (Measurements.Count == 0)
            {
                return false;
            }
            if (L1.Count == 0)
            {
                Missing = new Block(Group.L1);
            }
            if (L2.Count == 0)
            {
                Missing = new Block(Group.L2);
            }

            return L1.Count > 0 && L2.Count > 0;
        }

        internal override void Calculate()
        {
            if (!EnoughData())
            {
                IsValid = false;
                // AvgL1 and AvgL2 are still unset on this path, so the average rows built here
                // carry null values.
                MeasurementCalculations();
                return;
            }

            // Averaging runs only after both groups are known to be non-empty; SoundLevel returns
            // null for an empty list.
            AvgL1 = SoundLevel(L1);
            AvgL2 = SoundLevel(L2);

            Diff = D(AvgL1, AvgL2);

            _minRelevantFreqIndex = MinRelevantFreqIndex();
            _maxRelevantFreqIndex = MaxRelevantFreqIndex();

            // Reference level over the relevant bands, rounded by Round to 0.1 dB; Result is
            // derived from Diff and this single value.
            _referenceLevel = Round(ReferenceLevel(Diff, _minRelevantFreqIndex, _maxRelevantFreqIndex), 1);

            Result = D(Diff, _referenceLevel);

            High = new double[AvgL1.Length];
            for (int i = 0; i < AvgL1.Length; i++)
            {
                // Upper limit 4.0 across the relevant range widened by three bands on each side
                // and NaN elsewhere; for example, Art1 (11–31) fills indices 8 to 34.
                High[i] = i >= _minRelevantFreqIndex - 3 && i <= _maxRelevantFreqIndex + 3 ? 4.0 : double.NaN;
            }
            // Low refers to this instance's table array for the usage type, whose finite span
            // matches High.
            Low = _spectrumShapingTolerance[_usageType];

            RatingValue();
            AddResults();

            MeasurementCalculations();
        }

        private void RatingValue()
        {
            // The text names the frequencies at both ends of the relevant range and the rounded
            // reference level.
            string reference = string.Format(Resources.Text_0DbPosition, Const.Frequencies[_minRelevantFreqIndex], Const.Frequencies[_maxRelevantFreqIndex],
                _referenceLevel);
            RatingValues.Add(new RatingValues(Resources.Text_ReferenceLevel, new List<RatingValue> { new RatingValue { Value = reference } }));

            int subrangeFreqIndex = HzForLowerAverageRelevantArea();
            // Transmission gain over the sub-range from HzForLowerAverageRelevantArea up to the
            // relevant maximum: band levels become amplitudes, are averaged, and are converted
            // back by TwentyLog10. For example, Art1 uses indices 12–31, which is 20 bands.
            double x = TwentyLog10(AvgL1.Skip(subrangeFreqIndex).Take(_maxRelevantFreqIndex - subrangeFreqIndex + 1).Select(Abs).Average(), 1);
            double y = TwentyLog10(AvgL2.Skip(subrangeFreqIndex).Take(_maxRelevantFreqIndex - subrangeFreqIndex + 1).Select(Abs).Average(), 1);
            double avg = Round(x - y, 1);
            string tgValue = string.Format(Resources.Text_AverageWithFreqencyRange,
                Const.Frequencies[subrangeFreqIndex],
                Const.Frequencies[_maxRelevantFreqIndex],
                avg);
            // The tolerances are negative; for example, an Art1 result of −6.3 passes against −8,
            // while −9.1 fails.
            bool tgPassed = avg >= _tolerance[_usageType];
            string tgNote = $"{(tgPassed ? Resources.Text_Passed : Resources.Text_Failed)} (>= {_tolerance[_usageType]})";
            RatingValues.Add(new RatingValues(Resources.Text_TransmissionGain,
                new List<RatingValue>
                    { new RatingValue { Value = tgValue, Passed = tgPassed, Note = tgNote } }));

            var list = new List<RatingValue>();
            foreach (var kv in _bandwidthTolerance[_usageType])
            {
                // The spread is taken over the individual enabled L1 measurements at this band,
                // not over the averages; for example, 72.4, 75.0 and 78.9 dB give 6.5, which fails
                // Art1's limit of 6 at index 22.
                double range = Range(kv.Key);
                // Only band 12 gets two extra spaces as the second format argument.
                string value = string.Format(Resources.Text_MaxMinusMin, Const.Frequencies[kv.Key], kv.Key == 12 ? "  " : string.Empty, range);
                bool passed = range <= kv.Value;
                string note = $"{(passed ? Resources.Text_Passed : Resources.Text_Failed)} (<= {kv.Value})";
                list.Add(new RatingValue { Value = value, Passed = passed, Note = note });
            }
            RatingValues.Add(new RatingValues(Resources.Text_SoundDistribution,
                list));
        }

        /// <summary>
        /// Levels are averaged as amplitudes: each is converted by Abs, the amplitudes are summed,
        /// and TwentyLog divides by the count. For example, 80 and 100 dB become 0.2 and 2.0 Pa,
        /// whose mean of 1.1 Pa is about 94.8 dB, not 90 dB. The band count comes from the first
        /// array, so every array needs at least that many entries.
        /// </summary>
        private static double[] SoundLevel(List<double[]> list)
        {
            if (list.Count == 0)
            {
                return null;
            }
            int size = list[0].Length;
            double[] result = new double[size];
            foreach (double[] groups in list)
            {
                for (int i = 0; i < size; i++)
                {
                    result[i] += Abs(groups[i]);
                }
            }
            for (int i = 0; i < size; i++)
            {
                result[i] = TwentyLog(result[i], list.Count);
            }
            return result;
        }

        /// <summary>
        /// Converts a level in dB re 2e-5 Pa into a pressure amplitude; for example, 94 dB gives
        /// about 1.0 Pa.
        /// </summary>
        private static double Abs(double x) => 2e-5 * Math.Pow(10.0, x / 20.0);

        /// <summary>
        /// Inverse of Abs applied to a sum of y amplitudes, which gives the level of their mean.
        /// </summary>
        private static double TwentyLog(double x, int y) => 20.0 * Math.Log10(x / y / 2e-5);

        private void AddResults()
        {
            // Results keep a fixed four-slot layout (L1, an empty slot, L2, Result), with null
            // standing in for any curve that is missing.
            Results.Add(AvgL1 == null ? null : new Calculation(CalculationType.RTA, new Block(Group.L1, 0), "dB", AvgL1, Mapping));
            Results.Add(null); //spacer
            Results.Add(AvgL2 == null ? null : new Calculation(CalculationType.RTA, new Block(Group.L2, 0), "dB", AvgL2, Mapping));
            Results.Add(Result == null ? null : new Calculation(CalculationType.RTA, new Block(Group.Result, 0), "dB", Result, Mapping, true));
        }

        private void MeasurementCalculations()
        {
            GetL1Calculations();
            GetL2Calculations();
        }

        protected void GetL1Calculations()
        {
            // Disabled measurements are attached as children too, while the average comes from
            // AvgL1, built from enabled ones only; a group with no measurements adds no row.
            var group = EvenDisabledMeasurements(Group.L1);
            if (!group.Any())
            {
                return;
            }
            var avgCalc = new Calculation(CalculationType.Average, new Block(Group.L1, 0), "dB", AvgL1, Mapping, true);
            Calculations.Add(avgCalc);
            avgCalc.Children.AddRange(group);
        }

        protected void GetL2Calculations()
        {
            var group = EvenDisabledMeasurements(Group.L2);
            if (!group.Any())
            {
                return;
            }
            var avgCalc = new Calculation(CalculationType.Average, new Block(Group.L2, 0), "dB", AvgL2, Mapping, true);
            Calculations.Add(avgCalc);
            avgCalc.Children.AddRange(group);
        }

        /// <summary>
        /// First band index of the relevant range for the usage type; any value outside the six
        /// supported types throws ArgumentOutOfRangeException.
        /// </summary>
        private int MinRelevantFreqIndex()
        {
            switch (_usageType)
            {
                case RtaUsageType.Art1:
                    return 11;
                case RtaUsageType.Art2:
                case RtaUsageType.Multi1:
                    return 12;
                case RtaUsageType.Multi2:
                case RtaUsageType.Conf1:
                case RtaUsageType.Conf2:
                    return 13;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Last band index; together with MinRelevantFreqIndex it fixes the reference range, the
        /// High span and the frequency labels in the rating text.
        /// </summary>
        private int MaxRelevantFreqIndex()
        {
            switch (_usageType)
            {
                case RtaUsageType.Art1:
                    return 31;
                case RtaUsageType.Art2:
                case RtaUsageType.Multi1:
                    return 30;
                case RtaUsageType.Multi2:
                case RtaUsageType.Conf1:
                case RtaUsageType.Conf2:
                    return 28;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Start of the transmission-gain sub-range: one band above MinRelevantFreqIndex for Art1,
        /// Art2 and Multi1, and equal to it for Multi2, Conf1 and Conf2.
        /// </summary>
        private int HzForLowerAverageRelevantArea()
        {
            switch (_usageType)
            {
                case RtaUsageType.Art1: return 12;
                case RtaUsageType.Art2:
                case RtaUsageType.Multi1:
                case RtaUsageType.Multi2:
                case RtaUsageType.Conf1:
                case RtaUsageType.Conf2:
                    return 13;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Difference between the loudest and quietest enabled L1 measurement at one band, rounded
        /// by Round to 0.1; L2 is not checked.
        /// </summary>
        private double Range(int bandIndex)
        {
            double Find(double[] m) => m[bandIndex];
            return Round(L1.Max(Find) - L1.Min(Find), 1);
        }
    }
}
