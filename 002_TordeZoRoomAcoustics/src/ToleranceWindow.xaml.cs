using System;
using System.Windows;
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
