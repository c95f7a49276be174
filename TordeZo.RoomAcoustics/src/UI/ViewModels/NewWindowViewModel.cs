using System.Collections.Generic;
using System.Linq;
using TordeZo.RoomAcoustics.Core;
using TordeZo.RoomAcoustics.Core.Mvvm;

namespace TordeZo.RoomAcoustics.UI.ViewModels
{
    /// <summary>
    /// The new-project and project-settings dialog: the standard family and the settings template
    /// of its measurement function, taken from and saved to the application settings.
    /// </summary>
    public class NewWindowViewModel : BindableBase
    {
        private StandardFamily _standardFamily;
        private bool _isNew;

        public NewWindowViewModel()
        {
            var text = Properties.Settings.Default.ApplicationSettings;
            ApplicationSettings = string.IsNullOrEmpty(text) ? ApplicationSettings.CreateDefault() : ApplicationSettings.FromString(text);
            _standardFamily = (StandardFamily)Properties.Settings.Default.StandardFamily;
        }

        public ApplicationSettings ApplicationSettings { get; }

        public List<TextProvider<StandardFamily>> Families { get; } = Standards.GetSortedFamilies().Select(f => new TextProvider<StandardFamily>(f, f.ToNumberAndDescription())).ToList();

        /// <summary>
        /// The family can be chosen only for a new project.
        /// </summary>
        public bool IsNew
        {
            get => _isNew;
            set => SetProperty(ref _isNew, value);
        }

        public StandardFamily StandardFamily
        {
            get => _standardFamily;
            set
            {
                if (SetProperty(ref _standardFamily, value))
                    OnPropertyChanged(nameof(Settings));
            }
        }

        public MeasurementFunction MeasurementFunction => StandardFamily.GetMeasurementFunction();

        /// <summary>
        /// The settings template the dialog edits: the one of the family's measurement function.
        /// </summary>
        public ProjectSettings Settings => MeasurementFunction == MeasurementFunction.RTA ? ApplicationSettings.Rta : ApplicationSettings.Rt60;

        public bool SaveAsDefault { get; set; }

        /// <summary>
        /// Starts from the settings of the open project.
        /// </summary>
        public void CopyFrom(StandardFamily standardFamily, ProjectSettings settings, double roomVolume)
        {
            StandardFamily = standardFamily;
            Settings.CopyFrom(settings, false);
            OnPropertyChanged(nameof(Settings));
        }

        /// <summary>
        /// Keeps the family and the templates for the next start, when chosen.
        /// </summary>
        public void Save()
        {
            if (!SaveAsDefault) return;
            Properties.Settings.Default.ApplicationSettings = ApplicationSettings.ToString();
            Properties.Settings.Default.StandardFamily = (int)StandardFamily;
            Properties.Settings.Default.Save();
        }
    }
}
