using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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
            valuesItemsControl.ItemsSource = Enumerable.Range(0, measurement.Data.Length).Select(i =>
            {
                var box = new TextBox { Width = 60, Margin = new Thickness(2) };
                box.SetBinding(TextBox.TextProperty, new Binding($"Data[{i}]"));
                var panel = new StackPanel { Orientation = Orientation.Horizontal };
                panel.Children.Add(new Label { Content = $"{frequencies[i]} Hz", Width = 70 });
                panel.Children.Add(box);
                return panel;
            }).ToArray();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty((DataContext as EditableRt60Measurement)?.Name))
                DialogResult = true;
        }
    }
}
