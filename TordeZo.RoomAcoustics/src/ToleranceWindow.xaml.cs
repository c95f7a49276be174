using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using TordeZo.RoomAcoustics.Core;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// Interaction logic for ToleranceWindow.xaml
    /// </summary>
    public partial class ToleranceWindow : Window
    {
        // Using a DependencyProperty as the backing store for OneOcatve.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OneOctaveProperty =
            DependencyProperty.Register("OneOctave", typeof(bool),
                typeof(ToleranceWindow), new PropertyMetadata(false));

        // Using a DependencyProperty as the backing store for MinRow.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MinRowProperty =
            DependencyProperty.Register("MinRow", typeof(int),
                typeof(ToleranceWindow), new PropertyMetadata(0));

        // Using a DependencyProperty as the backing store for MaxRow.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MaxRowProperty =
            DependencyProperty.Register("MaxRow", typeof(int),
                typeof(ToleranceWindow), new PropertyMetadata(11));

        // Using a DependencyProperty as the backing store for ResultType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ResultTypeProperty =
            DependencyProperty.Register("ResultType", typeof(ResultType),
                typeof(ToleranceWindow), new PropertyMetadata(default(ResultType)));

        // Using a DependencyProperty as the backing store for SaveInPreferences.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SaveInPreferencesProperty =
            DependencyProperty.Register("SaveInPreferences", typeof(bool),
                typeof(ToleranceWindow), new PropertyMetadata(false));

        /// <summary>
        /// Dialog for tolerance settings; the owner sets these properties before showing it and
        /// reads them back afterwards, so the settings survive the dialog closing.
        /// </summary>
        public ToleranceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One row per band of the project's range, with the high and the low value of the set.
        /// Tolerances are kept in third-octave slots; an octave takes the slot of its centre band.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var bands = OneOctave
                ? Enumerable.Range(MinRow, MaxRow - MinRow + 1).Select(k => 3 * k + 1)
                : Enumerable.Range(3 * MinRow, 3 * (MaxRow - MinRow + 1));
            AddRow(string.Empty, new Label { Content = Properties.Resources.Label_High }, new Label { Content = Properties.Resources.Label_Low });
            foreach (var band in bands)
                AddRow($"{Const.Frequencies[band]} Hz", BandBox($"High[{band}]"), BandBox($"Low[{band}]"));
        }

        private static TextBox BandBox(string path)
        {
            var box = new TextBox { Margin = new Thickness(2) };
            box.SetBinding(TextBox.TextProperty, new Binding(path));
            return box;
        }

        private void AddRow(string label, UIElement high, UIElement low)
        {
            var row = bandsGrid.RowDefinitions.Count;
            bandsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var text = new Label { Content = label };
            foreach (var (element, column) in new[] { ((UIElement)text, 0), (high, 1), (low, 2) })
            {
                Grid.SetRow(element, row);
                Grid.SetColumn(element, column);
                bandsGrid.Children.Add(element);
            }
        }

        /// <summary>
        /// Only forwards to the base class; the window handle exists from this point on.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// Plain CLR wrappers around the dependency properties; bindings go through the registered
        /// properties directly, so any logic added to these accessors is skipped by binding.
        /// </summary>
        public bool OneOctave
        {
            get { return (bool)GetValue(OneOctaveProperty); }
            set { SetValue(OneOctaveProperty, value); }
        }

        public int MinRow
        {
            get { return (int)GetValue(MinRowProperty); }
            set { SetValue(MinRowProperty, value); }
        }

        /// <summary>
        /// Defaults to 11 while MinRow defaults to 0, giving a range from 0 to 11 until the owner
        /// sets other values.
        /// </summary>
        public int MaxRow
        {
            get { return (int)GetValue(MaxRowProperty); }
            set { SetValue(MaxRowProperty, value); }
        }

        /// <summary>
        /// Defaults to default(ResultType), the enum member whose value is zero.
        /// </summary>
        public ResultType ResultType
        {
            get { return (ResultType)GetValue(ResultTypeProperty); }
            set { SetValue(ResultTypeProperty, value); }
        }

        public bool SaveInPreferences
        {
            get { return (bool)GetValue(SaveInPreferencesProperty); }
            set { SetValue(SaveInPreferencesProperty, value); }
        }
    }
}
