using System.Collections.Generic;
using Newtonsoft.Json;
using TordeZo.RoomAcoustics.Core.Mvvm;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// The settings of one project, saved with it. The application keeps one set per measurement
    /// function as the template of new projects (ApplicationSettings).
    /// </summary>
    public class ProjectSettings : BindableBase
    {
        private RoomCategory _roomCategory;

        public Resolution Resolution { get; set; }
        public Unit Unit { get; set; }
        public Weighting Weighting { get; set; }
        public Level Level { get; set; }
        /// <summary>
        /// Raises its change, so that the room category combo follows New, Open and the settings.
        /// </summary>
        public RoomCategory RoomCategory
        {
            get => _roomCategory;
            set => SetProperty(ref _roomCategory, value);
        }
        public RoomGeometry RoomGeometry { get; set; }
        public SpecimenType SpecimenType { get; set; }
        public Formula Formula { get; set; }
        public PredBasedOn PredBasedOn { get; set; }
        public Mapping Mapping { get; set; }
        public List<Rt60MethodEnabled> Rt60MethodEnabledList { get; set; }

        /// <summary>
        /// Octave indices (0 = 8 Hz … 11 = 16 kHz) of the project's frequency range.
        /// </summary>
        public int MinOctaveIndex { get; set; }
        public int MaxOctaveIndex { get; set; }

        /// <summary>
        /// The frequency range as band indices in the project's resolution: whole octaves, so a
        /// third-octave range runs from the lower band of the first octave to the upper band of the
        /// last.
        /// </summary>
        [JsonIgnore]
        public int MinFrequencyIndex => Resolution == Resolution.OneThirdOctave ? 3 * MinOctaveIndex : MinOctaveIndex;

        [JsonIgnore]
        public int MaxFrequencyIndex => Resolution == Resolution.OneThirdOctave ? 3 * MaxOctaveIndex + 2 : MaxOctaveIndex;

        public double MinRta { get; set; }
        public double MaxRta { get; set; }
        public double MinRt60 { get; set; }
        public double MaxRt60 { get; set; }
        public double MinDelta { get; set; }
        public double MaxDelta { get; set; }
        public double MinAVRatio { get; set; }
        public double MaxAVRatio { get; set; }
        public double MinResultGb50371 { get; set; }
        public double MaxResultGb50371 { get; set; }
        public double MinResultGb50526 { get; set; }
        public double MaxResultGb50526 { get; set; }
        public double MaxArea { get; set; }

        public bool UsingStandards { get; set; }
        public bool HideEquipment { get; set; }
        public string TestInstitute { get; set; }
        public byte[] Signature { get; set; }
        public byte[] Logo { get; set; }
        public bool AlignTitleToTheLeft { get; set; }

        public static ProjectSettings CreateDefault()
        {
            return new ProjectSettings
            {
                Resolution = Resolution.OneOctave,
                Unit = Unit.Metric,
                Weighting = Weighting.ZWeighting,
                Level = Level.Leq,
                RoomCategory = RoomCategory.A1,
                RoomGeometry = RoomGeometry.RectangularShape,
                SpecimenType = SpecimenType.PlaneAbsorber,
                Formula = Formula.Sabine,
                PredBasedOn = PredBasedOn.Measurement,
                Mapping = Mapping.CreateDefault(),
                Rt60MethodEnabledList = Rt60MethodsList.CreateDefault(),
                MinOctaveIndex = 1,
                MaxOctaveIndex = 11,
                MinRta = 0,
                MaxRta = 120,
                MinRt60 = 0,
                MaxRt60 = 3,
                MinDelta = -10,
                MaxDelta = 10,
                MinAVRatio = 0,
                MaxAVRatio = 1,
                MinResultGb50371 = -20,
                MaxResultGb50371 = 10,
                MinResultGb50526 = -30,
                MaxResultGb50526 = 10,
                MaxArea = 10,
                UsingStandards = true,
                TestInstitute = string.Empty
            };
        }

        /// <summary>
        /// Takes over the settings of source. From a template (the application settings or the
        /// settings dialog) the project keeps its own room category, which the project chooses
        /// from its standard's list; a saved or loaded project takes it too.
        /// </summary>
        public void CopyFrom(ProjectSettings source, bool fromTemplate)
        {
            Resolution = source.Resolution;
            Unit = source.Unit;
            Weighting = source.Weighting;
            Level = source.Level;
            if (!fromTemplate)
                RoomCategory = source.RoomCategory;
            RoomGeometry = source.RoomGeometry;
            SpecimenType = source.SpecimenType;
            Formula = source.Formula;
            PredBasedOn = source.PredBasedOn;
            if (Mapping == null)
                Mapping = Mapping.CreateDefault();
            Mapping.CopyFrom(source.Mapping);
            Rt60MethodEnabledList = Rt60MethodsList.CopyFrom(source.Rt60MethodEnabledList);
            MinOctaveIndex = source.MinOctaveIndex;
            MaxOctaveIndex = source.MaxOctaveIndex;
            MinRta = source.MinRta;
            MaxRta = source.MaxRta;
            MinRt60 = source.MinRt60;
            MaxRt60 = source.MaxRt60;
            MinDelta = source.MinDelta;
            MaxDelta = source.MaxDelta;
            MinAVRatio = source.MinAVRatio;
            MaxAVRatio = source.MaxAVRatio;
            MinResultGb50371 = source.MinResultGb50371;
            MaxResultGb50371 = source.MaxResultGb50371;
            MinResultGb50526 = source.MinResultGb50526;
            MaxResultGb50526 = source.MaxResultGb50526;
            MaxArea = source.MaxArea;
            UsingStandards = source.UsingStandards;
            HideEquipment = source.HideEquipment;
            TestInstitute = source.TestInstitute;
            Signature = source.Signature;
            Logo = source.Logo;
            AlignTitleToTheLeft = source.AlignTitleToTheLeft;
        }
    }

    /// <summary>
    /// The application's templates for new projects, one per measurement function, kept as text
    /// in the application settings.
    /// </summary>
    public class ApplicationSettings
    {
        public ProjectSettings Rta { get; set; }
        public ProjectSettings Rt60 { get; set; }

        public static ApplicationSettings CreateDefault()
        {
            var rt60 = ProjectSettings.CreateDefault();
            // 63 Hz to 8 kHz
            rt60.MinOctaveIndex = 3;
            rt60.MaxOctaveIndex = 10;
            return new ApplicationSettings { Rta = ProjectSettings.CreateDefault(), Rt60 = rt60 };
        }

        public static ApplicationSettings FromString(string text)
        {
            return JsonConvert.DeserializeObject<ApplicationSettings>(text);
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// A copy of the template for the measurement function, for a new project.
        /// </summary>
        public ProjectSettings CopyTo(MeasurementFunction measurementFunction)
        {
            var settings = ProjectSettings.CreateDefault();
            settings.CopyFrom(measurementFunction == MeasurementFunction.RTA ? Rta : Rt60, false);
            return settings;
        }
    }
}
