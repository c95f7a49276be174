/*
 * Computes a specimen's sound absorption from two groups of reverberation times, T1 and T2, using
 * either the ISO 354 formulas or the other StandardFamily branch; the specimen's absorption is the
 * T2 term minus the T1 term. The constructor collects the enabled measurements of each group and
 * averages them per band straight away, so the averages exist on every path. Calculate checks
 * EnoughData and derives the per-band absorption AlphaS, plus the octave values AlphaP in the ISO
 * 354 branch. It then adds results in a fixed order, rates the specimen unless it is a single
 * object, and finally attaches per-group average rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.Core
{
    internal class Rt60SoundAbsorptionPartition : Partition
    {
        private readonly double _volume;
        private readonly double _surface;
        private readonly SpecimenType _specimenType;
        private readonly double _temperature1;
        private readonly double _temperature2;
        private readonly double _humidity1;
        private readonly double _humidity2;
        private readonly double _pressure1;
        private readonly double _pressure2;
        private readonly StandardFamily _stdFamily;
        private readonly List<double[]> _t1Measures;
        private readonly List<double[]> _t2Measures;

        /// <summary>
        /// AlphaP stays null unless the ISO 354 branch has run, and the result list and the rating
        /// both depend on that.
        /// </summary>
        protected double[] AvgT1, AvgT2, AlphaS, AlphaP;

        protected List<double[]> T1 => _t1Measures;
        protected List<double[]> T2 => _t2Measures;

        /// <summary>
        /// Reference curve keyed by band index; every key satisfies i % 3 == 1, so each one reads a
        /// set AlphaP entry rather than negative infinity. Iso354Rating shifts this curve down and
        /// reads α_w at key 19.
        /// </summary>
        private readonly static Dictionary<int, double> ClassicMarkPoints = new Dictionary<int, double>
        {
            { 16, 0.8 }, { 19, 1.0 }, { 22, 1.0 }, { 25, 1.0 }, { 28, 0.9 }
        };
        /// <summary>
        /// Letters appended to the α_w text; neighbouring keys share a letter, so the EndsWith
        /// check adds each letter once.
        /// </summary>
        private readonly static Dictionary<int, string> ClassicDifferenceMarks = new Dictionary<int, string>
        {
            { 16, "L" }, { 19, "M" }, { 22, "M" }, { 25, "H" }, { 28, "H" }
        };

        /// <summary>
        /// The averages are taken here rather than in Calculate, so the RT60 results still carry
        /// values on the not-enough-data path.
        /// </summary>
        internal Rt60SoundAbsorptionPartition(IList<Measurement> measurements, double volume, SpecimenType type, double surface, double tempIn,
            double tempEx, double humIn, double humEx, double pressure, double pressureEx, Mapping mapping, StandardFamily stdFamily) : base(measurements, mapping)
        {
            _volume = volume;
            _surface = surface;
            _specimenType = type;
            _temperature1 = tempIn;
            _temperature2 = tempEx;
            _humidity1 = humIn;
            _humidity2 = humEx;
            _pressure1 = pressure;
            _pressure2 = pressureEx;
            _stdFamily = stdFamily;
            _t1Measures = EnabledMeasurements(Group.T1);
            _t2Measures = EnabledMeasurements(Group.T2);
            AvgT1 = Average(T1);
            AvgT2 = Average(T2);
        }

        /// <summary>
        /// Only the first missing group is reported: when T1 and T2 are both empty, Missing names
        /// T1.
        /// </summary>
        protected override bool EnoughData()
        {
            if (Measurements.Count == 0)
            {
                return false;
            }

            if (T1.Count == 0)
            {
                Missing = new Block(Group.T1);
                return false;
            }

            if (T2.Count == 0)
            {
                Missing = new Block(Group.T2);
                return false;
            }

            return true;
        }

        internal override void Calculate()
        {
            if (!EnoughData())
            {
                IsValid = false;
                // Without enough data the averages are still published as RT60 results, but
                // IsValid is cleared and no coefficients or rating follow.
                Results.Add(new Calculation(CalculationType.RT60, new Block(Group.T1, 0), unit: "s", vals: AvgT1, mapping: Mapping));
                Results.Add(new Calculation(CalculationType.RT60, new Block(Group.T2, 0), unit: "s", vals: AvgT2, mapping: Mapping));
                MeasurementCalculations();
                return;
            }

            AddWarningIfEdtAndNotEdt();

            if (_stdFamily == StandardFamily.Rt60Iso354)
            {
                // Speed of sound, linear in temperature; for example, 20 °C gives 331 + 12 = 343
                // m/s.
                double c1 = 331.0 + 0.6 * _temperature1;
                double c2 = 331.0 + 0.6 * _temperature2;
                AlphaS = new double[AvgT1.Length];
                for (int i = 0; i < AvgT1.Length; i++)
                {
                    double fm = Const.ExactMidBandFreq(i, 3);
                    // Attenuation at the band's exact mid frequency, divided by Const.TenLog10E
                    // before it enters the 4·V·(m2 − m1) air term.
                    double m1 = AtmosphericAttenuation(_temperature1, _humidity1, _pressure1, fm) / Const.TenLog10E;
                    double m2 = AtmosphericAttenuation(_temperature2, _humidity2, _pressure2, fm) / Const.TenLog10E;
                    // Absorption area is the T2 term minus the T1 term, less the change in air
                    // absorption between the two conditions; a T2 longer than T1 yields a negative
                    // value, which is kept.
                    double abs = 55.3 * _volume * (1.0 / (c2 * AvgT2[i]) - 1.0 / (c1 * AvgT1[i])) - 4.0 * _volume * (m2 - m1);
                    // Divided by the specimen surface; single objects keep one decimal and all
                    // other types keep two.
                    AlphaS[i] = Math.Round(abs / _surface, _specimenType == SpecimenType.SingleObject ? 1 : 2);
                }
                AlphaP = new double[AvgT1.Length];
                for (int i = 0; i < AvgT1.Length; i++)
                {
                    if ((i % 3) == 1) //125, 250... 16000
                    {
                        // The band and its two neighbours are averaged. Index 0 never qualifies,
                        // so i − 1 is valid, but i + 1 must exist, so the band count must leave a
                        // band above every such index.
                        AlphaP[i] = (AlphaS[i-1] + AlphaS[i] + AlphaS[i+1]) / 3.0;
                        // Other specimen types are rounded by Round to the 0.05 grid and capped at
                        // 1.0; single objects get one decimal and no cap.
                        AlphaP[i] = _specimenType == SpecimenType.SingleObject ? Math.Round(AlphaP[i], 1) : Math.Min(Round(AlphaP[i], 0.05), 1.0);
                    }
                    else
                    {
                        // Non-octave slots hold negative infinity, not zero, so they can be told
                        // apart from a real value.
                        AlphaP[i] = double.NegativeInfinity;
                    }
                }
            }
            else
            {
                // Speed of sound from absolute temperature; for example, 20 °C gives
                // 20.047·√293.15 ≈ 343.2 m/s.
                double c1 = 20.047 * Math.Sqrt(273.15 + _temperature1);
                double c2 = 20.047 * Math.Sqrt(273.15 + _temperature2);
                AlphaS = new double[AvgT1.Length];
                for (int i = 0; i < AvgT1.Length; i++)
                {
                    double fm = Const.ExactMidBandFreq(i, 3);
                    // Decay rate is 60 dB over the averaged reverberation time; for example, T = 2
                    // s gives 30 dB/s.
                    double m = 60.0/AvgT1[i];
                    double m2 = 60.0/AvgT2[i];
                    double m1 = 0.0 / Const.TenLog10E;
                    double metm2 = 0.0 / Const.TenLog10E;
                    if (i >= 22) //below 1000 Hz, air absorption is 0!
                    {
                        m1 = c1 * AtmosphericAttenuation(_temperature1, _humidity1, _pressure1, fm);
                        metm2 = c2 * AtmosphericAttenuation(_temperature2, _humidity2, _pressure2, fm);
                    }
                    // The air term, scaled by the speed of sound, is removed from each decay rate
                    // before the rate becomes an absorption area.
                    double b = m - m1;
                    double b2 = m2 - metm2;
                    double am1 = (0.921 * _volume * b) / c1;
                    double am2 = (0.921 * _volume * b2) / c2;
                    double abs = am2 - am1;
                    // This branch rounds to two decimals for every specimen type and never fills
                    // AlphaP.
                    AlphaS[i] = Math.Round(abs / _surface, 2);
                }
            }

            Results.Add(new Calculation(CalculationType.RT60, new Block(Group.T1, 0), unit: "s", vals: AvgT1, mapping: Mapping));
            Results.Add(new Calculation(CalculationType.RT60, new Block(Group.T2, 0), unit: "s", vals: AvgT2, mapping: Mapping));
            // Single objects are reported as an area in m² under EquivalentAbsorptionArea; other
            // specimens are unitless AlphaS (ISO 354) or AlphaSab.
            string unit = _specimenType == SpecimenType.SingleObject ? "m²" : "";
            Group group = _specimenType == SpecimenType.SingleObject ? Group.EquivalentAbsorptionArea : _stdFamily == StandardFamily.Rt60Iso354 ? Group.AlphaS : Group.AlphaSab;
            Results.Add(new Calculation(CalculationType.Coefficient, new Block(group, 0), unit: unit, vals: AlphaS, mapping: Mapping, isSummary: true));
            group = _specimenType == SpecimenType.SingleObject ? Group.EquivalentAbsorptionArea : Group.AlphaP;
            // A null entry is added when AlphaP was not computed, so the result list keeps the
            // same number of slots in both branches.
            Results.Add(AlphaP == null ? null : new Calculation(CalculationType.Coefficient, new Block(group, 0), unit: unit, vals: AlphaP, mapping: Mapping));
            if (_specimenType != SpecimenType.SingleObject)
            {
                Rating();
            }
            MeasurementCalculations();
        }

        private void Rating()
        {
            if (_stdFamily == StandardFamily.Rt60Iso354)
            {
                Iso354Rating();
                return;
            }
            AstmRating();
        }

        private void Iso354Rating()
        {
            double delta = 0.0;
            // The shift grows in 0.05 steps until the summed unfavourable deviations are 0.1 or
            // less. Example: AlphaP 0.60, 0.80, 0.85, 0.90, 0.85 at keys 16…28 sums 0.70, 0.45,
            // 0.25, then 0.10 at delta 0.15, which gives α_w = 0.85 and class B.
            while (Delta(delta) > 0.1)
            {
                delta += 0.05;
            }
            // Rounded to the 0.05 grid it lies on, so the class limits are not missed by the
            // binary error of the repeated steps.
            double alphaW = Math.Round(ClassicMarkPoints[19] - delta, 2);

            string value = $"α_{{w}} = {alphaW:0.00}";
            string points = string.Empty;
            foreach (int position in ClassicDifferenceMarks.Keys)
            {
                // A band at least 0.25 above the shifted curve adds its letter; for example, keys
                // 19 and 22 both above the curve give a single "M".
                if (Math.Round(AlphaP[position] - ClassicMarkPoints[position] + delta, 3) >= 0.25 &&
                    !points.EndsWith(ClassicDifferenceMarks[position]))
                {
                    points += ClassicDifferenceMarks[position];
                }
            }
            if (!string.IsNullOrEmpty(points))
            {
                value += $" ({points})";
            }

            string classText = Resources.Text_Class;
            // Limits are tested from the top, so the first one alphaW reaches decides the class;
            // below 0.15 no letter is given.
            if (alphaW >= 0.9)
            {
                classText += " A";
            }
            else if (alphaW >= 0.8)
            {
                classText += " B";
            }
            else if (alphaW >= 0.6)
            {
                classText += " C";
            }
            else if (alphaW >= 0.3)
            {
                classText += " D";
            }
            else if (alphaW >= 0.15)
            {
                classText += " E";
            }
            else
            {
                classText += " ---";
            }
            RatingValues.Add(new RatingValues(Resources.Text_Rating,
                new List<RatingValue> { new RatingValue { Value = value }, new RatingValue { Value = classText } }));
        }

        private void AstmRating()
        {
            // NRC averages AlphaS at indices 16, 19, 22 and 25 and then rounds that average to the
            // 0.05 grid.
            double nrc = Round((AlphaS[16] + AlphaS[19] + AlphaS[22] + AlphaS[25])/4.0, 0.05);
            // SAA takes the twelve bands at indices 15 through 26, rounds each to 0.01, averages
            // them and rounds the average again.
            double saa = Round(AlphaS.Skip(15).Take(12).Select(x => Round(x, 0.01)).Average(), 0.01);
            RatingValues.Add(new RatingValues(Resources.Text_Rating,
                new List<RatingValue>
                {
                    new RatingValue { Value = $"NRC = {nrc:0.00}" },
                    new RatingValue { Value = $"SAA = {saa:0.00}" }
                }));
        }

        private double Delta(double x)
        {
            // Deviation of the curve shifted down by x from AlphaP at that key; only positive
            // deviations, where AlphaP lies below the curve, are summed.
            double Dev(KeyValuePair<int, double> point) =>
                Math.Round(point.Value - x - AlphaP[point.Key], 3);

            return ClassicMarkPoints.Select(Dev).Where(delta => delta > 0.0).Sum();
        }

        /// <summary>
        /// Runs last on both the valid and the invalid path of Calculate.
        /// </summary>
        private void MeasurementCalculations()
        {
            GetT1Calculations();
            GetT2Calculations();
        }

        protected void GetT1Calculations()
        {
            // Disabled measurements are attached as children as well, while the average shown
            // comes from AvgT1, which uses enabled ones only; a group with no measurements adds no
            // row.
            var group = EvenDisabledMeasurements(Group.T1);
            if (!group.Any())
            {
                return;
            }
            var avgCalc = new Calculation(CalculationType.Average, new Block(Group.T1, 0), "s", AvgT1, Mapping, true);
            Calculations.Add(avgCalc);
            avgCalc.Children.AddRange(group);
        }

        protected void GetT2Calculations()
        {
            var group = EvenDisabledMeasurements(Group.T2);
            if (!group.Any())
            {
                return;
            }
            var avgCalc = new Calculation(CalculationType.Average, new Block(Group.T2, 0), "s", AvgT2, Mapping, true);
            Calculations.Add(avgCalc);
            avgCalc.Children.AddRange(group);
        }
    }
}
