using System.Collections.ObjectModel;
using System.Windows;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// Chooses the frequency range of the single value, or the automatic one.
    /// </summary>
    public partial class FrequencyRangeWindow : Window
    {
        public static readonly DependencyProperty FrequenciesProperty = DependencyProperty.Register(nameof(Frequencies), typeof(ObservableCollection<string>), typeof(FrequencyRangeWindow));
        public static readonly DependencyProperty AutoProperty = DependencyProperty.Register(nameof(Auto), typeof(bool), typeof(FrequencyRangeWindow));
        public static readonly DependencyProperty MinIndexProperty = DependencyProperty.Register(nameof(MinIndex), typeof(int), typeof(FrequencyRangeWindow));
        public static readonly DependencyProperty MaxIndexProperty = DependencyProperty.Register(nameof(MaxIndex), typeof(int), typeof(FrequencyRangeWindow));

        public FrequencyRangeWindow()
        {
            InitializeComponent();
        }

        public ObservableCollection<string> Frequencies
        {
            get => (ObservableCollection<string>)GetValue(FrequenciesProperty);
            set => SetValue(FrequenciesProperty, value);
        }

        /// <summary>
        /// When Auto is true, EditFrequenciesRange_Click stores only this flag and leaves the
        /// stored minimum and maximum indices unchanged.
        /// </summary>
        public bool Auto
        {
            get => (bool)GetValue(AutoProperty);
            set => SetValue(AutoProperty, value);
        }

        /// <summary>
        /// MinIndex and MaxIndex are positions in Frequencies, and this window does not keep them
        /// ordered. EditFrequenciesRange_Click reorders them with Math.Min and Math.Max after the
        /// dialog closes.
        /// </summary>
        public int MinIndex
        {
            get => (int)GetValue(MinIndexProperty);
            set => SetValue(MinIndexProperty, value);
        }

        public int MaxIndex
        {
            get => (int)GetValue(MaxIndexProperty);
            set => SetValue(MaxIndexProperty, value);
        }
    }
}
