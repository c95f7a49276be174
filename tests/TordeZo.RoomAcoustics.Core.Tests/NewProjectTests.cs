/*
 * Checks a fresh ISO 3382 project before any import. It expects the RT60 function and result, a
 * 125 m³ room with 150 m² of surface, T1 and T2 as the assignable groups, the report title, no
 * unsaved change and no valid result yet.
 */
using TordeZo.RoomAcoustics.Core;
using Xunit;

namespace TordeZo.RoomAcoustics.Core.Tests
{
    public class NewProjectTests
    {
        [Fact]
        public void NewIso3382ProjectSetsUpReverberationRoomDefaults()
        {
            var viewModel = Project.New(StandardFamily.Rt60Iso3382);

            Assert.Equal(MeasurementFunction.RT60, viewModel.MeasurementFunction);
            Assert.True(viewModel.HasRt60);
            Assert.Equal(ResultType.Rt60, viewModel.ResultType);
            Assert.Equal(125, viewModel.RoomVolume);
            Assert.Equal(150, viewModel.RoomArea);
            Assert.Equal(new[] { Group.T1, Group.T2 }, System.Array.ConvertAll(Blocks.Assignable, b => b.Group));
            Assert.Equal("Reverberation time in accordance with ISO 3382-2:2008", viewModel.GetReportTitle());
            Assert.False(viewModel.HasChanged);
            Assert.False(viewModel.IsValid);
        }
    }
}
