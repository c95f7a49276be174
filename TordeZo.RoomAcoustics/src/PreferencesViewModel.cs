/*
 * Holds the editable lists of sound-absorption materials and tolerance definitions that the
 * preferences screen binds to, together with a display type for a selectable language. The
 * constructor rebuilds both collections from serialized strings in the application settings, and
 * Save writes them back the same way, so the two methods round-trip through the same serializer
 * pair. Whatever edits the user makes to the collections in between reach the settings store only
 * when Save is called.
 */
using System.Collections.ObjectModel;
using System.Linq;
using TordeZo.RoomAcoustics.Core;
using TordeZo.RoomAcoustics.Core.Mvvm;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// Pairs a language's display name with its two-letter ISO code.
    /// </summary>
    public class AvailableLocalization
    {
        public string Name { get; set; }

        public string TwoLetterISOLanguageName { get; set; }

        /// <summary>
        /// Returns only Name, so a list control showing this object without a template displays the
        /// language's name rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class PreferencesViewModel : BindableBase
    {
        readonly ObservableCollection<SoundAbsorptionObject> _materials;
        readonly ObservableCollection<ToleranceDefinitionObject> _tolerances;

        /// <summary>
        /// A null or empty settings string is skipped, which leaves that collection empty instead
        /// of handing the deserializer nothing to parse.
        /// </summary>
        public PreferencesViewModel()
        {
            _materials = new ObservableCollection<SoundAbsorptionObject>();

            if (!string.IsNullOrEmpty(Properties.Settings.Default.Materials))
            {
                // Sorts before wrapping, so the list opens ordered by name, then location,
                // manufacturer and description; two materials with the same name fall back to
                // location, and so on down the chain.
                foreach (var dto in DataSoundAbsorptionObjectList.Deserialize(Properties.Settings.Default.Materials).OrderBy(x => x.Name).ThenBy(x => x.Location).ThenBy(x => x.Manufacturer).ThenBy(x => x.Description))
                {
                    Materials.Add(new SoundAbsorptionObject(dto));
                }
            }

            _tolerances = new ObservableCollection<ToleranceDefinitionObject>();

            if (!string.IsNullOrEmpty(Properties.Settings.Default.Tolerances))
            {
                // Tolerances are ordered by measurement first, then by name within each
                // measurement.
                foreach (var dto in DataToleranceDefinitionObjectList.Deserialize(Properties.Settings.Default.Tolerances).OrderBy(x => x.Measurement).ThenBy(x => x.Name))
                {
                    Tolerances.Add(new ToleranceDefinitionObject(dto));
                }
            }
        }
        

        public string CurrentCulture => Properties.Settings.Default.Culture;

        /// <summary>
        /// Serializes the current collection contents, including additions, removals and edits,
        /// back into the two settings strings and persists them.
        /// </summary>
        public void Save()
        {
            Properties.Settings.Default.Materials = DataSoundAbsorptionObjectList.Serialize(Materials.Select(x => x.ToSoundAbsorptionDto));
            Properties.Settings.Default.Tolerances = DataToleranceDefinitionObjectList.Serialize(Tolerances.Select(x => x.ToDataToleranceObject));

            Properties.Settings.Default.Save();
            // Runs only after Save, once the new values are stored.
            Properties.Settings.Default.RefreshCache();
        }

        public ObservableCollection<SoundAbsorptionObject> Materials => _materials;

        public ObservableCollection<ToleranceDefinitionObject> Tolerances => _tolerances;
    }
}
