/*
 * Exercises the ISO 3382 reverberation path from report to copied table. Three T20 decays of the
 * sample report are assigned to T1, a ceiling tile is added for the prediction, and the result is
 * switched between time, A/V ratio, level change and absorption coefficient. Further cases cover
 * material larger than the ceiling in metric and imperial units, decays left unassigned, reports
 * that add nothing and a parser reading a T30 column.
 */
using System;
using System.IO;
using System.Linq;
using TordeZo.RoomAcoustics.Core;
using Xunit;

namespace TordeZo.RoomAcoustics.Core.Tests
{
    public class Iso3382Tests
    {
        /// <summary>
        /// change edits the settings before the project is created from them, so a formula or unit
        /// chosen there applies from the first calculation.
        /// </summary>
        private static MainViewModel ImportedT1(Action<ProjectSettings> change = null)
        {
            var viewModel = Project.New(StandardFamily.Rt60Iso3382, change);
            Project.Import(viewModel, "Xxxx_2024-03-05_RT60_000_Report.txt");
            Project.Assign(viewModel, Group.T1);
            return viewModel;
        }

        private static SoundAbsorptionObject Ceiling(double surface)
        {
            // Third-octave values: index 19 is 500 Hz and 22 is 1 kHz, as index 9 is 50 Hz; every
            // other band has no value.
            var values = Enumerable.Repeat(double.NaN, 36).ToArray();
            values[19] = 0.70;
            values[22] = 0.85;
            return new SoundAbsorptionObject("Tile", Locations.Ceiling, string.Empty, surface, string.Empty, string.Empty, string.Empty, string.Empty, 0, string.Empty, 0, 0, values);
        }

        [Fact]
        public void ImportedDecaysGiveAveragePredictionAndSingleValue()
        {
            var viewModel = ImportedT1();
            Assert.Equal(3, viewModel.Measurements.Count);
            Assert.All(viewModel.Measurements, m => Assert.Equal("T20", m.Method));
            viewModel.AddNewMaterial(Ceiling(25));

            Assert.True(viewModel.IsValid, viewModel.Message);
            var t1 = viewModel.Results[0].Data;
            Assert.Equal(1.15, t1[3], 3);
            Assert.Equal(0.80, t1[6], 3);
            Assert.Equal(0.72, t1[7], 3);
            // The single value 0.76 s, from 500 Hz on, equals the mean of 0.80 s at 500 Hz and
            // 0.72 s at 1 kHz.
            Assert.Equal(0.76, viewModel.SingleValues.Single().Value, 3);
            Assert.Equal(500, viewModel.SingleValues.Single().FromFrequency);
            var pred = viewModel.Results[1].Data;
            Assert.Equal(0.521, pred[6], 3);
            Assert.Equal(0.4495, pred[7], 3);
            // The tile has no value at 250 Hz, so the prediction there keeps the measured time.
            Assert.Equal(t1[5], pred[5]);
            Assert.Equal(0.80, viewModel.DataTable.Single(r => r.Frequency == 500).Value.Value, 3);
            Assert.Equal(3, viewModel.Calculations.Single().Children.Count);
            Assert.Contains(viewModel.Results[0].Series, viewModel.ResultsChart.Series);

            viewModel.Rt60Result = Rt60Result.AVRatio;
            // A/V = 0.16 / T: 0.16 / 0.80 = 0.2 and 0.16 / 0.72 = 0.2222 per metre.
            Assert.Equal(0.2, viewModel.Results[0].Data[6], 4);
            Assert.Equal(0.2222, viewModel.Results[0].Data[7], 4);

            viewModel.Rt60Result = Rt60Result.SplChange;
            // These match 10·lg of predicted over measured time: 10·lg(0.521 / 0.80) = −1.86 dB
            // and 10·lg(0.4495 / 0.72) = −2.05 dB.
            Assert.Equal(-1.86, viewModel.Results[0].Data[6], 2);
            Assert.Equal(-2.05, viewModel.Results[0].Data[7], 2);

            viewModel.View = MainView.Results;
            var lines = viewModel.Copy(true).Split(Environment.NewLine);
            Assert.StartsWith("Frequency\t\t\tHz\t63\t125\t250\t500\t1000", lines[0]);
            // The copied table rounds to one decimal, so −1.86 and −2.05 appear as −1.9 and −2.0.
            Assert.Contains("\t-1.9\t-2.0\t", lines[1]);
        }

        [Fact]
        public void AbsorptionCoefficientFollowsTheFormula()
        {
            var viewModel = ImportedT1(s => s.Formula = Formula.Eyring);
            // Worked: 0.16·125 / (150·0.80) = 0.1667, 1 − e^−0.1667 = 0.1535, less 4·6.42e-4·125 /
            // 150 = 0.0021, gives 0.1514.
            viewModel.Rt60Result = Rt60Result.AbsorptionCoefficient;
            // 1 - e^(-0.16·125 / (150·0.80)) - 4·m·V/S, m(500 Hz) = 6.42e-4 1/m
            Assert.Equal(0.1514, viewModel.Results[0].Data[6], 3);
        }

        [Fact]
        public void MaterialsLargerThanTheCeilingGiveNoPredictionAndAWarning()
        {
            var viewModel = ImportedT1();
            viewModel.AddNewMaterial(Ceiling(30));

            Assert.True(double.IsNaN(viewModel.Results[1].Data[6]));
            Assert.Contains("ceiling", viewModel.Message, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void ImperialCeilingAreaIsCheckedAsAnArea()
        {
            // A 5 m room in feet, with 30 m² of material on its 25 m² ceiling.
            var viewModel = ImportedT1(s => s.Unit = Unit.Imperial);
            // Each side is 16.40 ft, so the ceiling is 269.1 ft² while the tile is 30 / 0.0929 =
            // 322.9 ft².
            viewModel.RoomLength = 5 / 0.3048;
            viewModel.RoomWidth = 5 / 0.3048;
            viewModel.RoomHeight = 5 / 0.3048;
            viewModel.AddNewMaterial(Ceiling(30 / (0.3048 * 0.3048)));

            Assert.True(double.IsNaN(viewModel.Results[1].Data[6]));
            Assert.Contains("ceiling", viewModel.Message, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void DecaysNamedByTheirMethodStayUnassigned()
        {
            // "… Decay  1 T20" holds the nickname T2 only as part of a word.
            var viewModel = Project.New(StandardFamily.Rt60Iso3382);
            Project.Import(viewModel, "Xxxx_2024-03-05_RT60_000_Report.txt");

            // With no block assigned, T1 stays empty, which makes the project invalid with the
            // message checked below.
            Assert.All(viewModel.Measurements, m => Assert.Equal(Group.Unspecified, m.Block.Group));
            Assert.False(viewModel.IsValid);
            Assert.Equal("The prediction needs measurements in T1.", viewModel.Message);
        }

        [Fact]
        public void RefusedReportAddsNothing()
        {
            var viewModel = Project.New(StandardFamily.Rt60Iso3382);
            Assert.Throws<InvalidDataException>(() => Project.Import(viewModel, "Xxxx_2024-03-05_RT60_002_Report.txt"));
            // The 001 report imports without an exception but adds no measurement, and the refused
            // 002 report before it left nothing behind.
            Project.Import(viewModel, "Xxxx_2024-03-05_RT60_001_Report.txt");

            Assert.Empty(viewModel.Measurements);
            Assert.False(viewModel.IsValid);
        }

        [Fact]
        public void Xl2DecaysCarryTheValuesOfTheirOwnMethod()
        {
            var path = Project.Sample("Xxxx_2024-03-05_RT60_000_Report.txt");
            // The correlation column of each band is renamed T30; with only T30 enabled, the last
            // decay is read from that column, 0.99 s at 63 Hz.
            var text = File.ReadAllText(path).Replace("\tCycle\tT20\tCorreltn", "\tCycle\tT20 \tT30");
            var parser = new Parser("pair", Resolution.OneOctave, 'Z', Level.Leq, new[] { new Rt60MethodEnabled("T30", true) }.ToList());
            parser.Parse(new StringReader(text), true, MeasurementFunction.RT60);

            var decay = parser.ParsedMeasurementList.Last();
            Assert.Equal("T30", decay.Method);
            Assert.Equal(0.99, decay.Data[3]);
        }
    }
}
