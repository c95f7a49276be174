/*
 * Checks the room-category limits of the reverberation calculation against hand-worked numbers.
 * Each case imports the sample report into the default 125 m³ room and assigns its decays to T1.
 * The tests then read the target band drawn on the results chart, the measured and predicted
 * times, the A/V limit of the Rt60Asra37 office category and the volume warning of the
 * Rt60OeNormB81153 Music category.
 */
using System;
using System.Linq;
using TordeZo.RoomAcoustics.Core;
using Xunit;

namespace TordeZo.RoomAcoustics.Core.Tests
{
    public class Din18041Tests
    {
        /// <summary>
        /// The default 5 × 5 × 5 m room (125 m³) with the sample decays as T1, in the category
        /// chosen as the room category list does.
        /// </summary>
        private static MainViewModel Room(StandardFamily family, RoomCategory category)
        {
            var viewModel = Project.New(family);
            Project.Import(viewModel, "Xxxx_2024-03-05_RT60_000_Report.txt");
            Project.Assign(viewModel, Group.T1);
            viewModel.Settings.RoomCategory = category;
            viewModel.Calculate();
            return viewModel;
        }

        private static (double Low, double High) Band(MainViewModel viewModel, int octave)
        {
            // The chart holds one AreaSeries for the target band: Points carries its lower limits
            // and Points2 its upper ones, both indexed by octave band, so 3 is 63 Hz and 6 is 500
            // Hz.
            var band = viewModel.ResultsChart.Series.OfType<OxyPlot.Series.AreaSeries>().Single();
            return (band.Points[octave].Y, band.Points2[octave].Y);
        }

        [Fact]
        public void Din18041TargetTimeAndBandFollowTheVolume()
        {
            var viewModel = Room(StandardFamily.Rt60Din18041, RoomCategory.A3);
            Assert.Equal(RoomCategory.A1, viewModel.RoomCategories.First());
            Assert.True(viewModel.IsValid, viewModel.Message);
            Assert.Equal(string.Empty, viewModel.Message);

            // T_soll = 0.32·lg 125 − 0.17 = 0.501 s; 63 Hz 0.5 … 1.7, 500 Hz 0.8 … 1.2 times that
            const double target = 0.32 * 2.0969100130080562 - 0.17;
            Assert.Equal((0.5 * target, 1.7 * target), Band(viewModel, 3));
            Assert.Equal((0.8 * target, 1.2 * target), Band(viewModel, 6));
            Assert.Equal(double.NaN, Band(viewModel, 11).High);
            // Results[0] is the measured T1 series; the single value 0.76 s equals the mean of
            // 0.80 s at 500 Hz and 0.72 s at 1 kHz.
            Assert.Equal(0.80, viewModel.Results[0].Data[6], 3);
            Assert.Equal(0.76, viewModel.SingleValues.Single().Value, 3);
        }

        [Fact]
        public void PersonsAddTheirAbsorptionToThePrediction()
        {
            var viewModel = Room(StandardFamily.Rt60Din18041, RoomCategory.A3);
            // No Calculate follows: changing the number of persons alone has to refresh the
            // prediction in Results[1].
            viewModel.People[Person.A1_1].Number = 10;

            // 0.16·125 / (25 m² of the room at T1 = 0.80 s + 10 · 0.55 m²) at 500 Hz
            Assert.Equal(0.16 * 125 / (25 + 5.5), viewModel.Results[1].Data[6], 4);
        }

        [Fact]
        public void AsrOfficeHasAMaximumTimeAndAMinimumRatio()
        {
            var viewModel = Room(StandardFamily.Rt60Asra37, RoomCategory.OfficeMulti);
            // No lower limit: the chart fills the band down to its edge.
            Assert.Equal((-200, 0.6), Band(viewModel, 6));
            Assert.Equal(double.NaN, Band(viewModel, 4).High);

            // The A/V ratio turns the 0.6 s maximum into a minimum through A/V = 0.16 / T: 0.16 /
            // 0.6 = 0.267 per metre, checked at index 8, 2 kHz.
            viewModel.Rt60Result = Rt60Result.AVRatio;
            Assert.Equal(0.16 / 0.6, Band(viewModel, 8).Low, 10);
        }

        [Fact]
        public void VolumeOutsideTheCategoryIsWarnedAbout()
        {
            var viewModel = Project.New(StandardFamily.Rt60OeNormB81153);
            Project.Import(viewModel, "Xxxx_2024-03-05_RT60_000_Report.txt");
            Project.Assign(viewModel, Group.T1);
            viewModel.Settings.RoomCategory = RoomCategory.Music;
            // Only the length changes, so with the default 5 m width and height the room is 20 · 5
            // · 5 = 500 m³, inside the Music range; widening it to 20 m gives 2000 m³, above the
            // maximum, and the message follows at once without Calculate.
            viewModel.RoomLength = 20;

            Assert.Equal(500, viewModel.RoomVolume);
            Assert.Equal(string.Empty, viewModel.Message);
            viewModel.RoomWidth = 20;
            Assert.Equal(2000, viewModel.RoomVolume);
            Assert.Equal("The room volume is greater than the maximum of the room category.", viewModel.Message);
        }
    }
}
