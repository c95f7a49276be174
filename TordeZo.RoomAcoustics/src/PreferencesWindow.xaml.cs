using System.Globalization;
using System.Windows;
using TordeZo.RoomAcoustics.Core;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// The material and tolerance libraries, and the language of the program.
    /// </summary>
    public partial class PreferencesWindow : Window
    {
        private readonly PreferencesViewModel _viewModel = new PreferencesViewModel();

        public PreferencesWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
            // The entry with an empty code stands for the installed UI language. A null or empty
            // Culture selects it, since both become an empty string.
            languageComboBox.ItemsSource = new[]
            {
                new AvailableLocalization { Name = CultureInfo.InstalledUICulture.NativeName, TwoLetterISOLanguageName = string.Empty },
                new AvailableLocalization { Name = "English", TwoLetterISOLanguageName = "en" }
            };
            languageComboBox.SelectedValue = _viewModel.CurrentCulture ?? string.Empty;
        }

        /// <summary>
        /// The language was changed, which takes effect at the next start.
        /// </summary>
        public bool RestartRequired { get; private set; }

        private void DeleteMaterial_Click(object sender, RoutedEventArgs e)
        {
            // With no selection, or an item of another type, nothing is removed.
            if (materialsListBox.SelectedItem is SoundAbsorptionObject material)
                _viewModel.Materials.Remove(material);
        }

        private void DeleteTolerance_Click(object sender, RoutedEventArgs e)
        {
            if (tolerancesListBox.SelectedItem is ToleranceDefinitionObject tolerance)
                _viewModel.Tolerances.Remove(tolerance);
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            var culture = (string)languageComboBox.SelectedValue ?? string.Empty;
            // Null and empty count as the same choice, so only a real change of language asks for
            // a restart.
            RestartRequired = culture != (_viewModel.CurrentCulture ?? string.Empty);
            Properties.Settings.Default.Culture = culture;
            _viewModel.Save();
            DialogResult = true;
        }
    }
}
