using System.Windows;

namespace TordeZo.RoomAcoustics
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            // Builds the window from its XAML; the window has no other code.
            InitializeComponent();
        }
    }
}
