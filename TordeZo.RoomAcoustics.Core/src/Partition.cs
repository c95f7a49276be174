/*
 * Provides the shared state and numeric helpers for a calculation over a set of measurements.
 * Derived classes implement Calculate and EnoughData, fill the result lists and band arrays, and
 * record problems through IsValid, the Missing, NotUnique and MissingForPred blocks, and Warning.
 * GetMessage then turns those into one text: at most one block error, followed by the accumulated
 * warnings. The static helpers work band by band on dB arrays, converting to linear power or
 * amplitude, combining, and converting back. Most of them return null for an empty list or a null
 * array, so a missing input carries through to the result. ValidateSurface checks whether the
 * material areas fit the room, or each location, for one band.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>Partition of calculation in geometry from Define, Subtract or Exclude file.</summary>
    internal abstract class Partition
    {
        /// <summary>
        /// The list is kept by reference and filtered by block group in EnabledMeasurements and
        /// EvenDisabledMeasurements.
        /// </summary>
        protected readonly IList<Measurement> Measurements;
        /// <summary>
        /// Within this class it is used only to resolve block names in GetMessage.
        /// </summary>
        protected readonly Mapping Mapping;
        private readonly List<Calculation> results;
        internal List<Calculation> Results { get { return results; } }
        private readonly List<Calculation> calculations;
        internal List<Calculation> Calculations { get { return calculations; } }
        private readonly List<Calculation> noiseCurves;
        internal List<Calculation> NoiseCurves { get { return noiseCurves; } }

        /// <summary>
        /// High, Low and SingleValue are not set by the constructor, whereas ExtendedDataValues and
        /// RatingValues start as empty lists.
        /// </summary>
        internal double[] High;
        internal double[] Low;
        internal List<ExtendedDataValues> ExtendedDataValues;
        internal FrequencyRangeValue SingleValue;
        internal List<RatingValues> RatingValues;

        /// <summary>
        /// Starts true in the constructor; nothing in this class sets it to false.
        /// </summary>
        private bool valid;
        protected internal bool IsValid { get { return valid; } protected set { valid = value; } }
        private Block missing;
        protected internal Block Missing { get { return missing; } protected set { missing = value; } }
        private Block notUnique;
        protected internal Block NotUnique { get { return notUnique; } protected set { notUnique = value; } }
        private Block missingForPred;
        protected internal Block MissingForPred { get { return missingForPred; } protected set { missingForPred = value; } }
        private string warning;
        protected internal string Warning { get { return warning; } protected set { warning = value; } }

        internal abstract void Calculate();

        protected abstract bool EnoughData();

        /// <summary>
        /// Appends w after a single space unless the existing text already contains it, so repeated
        /// calls for the same band or location add the warning only once. The check is a substring
        /// test, so a warning that is part of a longer one added earlier is also skipped.
        /// </summary>
        protected void AddWarning(string w)
        {
            if (string.IsNullOrEmpty(Warning))
                Warning = w;
            else if (Warning.Contains(w) == false)
                Warning = Warning + " " + w;
        }

        /// <summary>Validation message using resource file texts with placeholders filled in.</summary>
        internal string GetMessage()
        {
            string message = string.Empty;
            // Only the first non-null block is reported, checked in the order Missing, NotUnique,
            // MissingForPred.
            if (Missing != null)
                message = string.Format(Properties.Resources.Error_NotEnoughMeasurements, Missing.GetName(Mapping));
            else if (NotUnique != null)
                message = string.Format(Properties.Resources.Error_NotUniqueMeasurements, NotUnique.GetName(Mapping));
            else if (MissingForPred != null)
                message = string.Format(Properties.Resources.Error_MissingForPred, MissingForPred.GetName(Mapping));
            // The warnings follow any error after one space, or stand alone when no block is set;
            // with neither, the result is an empty string.
            if (string.IsNullOrEmpty(Warning) == false)
            {
                if (message != string.Empty)
                    message += " ";
                message = message + Warning;
            }
            return message;
        }

        /// <summary>
        /// Starts valid, with an empty warning and empty result lists, so a derived class only has
        /// to record failures.
        /// </summary>
        protected Partition(IList<Measurement> measurements, Mapping mapping)
        {
            this.results = new List<Calculation>();
            this.calculations = new List<Calculation>();
            this.noiseCurves = new List<Calculation>();

            this.ExtendedDataValues = new List<ExtendedDataValues>();
            this.RatingValues = new List<RatingValues>();

            IsValid = true;
            Warning = string.Empty;
            this.Measurements = measurements;
            this.Mapping = mapping;
        }

        /// <summary>Enabled measurements depending on block group and not impulse response.</summary>
        protected List<double[]> EnabledMeasurements(Group g)
        {
            // Disabled measurements are dropped and only their Data arrays are returned, in the
            // order of Measurements.
            return Measurements.Where(x => x.Block.Group == g && x.IsEnabled).Select(x => x.Data).ToList();
        }

        /// <summary>Measurements depending on block group and not impulse response.</summary>
        protected List<Measurement> EvenDisabledMeasurements(Group g)
        {
            // Keeps disabled entries and returns whole Measurement objects rather than their data.
            return Measurements.Where(x => x.Block.Group == g).ToList();
        }

        /// <summary>Aggregates on doubled logarithmic scale (dB): 10log10(mean(10^(measurement/10)))</summary>
        protected static double[] Aggregate(List<double[]> measurements)
        {
            // Energy mean: each dB value becomes linear power, the powers are summed per band and
            // divided by the number of measurements, then converted back to dB. Example: 60 and 70
            // dB give 1e6 and 1e7, mean 5.5e6, about 67.4 dB. A NaN in any input makes that band
            // NaN. The band count comes from the first array, so a shorter later array throws
            // IndexOutOfRangeException and a longer one is cut.
            if (measurements.Count == 0)
                return null;
            int count = measurements[0].Length;
            double[] aggregate = new double[count];
            foreach (double[] measurement in measurements)
            {
                for (int i = 0; i < count; ++i)
                    aggregate[i] += Pow10Div10(measurement[i]);
            }
            for (int i = 0; i < count; ++i)
                aggregate[i] = TenLog10(aggregate[i], measurements.Count);

            return aggregate;
        }

        /// <summary>Aggregates on logarithmic scale (dB): 20log10(mean(10^(measurement/20)))</summary>
        protected static double[] AggregateDiv20(List<double[]> measurements)
        {
            // Works like Aggregate but on amplitude, at 20 dB per decade. Example: 0 and 20 dB
            // give 1 and 10, mean 5.5, about 14.8 dB.
            if (measurements.Count == 0)
                return null;
            int count = measurements[0].Length;
            double[] aggregate = new double[count];
            foreach (double[] measurement in measurements)
            {
                for (int i = 0; i < count; ++i)
                    aggregate[i] += Pow10Div20(measurement[i]);
            }
            for (int i = 0; i < count; ++i)
                aggregate[i] = TwentyLog10(aggregate[i], measurements.Count);

            return aggregate;
        }

        /// <summary>Averages on (possibly single) logarithmic scale ignoring NaN.</summary>
        protected double[] Average(List<double[]> measurements)
        {
            // Takes the arithmetic mean of the raw values per band and counts only non-NaN
            // entries, so one NaN does not spoil the band. Example: 2, NaN and 4 give 3. A band
            // that is NaN in every measurement computes 0/0 and stays NaN.
            if (measurements.Count == 0)
                return null;
            int count = measurements[0].Length;
            double[] aggregate = new double[count];
            int[] divideBy = new int[count];
            foreach (double[] measurement in measurements)
                for (int i = 0; i < count; ++i)
                    if (double.IsNaN(measurement[i]) == false)
                    {
                        aggregate[i] += measurement[i];
                        ++divideBy[i];
                    }
            for (int i = 0; i < count; ++i)
                aggregate[i] = aggregate[i] / divideBy[i];
            return aggregate;
        }

        /// <summary>Maximum on logarithmic scale.</summary>
        protected static double[] Max(List<double[]> measurements)
        {
            // Each band starts at negative infinity so that any real value replaces it. NaN never
            // compares greater, so a band that is NaN everywhere ends as negative infinity.
            if (measurements.Count == 0)
                return null;
            int count = measurements[0].Length;
            double[] aggregate = new double[count];
            for (int i = 0; i < count; ++i)
                aggregate[i] = double.NegativeInfinity;
            foreach (double[] measurement in measurements)
                for (int i = 0; i < count; ++i)
                    if (measurement[i] > aggregate[i])
                        aggregate[i] = measurement[i];
            return aggregate;
        }

        /// <summary>Logarithmic sum: 10log10(10^(measurement1/10) + 10^(measurement2/10)).</summary>
        protected static double[] LogSum(double[] measurement1, double[] measurement2)
        {
            // Adds powers band by band. Example: 60 dB plus 60 dB gives 2e6, about 63.0 dB. The
            // length comes from measurement1.
            if (measurement1 == null)
                return null;
            if (measurement2 == null)
                return null;
            double[] aggregate = new double[measurement1.Length];
            for (int i = 0; i < measurement1.Length; ++i)
                aggregate[i] = TenLog10(Pow10Div10(measurement1[i]) + Pow10Div10(measurement2[i]), 1);
            return aggregate;
        }
        
        /// <summary>Logarithmic difference: 10log10(10^(measurement1/10) - 10^(measurement2/10)).</summary>
        protected static double[] LogDiff(double[] measurement1, double[] measurement2)
        {
            // Subtracts the second power from the first. Example: 70 dB minus 60 dB leaves 9e6,
            // about 69.5 dB. If the second level equals or exceeds the first, Log10 gets zero or a
            // negative value and returns negative infinity or NaN.
            if (measurement1 == null)
                return null;
            if (measurement2 == null)
                return null;
            double[] aggregate = new double[measurement1.Length];
            for (int i = 0; i < measurement1.Length; ++i)
                aggregate[i] = TenLog10(Pow10Div10(measurement1[i]) - Pow10Div10(measurement2[i]), 1);
            return aggregate;
        }

        /// <summary>Linear difference: (measurement1 - measurement2).</summary>
        protected static double[] D(double[] measurement1, double[] measurement2)
        {
            // Plain subtraction of the values, band by band; either null gives null, and the
            // length follows measurement1.
            if (measurement1 == null)
                return null;
            if (measurement2 == null)
                return null;
            double[] aggregate = new double[measurement1.Length];
            for (int i = 0; i < measurement1.Length; ++i)
                aggregate[i] = measurement1[i] - measurement2[i];
            return aggregate;
        }

        /// <summary>Linear difference: (measurement - constant).</summary>
        protected static double[] D(double[] measurement, double constant)
        {
            if (measurement == null)
                return null;
            double[] aggregate = new double[measurement.Length];
            for (int i = 0; i < measurement.Length; ++i)
                aggregate[i] = measurement[i] - constant;
            return aggregate;
        }

        /// <summary>The 12 octave bands, with the value from octave index from to to and NaN elsewhere.</summary>
        protected static double[] Octaves(Func<int, double> value, int from, int to)
        {
            // Always returns 12 entries and calls value only for indexes from to to, inclusive.
            // Example: from 2, to 4 calls value(2), value(3) and value(4) and leaves the other
            // nine as NaN.
            return Enumerable.Range(0, 12).Select(k => k >= from && k <= to ? value(k) : double.NaN).ToArray();
        }

        /// <summary>Aggregates limiting measurement to the Frequency Range of calculation.</summary>
        protected static double AggregateResult(double[] measurement, int minIndex, int maxIndex)
        {
            // Sums the powers of the bands minIndex to maxIndex into one total level without
            // dividing by the band count. Example: three bands at 60 dB give about 64.8 dB. A NaN
            // band makes the total NaN.
            if (measurement == null)
                return double.NaN;
            double aggregate = 0;
            for (int i = minIndex; i <= maxIndex; ++i)
                aggregate += Pow10Div10(measurement[i]);
            aggregate = TenLog10(aggregate, 1);
            return aggregate;
        }

        /// <summary>Aggregates limiting measurement to the Frequency Range of calculation.</summary>
        protected static double ReferenceLevel(double[] measurement, int minIndex, int maxIndex)
        {
            // Unlike AggregateResult, this averages amplitudes over the band count. Example: bands
            // at 0 and 20 dB give (1 + 10) / 2 = 5.5, about 14.8 dB.
            if (measurement == null)
                return double.NaN;
            double aggregate = 0;
            for (int i = minIndex; i <= maxIndex; ++i)
                aggregate += Pow10Div20(measurement[i]);
            aggregate = TwentyLog10(aggregate, maxIndex - minIndex + 1);
            return aggregate;
        }

        /// <summary>Atmospheric attenuation as per ISO9613-1, reverted /(20*log10(e)) for later use.</summary>
        protected static double AtmosphericAttenuation(double temperature, double relativeHumidity, double atmosphericPressure, double measurementFrequency)
        {
            // Temperature arrives in degrees Celsius and is converted here; the pressure is in kPa
            // and is used relative to the reference 101.325.
            temperature += 273.15; // Kelvin
            // Molar concentration of water vapour, from the relative humidity and the ratio of
            // saturation vapour pressure to pressure.
            double h = relativeHumidity * Math.Pow(10.0, -6.8346 * Math.Pow(273.16 / temperature, 1.261) + 4.6151) / (atmosphericPressure / 101.325);
            // Relaxation frequency of nitrogen; the next line gives that of oxygen.
            double frN = atmosphericPressure / 101.325 * (24.0 + 40400.0 * h * (0.02 + h) / (0.391 + h));
            double frO = atmosphericPressure / 101.325 * Math.Pow(temperature / 293.15, -1.0 / 2.0) * (9.0 + 280.0 * h * Math.Exp(-4.170 * (Math.Pow(temperature / 293.15, -1.0 / 3.0) - 1.0)));

            // Attenuation coefficient in dB per metre, rounded to three significant figures before
            // it is returned.
            return SignificantFigures(8.686 * measurementFrequency * measurementFrequency * (
                1.84e-11 * Math.Pow(atmosphericPressure / 101.325, -1.0) * Math.Pow(temperature / 293.15, 1.0 / 2.0)
                + Math.Pow(temperature / 293.15, -5.0 / 2.0) * (
                    0.01275 * Math.Exp(-2239.1 / temperature) * Math.Pow(frN + measurementFrequency * measurementFrequency / frN, -1.0)
                    + 0.1068 * Math.Exp(-3352.0 / temperature) * Math.Pow(frO + measurementFrequency * measurementFrequency / frO, -1.0))),
                3);
        }

        /// <summary>Mid band atmospheric power attenuation coefficients as per ISO9613-1 reverted by /10log10(e) for later use (Np/m).</summary>
        protected static double[] PowerAttenuationCoefficientInAir(bool isThird = false)
        {
            // Uses fixed conditions of 20 °C, 60 % humidity and 101.325 kPa, over 12 octave or 36
            // third-octave mid-band frequencies.
            double[] hAir = new double[isThird ? 36 : 12];
            for (int index = 0; index < hAir.Length; ++index)
            {
                double freq = Const.ExactMidBandFreq(index, isThird ? 3 : 1);
                // Dividing by Const.TenLog10E converts the dB-per-metre coefficient to the unit
                // named in the summary.
                hAir[index] = AtmosphericAttenuation(20, 60.0, 101.325, freq) / Const.TenLog10E;
            }
            return hAir;
        }

        /// <summary>10^(value/10).</summary>
        internal static double Pow10Div10(double value)
        {
            return Math.Pow(10.0, value / 10.0);
        }

        /// <summary>10log10(value/count).</summary>
        internal static double TenLog10(double value, int count)
        {
            // count turns a sum into a mean before the logarithm, and passing 1 takes the log of
            // the value itself. A zero value gives negative infinity and a negative value gives
            // NaN.
            return 10.0 * Math.Log10(value / count);
        }

        /// <summary>10^(value/20).</summary>
        internal static double Pow10Div20(double value)
        {
            return Math.Pow(10.0, value / 20.0);
        }

        /// <summary>20log10(value/count).</summary>
        internal static double TwentyLog10(double value, int count)
        {
            return 20.0 * Math.Log10(value / count);
        }

        /// <summary>Rounds away from zero if required digits are non-negative.</summary>
        public static double Round(double d, int digits)
        {
            // Negative digits return the value unchanged, so rounding can be skipped. Otherwise
            // midpoints round away from zero, so 2.5 to 0 digits gives 3 and -2.5 gives -3.
            return digits < 0 ? d : Math.Round(d, digits, MidpointRounding.AwayFromZero);
        }

        protected static double[] Round(double[] doubles, int digits)
        {
            if (doubles == null)
                return null;

            // Writes to a new array and leaves the input unchanged.
            double[] result = new double[doubles.Length];
            for (int i = 0; i < doubles.Length; i++)
                result[i] = Partition.Round(doubles[i], digits);
            return result;
        }

        /// <summary>Rounds to given significant figures, e.g. 123 rounded to 2 digits is 120.</summary>
        protected static double SignificantFigures(double d, int digits)
        {
            // Zero is returned directly because Log10(0) is negative infinity. Otherwise summand
            // is the power of ten just above |d|, so d / summand lies in [0.1, 1), and rounding
            // that to digits decimals keeps digits significant figures. Example: 123 gives summand
            // 1000 and 0.123, which rounds to 0.12, giving 120.
            if (d == 0.0)
                return 0.0;
            double summand = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            return summand * Round(d / summand, digits);
        }
        
        /// <summary>Rounds to given interval, e.g. 7 rounded to 10 interval is 10.</summary>
        public static double Round(double d, double interval)
        {
            // Example: 7 with interval 10 gives 0.7, which rounds to 1, so 10; 15 gives 1.5, which
            // rounds away from zero to 2, so 20.
            return Math.Round(d / interval, MidpointRounding.AwayFromZero) * interval;
        }
        
        /// <summary>Sum0 &lt; Geometry &lt; SumS0</summary>
        protected bool ValidateSurface(int i, bool addWarnings, bool hasSurfaceSummand, RoomGeometry geometry, double closedArea, Dictionary<Locations, double> differencedAreas, List<SoundAbsorptionObject> soundAbsorption, IGrouping<Locations, SoundAbsorptionObject>[] groupAbsorption)
        {
            // i selects the band read from each absorption object, and entries that are NaN in
            // that band are ignored. When hasSurfaceSummand is false the material areas must match
            // the room or location area; when true they only must not exceed it.
            if (hasSurfaceSummand == false)
                return ValidateWhenSignificantImpurities(i, addWarnings, geometry, closedArea, differencedAreas, soundAbsorption, groupAbsorption);
            return ValidateWhenInsignificantImpurities(i, addWarnings, geometry, closedArea, differencedAreas, soundAbsorption, groupAbsorption);
        }

        /// <summary>Sum0 &lt; Geometry &lt; SumS0</summary>
        private bool ValidateWhenInsignificantImpurities(int i, bool addWarnings, RoomGeometry geometry, double closedArea, Dictionary<Locations, double> differencedAreas, List<SoundAbsorptionObject> soundAbsorption, IGrouping<Locations, SoundAbsorptionObject>[] groupAbsorption)
        {
            // Positive and negative surfaces are summed separately, and each must stay within
            // closedArea plus 0.001. For a 50 m² room, 30 m² added and 20 m² removed passes, but
            // 51 m² added fails.
            if (geometry == RoomGeometry.Legacy)
            {
                if (soundAbsorption.Where(x => !double.IsNaN(x[i]) && x.Surface > 0).Sum(x => x.Surface) > closedArea + 0.001 || soundAbsorption.Where(x => !double.IsNaN(x[i]) && x.Surface < 0).Sum(x => -x.Surface) > closedArea + 0.001)
                {
                    if (addWarnings)
                        AddWarning(Properties.Resources.Warning_MaterialsAreaBiggerThanRoomArea);
                    return false;
                }
                return true;
            }
            // Each material group is checked against the area of its own location, so
            // differencedAreas needs an entry for every group key, or the lookup throws
            // KeyNotFoundException. The first failing group returns, so only one warning is added.
            foreach (IGrouping<Locations, SoundAbsorptionObject> group in groupAbsorption)
            {
                if (group.Where(x => !double.IsNaN(x[i]) && x.Surface > 0).Sum(x => x.Surface) > differencedAreas[group.Key] + 0.001
                    || group.Where(x => !double.IsNaN(x[i]) && x.Surface < 0).Sum(x => -x.Surface) > differencedAreas[group.Key] + 0.001)
                {
                    if (addWarnings)
                        AddWarning(string.Format(Properties.Resources.Warning_MaterialsAreaBiggerThanArea, Properties.EnumResources.GetValue(group.Key)));
                    return false;
                }
            }
            return true;
        }

        /// <summary>Geometry = Sum0 &lt; SumS0</summary>
        private bool ValidateWhenSignificantImpurities(int i, bool addWarnings, RoomGeometry geometry, double closedArea, Dictionary<Locations, double> differencedAreas, List<SoundAbsorptionObject> soundAbsorption, IGrouping<Locations, SoundAbsorptionObject>[] groupAbsorption)
        {
            // Signed surfaces of entries that are not NaN in the band must add up to a positive
            // total equal to closedArea within 0.001. A total near zero fails, while a mismatch
            // only warns.
            if (geometry == RoomGeometry.Legacy)
            {
                double sum = soundAbsorption.Where(x => !double.IsNaN(x[i])).Sum(x => x.Surface);
                if (sum < 0.001)
                {
                    if (addWarnings)
                        AddWarning(string.Format(Properties.Resources.Warning_MaterialsAreaNotEqualToRoomAreaOrMissingSoundAbsorption));
                    return false;
                }
                if (Math.Abs(sum - closedArea) > 0.001)
                {
                    if (addWarnings)
                        AddWarning(Properties.Resources.Warning_MaterialsAreaNotEqualToRoomAreaOrMissingSoundAbsorption);
                    return true; // continues calc but with warning and gets NaN anyway
                }
                return true;
            }

            foreach (Locations key in differencedAreas.Keys)
            {
                // A location without any material group only warns, and the remaining locations
                // are still checked.
                IGrouping<Locations, SoundAbsorptionObject> group = groupAbsorption.FirstOrDefault(x => x.Key == key);
                if (group == null)
                {
                    if (addWarnings)
                        AddWarning(string.Format(Properties.Resources.Warning_MaterialsAreaNotEqualToAreaOrMissingSoundAbsorption, Properties.EnumResources.GetValue(key)));
                    continue; // continues calc but with warning and gets NaN anyway
                }
                // The sum is signed, so negative surfaces reduce it.
                double sum = group.Where(x => !double.IsNaN(x[i])).Sum(x => x.Surface);
                // Returns at the first location with no material area left in this band, so later
                // locations are neither checked nor warned about.
                if (sum < 0.001)
                {
                    if (addWarnings)
                        AddWarning(string.Format(Properties.Resources.Warning_MaterialsAreaNotEqualToAreaOrMissingSoundAbsorption, Properties.EnumResources.GetValue(key)));
                    return false;
                }
                // A mismatch within 0.001 is accepted; for example, 12.0004 against 12 passes.
                if (Math.Abs(sum - differencedAreas[key]) > 0.001)
                {
                    if (addWarnings)
                        AddWarning(string.Format(Properties.Resources.Warning_MaterialsAreaNotEqualToAreaOrMissingSoundAbsorption, Properties.EnumResources.GetValue(key)));
                    continue; // continues calc but with warning and gets NaN anyway
                }
            }
            return true;
        }

        /// <summary>Adds warnings if computations were not using EDT method even if available.</summary>
        protected void AddWarningIfEdtAndNotEdt()
        {
            // Collects the distinct methods of the enabled measurements. The comparison ignores
            // case, and a null method counts as not EDT. The warning is added only when EDT and
            // another method are both present, so a set of only EDT or only other methods adds
            // nothing.
            List<string> usedMethods = Measurements.Where(x => x.IsEnabled).Select(x => x.Method).Distinct().ToList();
            if (usedMethods.Any(x => x != null && x.ToUpperInvariant() == "EDT"))
            {
                if (usedMethods.Any(x => x == null || x.ToUpperInvariant() != "EDT"))
                    AddWarning(Properties.Resources.Warning_AveragingDifferentMeasurementMethods);
            }
        }
    }
}
