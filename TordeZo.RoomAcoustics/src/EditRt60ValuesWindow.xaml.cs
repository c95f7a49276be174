using System.Linq;
using System.Windows;
using TordeZo.RoomAcoustics.Core;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// Edits the name and the reverberation times of a measurement (EditableRt60Measurement).
    /// </summary>
    public partial class EditRt60ValuesWindow : Window
    {
        public EditRt60ValuesWindow()
        {
            InitializeComponent();
        }

        public bool OneOctave { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is EditableRt60Measurement measurement)) return;
            var frequencies = OneOctave ? Const.OctaveFrequencies : Const.Frequencies;
            valuesItemsControl.ItemsSource = Enumerable.Range(0, measurement.Data.Length)
                .Select(i => AbsorptionCoefficientsWindow.BandBox(frequencies[i], $"Data[{i}]")).ToArray();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Focusing OK commits the value still being edited when Enter closes the dialog.
            ((UIElement)sender).Focus();
            if (!string.IsNullOrEmpty((DataContext as EditableRt60Measurement)?.Name))
                DialogResult = true;
        }
    }
}
