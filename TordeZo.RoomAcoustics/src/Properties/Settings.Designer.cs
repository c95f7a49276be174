using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using TordeZo.RoomAcoustics.Core;

namespace TordeZo.RoomAcoustics.Properties
{
    /// <summary>
    /// The user settings of Settings.settings.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string ApplicationSettings
        {
            get => (string)this[nameof(ApplicationSettings)];
            set => this[nameof(ApplicationSettings)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Culture
        {
            get => (string)this[nameof(Culture)];
            set => this[nameof(Culture)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Materials
        {
            get => (string)this[nameof(Materials)];
            set => this[nameof(Materials)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Tolerances
        {
            get => (string)this[nameof(Tolerances)];
            set => this[nameof(Tolerances)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string WorkingFolder
        {
            get => (string)this[nameof(WorkingFolder)];
            set => this[nameof(WorkingFolder)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool PrintExtern
        {
            get => (bool)this[nameof(PrintExtern)];
            set => this[nameof(PrintExtern)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool StartUpCheck
        {
            get => (bool)this[nameof(StartUpCheck)];
            set => this[nameof(StartUpCheck)] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int StandardFamily
        {
            get => (int)this[nameof(StandardFamily)];
            set => this[nameof(StandardFamily)] = value;
        }

        [UserScopedSetting]
        public System.Collections.Specialized.StringCollection RecentProjects
        {
            get => (System.Collections.Specialized.StringCollection)this[nameof(RecentProjects)];
            set => this[nameof(RecentProjects)] = value;
        }

        private List<ToleranceDefinitionObject> _tolerancesCache;

        /// <summary>
        /// The tolerance library of Tolerances, read once until RefreshCache.
        /// </summary>
        public IEnumerable<ToleranceDefinitionObject> TolerancesCache => _tolerancesCache ?? (_tolerancesCache = string.IsNullOrEmpty(Tolerances)
            ? new List<ToleranceDefinitionObject>()
            : DataToleranceDefinitionObjectList.Deserialize(Tolerances).Select(x => new ToleranceDefinitionObject(x)).ToList());

        public void RefreshCache()
        {
            _tolerancesCache = null;
        }
    }
}
