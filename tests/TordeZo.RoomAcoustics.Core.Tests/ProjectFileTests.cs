/*
 * Round-trips projects and library items through their stored forms and checks that content,
 * results and change tracking come back. Save writes a MainViewModel to a byte array, and Reader
 * wraps those bytes for Load or LoadMeasurements, so each test saves one model and opens the bytes
 * in another. Calculated builds the shared fixture: an Eyring reverberation project with assigned
 * groups, a material, people and tolerances. The library tests pass definitions and materials
 * first through their list serializer and then through the XML exchange form, and check the band
 * slots after both.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using TordeZo.RoomAcoustics.Core;
using Xunit;

namespace TordeZo.RoomAcoustics.Core.Tests
{
    public class ProjectFileTests
    {
        private static byte[] Save(MainViewModel viewModel)
        {
            // Disposing the writer flushes it and also closes the MemoryStream; ToArray still
            // returns the written bytes from a closed MemoryStream, so reading the buffer after
            // the inner using works.
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream))
                    viewModel.Save(writer);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Each call wraps the bytes in a new stream at position 0, so one saved file can be read
        /// several times.
        /// </summary>
        private static BinaryReader Reader(byte[] file) => new BinaryReader(new MemoryStream(file));

        /// <summary>
        /// The XML exchange form, written and read back.
        /// </summary>
        private static T ThroughXml<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            var xml = new MemoryStream();
            serializer.WriteObject(xml, value);
            // WriteObject leaves the position at the end, so without rewinding ReadObject would
            // find nothing to read.
            xml.Position = 0;
            return (T)serializer.ReadObject(xml);
        }

        /// <summary>
        /// The measurement ending in "Decay  3 T20" goes to T2 and every other one to T1, and the
        /// first is disabled so the enabled flag must survive the round trip. The ceiling material
        /// built with 25 and the room height of 3 fit the 75 asserted for RoomVolume after loading
        /// (25 × 3).
        /// </summary>
        private static MainViewModel Calculated()
        {
            var viewModel = Project.New(StandardFamily.Rt60Iso3382, s => s.Formula = Formula.Eyring);
            Project.Import(viewModel, "Xxxx_2024-03-05_RT60_000_Report.txt");
            Project.Assign(viewModel, Group.T1, m => !m.Name.EndsWith("Decay  3 T20"));
            Project.Assign(viewModel, Group.T2, m => m.Name.EndsWith("Decay  3 T20"));
            viewModel.Measurements.First().IsEnabled = false;
            viewModel.Client = "Client";
            viewModel.RoomHeight = 3;
            viewModel.AddNewMaterial(new SoundAbsorptionObject("Tile", Locations.Ceiling, "d", 25, "m", "", "", "", 0.7, "C", 0.7, 0.75, Enumerable.Repeat(0.5, 36).ToArray()));
            viewModel.People[Person.A1_2].Number = 4;
            viewModel.Rt60Result = Rt60Result.AVRatio;
            var definition = new ToleranceDefinitionObject { Name = "Limit" };
            // This is octave slot 6 of the definition; after SetTolerances and Load it is read
            // back at slot 19 of Tolerances.High.
            definition.OneOctaveHigh[6] = 1.0;
            viewModel.SetTolerances(definition);
            return viewModel;
        }

        [Fact]
        public void SavedProjectOpensWithTheSameContentAndResults()
        {
            var saved = Calculated();
            var file = Save(saved);
            // Saving clears HasChanged; the opened model must also come out unchanged.
            Assert.False(saved.HasChanged);

            var opened = new MainViewModel();
            opened.Load(Reader(file));

            Assert.Equal(StandardFamily.Rt60Iso3382, opened.StandardFamily);
            Assert.Equal(Formula.Eyring, opened.Settings.Formula);
            Assert.Equal("Client", opened.Client);
            Assert.Equal(75, opened.RoomVolume);
            // Name, group and enabled flag are compared per measurement in order.
            Assert.Equal(saved.Measurements.Select(m => (m.Name, m.Block.Group, m.IsEnabled)), opened.Measurements.Select(m => (m.Name, m.Block.Group, m.IsEnabled)));
            Assert.Equal("Tile", opened.Materials.Single().Name);
            Assert.Equal(4, opened.People[Person.A1_2].Number);
            Assert.Equal(Rt60Result.AVRatio, opened.Rt60Result);
            Assert.Equal("Limit", opened.Tolerances.Name);
            Assert.Equal(1.0, opened.Tolerances.High[19]);
            Assert.Equal(saved.Results[0].Data, opened.Results[0].Data);
            Assert.Equal(saved.Results[1].Data, opened.Results[1].Data);
            Assert.Equal(saved.SingleValues.Single().Value, opened.SingleValues.Single().Value);
            Assert.False(opened.HasChanged);

            opened.View = MainView.Measurements;
            // The second measurement's Copy output must match between the saved and the opened
            // model.
            Assert.Equal(saved.Copy(new[] { saved.Measurements[1] }.ToList()), opened.Copy(new[] { opened.Measurements[1] }.ToList()));
        }

        [Fact]
        public void OpenedRoomCategoryReachesTheView()
        {
            var saved = Project.New(StandardFamily.Rt60Din18041);
            saved.Settings.RoomCategory = RoomCategory.A3;
            var file = Save(saved);

            var opened = Project.New(StandardFamily.Rt60Din18041);
            RoomCategory? heard = null;
            // The handler is attached to the Settings object that exists before Load, so the test
            // passes only if that object raises PropertyChanged while RoomCategory already reads
            // A3.
            opened.Settings.PropertyChanged += (s, e) => heard = opened.Settings.RoomCategory;
            opened.Load(Reader(file));

            // The room category combo binds Settings.RoomCategory and shows what it last heard.
            Assert.Equal(RoomCategory.A3, heard);
        }

        [Fact]
        public void MeasurementsOfAProjectAreImportedIntoAnother()
        {
            var file = Save(Calculated());
            var other = Project.New(StandardFamily.Rt60Din18041);

            // The target is a DIN 18041 project, not the saved ISO 3382 family; LoadMeasurements
            // adds the measurements and returns the added list.
            var imported = other.LoadMeasurements(Reader(file));

            Assert.Equal(3, imported.Count);
            Assert.Equal(3, other.Measurements.Count);
            // Slots 3 and 4 of the T2 decay keep their values, and its group from the saved
            // project comes along.
            Assert.Equal(new[] { 1.2, 0.99 }, imported.Single(m => m.Name.EndsWith("Decay  3 T20")).Data.Skip(3).Take(2));
            Assert.Equal(Group.T2, imported.Single(m => m.Name.EndsWith("Decay  3 T20")).Block.Group);
        }

        [Fact]
        public void SpectraAreNotImportedIntoAReverberationProject()
        {
            var spectrum = Project.New(StandardFamily.RtaIec61260);
            Project.Import(spectrum, "Xxxx_2024-03-05_SLM_001_RTA_Oct_Report.txt");
            var other = Project.New(StandardFamily.Rt60Iso3382);

            // A saved RTA spectrum project is offered to a reverberation project, and
            // LoadMeasurements throws a plain Exception instead of importing.
            var error = Assert.Throws<Exception>(() => other.LoadMeasurements(Reader(Save(spectrum))));
            Assert.Equal("The file holds no reverberation time data.", error.Message);
        }

        [Fact]
        public void FileThatIsNotAProjectIsRefused()
        {
            var viewModel = Project.New(StandardFamily.Rt60Iso3382);
            var text = System.Text.Encoding.UTF8.GetBytes("{\"Version\":1,\"StandardFamily\":0}");

            // UTF-8 text is not the binary project layout, so Load refuses it with
            // ArgumentException.
            var error = Assert.Throws<ArgumentException>(() => viewModel.Load(Reader(text)));
            Assert.Equal("The file is not a project of this version.", error.Message);
        }

        [Fact]
        public void ToleranceDefinitionSurvivesTheLibraryAndItsXml()
        {
            var definition = new ToleranceDefinitionObject { Name = "Limit", ResultType = ResultType.Rt60AVRatio };
            definition.OneOctaveHigh[6] = 1.0;
            definition.OneThirdLow[20] = -2.5;

            var library = DataToleranceDefinitionObjectList.Serialize(new[] { definition.ToDataToleranceObject });
            var fromLibrary = new ToleranceDefinitionObject(DataToleranceDefinitionObjectList.Deserialize(library).Single());
            var fromXml = new ToleranceDefinitionObject(ThroughXml(fromLibrary.ToDataToleranceXml));

            Assert.Equal("Limit", fromXml.Name);
            Assert.Equal(ResultType.Rt60AVRatio, fromXml.ResultType);
            Assert.Equal(1.0, fromXml.OneOctaveHigh[6]);
            Assert.Equal(-2.5, fromXml.OneThirdLow[20]);
            // An unset slot reads back as NaN, so NaN marks an empty band through both the library
            // form and XML.
            Assert.True(double.IsNaN(fromXml.OneThirdLow[19]));

            // A cancelled edit in the library's grid restores the band values.
            fromXml.BeginEdit();
            fromXml.OneOctaveHigh[6] = 2.0;
            // The value changes to 2.0 between BeginEdit and CancelEdit, and the cancel must bring
            // back 1.0.
            fromXml.CancelEdit();
            Assert.Equal(1.0, fromXml.OneOctaveHigh[6]);
        }

        [Fact]
        public void MaterialSurvivesTheLibraryAndItsXmlAndReachesTheProject()
        {
            var values = Enumerable.Repeat(double.NaN, 36).ToArray();
            // A library material holds the octave values (63 Hz … 8 kHz) in slots 0 … 7 and the
            // third-octave values in their own slots 9 … 32.
            values[3] = 0.7;
            values[19] = 0.6;
            values[21] = 0.9;
            var material = new SoundAbsorptionObject("Tile", Locations.Wall, "d", 10, "m", "200 mm", "15 mm", "web", 0.7, "C", 0.7, 0.75, values);

            var library = DataSoundAbsorptionObjectList.Serialize(new[] { material.ToSoundAbsorptionDto });
            var fromLibrary = new SoundAbsorptionObject(DataSoundAbsorptionObjectList.Deserialize(library).Single());
            var fromXml = new SoundAbsorptionObject(ThroughXml(fromLibrary.ToSoundAbsorptionXml));

            Assert.Equal(("Tile", Locations.Wall, "200 mm", 0.75), (fromXml.Name, fromXml.Location, fromXml.Distance, fromXml.Nrc));
            Assert.Equal(new[] { 0.7, 0.6, 0.9 }, new[] { fromXml[3], fromXml[19], fromXml[21] });
            // A copy keeps its own band values.
            new SoundAbsorptionObject(fromXml)[3] = 0.1;
            Assert.Equal(0.7, fromXml[3]);

            var viewModel = Project.New(StandardFamily.Rt60Iso3382);
            var target = new SoundAbsorptionObject();
            // With the project's resolution, the octave value 0.7 from slot 3 lands in slot 19,
            // while the third-octave 0.9 in slot 21 is not carried over and that slot stays NaN.
            fromXml.CopyValuesTo(target, viewModel.Settings.Resolution);
            viewModel.AddNewMaterial(target);
            Assert.Equal(0.7, viewModel.Materials.Single()[19]);
            Assert.True(double.IsNaN(viewModel.Materials.Single()[21]));
        }
    }
}
