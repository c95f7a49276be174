using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// Finds materials of the library by name; those with values at the project's resolution are
    /// listed.
    /// </summary>
    public partial class AbsorptionCoefficientsSearchWindow : Window
    {
        private readonly PreferencesViewModel _library = new PreferencesViewModel();

        public AbsorptionCoefficientsSearchWindow()
        {
            InitializeComponent();
            Loaded += (s, e) => NameTextBox_TextChanged(this, null);
        }

        public bool OneOctave { get; set; }

        private void NameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A library material holds octave values in slots 0 … 7 and third-octave values in 9 … 32.
            lstMaterials.ItemsSource = _library.Materials
                .Where(m => m.Name?.IndexOf(nameTextBox.Text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .Where(m => (OneOctave ? Enumerable.Range(0, 8) : Enumerable.Range(9, 24)).Any(i => !double.IsNaN(m[i])))
                .ToList();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (lstMaterials.SelectedItems.Count > 0)
                DialogResult = true;
        }
    }
}
