/*
 * Checks the sound level spectrum families: IEC 61260 averaging and background handling, the
 * tolerance band in the results chart, weighting conversion on import, refusal of a report in
 * another resolution, and the GB 50371 and GB 50526 ratings. Rating flattens the rating lines into
 * one string that a test can compare or search. Flat builds band functions for the synthetic
 * third-octave reports.
 */
using System;
using System.IO;
using System.Linq;
using TordeZo.RoomAcoustics.Core;
using Xunit;

namespace TordeZo.RoomAcoustics.Core.Tests
{
    public class RtaTests
    {
        private const string Octave = "Xxxx_2024-03-05_SLM_001_RTA_Oct_Report.txt";

        /// <summary>
        /// Each line becomes its value and note joined by a space and trimmed, so a line without a
        /// note has no trailing space; lines are separated by " | ".
        /// </summary>
        private static string Rating(MainViewModel viewModel) => string.Join(" | ", viewModel.RatingValues.SelectMany(r => r.Lines).Select(l => $"{l.Value} {l.Note}".Trim()));

        /// <summary>
        /// Returns level for band indices from through to, inclusive, and NaN elsewhere; the
        /// defaults cover slots 9 … 32, so Flat(90)(22) is 90 and Flat(90)(8) is NaN.
        /// </summary>
        private static Func<int, double> Flat(double level, int from = 9, int to = 32) => b => b >= from && b <= to ? level : double.NaN;

        [Fact]
        public void Iec61260AveragesEnergeticallyAndCorrectsForBackground()
        {
            var viewModel = Project.New(StandardFamily.RtaIec61260);
            Project.Import(viewModel, Octave);
            Project.Assign(viewModel, Group.L1);
            // With every measurement in L1 the average is energetic: 67.40 in slot 4 fits two
            // levels of 70 and 60 dB, since 10·lg((10^7 + 10^6)/2) = 67.40.
            Assert.Equal(67.40, viewModel.Results[0].Data[4], 2);
            Assert.Equal(63.96, viewModel.Results[0].Data[5], 2);

            Project.Assign(viewModel, Group.L2, m => m.Name.EndsWith("P2 Seat B"));
            viewModel.RtaResult = RtaResult.Corr;
            Assert.True(viewModel.IsValid, viewModel.Message);
            // With L1 = 70 and L2 = 60 dB in slot 4, Corr gives 10·lg(10^7 − 10^6) = 69.54, Sum
            // gives 10·lg(10^7 + 10^6) = 70.41 and D gives 70 − 60 = 10.
            Assert.Equal(69.54, viewModel.Results[3].Data[4], 2);
            // Slot 6 is expected to be negative infinity rather than NaN, so code that reads
            // Results must handle infinite values.
            Assert.True(double.IsNegativeInfinity(viewModel.Results[3].Data[6]));
            Assert.Equal(67.27, viewModel.SingleValues.Single().ThirdValue, 2);

            viewModel.RtaResult = RtaResult.Sum;
            Assert.Equal(70.41, viewModel.Results[3].Data[4], 2);
            viewModel.RtaResult = RtaResult.D;
            Assert.Equal(10.0, viewModel.Results[3].Data[4], 6);
            Assert.Equal("Octave spectrum LZeq in accordance with IEC 61260", viewModel.GetReportTitle());
        }

        [Fact]
        public void ToleranceSetGivesTheBandOfTheResultsChart()
        {
            var viewModel = Project.New(StandardFamily.RtaIec61260);
            Project.Import(viewModel, Octave);
            Project.Assign(viewModel, Group.L1);
            var definition = new ToleranceDefinitionObject { Name = "Limit" };
            definition.OneOctaveHigh[4] = 70;
            viewModel.SetTolerances(definition);

            var band = viewModel.ResultsChart.Series.OfType<OxyPlot.Series.AreaSeries>().Single();
            // Points2 is the upper edge, taken from octave slot 4 of the definition; the lower
            // edge sits at −200 where no low limit was given.
            Assert.Equal(70, band.Points2[4].Y);
            Assert.Equal(-200, band.Points[4].Y);
            Assert.Equal("Limit", viewModel.Tolerances.Name);
        }

        [Fact]
        public void SpectraAreConvertedToTheProjectWeighting()
        {
            var viewModel = Project.New(StandardFamily.RtaIec61260, s => { s.Resolution = Resolution.OneThirdOctave; s.Weighting = Weighting.AWeighting; });
            Project.Import(viewModel, "Xxxx_2024-03-05_SLM_002_RTA_3rd_Report.txt");

            var data = viewModel.Measurements.Single().Data;
            // The expected values are 60 dB minus the standard A-weighting corrections at 1 kHz,
            // 250 Hz and 63 Hz, which places those bands at slots 22, 16 and 10.
            Assert.Equal(60.0, data[22], 1);
            Assert.Equal(60 - 8.6, data[16], 1);
            Assert.Equal(60 - 26.2, data[10], 1);
        }

        [Fact]
        public void OctaveReportIsRefusedByAThirdOctaveProject()
        {
            var viewModel = Project.New(StandardFamily.RtaIec61260, s => s.Resolution = Resolution.OneThirdOctave);

            var error = Assert.Throws<InvalidDataException>(() => Project.Import(viewModel, Octave));
            Assert.Equal("Cannot import resolution 1 into project 3", error.Message);
            // The refused report leaves no measurement behind.
            Assert.Empty(viewModel.Measurements);
        }

        [Fact]
        public void Gb50371RatesGainAndDistributionAgainstTheReference()
        {
            var viewModel = Project.New(StandardFamily.RtaGb50371);
            Assert.Equal(RtaUsageType.Art1, viewModel.RtaUsageType);
            // No Assign call is made: the names carry the nicknames L1 and L2, and the two seats
            // differ by 6 dB in every band.
            Project.Import(viewModel, "L1 seat 1", Project.RtaThirdOctaveReport(Flat(90)));
            Project.Import(viewModel, "L1 seat 2", Project.RtaThirdOctaveReport(Flat(96)));
            Project.Import(viewModel, "L2 reference", Project.RtaThirdOctaveReport(Flat(95)));

            Assert.True(viewModel.IsValid, viewModel.Message);
            // 20·lg((10^4.5 + 10^4.8) / 2) − 95 = −1.49, reference −1.5 dB
            Assert.Equal(0.01, viewModel.Results.First(r => r != null && r.Block.Group == Group.Result).Data[22], 2);
            // Each max − min line is 96 − 90 = 6 dB from the two L1 seats.
            Assert.Equal(
                "0 dB position from 80 Hz to 8000 Hz: -1.5 dB | Average from 100 Hz to 8000 Hz: -1.5 Passed (>= -8) | " +
                "100 Hz:   max - min = 6 dB Passed (<= 10) | 1000 Hz: max - min = 6 dB Passed (<= 6) | 8000 Hz: max - min = 6 dB Passed (<= 8)",
                Rating(viewModel));
        }

        [Fact]
        public void Gb50526RatesLevelIrregularityAndLeakOut()
        {
            var viewModel = Project.New(StandardFamily.RtaGb50526);
            viewModel.SingleValueAutoFrequencyRange = false;
            viewModel.SingleValueMinFrequencyIndex = 11;
            viewModel.SingleValueMaxFrequencyIndex = 33;
            Project.Import(viewModel, "L1 seat 1", Project.RtaThirdOctaveReport(Flat(70, 11, 33)));
            Project.Import(viewModel, "L1 seat 2", Project.RtaThirdOctaveReport(Flat(70, 11, 33)));
            Project.Import(viewModel, "L2 outside", Project.RtaThirdOctaveReport(Flat(50, 11, 33)));

            Assert.True(viewModel.IsValid, viewModel.Message);
            var rating = Rating(viewModel);
            // Lp = 70 + 10·lg 23 = 83.6 dB at each position
            Assert.Contains("La = 83.6 dB", rating);
            // Li matches the 20 dB gap between the L1 seats and the L2 position.
            Assert.Contains("Li = 20.0 dB", rating);
            Assert.DoesNotContain("Failed", rating);
            Assert.Equal(0, viewModel.Results.First(r => r != null && r.Block.Group == Group.Result).Data[20], 6);

            // Bus2 rates 125 Hz … 6.3 kHz (13 … 31): a loud 80 Hz band (11) sets no maximum.
            var bus2 = Project.New(StandardFamily.RtaGb50526);
            // A new project, so the manual range set above does not apply here.
            bus2.RtaUsageType = RtaUsageType.Bus2;
            Project.Import(bus2, "L1 seat 1", Project.RtaThirdOctaveReport(b => b == 11 ? 90 : Flat(70, 11, 33)(b)));
            Assert.Equal(0, bus2.Results.First(r => r != null && r.Block.Group == Group.Result).Data[20], 6);
        }
    }
}
