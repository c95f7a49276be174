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
            // Focusing OK commits the text box still being edited when Enter closes the dialog.
            ((UIElement)sender).Focus();
            NewWindowViewModel.Save();
            DialogResult = true;
        }

        /// <summary>
        /// The report's logo and signature: a picture file chosen by the user; a cancelled choice
        /// keeps the current one.
        /// </summary>
        private void ChangeLogo_Click(object sender, RoutedEventArgs e)
        {
            NewWindowViewModel.Settings.Logo = UI.Utilities.GetImage() ?? NewWindowViewModel.Settings.Logo;
        }

        private void ChangeSignature_Click(object sender, RoutedEventArgs e)
        {
            NewWindowViewModel.Settings.Signature = UI.Utilities.GetImage() ?? NewWindowViewModel.Settings.Signature;
        }
    }
}
