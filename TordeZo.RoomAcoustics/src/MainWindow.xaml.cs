using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TordeZo.RoomAcoustics.UI;
using TordeZo.RoomAcoustics.Properties;
using TordeZo.RoomAcoustics.Reporting;
using TordeZo.RoomAcoustics.UI.ViewModels;

namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Static so the start-up check runs once per process, even when a new MainWindow is
        /// created; a manual check also sets it.
        /// </summary>
        private static bool _alreadyCheckedSoftware;

        /// <summary>
        /// BindWindowCommands must run after InitializeComponent, since MainView is created there.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            MainView.BindWindowCommands(this);
            RefreshApplicationTitle();
        }

        /// <summary>
        /// ApplicationTitle (Name + Version).
        /// </summary>
        public static string ApplicationTitle
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly();
                var assemblyName = assembly.GetName();
                var assemblyTitleAttributes =
                    assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);

                // Falls back to the assembly name when there is no AssemblyTitle attribute or its
                // title is empty.
                var title = assemblyName.Name;
                if (assemblyTitleAttributes.Length > 0)
                {
                    var assemblyTitleAttribute = (AssemblyTitleAttribute)assemblyTitleAttributes[0];
                    if (assemblyTitleAttribute.Title.Length > 0) title = assemblyTitleAttribute.Title;
                }

                var assemblyVersion = assemblyName.Version;

                return title + @" v" + assemblyVersion.Major + @"." + assemblyVersion.Minor;
            }
        }


        /// <summary>
        /// Creates the Main-Window-Title
        /// </summary>
        private void RefreshApplicationTitle()
        {
            if (MainView.CurrentProject == null)
            {
                this.Title = ApplicationTitle;
            }
            else
            {
                // The extension is dropped, so a project named "Hall.xyz" gives "Hall - " followed
                // by the application title.
                this.Title = Path.GetFileNameWithoutExtension(MainView.CurrentProject.Name) + " - " + ApplicationTitle;                
            }            
        }

        private void MainView_CurrentProjectChanged(object sender, EventArgs e)
        {
            RefreshApplicationTitle();
        }

        /// <summary>
        /// At window load, if the start up check is set, a start up verification is made.
        /// </summary>
        /// <param name="sender">Window object</param>
        /// <param name="e">Loaded event</param>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Check for updates at each start up
            try
            {
                // The flag is checked first, so turning the option off skips the network call
                // entirely.
                if (Settings.Default.StartUpCheck && !_alreadyCheckedSoftware)
                {
                    var webFile = await WebContentFacade.CheckForUpdates();
                    // Compared with true, so a null result counts as "no new version".
                    if (webFile.NewVersionAvailable==true)
                    {
                        var updater = new UpdaterWindow { Owner = this };
                        // Returning here leaves _alreadyCheckedSoftware unset, so a later load of
                        // a window would check again.
                        if (!(updater.DataContext is UpdaterDataContext dataContext)) return;
                        // These settings put the updater dialog straight into its checked state
                        // with the result already fetched, so the dialog shows it without checking
                        // again.
                        dataContext.StaticLoadData = true;
                        dataContext.State = State.Checked;
                        dataContext.WebFile = webFile;
                        dataContext.CheckAtStartUp = Settings.Default.StartUpCheck;
                        updater.ShowDialog();
                        // The dialog can change the start-up preference, so it is read back and
                        // saved after it closes.
                        Settings.Default.StartUpCheck = dataContext.CheckAtStartUp;
                        Settings.Default.Save();
                    }
                    // Set only when the check completes; on an exception the flag stays false.
                    _alreadyCheckedSoftware = true;
                }
            }
            catch (Exception)
            {
                //We don't mind.
            }
        }


        /// <summary>
        /// Verification for updates.
        /// </summary>
        /// <param name="sender">ExecutedRoutedEventHandler (for CommandBinding).</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void CheckForUpdates_Executed(object sender, ExecutedRoutedEventArgs e)
        {
                var updater = new UpdaterWindow { Owner = this };
                // The start-up preference is passed in and read back after the dialog so that the
                // user can change it here as well.
                if (!(updater.DataContext is UpdaterDataContext dataContext)) return;
                dataContext.CheckAtStartUp = Settings.Default.StartUpCheck;
                updater.ShowDialog();
                Settings.Default.StartUpCheck = dataContext.CheckAtStartUp;
                Settings.Default.Save();
                // A manual check in this session stops the start-up check from running again when
                // a later window loads.
                _alreadyCheckedSoftware = true;
        }

        /// <summary>
        /// Closes the application
        /// </summary>
        /// <param name="sender">ExecutedRoutedEventHandler (for CommandBinding).</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns to the edit view
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">EventArgs</param>
        private void PrintPreview_OnGoBack(object sender, EventArgs e)
        {
            PrintPreview.Visibility = Visibility.Collapsed;
            MainView.Visibility = Visibility.Visible;
            //clear focus to avoid enabling print button for keyboard
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(
                    () =>
                    {
                        UI.Utilities.ClearFocus(PrintPreview);
                        Focus();
                    }
                )
            );
        }

        /// <summary>
        /// Print/Print Preview
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="showPreview">True: Show Print-Preview; False: Print report</param>
        private void MainView_GoPrint(object sender, bool showPreview)
        {
            if (showPreview)
            {
                // Disabling the window blocks input while the preview is built on the dispatcher.
                IsEnabled = false;
                MainView.txtStatus.Text = Properties.Resources.Status_GeneratingPreview;
                // Queued at Background priority so the status text renders before the slow preview
                // generation starts.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(GeneratePreview));                
            }
            else
            {
                PrintPreview.Print(MainView.MainViewModel);
            }
        }
        
        private void GeneratePreview()
        {
            // The preview is generated before the views are swapped, so the edit view stays
            // visible until it is ready.
            PrintPreview.GeneratePreview(MainView.MainViewModel);
            MainView.Visibility = Visibility.Collapsed;
            MainView.txtStatus.Text = string.Empty;
            IsEnabled = true;
            PrintPreview.Visibility = Visibility.Visible;            
        }

        /// <summary>
        /// MainWindow Closing Event
        /// </summary>
        /// <param name="sender">Window object</param>
        /// <param name="e">CancelEventArgs</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Restored first so that a save prompt from ContinueAfterSaveChanges appears in a
            // visible window.
            if (WindowState==WindowState.Minimized) WindowState=WindowState.Normal;

            if (PrintPreview.Visibility == Visibility.Visible)
            {
                // While the preview is showing, closing only returns to the edit view; a second
                // close is needed to exit.
                PrintPreview_OnGoBack(sender,EventArgs.Empty);
                e.Cancel = true;
            }
            else if (MainView.Visibility == Visibility.Visible)
            {
                // The close is cancelled when the user aborts the unsaved-changes prompt.
                e.Cancel = !MainView.ContinueAfterSaveChanges();
            }
        }

        /// <summary>
        /// Open preferences window
        /// </summary>
        /// <param name="sender">ExecutedRoutedEventHandler (for CommandBinding).</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void Preferences_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var window = new PreferencesWindow { Owner = this };

            if (window.ShowDialog() == true)
            {
                // Runs only when the preferences dialog is confirmed, so nicknames are refreshed
                // only after a possible change.
                MainView.RefreshBlockNicknames();

                if(window.RestartRequired)
                    if (TaskDialog.Show(Properties.Resources.Text_ApplicationMustBeRestarted, Properties.Resources.Text_ExitNow, string.Empty, string.Empty,
                            null, MessageBoxButton.YesNo, MessageBoxResult.Yes, CustomDialogIcons.Question, CustomDialogIcons.None) ==
                        MessageBoxResult.Yes)
                    {
                        // The restart starts a new process from the same executable before
                        // shutting this one down.
                        Process.Start(Application.ResourceAssembly.Location);
                        Application.Current.Shutdown();
                    }
            }
        }

        /// <summary>
        /// Handles controls state at the "New" event.
        /// </summary>
        /// <param name="sender">ExecutedRoutedEventHandler (for CommandBinding).</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void New_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // File commands are ignored while the print preview is showing.
            if (MainView.Visibility == Visibility.Visible)
            {
                MainView.New();
            }
        }

        /// <summary>
        /// Handles controls state at the "Save" event.
        /// </summary>
        /// <param name="sender">ExecutedRoutedEventHandler (for CommandBinding).</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void Save_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MainView.Visibility == Visibility.Visible)
            {
                MainView.Save(false);
            }
        }

        /// <summary>
        /// Handles controls state at the "Save As" event.
        /// </summary>
        /// <param name="sender">ExecutedRoutedEventHandler (for CommandBinding).</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void SaveAs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MainView.Visibility == Visibility.Visible)
            {                
                MainView.Save(true);
            }
        }

        /// <summary>
        /// Opens an existing project file
        /// </summary>
        /// <param name="sender">ExecutedRoutedEventHandler (for CommandBinding).</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void Open_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (MainView.Visibility == Visibility.Visible)
            {
                MainView.Open(e.Parameter);
            }
        }

        /// <summary>
        /// Opens the About Dialog
        /// </summary>
        /// <param name="sender">ExecutedRoutedEventHandler (for CommandBinding).</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void About_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var window = new AboutWindow { Owner = this };
            window.ShowDialog();
        }

        /// <summary>
        ///  Opens local manual
        /// </summary>  
        private void Help_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // With no culture setting the installed OS UI language chooses the manual; any
            // language but Korean gets the English PDF. The path is relative to the working
            // directory.
            Process.Start((string.IsNullOrEmpty(Settings.Default.Culture)
                ? CultureInfo.InstalledUICulture
                : Thread.CurrentThread.CurrentCulture).TwoLetterISOLanguageName == "ko"
                ? @".\support\Korean.pdf"
                : @".\support\English.pdf");
        }

    }
}
