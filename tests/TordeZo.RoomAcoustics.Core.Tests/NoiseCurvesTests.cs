using System.IO;
using System.Linq;
using TordeZo.RoomAcoustics.Core;
using Xunit;

namespace TordeZo.RoomAcoustics.Core.Tests
{
    public class NoiseCurvesTests
    {
        private const string Octave = "Xxxx_2024-03-05_SLM_001_RTA_Oct_Report.txt";

        /// <summary>
        /// Position P1 of the octave sample as L1: 45 / 50 / 55 / 70 / 66 / 60 / 60 / 57 / 54 / 50 dB
        /// at 16 Hz … 8 kHz.
        /// </summary>
        private static MainViewModel Rated(StandardFamily family, TextReader report = null)
        {
            var viewModel = Project.New(family);
            if (report == null)
                Project.Import(viewModel, Octave);
            else
                Project.Import(viewModel, Octave, report);
            Project.Assign(viewModel, Group.L1, m => m.Name.EndsWith("P1 Seat A"));
            return viewModel;
        }

        private static string Rating(MainViewModel viewModel) => viewModel.RatingValues.Single().Lines.Single().Value;

        /// <summary>
        /// An XL2 noise-curves report per the standard: after the times, the cells of the row from
        /// the rating on, the levels starting in the standard's first band column.
        /// </summary>
        private static TextReader NoiseCurvesReport(string standard, string cells)
        {
            var lines = File.ReadAllLines(Project.Sample(Octave)).TakeWhile(l => !l.StartsWith("# RTA Results"));
            var header = string.Join("\n", lines).Replace("XL2 Sound Level Meter RTA Reporting", "XL2 Noise Curves Reporting").Replace("\tAppend mode:    \tON", "\tStandard:\t" + standard + "\n\tAppend mode:\tOFF");
            return new StringReader(header + "\n# Noise Curves Results\n\tBand [Hz]\t16\t31.5\t63\t125\t250\t500\t1000\t2000\t4000\t8000\n\tStart\tStop\tLZeq\n\t[dB]\n"
                + "\t2024-03-05\t11:00:00\t2024-03-05\t11:01:00" + cells + "\n");
        }

        [Fact]
        public void NrRatingIsTheHighestCurveTouched()
        {
            var viewModel = Project.New(StandardFamily.RtaIsoR1996);
            Project.Import(viewModel, "L1 office.txt", NoiseCurvesReport("Noise Rating (ISO 1996)", "\t60\t\t\t50.0\t55.0\t70.0\t66.0\t60.0\t60.0\t57.0\t54.0\t50.0"));

            Assert.Equal(new[] { RtaResult.None, RtaResult.Corr }, viewModel.RtaResults);
            Assert.Equal("LZeq", viewModel.Measurements.Single().Level);
            Assert.True(viewModel.IsValid, viewModel.Message);
            // 1 kHz: (60 − 0) / 1.000 = NR 60; 250 Hz: (66 − 12) / 0.93 = 58.1
            Assert.Equal("NR 60", Rating(viewModel));
            var labels = viewModel.ResultsChart.Annotations.OfType<OxyPlot.Annotations.TextAnnotation>().ToList();
            Assert.Equal(11, labels.Count);
            Assert.Contains(labels, a => a.Text == "NR 60" && a.TextPosition.Y == -8.0 + 1.03 * 60);
        }

        [Fact]
        public void NcRatingInterpolatesBetweenTheTabulatedCurves()
        {
            var viewModel = Rated(StandardFamily.RtaAnsiAsaNc);

            // 250 Hz: 66 dB between NC-55 (62) and NC-60 (67) gives 59, as does 1 kHz: 60 dB between 56 and 61
            Assert.Equal("NC 59", Rating(viewModel));
        }

        /// <summary>
        /// 31.5 Hz: 86 dB between NC-60 (85) and NC-65 (88) gives 61.7, above the 59 of 250 Hz and
        /// 1 kHz. 16 Hz: the curves are flat at 90 dB from NC-60 on, so 95 dB goes on along the last
        /// rising step, NC-55 (89) to NC-60 (90): 55 + 5 · 6 = 85.
        /// </summary>
        [Theory]
        [InlineData("45.0", "86.0", "NC 62")]
        [InlineData("95.0", "50.0", "NC 85")]
        public void NcRatingCoversTheLowestBands(string level16Hz, string level31Hz, string rating)
        {
            var viewModel = Project.New(StandardFamily.RtaAnsiAsaNc);
            Project.Import(viewModel, "L1 office.txt", NoiseCurvesReport("Noise Criteria (ANSI/ASA 12.2-2008)", "\t62\t\t\t\t" + level16Hz + "\t" + level31Hz + "\t55.0\t70.0\t66.0\t60.0\t60.0\t57.0\t54.0\t50.0"));

            Assert.Equal(rating, Rating(viewModel));
        }

        [Fact]
        public void RncRatingRunsParallelAboveRnc50InTheLowBands()
        {
            var viewModel = Project.New(StandardFamily.RtaAnsiAsaRnc);
            Project.Import(viewModel, "L1 office.txt", NoiseCurvesReport("Room Noise Criteria (ANSI/ASA 12.2-2008)", "\t64\t\t\t\t\t45.0\t90.0\t55.0\t70.0\t66.0\t60.0\t60.0\t57.0\t54.0\t50.0"));

            // 31.5 Hz: 90 − 26 = 64 (the formula would give (90 − 51) · 2 = 78); 4 kHz and 8 kHz give 60
            Assert.Equal("RNC 64", Rating(viewModel));
            var labels = viewModel.ResultsChart.Annotations.OfType<OxyPlot.Annotations.TextAnnotation>().Select(a => a.Text).ToList();
            Assert.Equal(new[] { "RNC 10", "RNC 20", "RNC 30", "RNC 40", "RNC 50", "RNC 60", "RNC 70" }, labels);
        }

        [Fact]
        public void BandWithoutLevelIsLeftOutOfTheRating()
        {
            var text = File.ReadAllText(Project.Sample(Octave))
                .Replace("\t70.0\t66.0\t60.0\t60.0\t57.0\t54.0\t50.0\t45.0\t", "\t70.0\t66.0\t60.0\t-.-\t50.0\t45.0\t40.0\t35.0\t");
            var viewModel = Rated(StandardFamily.RtaIsoR1996, new StringReader(text));

            Assert.True(double.IsNaN(viewModel.Results[0].Data[7]));
            // Without 1 kHz the 250 Hz band governs: (66 − 12) / 0.93 = 58.1
            Assert.Equal("NR 59", Rating(viewModel));
        }
    }
}
