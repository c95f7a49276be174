/*
 * Averages the enabled T1 and T2 measurement groups of one room partition and can predict a new
 * reverberation time per band from absorbing surfaces that are added or removed, using Sabine or
 * Eyring. Calculate drives the whole path: it checks the data, averages, predicts, fills four
 * Results slots with one of four result kinds, extracts tolerance curves and single values over
 * the configured band range, and finally adds the per-group average entries. Octave mode uses 12
 * bands and reads absorption and tolerance data, which are indexed by third-octave band, at the
 * centre band of each octave.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TordeZo.RoomAcoustics.Core
{
    internal class Rt60Iso3382Partition : Partition
    {
        private readonly bool _thirdOct;
        private readonly double _v;
        private readonly double _s;
        private readonly RoomGeometry _roomGeometry;
        private readonly double _fl;
        private readonly double _wa;
        private readonly double _ce;
        private readonly ToleranceSetObject _toleranceSet;
        private readonly IList<SoundAbsorptionObject> _soundAbsorption;
        private readonly Rt60Result _rt;
        /// <summary>
        /// Inclusive band-index range averaged into the single values; it also indexes the
        /// frequency table for the range bounds.
        /// </summary>
        private readonly int _startIndex;
        private readonly int _endIndex;
        private readonly int _minFrequencyIndex;
        private readonly int _maxFrequencyIndex;
        private readonly Formula _formula;
        /// <summary>
        /// True when the prediction starts from the measured T1; false when it is built from the
        /// absorption entries alone, which makes the prediction the primary result.
        /// </summary>
        private readonly bool _t1;

        /// <summary>
        /// Working state passed to ValidateSurface, rebuilt on each Calculate call that predicts.
        /// </summary>
        private List<SoundAbsorptionObject> _activeSoundAbsorption;
        private IGrouping<Locations, SoundAbsorptionObject>[] _soundAbsorptionGroups;
        private Dictionary<Locations, double> _locationAreas;

        private readonly List<double[]> _t1Meas;
        private readonly List<double[]> _t2Meas;

        internal double[] AvgT1;
        internal double[] Pred;
        internal double[] AvgT2;
        internal double[] M;
        protected List<double[]> T1 => _t1Meas;
        protected List<double[]> T2 => _t2Meas;

        internal Rt60Iso3382Partition(IList<Measurement> measurements, Resolution resolution, double roomVolume, double roomArea, RoomGeometry roomGeometry,
            double floorArea, double wallArea, double ceilingArea, Mapping mapping, Formula formula, PredBasedOn predBasedOn, ToleranceSetObject toleranceSet,
            IList<SoundAbsorptionObject> soundAbsorption, Rt60Result rt60Result, int singleValueMinIndex, int singleValueMaxIndex, int minFrequencyIndex, int maxFrequencyIndex)
            : base(measurements, mapping)
        {
            _thirdOct = resolution == Resolution.OneThirdOctave;
            _v = roomVolume;
            _s = roomArea;
            _roomGeometry = roomGeometry;
            _fl = floorArea;
            _wa = wallArea;
            _ce = ceilingArea;
            _toleranceSet = toleranceSet;
            _soundAbsorption = soundAbsorption;
            _rt = rt60Result;
            _startIndex = singleValueMinIndex;
            _endIndex = singleValueMaxIndex;
            _minFrequencyIndex = minFrequencyIndex;
            _maxFrequencyIndex = maxFrequencyIndex;
            _formula = formula;
            _t1 = predBasedOn == PredBasedOn.Measurement;
            _t1Meas = EnabledMeasurements(Group.T1);
            _t2Meas = EnabledMeasurements(Group.T2);
        }

        /// <summary>
        /// A prediction from absorption alone needs no measurements, so it always passes. Otherwise
        /// at least one T1 or T2 measurement is needed, and a missing T1 group is recorded in
        /// MissingForPred even when T2 alone lets the calculation go on.
        /// </summary>
        protected override bool EnoughData()
        {
            if (!_t1) return true;
            if (Measurements.Count == 0) return false;
            if (_t1Meas.Count == 0)
                MissingForPred = new Block(Group.T1, 0);
            return _t1Meas.Count > 0 || _t2Meas.Count > 0;
        }

        internal override void Calculate()
        {
            // Without data only the group-average entries are produced, and Results, Pred and
            // SingleValue stay unset.
            if (!EnoughData())
            {
                IsValid = false;
                CalculateBasicCalculations();
                return;
            }
            AddWarningIfEdtAndNotEdt();
            AvgT1 = Average(T1);
            AvgT2 = Average(T2);
            M = Partition.PowerAttenuationCoefficientInAir(_thirdOct);

            // Predicts only from a measured T1 together with absorption entries, or from the
            // entries alone.
            if ((AvgT1 != null && _soundAbsorption.Count != 0) || !_t1)
            {
                Pred = new double[_thirdOct ? 36 : 12];

                // Single objects are left out because they are added separately below as
                // coefficient times Surface; entries with zero surface contribute nothing.
                _activeSoundAbsorption = _soundAbsorption.Where(x => x.Location != Locations.SingleObject && x.Surface != 0).ToList();
                _soundAbsorptionGroups = _activeSoundAbsorption.GroupBy(x => x.Location).ToArray();
                _locationAreas = new Dictionary<Locations, double>
                {
                    [Locations.Ceiling] = _ce,
                    [Locations.Wall] = _wa,
                    [Locations.Floor] = _fl
                };

                for (var d = 0; d < Pred.Length; d++)
                {
                    // In octave mode the centre third-octave band of each octave is read, e.g.
                    // octave d = 2 reads third-octave index 7.
                    var d2 = _thirdOct ? d : d * 3 + 1;
                    Pred[d] = _t1 ? AvgT1[d] : double.NaN;

                    // A band with no usable absorption data keeps the measured T1, or NaN when
                    // there is no T1.
                    if (_soundAbsorption.All(x => double.IsNaN(x[d2]) || x.Surface == 0))
                        continue;
                    // The second argument is true only for bands within the frequency range, ends included.
                    if (!ValidateSurface(d2, d >= _minFrequencyIndex && !(d > _maxFrequencyIndex), _t1, _roomGeometry, _s, _locationAreas, _activeSoundAbsorption, _soundAbsorptionGroups))
                        Pred[d] = double.NaN;
                    else
                    {
                        var a = 0.0;
                        // first prediction by T1.
                        if (_t1)
                        {
                            // Back-calculates the mean absorption coefficient of the existing room
                            // from T1 with Sabine, e.g. V = 100, S = 130, T1 = 1.0 gives 16 / 130
                            // ≈ 0.123. Eyring converts it with 1 − e^−a, and the air term 4mV/S is
                            // removed so that air absorption is counted only once.
                            a = 0.16 * _v / (_s * AvgT1[d]);
                            if (_formula == Formula.Eyring)
                                a = 1 - Math.Exp(-a);

                            a -= 4 * M[d] * _v / _s;

                            // Total positive and negative surface of the active entries that have
                            // data in this band.
                            double x0 = _activeSoundAbsorption.Where(x => !double.IsNaN(x[d2]) && x.Surface > 0).Sum(x => x.Surface);
                            double y0 = _activeSoundAbsorption.Where(x => !double.IsNaN(x[d2]) && x.Surface < 0).Sum(x => -x.Surface);
                            // Turns the coefficient into the absorption area of the existing
                            // surfaces. It uses the whole room area S if any active entry with
                            // data in this band has a negative surface. Otherwise it uses S minus
                            // the positive surfaces, so covered areas count only with their new
                            // coefficient.
                            a *= y0 > 0 ? _s : _s - x0;
                        }

                        // Single objects add coefficient × Surface directly. Active entries do the
                        // same, and a negative surface subtracts its absorption.
                        var y = _soundAbsorption.Where(x => x.Location == Locations.SingleObject && !double.IsNaN(x[d2]))
                            .Sum(x => x[d2] * x.Surface);
                        a += _activeSoundAbsorption.Where(x => !double.IsNaN(x[d2])).Sum(x => x[d2] * x.Surface) + y;
                        // Air absorption is added back once for the whole volume. Eyring maps the
                        // total area A to −S·ln(1 − A/S), which stays finite only while A is below
                        // S, and Sabine then gives the predicted time.
                        a += 4 * M[d] * _v;
                        if (_formula == Formula.Eyring)
                            a = -_s * Math.Log(1 - a / _s);

                        Pred[d] = 0.16 * _v / a;
                    }
                }
            }

            // Each case adds exactly four entries in the fixed slot order T1, prediction, T2,
            // unused, because the single-value step below reads Results by index.
            switch (_rt)
            {
                case Rt60Result.ReverberationTime:
                    Results.Add(AvgT1 == null
                        ? null
                        : new Calculation(CalculationType.RT60, new Block(Group.T1, 0), "s", AvgT1, Mapping, true));
                    Results.Add(Pred == null
                        ? null
                        : new Calculation(CalculationType.RT60, new Block(Group.Pred, 0), "s", Pred, Mapping, true));
                    Results.Add(AvgT2 == null
                        ? null
                        : new Calculation(CalculationType.RT60, new Block(Group.T2, 0), "s", AvgT2, Mapping, true));
                    Results.Add(null);
                    break;
                case Rt60Result.SplChange:
                    // Sound level follows reverberation time, so the change is 10·log10 of
                    // predicted over measured, e.g. T1 = 2 s and Pred = 1 s gives about −3.0 dB.
                    // The ratio is inverted when the prediction is the primary result.
                    double[] deltaSPL = (Pred == null || AvgT1 == null)
                        ? null
                        : AvgT1.Zip(Pred, (x, y) =>
                        {
                            if (!_t1)
                                return 10 * Math.Log10(x / y);
                            return 10 * Math.Log10(y / x);
                        }).ToArray();

                    double[] deltaTS = (AvgT1 != null && AvgT2 != null)
                        ? AvgT1.Zip(AvgT2, (x, y) => 10 * Math.Log10(y / x)).ToArray()
                        : null;

                    // A zero array keeps the first slot filled when neither difference can be
                    // formed.
                    if (deltaSPL == null && deltaTS == null)
                        deltaSPL = new double[_thirdOct ? 36 : 12];

                    Results.Add(deltaSPL == null
                        ? null
                        : new Calculation(CalculationType.DeltaSpl, new Block(Group.Pred, 0), "dB", deltaSPL,
                            Mapping, true));
                    // Slot 1 stays empty for this result kind, so its single value below is NaN.
                    Results.Add(null);
                    Results.Add(deltaTS == null
                        ? null
                        : new Calculation(CalculationType.DeltaSpl, new Block(Group.T2, 0), "dB", deltaTS,
                            Mapping, true));
                    Results.Add(null);
                    break;
                case Rt60Result.AVRatio:
                    // Sabine absorption area per volume, A/V = 0.16/T, e.g. T = 0.8 s gives 0.2
                    // m²/m³.
                    var data1v = AvgT1?.Select(x => 0.16 / x).ToArray();
                    var data2v = Pred?.Select(x => 0.16 / x).ToArray();
                    var data3v = AvgT2?.Select(x => 0.16 / x).ToArray();

                    Results.Add(data1v == null
                        ? null
                        : new Calculation(CalculationType.ADivV, new Block(Group.T1, 0), "m²/m³", data1v,
                            Mapping, true));
                    Results.Add(data2v == null
                        ? null
                        : new Calculation(CalculationType.ADivV, new Block(Group.Pred, 0), "m²/m³", data2v,
                            Mapping, true));
                    Results.Add(data3v == null
                        ? null
                        : new Calculation(CalculationType.ADivV, new Block(Group.T2, 0), "m²/m³", data3v,
                            Mapping, true));
                    Results.Add(null);
                    break;
                case Rt60Result.AbsorptionCoefficient:
                    // Same chain as the T1 step of the prediction: Sabine mean coefficient, the
                    // Eyring conversion when selected, then the air term removed.
                    double[] data1 = AvgT1?.Select(x => 0.16 * _v / (_s * x)).ToArray();
                    double[] data2 = Pred?.Select(x => 0.16 * _v / (_s * x)).ToArray();
                    double[] data3 = AvgT2?.Select(x => 0.16 * _v / (_s * x)).ToArray();

                    if (_formula == Formula.Eyring)
                    {
                        data1 = data1?.Select(x => 1 - Math.Exp(-x)).ToArray();
                        data2 = data2?.Select(x => 1 - Math.Exp(-x)).ToArray();
                        data3 = data3?.Select(x => 1 - Math.Exp(-x)).ToArray();
                    }

                    data1 = data1?.Zip(M, (x, y) => x - 4 * y * _v / _s).ToArray();
                    data2 = data2?.Zip(M, (x, y) => x - 4 * y * _v / _s).ToArray();
                    data3 = data3?.Zip(M, (x, y) => x - 4 * y * _v / _s).ToArray();

                    Results.Add(data1 == null
                        ? null
                        : new Calculation(CalculationType.AbsorptionCoefficient, new Block(Group.T1, 0), "",
                            data1, Mapping, true));
                    Results.Add(data2 == null
                        ? null
                        : new Calculation(CalculationType.AbsorptionCoefficient, new Block(Group.Pred, 0), "",
                            data2, Mapping, true));
                    Results.Add(data3 == null
                        ? null
                        : new Calculation(CalculationType.AbsorptionCoefficient, new Block(Group.T2, 0), "",
                            data3, Mapping, true));
                    Results.Add(null);
                    break;
            }

            // A tolerance curve is dropped when it is absent or entirely NaN. In octave mode every
            // third value from index 1 is kept (1, 4, 7, …), which matches the band mapping used
            // for absorption data.
            High = _toleranceSet.High == null || _toleranceSet.High.Values.All(double.IsNaN)
                ? null
                : _thirdOct
                    ? _toleranceSet.High.Values
                    : _toleranceSet.High.Values.Where((x, i) => i % 3 == 1).ToArray();
            Low = _toleranceSet.Low == null || _toleranceSet.Low.Values.All(double.IsNaN)
                ? null
                : _thirdOct
                    ? _toleranceSet.Low.Values
                    : _toleranceSet.Low.Values.Where((x, i) => i % 3 == 1).ToArray();

            // Each slot is averaged over the inclusive band range, and an empty slot yields NaN.
            var t3 = Results[0]?.Data.Where((x, i) => i >= _startIndex && i <= _endIndex).Average()
                     ?? double.NaN; // T1
            var t2 = Results[1]?.Data.Where((x, i) => i >= _startIndex && i <= _endIndex).Average()
                     ?? double.NaN; // pred
            var t4 = Results[2]?.Data.Where((x, i) => i >= _startIndex && i <= _endIndex).Average()
                     ?? double.NaN; // t2
            List<double> frequencies = _thirdOct ? Const.Frequencies : Const.OctaveFrequencies;


            // when _t1 is false, switch pred with T1
            if (!_t1)
            {
                var r = Results[0];
                Results[0] = Results[1];
                Results[1] = r;

                var t = t2;
                t2 = t3;
                t3 = t;
            }

            // The range bounds come from the band table for the chosen resolution, so both indices
            // must be valid for that table.
            SingleValue = new FrequencyRangeValue(
                frequencies[_startIndex],
                frequencies[_endIndex],
                t3, t2, t4, double.NaN);

            // Runs last so that the group-average entries carry the computed averages.
            CalculateBasicCalculations();
        }

        /// <summary>
        /// Also used on the no-data path, where the averages are still null.
        /// </summary>
        private void CalculateBasicCalculations()
        {
            GetT1Calculations();
            GetT2Calculations();
        }

        protected void GetT1Calculations()
        {
            // Disabled measurements are attached as children, so the entry lists the whole group
            // while its data is the average of the enabled ones only.
            List<Measurement> t1List = EvenDisabledMeasurements(Group.T1);
            if (!t1List.Any()) return;
            Calculation t1Av = new Calculation(CalculationType.Average, new Block(Group.T1, 0), "s", AvgT1, Mapping);
            Calculations.Add(t1Av);
            t1Av.Children.AddRange(t1List);
        }

        /// <summary>
        /// Same as GetT1Calculations, for the T2 group.
        /// </summary>
        protected void GetT2Calculations()
        {
            List<Measurement> t2List = EvenDisabledMeasurements(Group.T2);
            if (!t2List.Any()) return;
            Calculation t2Av = new Calculation(CalculationType.Average, new Block(Group.T2, 0), "s", AvgT2, Mapping);
            Calculations.Add(t2Av);
            t2Av.Children.AddRange(t2List);
        }
    }
}
