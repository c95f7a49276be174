using System.Windows;
using TordeZo.RoomAcoustics.UI.ViewModels;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// The new-project and project-settings dialog.
    /// </summary>
    public partial class NewWindow : Window
    {
        public NewWindow()
        {
            InitializeComponent();
        }

        public NewWindowViewModel NewWindowViewModel => (NewWindowViewModel)DataContext;

        public void SelectedIndex(int tabIndex)
        {
            tabControl.SelectedIndex = tabIndex;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            NewWindowViewModel.Save();
            DialogResult = true;
        }
    }
}
