/*
 * Holds a named tolerance definition for one result type as four band sets: upper and lower limits
 * for octave and one-third-octave bands. It converts these to and from two other shapes. The XML
 * shape stores each band as a nullable field. Import turns null into NaN and clamps values past
 * ±200, and export writes NaN and out-of-range values back as null. The
 * DataToleranceDefinitionObject shape carries each set as a ToleranceDto built from that set's
 * Values. The IEditableObject members snapshot name and result type here and leave each band's
 * edit state to its own ToleranceObject, so CancelEdit restores nothing unless BeginEdit ran
 * first.
 */
using System;
using System.Linq;
using TordeZo.RoomAcoustics.Core.Mvvm;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Editable definition whose four band properties are each a ToleranceObject built with the
    /// High or Low ToleranceType that matches its side.
    /// </summary>
    public class ToleranceDefinitionObject : BindableBase, System.ComponentModel.IEditableObject
    {
        private string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
   
        /// <summary>
        /// The data shape calls this value Measurement, and the XML shape calls it ResultType.
        /// </summary>
        private ResultType _resultType;
        public ResultType ResultType
        {
            get => _resultType;
            set => SetProperty(ref _resultType, value);
        }

        /// <summary>
        /// Upper limits per octave band; the XML import fills indices 0 to 11 of its Values.
        /// </summary>
        private ToleranceObject _oneOctaveHigh;
        public ToleranceObject OneOctaveHigh
        {
            get => _oneOctaveHigh;
            set => SetProperty(ref _oneOctaveHigh, value);
        }

        /// <summary>
        /// Upper limits per one-third-octave band; the XML import fills indices 0 to 35 of its
        /// Values.
        /// </summary>
        private ToleranceObject _oneThirdHigh;
        public ToleranceObject OneThirdHigh
        {
            get => _oneThirdHigh;
            set => SetProperty(ref _oneThirdHigh, value);
        }

        /// <summary>
        /// Lower limits per octave band, index-aligned with OneOctaveHigh so Validate can compare
        /// them pair by pair.
        /// </summary>
        private ToleranceObject _oneOctaveLow;
        public ToleranceObject OneOctaveLow
        {
            get => _oneOctaveLow;
            set => SetProperty(ref _oneOctaveLow, value);
        }

        /// <summary>
        /// Lower limits per one-third-octave band, index-aligned with OneThirdHigh.
        /// </summary>
        private ToleranceObject _oneThirdLow;
        public ToleranceObject OneThirdLow
        {
            get => _oneThirdLow;
            set => SetProperty(ref _oneThirdLow, value);
        }

        #region Constructors

        /// <summary>
        /// Creates the four band sets, giving each only its High or Low type. Name stays null and
        /// ResultType keeps its default value.
        /// </summary>
        public ToleranceDefinitionObject()
        {
            OneThirdHigh = new ToleranceObject(ToleranceType.High);
            OneThirdLow = new ToleranceObject(ToleranceType.Low);
            OneOctaveHigh = new ToleranceObject(ToleranceType.High);
            OneOctaveLow = new ToleranceObject(ToleranceType.Low);
        }

        /// <summary>
        /// Returns false, if any upper value is less than the lower value of the same band (that would be invalid tolerance)
        /// </summary>
        public bool Validate()
        {
            // Compares pairs index by index only up to the shorter array, so surplus entries in a
            // longer set are never checked. Example: high {3, 1} and low {1, 2} pass index 0 (3 ≥
            // 1) and return false at index 1 (1 < 2).
            for (int i = 0; i < Math.Min(OneThirdHigh.Values.Length, OneThirdLow.Values.Length); i++)
            {
                // A NaN on either side makes this comparison false, so bands the XML import left
                // as NaN never fail validation; equal values also pass.
                if (OneThirdHigh.Values[i] < OneThirdLow.Values[i])
                    return false;
            }
            // Octave sets are only reached when every third-octave pair passed.
            for (int i = 0; i < Math.Min(OneOctaveHigh.Values.Length, OneOctaveLow.Values.Length); i++)
            {
                if (OneOctaveHigh.Values[i] < OneOctaveLow.Values[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// New Copy from class
        /// </summary>
        public ToleranceDefinitionObject(DataToleranceDefinitionObject data)
        {
            Name = data.Name;
            // The data shape names the result type Measurement.
            ResultType = data.Measurement;
            // Each band is rebuilt from its ToleranceDto, with the side passed in so the upper
            // sets are High and the lower sets are Low.
            OneOctaveHigh = new ToleranceObject(data.OneOctaveHigh, ToleranceType.High);
            OneThirdHigh = new ToleranceObject(data.OneThirdHigh, ToleranceType.High);
            OneOctaveLow = new ToleranceObject(data.OneOctaveLow, ToleranceType.Low);
            OneThirdLow = new ToleranceObject(data.OneThirdLow, ToleranceType.Low);
        }

        /// <summary>
        /// Builds a new data object on every read. Name and result type come from the backing
        /// fields, and each band's Values goes into a new ToleranceDto. This is the shape the
        /// DataToleranceDefinitionObject constructor reads back.
        /// </summary>
        public DataToleranceDefinitionObject ToDataToleranceObject => new DataToleranceDefinitionObject()
        {
            Name = _name,
            Measurement = _resultType,
            OneOctaveHigh = new ToleranceDto(){Values = OneOctaveHigh.Values},
            OneThirdHigh = new ToleranceDto(){Values = OneThirdHigh.Values},
            OneOctaveLow = new ToleranceDto(){Values = OneOctaveLow.Values},
            OneThirdLow = new ToleranceDto(){Values = OneThirdLow.Values},
        };

        /// <summary>
        /// New Copy from class
        /// </summary>
        public ToleranceDefinitionObject(ToleranceDefinitionObject source)
        {
            // Takes the source's four band objects directly; unlike the other constructors it
            // creates no new ToleranceObject instances.
            Name = source.Name;
            ResultType = source.ResultType;
            OneOctaveHigh = source.OneOctaveHigh;
            OneThirdHigh = source.OneThirdHigh;
            OneOctaveLow = source.OneOctaveLow;
            OneThirdLow = source.OneThirdLow;
        }

        /// <summary>
        /// Import from External XML file
        /// </summary>
        public ToleranceDefinitionObject(DataToleranceXml i) : this()
        {
            // Both local converters turn a missing XML value (null) into NaN. f1 feeds the upper
            // sets and f2 the lower sets, and the two behave identically.
            double ToDoubleWithUnreplaceNaN(double? x) => x ?? double.NaN;
            Func<double?, double> f1 = ToDoubleWithUnreplaceNaN;
            double ToDoubleWithUnreplaceNaN1(double? x) => x ?? double.NaN;
            Func<double?, double> f2 = ToDoubleWithUnreplaceNaN1;

            Name = i.Name;
            ResultType = i.ResultType;

            // Replaces the set already created by the chained default constructor before filling
            // it. Index 0 takes OneOctHigh8 and index 11 takes OneOctHigh16000, and the export
            // writes each index back to the same field.
            OneOctaveHigh = new ToleranceObject(ToleranceType.High);
            OneOctaveHigh.Values[0] = f1(i.OneOctHigh8);
            OneOctaveHigh.Values[1] = f1(i.OneOctHigh16);
            OneOctaveHigh.Values[2] = f1(i.OneOctHigh31p5);
            OneOctaveHigh.Values[3] = f1(i.OneOctHigh63);
            OneOctaveHigh.Values[4] = f1(i.OneOctHigh125);
            OneOctaveHigh.Values[5] = f1(i.OneOctHigh250);
            OneOctaveHigh.Values[6] = f1(i.OneOctHigh500);
            OneOctaveHigh.Values[7] = f1(i.OneOctHigh1000);
            OneOctaveHigh.Values[8] = f1(i.OneOctHigh2000);
            OneOctaveHigh.Values[9] = f1(i.OneOctHigh4000);
            OneOctaveHigh.Values[10] = f1(i.OneOctHigh8000);
            OneOctaveHigh.Values[11] = f1(i.OneOctHigh16000);

            // Same pattern for the third-octave upper set across indices 0 to 35, from
            // OneThirdHigh6p3 up to OneThirdHigh20000.
            OneThirdHigh = new ToleranceObject(ToleranceType.High);
            OneThirdHigh.Values[0] = f1(i.OneThirdHigh6p3);
            OneThirdHigh.Values[1] = f1(i.OneThirdHigh8);
            OneThirdHigh.Values[2] = f1(i.OneThirdHigh10);
            OneThirdHigh.Values[3] = f1(i.OneThirdHigh12p5);
            OneThirdHigh.Values[4] = f1(i.OneThirdHigh16);
            OneThirdHigh.Values[5] = f1(i.OneThirdHigh20);
            OneThirdHigh.Values[6] = f1(i.OneThirdHigh25);
            OneThirdHigh.Values[7] = f1(i.OneThirdHigh31p5);
            OneThirdHigh.Values[8] = f1(i.OneThirdHigh40);
            OneThirdHigh.Values[9] = f1(i.OneThirdHigh50);
            OneThirdHigh.Values[10] = f1(i.OneThirdHigh63);
            OneThirdHigh.Values[11] = f1(i.OneThirdHigh80);
            OneThirdHigh.Values[12] = f1(i.OneThirdHigh100);
            OneThirdHigh.Values[13] = f1(i.OneThirdHigh125);
            OneThirdHigh.Values[14] = f1(i.OneThirdHigh160);
            OneThirdHigh.Values[15] = f1(i.OneThirdHigh200);
            OneThirdHigh.Values[16] = f1(i.OneThirdHigh250);
            OneThirdHigh.Values[17] = f1(i.OneThirdHigh315);
            OneThirdHigh.Values[18] = f1(i.OneThirdHigh400);
            OneThirdHigh.Values[19] = f1(i.OneThirdHigh500);
            OneThirdHigh.Values[20] = f1(i.OneThirdHigh630);
            OneThirdHigh.Values[21] = f1(i.OneThirdHigh800);
            OneThirdHigh.Values[22] = f1(i.OneThirdHigh1000);
            OneThirdHigh.Values[23] = f1(i.OneThirdHigh1250);
            OneThirdHigh.Values[24] = f1(i.OneThirdHigh1600);
            OneThirdHigh.Values[25] = f1(i.OneThirdHigh2000);
            OneThirdHigh.Values[26] = f1(i.OneThirdHigh2500);
            OneThirdHigh.Values[27] = f1(i.OneThirdHigh3150);
            OneThirdHigh.Values[28] = f1(i.OneThirdHigh4000);
            OneThirdHigh.Values[29] = f1(i.OneThirdHigh5000);
            OneThirdHigh.Values[30] = f1(i.OneThirdHigh6300);
            OneThirdHigh.Values[31] = f1(i.OneThirdHigh8000);
            OneThirdHigh.Values[32] = f1(i.OneThirdHigh10000);
            OneThirdHigh.Values[33] = f1(i.OneThirdHigh12500);
            OneThirdHigh.Values[34] = f1(i.OneThirdHigh16000);
            OneThirdHigh.Values[35] = f1(i.OneThirdHigh20000);

            // Lower sets go through f2, which maps null to NaN just as f1 does.
            OneOctaveLow = new ToleranceObject(ToleranceType.Low);
            OneOctaveLow.Values[0] = f2(i.OneOctLow8);
            OneOctaveLow.Values[1] = f2(i.OneOctLow16);
            OneOctaveLow.Values[2] = f2(i.OneOctLow31p5);
            OneOctaveLow.Values[3] = f2(i.OneOctLow63);
            OneOctaveLow.Values[4] = f2(i.OneOctLow125);
            OneOctaveLow.Values[5] = f2(i.OneOctLow250);
            OneOctaveLow.Values[6] = f2(i.OneOctLow500);
            OneOctaveLow.Values[7] = f2(i.OneOctLow1000);
            OneOctaveLow.Values[8] = f2(i.OneOctLow2000);
            OneOctaveLow.Values[9] = f2(i.OneOctLow4000);
            OneOctaveLow.Values[10] = f2(i.OneOctLow8000);
            OneOctaveLow.Values[11] = f2(i.OneOctLow16000);

            // Indices here must stay aligned with OneThirdHigh, because Validate compares position
            // by position and the export writes each position to a fixed field.
            OneThirdLow = new ToleranceObject(ToleranceType.Low);
            OneThirdLow.Values[0] = f2(i.OneThirdLow6p3);
            OneThirdLow.Values[1] = f2(i.OneThirdLow8);
            OneThirdLow.Values[2] = f2(i.OneThirdLow10);
            OneThirdLow.Values[3] = f2(i.OneThirdLow12p5);
            OneThirdLow.Values[4] = f2(i.OneThirdLow16);
            OneThirdLow.Values[5] = f2(i.OneThirdLow20);
            OneThirdLow.Values[6] = f2(i.OneThirdLow25);
            OneThirdLow.Values[7] = f2(i.OneThirdLow31p5);
            OneThirdLow.Values[8] = f2(i.OneThirdLow40);
            OneThirdLow.Values[9] = f2(i.OneThirdLow50);
            OneThirdLow.Values[10] = f2(i.OneThirdLow63);
            OneThirdLow.Values[11] = f2(i.OneThirdLow80);
            OneThirdLow.Values[12] = f2(i.OneThirdLow100);
            OneThirdLow.Values[13] = f2(i.OneThirdLow125);
            OneThirdLow.Values[14] = f2(i.OneThirdLow160);
            OneThirdLow.Values[15] = f2(i.OneThirdLow200);
            OneThirdLow.Values[16] = f2(i.OneThirdLow250);
            OneThirdLow.Values[17] = f2(i.OneThirdLow315);
            OneThirdLow.Values[18] = f2(i.OneThirdLow400);
            OneThirdLow.Values[19] = f2(i.OneThirdLow500);
            OneThirdLow.Values[20] = f2(i.OneThirdLow630);
            OneThirdLow.Values[21] = f2(i.OneThirdLow800);
            OneThirdLow.Values[22] = f2(i.OneThirdLow1000);
            OneThirdLow.Values[23] = f2(i.OneThirdLow1250);
            OneThirdLow.Values[24] = f2(i.OneThirdLow1600);
            OneThirdLow.Values[25] = f2(i.OneThirdLow2000);
            OneThirdLow.Values[26] = f2(i.OneThirdLow2500);
            OneThirdLow.Values[27] = f2(i.OneThirdLow3150);
            OneThirdLow.Values[28] = f2(i.OneThirdLow4000);
            OneThirdLow.Values[29] = f2(i.OneThirdLow5000);
            OneThirdLow.Values[30] = f2(i.OneThirdLow6300);
            OneThirdLow.Values[31] = f2(i.OneThirdLow8000);
            OneThirdLow.Values[32] = f2(i.OneThirdLow10000);
            OneThirdLow.Values[33] = f2(i.OneThirdLow12500);
            OneThirdLow.Values[34] = f2(i.OneThirdLow16000);
            OneThirdLow.Values[35] = f2(i.OneThirdLow20000);

            // Clamps all four sets for indices 0 to Const.Frequencies.Count - 1, through each
            // ToleranceObject's indexer rather than Values. Example: an imported 250 becomes 200
            // and -350 becomes -200. NaN fails both comparisons and stays NaN, so missing fields
            // survive this step.
            for (int b = 0; b < Const.Frequencies.Count; b++)
            {
                if (OneOctaveHigh[b] > 200) OneOctaveHigh[b] = +200;
                if (OneOctaveHigh[b] < -200) OneOctaveHigh[b] = -200;
                if (OneOctaveLow[b] > 200) OneOctaveLow[b] = +200;
                if (OneOctaveLow[b] < -200) OneOctaveLow[b] = -200;
                if (OneThirdHigh[b] > 200) OneThirdHigh[b] = +200;
                if (OneThirdHigh[b] < -200) OneThirdHigh[b] = -200;
                if (OneThirdLow[b] > 200) OneThirdLow[b] = +200;
                if (OneThirdLow[b] < -200) OneThirdLow[b] = -200;
            }
        }

        #endregion

        #region Convert

        /// <summary>
        /// Builds a new XML object on every read, writing each band index to the field the import
        /// constructor read it from.
        /// </summary>
        public DataToleranceXml ToDataToleranceXml
        {
            get
            {
                // Upper sets keep values up to and including 200; anything above becomes null, and
                // so does NaN, since it fails the test. Example: 200 stays 200 and 200.5 becomes
                // null. -300 is written unchanged because only the upper bound is tested here.
                double? ToNullableDoubleWith200Limit(double x) => x <= 200 ? x : (double?) null;
                Func<double, double?> f1 = ToNullableDoubleWith200Limit;
                // Lower sets keep values of -200 and above, while -200.5 and NaN become null.
                // Together with the import, a missing field round-trips: null becomes NaN on
                // import and NaN becomes null on export.
                double? ToNullableDoubleWithMinus200Limit(double x) => x >= -200 ? x : (double?) null;
                Func<double, double?> f2 = ToNullableDoubleWithMinus200Limit;


                // Index 0 of the octave upper set is read through the ToleranceObject indexer;
                // every other entry is read through Values.
                DataToleranceXml o = new DataToleranceXml()
                {
                    Name = _name,
                    ResultType = _resultType,
                    OneOctHigh8 = f1(OneOctaveHigh[0]),
                    OneOctHigh16 = f1(OneOctaveHigh.Values[1]),
                    OneOctHigh31p5 = f1(OneOctaveHigh.Values[2]),
                    OneOctHigh63 = f1(OneOctaveHigh.Values[3]),
                    OneOctHigh125 = f1(OneOctaveHigh.Values[4]),
                    OneOctHigh250 = f1(OneOctaveHigh.Values[5]),
                    OneOctHigh500 = f1(OneOctaveHigh.Values[6]),
                    OneOctHigh1000 = f1(OneOctaveHigh.Values[7]),
                    OneOctHigh2000 = f1(OneOctaveHigh.Values[8]),
                    OneOctHigh4000 = f1(OneOctaveHigh.Values[9]),
                    OneOctHigh8000 = f1(OneOctaveHigh.Values[10]),
                    OneOctHigh16000 = f1(OneOctaveHigh.Values[11]),

                    OneThirdHigh6p3 = f1(OneThirdHigh.Values[0]),
                    OneThirdHigh8 = f1(OneThirdHigh.Values[1]),
                    OneThirdHigh10 = f1(OneThirdHigh.Values[2]),
                    OneThirdHigh12p5 = f1(OneThirdHigh.Values[3]),
                    OneThirdHigh16 = f1(OneThirdHigh.Values[4]),
                    OneThirdHigh20 = f1(OneThirdHigh.Values[5]),
                    OneThirdHigh25 = f1(OneThirdHigh.Values[6]),
                    OneThirdHigh31p5 = f1(OneThirdHigh.Values[7]),
                    OneThirdHigh40 = f1(OneThirdHigh.Values[8]),
                    OneThirdHigh50 = f1(OneThirdHigh.Values[9]),
                    OneThirdHigh63 = f1(OneThirdHigh.Values[10]),
                    OneThirdHigh80 = f1(OneThirdHigh.Values[11]),
                    OneThirdHigh100 = f1(OneThirdHigh.Values[12]),
                    OneThirdHigh125 = f1(OneThirdHigh.Values[13]),
                    OneThirdHigh160 = f1(OneThirdHigh.Values[14]),
                    OneThirdHigh200 = f1(OneThirdHigh.Values[15]),
                    OneThirdHigh250 = f1(OneThirdHigh.Values[16]),
                    OneThirdHigh315 = f1(OneThirdHigh.Values[17]),
                    OneThirdHigh400 = f1(OneThirdHigh.Values[18]),
                    OneThirdHigh500 = f1(OneThirdHigh.Values[19]),
                    OneThirdHigh630 = f1(OneThirdHigh.Values[20]),
                    OneThirdHigh800 = f1(OneThirdHigh.Values[21]),
                    OneThirdHigh1000 = f1(OneThirdHigh.Values[22]),
                    OneThirdHigh1250 = f1(OneThirdHigh.Values[23]),
                    OneThirdHigh1600 = f1(OneThirdHigh.Values[24]),
                    OneThirdHigh2000 = f1(OneThirdHigh.Values[25]),
                    OneThirdHigh2500 = f1(OneThirdHigh.Values[26]),
                    OneThirdHigh3150 = f1(OneThirdHigh.Values[27]),
                    OneThirdHigh4000 = f1(OneThirdHigh.Values[28]),
                    OneThirdHigh5000 = f1(OneThirdHigh.Values[29]),
                    OneThirdHigh6300 = f1(OneThirdHigh.Values[30]),
                    OneThirdHigh8000 = f1(OneThirdHigh.Values[31]),
                    OneThirdHigh10000 = f1(OneThirdHigh.Values[32]),
                    OneThirdHigh12500 = f1(OneThirdHigh.Values[33]),
                    OneThirdHigh16000 = f1(OneThirdHigh.Values[34]),
                    OneThirdHigh20000 = f1(OneThirdHigh.Values[35]),

                    OneOctLow8 = f2(OneOctaveLow.Values[0]),
                    OneOctLow16 = f2(OneOctaveLow.Values[1]),
                    OneOctLow31p5 = f2(OneOctaveLow.Values[2]),
                    OneOctLow63 = f2(OneOctaveLow.Values[3]),
                    OneOctLow125 = f2(OneOctaveLow.Values[4]),
                    OneOctLow250 = f2(OneOctaveLow.Values[5]),
                    OneOctLow500 = f2(OneOctaveLow.Values[6]),
                    OneOctLow1000 = f2(OneOctaveLow.Values[7]),
                    OneOctLow2000 = f2(OneOctaveLow.Values[8]),
                    OneOctLow4000 = f2(OneOctaveLow.Values[9]),
                    OneOctLow8000 = f2(OneOctaveLow.Values[10]),
                    OneOctLow16000 = f2(OneOctaveLow.Values[11]),

                    OneThirdLow6p3 = f2(OneThirdLow.Values[0]),
                    OneThirdLow8 = f2(OneThirdLow.Values[1]),
                    OneThirdLow10 = f2(OneThirdLow.Values[2]),
                    OneThirdLow12p5 = f2(OneThirdLow.Values[3]),
                    OneThirdLow16 = f2(OneThirdLow.Values[4]),
                    OneThirdLow20 = f2(OneThirdLow.Values[5]),
                    OneThirdLow25 = f2(OneThirdLow.Values[6]),
                    OneThirdLow31p5 = f2(OneThirdLow.Values[7]),
                    OneThirdLow40 = f2(OneThirdLow.Values[8]),
                    OneThirdLow50 = f2(OneThirdLow.Values[9]),
                    OneThirdLow63 = f2(OneThirdLow.Values[10]),
                    OneThirdLow80 = f2(OneThirdLow.Values[11]),
                    OneThirdLow100 = f2(OneThirdLow.Values[12]),
                    OneThirdLow125 = f2(OneThirdLow.Values[13]),
                    OneThirdLow160 = f2(OneThirdLow.Values[14]),
                    OneThirdLow200 = f2(OneThirdLow.Values[15]),
                    OneThirdLow250 = f2(OneThirdLow.Values[16]),
                    OneThirdLow315 = f2(OneThirdLow.Values[17]),
                    OneThirdLow400 = f2(OneThirdLow.Values[18]),
                    OneThirdLow500 = f2(OneThirdLow.Values[19]),
                    OneThirdLow630 = f2(OneThirdLow.Values[20]),
                    OneThirdLow800 = f2(OneThirdLow.Values[21]),
                    OneThirdLow1000 = f2(OneThirdLow.Values[22]),
                    OneThirdLow1250 = f2(OneThirdLow.Values[23]),
                    OneThirdLow1600 = f2(OneThirdLow.Values[24]),
                    OneThirdLow2000 = f2(OneThirdLow.Values[25]),
                    OneThirdLow2500 = f2(OneThirdLow.Values[26]),
                    OneThirdLow3150 = f2(OneThirdLow.Values[27]),
                    OneThirdLow4000 = f2(OneThirdLow.Values[28]),
                    OneThirdLow5000 = f2(OneThirdLow.Values[29]),
                    OneThirdLow6300 = f2(OneThirdLow.Values[30]),
                    OneThirdLow8000 = f2(OneThirdLow.Values[31]),
                    OneThirdLow10000 = f2(OneThirdLow.Values[32]),
                    OneThirdLow12500 = f2(OneThirdLow.Values[33]),
                    OneThirdLow16000 = f2(OneThirdLow.Values[34]),
                    OneThirdLow20000 = f2(OneThirdLow.Values[35]),
                };

                return o;
            }
        }

        /// <summary>
        /// Returns Name, which is null for an instance from the default constructor until a name is
        /// assigned.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region IEditableObject

        /// <summary>
        /// Holds the pre-edit name and result type from BeginEdit until CancelEdit or EndEdit; it
        /// is null outside an edit.
        /// </summary>
        private ToleranceDefinitionObject _copy;
        /// <summary>
        /// Only name and result type are snapshotted into _copy. The band values rely on each
        /// ToleranceObject of this instance handling its own edit state.
        /// </summary>
        public void BeginEdit()
        {
            // The snapshot is a full default-constructed instance, so it also builds four band
            // sets that are never read. Writing its backing fields directly keeps the snapshot's
            // property setters from running.
            _copy = new ToleranceDefinitionObject();
            _copy._name = Name;
            _copy._resultType = ResultType;
            // Each band set starts its own edit here; CancelEdit and EndEdit call the four sets in
            // the same order.
            OneThirdHigh.BeginEdit();
            OneThirdLow.BeginEdit();
            OneOctaveHigh.BeginEdit();
            OneOctaveLow.BeginEdit();
        }

        public void CancelEdit()
        {
            // Without a prior BeginEdit there is no snapshot, so neither the name, the result type
            // nor any band set is touched.
            if (_copy != null)
            {
                // Restores through the public setters, so SetProperty runs for these two values,
                // unlike the direct field writes in BeginEdit.
                Name = _copy._name;
                ResultType = _copy._resultType;
                // Cancelling is delegated to this instance's own sets, which restore the band
                // values they kept at BeginEdit.
                OneThirdHigh.CancelEdit();
                OneThirdLow.CancelEdit();
                OneOctaveHigh.CancelEdit();
                OneOctaveLow.CancelEdit();
            }

            // Clearing the snapshot makes a second CancelEdit do nothing.
            _copy = null;
        }

        public void EndEdit()
        {
            // Unlike CancelEdit, this tells the band sets to end their edit even when no BeginEdit
            // preceded the call.
            OneThirdHigh.EndEdit();
            OneThirdLow.EndEdit();
            OneOctaveHigh.EndEdit();
            OneOctaveLow.EndEdit();

            // Name and result type were edited in place, so committing them only means dropping
            // the snapshot.
            _copy = null;
        }

        #endregion IEditableObject
    }

    /// <summary>
    /// Plain data shape of a tolerance definition with no change notification.
    /// ToDataToleranceObject fills it and the ToleranceDefinitionObject constructor reads it back.
    /// </summary>
    public class DataToleranceDefinitionObject
    {
        private string _name;

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// Holds the value that ToleranceDefinitionObject exposes as ResultType.
        /// </summary>
        private ResultType _measurement;

        public ResultType Measurement
        {
            get => _measurement;
            set => _measurement = value;
        }

        /// <summary>
        /// Band sets are ToleranceDto objects; ToDataToleranceObject sets only their Values.
        /// </summary>
        private ToleranceDto _oneOctaveHigh;

        public ToleranceDto OneOctaveHigh
        {
            get => _oneOctaveHigh;
            set => _oneOctaveHigh = value;
        }

        private ToleranceDto _oneThirdHigh;

        public ToleranceDto OneThirdHigh
        {
            get => _oneThirdHigh;
            set => _oneThirdHigh = value;
        }

        private ToleranceDto _oneOctaveLow;

        public ToleranceDto OneOctaveLow
        {
            get => _oneOctaveLow;
            set => _oneOctaveLow = value;
        }

        private ToleranceDto _oneThirdLow;

        public ToleranceDto OneThirdLow
        {
            get => _oneThirdLow;
            set => _oneThirdLow = value;
        }

        /// <summary>
        /// Leaves Name and all four band properties null until they are assigned.
        /// </summary>
        public DataToleranceDefinitionObject()
        {

        }
    }
}
