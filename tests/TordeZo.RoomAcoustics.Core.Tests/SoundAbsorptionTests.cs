/*
 * Tests reverberation room absorption: ISO 354 and ASTM C423 results from T1 and T2 decays, the
 * rating strings, a weighted coefficient lying exactly on a class limit, a zero specimen area and
 * a missing T2. Measured builds each project from synthetic third-octave reports, and Rating joins
 * the values of the single rating.
 */
using System;
using System.Linq;
using TordeZo.RoomAcoustics.Core;
using Xunit;

namespace TordeZo.RoomAcoustics.Core.Tests
{
    public class SoundAbsorptionTests
    {
        /// <summary>
        /// A reverberation room of 200 m³ with a 10 m² plane specimen; T1 5 s empty, T2 with the
        /// specimen. The file names carry the nicknames T1 and T2, which assigns the decays.
        /// </summary>
        private static MainViewModel Measured(StandardFamily family, Func<int, double> t2, double specimenArea = 10)
        {
            var viewModel = Project.New(family);
            viewModel.RoomVolume = 200;
            viewModel.SpecimenArea = specimenArea;
            Project.Import(viewModel, "T1 empty", Project.Rt60ThirdOctaveReport(b => 5.0));
            Project.Import(viewModel, "T2 specimen", Project.Rt60ThirdOctaveReport(t2));
            return viewModel;
        }

        private static string Rating(MainViewModel viewModel) => string.Join(" ", viewModel.RatingValues.Single().Lines.Select(l => l.Value));

        [Fact]
        public void Iso354GivesAbsorptionAreaAndCoefficient()
        {
            var viewModel = Measured(StandardFamily.Rt60Iso354, b => 2.5);

            Assert.Equal(new[] { Group.T1, Group.T2 }, viewModel.Measurements.Select(m => m.Block.Group).OrderBy(g => g));
            Assert.True(viewModel.IsValid, viewModel.Message);
            // A_T = 55.3·200·(1/(343·2.5) − 1/(343·5)) = 6.449 m², α_s = A_T / 10 m²
            Assert.Equal(0.64, viewModel.Results[2].Data[19]);
            Assert.Equal(0.65, viewModel.Results[3].Data[19]);
            Assert.Equal("α_{s}", viewModel.GetYAxisTitle());
            Assert.Equal("α_{w} = 0.65 Class C", Rating(viewModel));
        }

        [Fact]
        public void AstmC423GivesCoefficientNrcAndSaa()
        {
            var viewModel = Measured(StandardFamily.Rt60AstmC423, b => 2.5);

            // A = 0.921·200·(60/2.5 − 60/5)/343.24 = 6.440 m²
            Assert.Equal(0.64, viewModel.Results[2].Data[19]);
            // This family has no fourth result row.
            Assert.Null(viewModel.Results[3]);
            Assert.Equal("NRC = 0.65 SAA = 0.64", Rating(viewModel));
        }

        [Fact]
        public void WeightedCoefficientOnAClassLimitGetsThatClass()
        {
            // α_p 0.10 / 0.20 / 0.30 / 0.35 / 0.35 at 250 Hz … 4 kHz gives α_w = 0.30 exactly.
            var practical = new[] { 0.10, 0.20, 0.30, 0.35, 0.35 };
            // With T1 = 5 s, 1/T1 = 0.2, so T2 = 1/(0.2 + α/k) makes the measured coefficient
            // equal α in each band. (b − 15)/3, clamped to 0 … 4, maps slots 16, 19, 22, 25 and 28
            // onto the five values; slot 22 gives (22 − 15)/3 = 2 and so 0.30.
            const double k = 55.3 * 200 / (343.0 * 10);
            var viewModel = Measured(StandardFamily.Rt60Iso354, b => 1 / (0.2 + practical[Math.Min(Math.Max((b - 15) / 3, 0), 4)] / k));

            Assert.Equal("α_{w} = 0.30 Class D", Rating(viewModel));
        }

        [Fact]
        public void SpecimenAreaOfZeroGivesAnInfiniteCoefficient()
        {
            var viewModel = Measured(StandardFamily.Rt60Iso354, b => 2.5, specimenArea: 0);

            Assert.True(viewModel.IsValid);
            // A_T divided by an area of 0 gives positive infinity, and the project still counts as
            // valid.
            Assert.True(double.IsPositiveInfinity(viewModel.Results[2].Data[19]));
        }

        [Fact]
        public void WithoutT2TheProjectAsksForIt()
        {
            var viewModel = Project.New(StandardFamily.Rt60Iso354);
            Project.Import(viewModel, "T1 empty", Project.Rt60ThirdOctaveReport(b => 5.0));

            // With only T1 present the project is invalid, and its message names the empty group.
            Assert.False(viewModel.IsValid);
            Assert.Equal("Not enough measurements in T2.", viewModel.Message);
        }
    }
}
