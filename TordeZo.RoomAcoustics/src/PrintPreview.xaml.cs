/*
 * Code-behind for a preview control that shows the report, prints it and exports it to XPS. One
 * PrintDialog instance lives as long as the control and supplies the page size every time, so a
 * printer picked for printing also shapes later previews and exports. GeneratePreview must run
 * before the button handlers, because they use the view model it stores. Closing raises GoBack and
 * leaves navigation to whoever listens.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using TordeZo.RoomAcoustics.Core;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// Interaction logic for PrintPreview.xaml
    /// </summary>
    public partial class PrintPreview : UserControl
    {
        private readonly PrintDialog _printDialog;
        /// <summary>
        /// Set only by GeneratePreview; until then the print and export buttons pass null to the
        /// print engine.
        /// </summary>
        private MainViewModel _dataContext;

        public PrintPreview()
        {
            _printDialog = new PrintDialog();

            InitializeComponent();
        }

        public void GeneratePreview(MainViewModel dataContext)
        {
            _dataContext = dataContext;
            Viewer.Document = PrintEngine.GenerateDocument(_printDialog, dataContext);
            // Uses the page count as the number of pages across, so the whole document is laid out
            // side by side; a three-page report shows three pages in one row.
            DocumentViewer.FitToMaxPagesAcrossCommand.Execute(Viewer.Document.DocumentPaginator.PageCount, Viewer);
        }

        /// <summary>
        /// Uses the view model passed in rather than the stored one, so it can print without a
        /// preview having been generated.
        /// </summary>
        public void Print(MainViewModel dataContext)
        {
            if (_printDialog.ShowDialog() == true)
            {
                PrintEngine.Print(dataContext, _printDialog);
            }
        }

        private void PrintButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (_printDialog.ShowDialog() == true)
            {
                PrintEngine.Print(_dataContext, _printDialog);
            }
        }

        private void ExportButton_OnClick(object sender, RoutedEventArgs e)
        {
            ExportXps(_dataContext);
        }

        public void ExportXps(MainViewModel dataContext)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            saveFileDialog.Filter = $"{Properties.Resources.PrintPreview_DialogSaveFile}|*.xps";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.OverwritePrompt = true;

            // Nothing is written when the save dialog is cancelled.
            if (saveFileDialog.ShowDialog() == true)
            {
                PrintEngine.ExportXps(dataContext, saveFileDialog.FileName, _printDialog);

                // open the newly created file
                try
                {
                    // Starts a process on the saved file name so the system can open it; an error
                    // here is shown in a dialog, and the exported file stays in place.
                    Process explorer = new Process();
                    explorer.StartInfo.FileName = saveFileDialog.FileName;
                    explorer.Start();
                }
                catch (Exception ex)
                {
                    TaskDialog.Show(ex.Message, string.Empty, string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                }
            }
        }

        public event EventHandler GoBack;

        protected void NotifyGoBack()
        {
            // Copying the handler to a local first means a subscriber removed on another thread
            // between the check and the call cannot cause a null invocation.
            var handler = GoBack;
            handler?.Invoke(this, new EventArgs());
        }

        private void Close_OnClick(object sender, RoutedEventArgs e)
        {
            NotifyGoBack();
        }
    }
}
