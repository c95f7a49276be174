using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TordeZo.RoomAcoustics.Core;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// Edits a material: its data and its sound absorption coefficient per band.
    /// </summary>
    public partial class AbsorptionCoefficientsWindow : Window
    {
        public AbsorptionCoefficientsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Octave bands (63 Hz … 8 kHz) instead of third-octave bands (50 Hz … 10 kHz).
        /// </summary>
        public bool OneOctave { get; set; }

        public bool SaveInPreferences { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            bandsItemsControl.ItemsSource = BandBoxes(OneOctave);
        }

        /// <summary>
        /// A labelled box per band, bound to the band's slot in the material's values.
        /// </summary>
        internal static StackPanel[] BandBoxes(bool oneOctave)
        {
            var bands = oneOctave ? Enumerable.Range(0, 8).Select(i => 9 + 3 * i + 1) : Enumerable.Range(9, 24);
            return bands.Select(i => BandBox(Const.Frequencies[i], $"[{i}]")).ToArray();
        }

        /// <summary>
        /// A box for the value of one band, with the band's frequency beside it.
        /// </summary>
        internal static StackPanel BandBox(double frequency, string path)
        {
            var box = new TextBox { Width = 60, Margin = new Thickness(2) };
            box.SetBinding(TextBox.TextProperty, new Binding(path));
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new Label { Content = $"{frequency} Hz", Width = 70 });
            panel.Children.Add(box);
            return panel;
        }
    }
}
