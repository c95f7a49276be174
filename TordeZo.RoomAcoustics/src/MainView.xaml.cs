/*
 * Hosts the main window's content logic: it wires window-level commands, keeps the measurement
 * list grouping and the materials list sorting current, and drives project New/Open/Save through
 * MainViewModel with binary readers and writers. MainViewModel is read from DataContext, so every
 * handler depends on InitializeComponent having set it, and the hosting window must call
 * BindWindowCommands to get shortcuts, plot commands and the logo annotation. Imports collect
 * files and folders, expand zip archives into temporary folders on a worker thread and pass the
 * resulting list to LicenseValidator. Plot copies export PNG, XAML, SVG and text to the clipboard.
 * The material and tolerance dialogs edit objects inside BeginEdit/EndEdit/CancelEdit, and on
 * request store them in Settings.Default as serialized strings, next to the recent-project list
 * and the working folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using TordeZo.RoomAcoustics.Core;
using TordeZo.RoomAcoustics.Reporting;
using TordeZo.RoomAcoustics.UI;
using TordeZo.RoomAcoustics.Properties;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Wpf;
using CommandBinding = System.Windows.Input.CommandBinding;
using DataFormats = System.Windows.DataFormats;
using Rectangle = System.Windows.Shapes.Rectangle;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using UserControl = System.Windows.Controls.UserControl;
using Utilities = TordeZo.RoomAcoustics.UI.Utilities;

namespace TordeZo.RoomAcoustics
{
    public partial class MainView
    {
        /// <summary>
        /// Logo drawn on every plot; loaded once in BindWindowCommands from the entry assembly's
        /// resources and left null in design mode or when that resource stream is absent.
        /// </summary>
        OxyImage _logoImage;
        /// <summary>
        /// Group converter handed to the device-serial grouping that Measurements_CollectionChanged
        /// adds to the measurement list.
        /// </summary>
        private readonly DeviceSnConverter _deviceSnConverter;
        /// <summary>
        /// Backing field of CurrentProject; null means the project has no file yet, so Save shows a
        /// file dialog.
        /// </summary>
        private FileInfo _currentProject;
        /// <summary>
        /// Fallback folder for file dialogs, under the user's personal folder; the WorkingFolder
        /// setter stores an empty setting when the folder equals this value.
        /// </summary>
        private static readonly string DefaultFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "");
        /// <summary>
        /// Extensions accepted by import, compared with lower-cased file extensions; ".zip" entries
        /// are expanded by Unzip, and their contents are filtered with the remaining entries. The
        /// same list also builds the import file dialog filter.
        /// </summary>
        public static readonly string[] ImportExtensions = { "", "", "", ".zip" };

        /// <summary>
        /// The extension of project files, in lower case.
        /// </summary>
        public const string Extension = ".rtrp";

        /// <summary>
        /// Null whenever DataContext is not a MainViewModel; handlers below dereference it without
        /// a check.
        /// </summary>
        public MainViewModel MainViewModel => DataContext as MainViewModel;

        public MainView()
        {
            // Created before InitializeComponent so the grouping converter exists before any
            // measurement change can reach the collection handler.
            _deviceSnConverter = new DeviceSnConverter();

            InitializeComponent();
            // Subscribed only after InitializeComponent, because before that DataContext and so
            // MainViewModel are not set.
            MainViewModel.PropertyChanged += MainViewModel_PropertyChanged;

            // On first run the stored settings string is empty, so defaults are serialized and
            // saved; ApplicationSettings.FromString further down then always has text to parse.
            if (string.IsNullOrEmpty(Settings.Default.ApplicationSettings))
            {
                Settings.Default.ApplicationSettings = Core.ApplicationSettings.CreateDefault().ToString();
                Settings.Default.Save();
            }

            // Grouping of the measurement list follows every change to the measurements
            // collection, including those made by the New call below.
            MainViewModel.Measurements.CollectionChanged += Measurements_CollectionChanged;

            // Materials are grouped by Group and sorted by Group then Name; live grouping and
            // sorting re-place an item when one of those properties changes, for example after a
            // material is renamed in its edit dialog.
            var view = CollectionViewSource.GetDefaultView(MaterialsItemsControl.ItemsSource);
            if (view != null && view.CanGroup)
            {
                view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(SoundAbsorptionObject.Group)));
                view.SortDescriptions.Add(new SortDescription(nameof(SoundAbsorptionObject.Group), ListSortDirection.Ascending));
                view.SortDescriptions.Add(new SortDescription(nameof(SoundAbsorptionObject.Name), ListSortDirection.Ascending));
                var livereshaping = (ICollectionViewLiveShaping)view;
                livereshaping.LiveGroupingProperties.Add(nameof(SoundAbsorptionObject.Group));
                livereshaping.LiveSortingProperties.Add(nameof(SoundAbsorptionObject.Group));
                livereshaping.LiveSortingProperties.Add(nameof(SoundAbsorptionObject.Name));
                livereshaping.IsLiveSorting = true;
                livereshaping.IsLiveGrouping = true;
            }

            // The starting project uses the stored standard family, saved as an integer and cast
            // back to the enum, together with the stored application settings adapted to that
            // family's measurement function.
            var standardFamily = (StandardFamily)Settings.Default.StandardFamily;
            var applicationSettings = Core.ApplicationSettings.FromString(Settings.Default.ApplicationSettings);
            MainViewModel.New(standardFamily, applicationSettings.CopyTo(Standards.GetMeasurementFunction(standardFamily)), true);

            // Every change of room category reruns the calculation.
            RoomCategoryComboBox.SelectionChanged += RoomCategory_OnSelectionChanged;
        }

        /// <summary>
        /// Groups the measurement list by device serial number only while the measurements come
        /// from more than one device. For example, serials A, A, B give two distinct values and add
        /// the group; deleting the B measurement leaves one and clears grouping again.
        /// </summary>
        private void Measurements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Nothing is done when the list's default view is not a CollectionView, cannot group,
            // or has no group description collection.
            if (!(CollectionViewSource.GetDefaultView(MeasurementListBox.ItemsSource) is CollectionView view)) return;
            if (!view.CanGroup) return;
            if (view.GroupDescriptions == null) return;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Replace:
                    if (MainViewModel.Measurements.Select(x => x.DeviceSN).Distinct().ToList().Count > 1)
                    {
                        var deviceGroup = new PropertyGroupDescription(nameof(Measurement.DeviceSN), _deviceSnConverter);
                        // Only one group description is ever added; adding one on every change
                        // would nest duplicate device groups.
                        if (view.GroupDescriptions.Count == 0)
                        {
                            view.GroupDescriptions.Add(deviceGroup);
                        }
                    }
                    else
                        view.GroupDescriptions.Clear();
                    break;
                // A move does not change which serial numbers are present, so grouping is left as
                // it is.
                case NotifyCollectionChangedAction.Move:
                    break;
                // A reset clears grouping; the next Add, Remove or Replace adds it back if more
                // than one serial is still present.
                case NotifyCollectionChangedAction.Reset:
                    view.GroupDescriptions.Clear();
                    break;
                default:
                    // Any other action value throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// After layout, adjusts column widths for one display scale and then either opens the
        /// project passed on the command line or focuses the client field.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            var source = PresentationSource.FromVisual(this);
            if (source != null)
            {
                var compositionTarget = source.CompositionTarget;
                if (compositionTarget != null)
                {
                    // Only at exactly 150% scaling on both axes do the summary and products
                    // columns switch to a 60:40 star split; every other scale keeps the widths
                    // defined in XAML.
                    if (compositionTarget.TransformToDevice.M11 == 1.5 && compositionTarget.TransformToDevice.M22 == 1.5)
                    {

                        Resources["SummaryWidth"] = new GridLength(60, GridUnitType.Star);
                        Resources["ProductsWidth"] = new GridLength(40, GridUnitType.Star);
                    }
                }
            }

            // Outside the App class, for example in a designer host, nothing is opened or focused.
            if (!(Application.Current is App app)) return;

            // The first argument opens only if it names an existing file whose lower-cased name
            // ends with the project extension, so "Room.RTRP" is accepted as well.
            if (File.Exists(app.FirstArgument) && app.FirstArgument.ToLowerInvariant().EndsWith(Extension))
                Open(app.FirstArgument);
            else
                clientTextBox.Focus();
        }

        /// <summary>
        /// Registers commands, shortcuts and plot bindings on the hosting window; it must be called
        /// once per window, since every call adds bindings again.
        /// </summary>
        public void BindWindowCommands(Window w)
        {
            w.CommandBindings.Add(new CommandBinding(ApplicationCommands.Import, Import_Executed, Import_CanExecute));
            w.CommandBindings.Add(new CommandBinding(ApplicationCommands.Settings, Settings_Executed, Settings_CanExecute));
            // Ctrl+A is bound at window level so it reaches the measurement list from anywhere in
            // the window.
            w.InputBindings.Add(new InputBinding(System.Windows.Input.ApplicationCommands.SelectAll, new KeyGesture(Key.A, ModifierKeys.Control)));
            w.CommandBindings.Add(new CommandBinding(System.Windows.Input.ApplicationCommands.SelectAll, (s, args) =>
                                                                                    {
                                                                                        // Selecting everything only acts when View equals
                                                                                        // the enum's zero value.
                                                                                        if (MainViewModel.View != 0) return;
                                                                                        MeasurementListBox.SelectAll();
                                                                                    }, (_, e) =>
                                                                                       {
                                                                                           // In the measurements view the command is enabled
                                                                                           // only while some items are still unselected, so 3
                                                                                           // of 5 selected gives true and 5 of 5 gives false;
                                                                                           // the calculations and results views disable it.
                                                                                           var mainView = MainViewModel.View;
                                                                                           if (mainView != Core.MainView.Measurements)
                                                                                           {
                                                                                               if (mainView == Core.MainView.Calculations || mainView == Core.MainView.Results)
                                                                                               {
                                                                                                   e.CanExecute = false;
                                                                                               }
                                                                                           }
                                                                                           else
                                                                                           {
                                                                                               e.CanExecute = MeasurementListBox.SelectedItems.Count < MeasurementListBox.Items.Count;
                                                                                           }
                                                                                       }));

            // Escape clears the selection of the list in the current view.
            w.InputBindings.Add(new InputBinding(ApplicationCommands.ClearSelection, new KeyGesture(Key.Escape)));
            w.CommandBindings.Add(new CommandBinding(ApplicationCommands.ClearSelection, (s, args) =>
            {
                switch (MainViewModel.View)
                {
                    case Core.MainView.Measurements:
                        MeasurementListBox.UnselectAll();
                        break;
                    case Core.MainView.Calculations:
                        CalculationListBox.UnselectAll();
                        break;
                }
            }, (_, e) =>
            {
                if (_ is TextBox)
                {
                    e.CanExecute = false;
                    return;
                }

                // Enabled only when the current view's list has a selection; the results view has
                // no list, so the command is always disabled there.
                switch (MainViewModel.View)
                {
                    case Core.MainView.Measurements:
                        e.CanExecute = MeasurementListBox.SelectedItems.Count > 0;
                        break;
                    case Core.MainView.Calculations:
                        e.CanExecute = CalculationListBox.SelectedItems.Count > 0;
                        break;
                    case Core.MainView.Results:
                        e.CanExecute = false;
                        break;
                }
            }));

            // Builds the recent-projects submenu from settings; AddRecentProject rebuilds it after
            // every open or save.
            UpdateRecentItems();

            // Existing bindings on the plot view are removed so that only the zoom-reset and copy
            // handlers below answer these commands.
            RtaPlotView.CommandBindings.Clear();
            RtaPlotView.CommandBindings.Add(new CommandBinding(ApplicationCommands.ZoomAllOut, ZoomAllOut_Executed));
            RtaPlotView.CommandBindings.Add(new CommandBinding(System.Windows.Input.ApplicationCommands.Copy, CopyData_Executed));

            // Skipped in the designer, where the entry assembly and its resources may not be
            // available.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                var assembly = Assembly.GetEntryAssembly();
                if (assembly != null)
                {
                    // The resource set is the entry assembly's embedded resources file; the logo
                    // PNG is read from it as a stream and turned into an OxyImage.
                    using (var resources = assembly.GetManifestResourceStream(assembly.GetName().Name + ".Resources.Resources.resources"))
                    {
                        if (resources != null)
                        {
                            using (Stream s = (Stream)new ResourceSet(resources).GetObject("nti-logo-white" + ".png", true))
                            {
                                _logoImage = new OxyImage(s);
                            }

                            // Annotations are added only when the resource stream was found, so
                            // the four plots either all carry the logo or none do.
                            AddImageAnnotation(RtaPlotView.Model);
                            AddImageAnnotation(Rt60PlotView.Model);
                            AddImageAnnotation(CalculationsPlotView.Model);
                            AddImageAnnotation(ResultPlotView.Model);
                        }
                    }
                }
            }

            Rt60PlotView.CommandBindings.Clear();
            Rt60PlotView.CommandBindings.Add(new CommandBinding(ApplicationCommands.ZoomAllOut, ZoomAllOut_Executed));
            Rt60PlotView.CommandBindings.Add(new CommandBinding(System.Windows.Input.ApplicationCommands.Copy, CopyData_Executed));

            CalculationsPlotView.CommandBindings.Clear();
            CalculationsPlotView.CommandBindings.Add(new CommandBinding(ApplicationCommands.ZoomAllOut, ZoomAllOut_Executed));
            CalculationsPlotView.CommandBindings.Add(new CommandBinding(System.Windows.Input.ApplicationCommands.Copy, CopyData_Executed));

            ResultPlotView.CommandBindings.Clear();
            ResultPlotView.CommandBindings.Add(new CommandBinding(ApplicationCommands.ZoomAllOut, ZoomAllOut_Executed));
            // The results plot copies at the fixed report chart size instead of its on-screen
            // size.
            ResultPlotView.CommandBindings.Add(new CommandBinding(System.Windows.Input.ApplicationCommands.Copy, CopyDataFixedSize_Executed));

            // Tolerance loading is bound on the window here and again on each tolerance dialog in
            // EditTolerance_Click.
            w.CommandBindings.Add(new CommandBinding(ApplicationCommands.LoadTolerances, LoadTolerances_Executed, LoadTolerances_CanExecute));
        }

        /// <summary>
        /// Places the shared logo at the bottom-right corner of the plot area, 64 screen units wide
        /// at half opacity; relative position 1,1 is that corner, and the two -5 offsets shift the
        /// logo 5 screen units along each axis from it.
        /// </summary>
        private void AddImageAnnotation(PlotModel plotModel)
        {
            plotModel.Annotations.Add(new ImageAnnotation
            {
                ImageSource = _logoImage,
                Opacity = 0.5,
                Interpolate = false,
                OffsetY = new PlotLength(-5, PlotLengthUnit.ScreenUnits),
                OffsetX = new PlotLength(-5, PlotLengthUnit.ScreenUnits),
                X = new PlotLength(1, PlotLengthUnit.RelativeToPlotArea),
                Y = new PlotLength(1, PlotLengthUnit.RelativeToPlotArea),
                Width = new PlotLength(64, PlotLengthUnit.ScreenUnits),
                HorizontalAlignment = OxyPlot.HorizontalAlignment.Right,
                VerticalAlignment = OxyPlot.VerticalAlignment.Bottom
            });
        }

        /// <summary>
        /// Every assignment raises CurrentProjectChanged, even when the same value is set again.
        /// </summary>
        public FileInfo CurrentProject
        {
            get => _currentProject;
            private set
            {
                _currentProject = value;
                NotifyCurrentProjectChanged();
            }
        }

        public event EventHandler CurrentProjectChanged;

        protected void NotifyCurrentProjectChanged()
        {
            CurrentProjectChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Keeps a most-recent-first list of full paths capped at ten entries. Opening b with [a,
        /// b, c] stored gives [b, a, c]; an eleventh entry is removed from index 10.
        /// </summary>
        private void AddRecentProject(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return;

            // The setting is null until the first project is added.
            if (Settings.Default.RecentProjects == null)
                Settings.Default.RecentProjects = new StringCollection();

            var fullFileName = new FileInfo(filePath).FullName;

            // Remove uses exact string matching, so paths that differ only in letter case stay as
            // separate entries.
            Settings.Default.RecentProjects.Remove(fullFileName);
            Settings.Default.RecentProjects.Insert(0, fullFileName);

            while (Settings.Default.RecentProjects.Count > 10)
            {
                Settings.Default.RecentProjects.RemoveAt(10);
            }
            Settings.Default.Save();

            UpdateRecentItems();
        }

        /// <summary>
        /// Rebuilds the submenu from scratch; each item raises the Open command with its full path
        /// as parameter, and the path is also shown as tooltip.
        /// </summary>
        private void UpdateRecentItems()
        {
            RecentMenuItem.Items.Clear();

            if (Settings.Default.RecentProjects == null) return;

            foreach (string filePath in Settings.Default.RecentProjects)
            {
                string header = Path.GetFileNameWithoutExtension(filePath);

                // GetFileNameWithoutExtension returns null only for a null path, which is skipped.
                if (header == null) continue;

                // Underscores are doubled because WPF reads a single underscore in a menu header
                // as an access-key marker; "a_b" would otherwise display as "ab".
                var menuItem = new MenuItem
                {
                    Header = header.Replace("_", "__"),
                    ToolTip = filePath,
                    Command = System.Windows.Input.ApplicationCommands.Open,
                    CommandParameter = filePath,
                    InputGestureText = null
                };
                RecentMenuItem.Items.Add(menuItem);
            }
            // The submenu is hidden while there are no recent projects.
            RecentMenuItem.Visibility = RecentMenuItem.Items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Starts a new project after the user has dealt with unsaved changes; cancelling either
        /// the save prompt or the new-project dialog keeps the current project.
        /// </summary>
        public void New()
        {
            if (!ContinueAfterSaveChanges()) return;

            var newWindow = new NewWindow { Owner = Window.GetWindow(this) };
            newWindow.NewWindowViewModel.IsNew = true;
            if (newWindow.ShowDialog() == true)
            {
                var view = newWindow.NewWindowViewModel;
                MainViewModel.New(view.StandardFamily, newWindow.NewWindowViewModel.ApplicationSettings.CopyTo(view.MeasurementFunction), true);
                clientTextBox.Focus();
                // Clearing the file makes the next Save ask for a file name instead of overwriting
                // the previous project.
                CurrentProject = null;
            }
        }

        /// <summary>
        /// A string parameter comes from a recent-project item; any other parameter shows a file
        /// dialog. The save prompt runs first, so unsaved changes are handled before a file is
        /// chosen.
        /// </summary>
        public void Open(object parameter)
        {
            if (!ContinueAfterSaveChanges()) return;

            if (parameter is string path)
            {
                if (!File.Exists(path))
                {
                    // A missing file only shows an error; its entry stays in the recent list.
                    TaskDialog.Show(Properties.Resources.Text_ErrorNoProject, string.Empty, string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                }
                else
                {
                    Open(path);
                }
            }
            else
            {
                var fileDialog = new OpenFileDialog
                {
                    InitialDirectory = GetInitialDirectory(),
                    Filter = $"Sonoreva Reverberation Time Reporter Project (*{Extension})|*{Extension}",
                    FilterIndex = 1
                };
                if (fileDialog.ShowDialog() == true)
                {
                    Open(fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Returns true only when the project was written; a cancelled dialog or a failed write
        /// returns false.
        /// </summary>
        public bool Save(bool saveAs = false)
        {
            // Moves focus first so an edit still pending in a text box reaches the model before it
            // is written.
            TrickToCommitCurrentEdit();

            if (CurrentProject == null || saveAs)
            {
                var fileDialog = new SaveFileDialog
                {
                    InitialDirectory = GetInitialDirectory(),
                    Filter = $"Sonoreva Reverberation Time Reporter Project (*{Extension})|*{Extension}",
                    FilterIndex = 1
                };
                // The dialog suggests the current file name without extension, so Save As starts
                // from the existing name.
                if (CurrentProject != null)
                {
                    var name = Path.GetFileNameWithoutExtension(CurrentProject.FullName);
                    fileDialog.FileName = name;
                }
                fileDialog.OverwritePrompt = true;

                return fileDialog.ShowDialog() == true && Save(fileDialog.FileName);
            }

            // With a known file and no Save As request the file is overwritten without a dialog.
            return Save(CurrentProject.FullName);
        }

        /// <summary>
        /// Returns true when the caller may discard the current project: there are no changes, the
        /// user chose No, or the user chose Yes and the save succeeded. Cancel, a dismissed dialog
        /// or a failed save return false.
        /// </summary>
        public bool ContinueAfterSaveChanges()
        {
            TrickToCommitCurrentEdit();

            if (!MainViewModel.HasChanged) return true;

            // The question names the file when one is known and uses a generic text otherwise.
            var question = CurrentProject == null ? Properties.Resources.Text_SaveChangesToProject : string.Format(Properties.Resources.Text_SaveChangesToFile, Path.GetFileNameWithoutExtension(CurrentProject.Name));

            switch (TaskDialog.Show(Properties.Resources.Text_SaveChanges, question, string.Empty, MessageBoxButton.YesNoCancel, MessageBoxResult.Yes, CustomDialogIcons.Question))
            {
                case MessageBoxResult.Yes:
                    return Save(false);
                case MessageBoxResult.No:
                    return true;
                case MessageBoxResult.Cancel:
                case MessageBoxResult.None:
                    return false;
                default:
                    // Any other dialog result throws.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Disables the window and sets a wait cursor, then queues the load at Background priority
        /// so the status text and cursor are rendered before loading blocks the UI thread.
        /// </summary>
        private void Open(string path)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            Window.GetWindow(this).IsEnabled = false;
            txtStatus.Text = Properties.Resources.Status_Loading;

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
            {
                try
                {
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    using (var reader = new BinaryReader(fs))
                    {
                        // The file is read with a BinaryReader in whatever format
                        // MainViewModel.Load expects.
                        MainViewModel.Load(reader);
                    }

                    // Only after a successful load are the current file, the working folder, the
                    // recent list and the Windows jump list updated.
                    CurrentProject = new FileInfo(path);
                    WorkingFolder = CurrentProject.DirectoryName;
                    AddRecentProject(path);
                    System.Windows.Shell.JumpList.AddToRecentCategory(path);
                }
                catch (Exception ex)
                {
                    // The wait cursor is cleared before the error dialog so the dialog does not
                    // show a busy cursor.
                    System.Windows.Input.Mouse.OverrideCursor = null;
                    TaskDialog.Show(Properties.Resources.Text_ErrorLoadingProject, string.Empty, ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                    // After a failed load no file is current, so the next Save asks for a file
                    // name.
                    CurrentProject = null;
                }
                finally
                {
                    // Runs on success and failure alike, restoring the window and putting focus in
                    // the client field with its text selected.
                    txtStatus.Text = string.Empty;
                    Window.GetWindow(this).IsEnabled = true;
                    System.Windows.Input.Mouse.OverrideCursor = null;
                    clientTextBox.SelectAll();
                    clientTextBox.Focus();
                }
            }));
        }

        /// <summary>
        /// FileMode.Create replaces any existing file; on success the file becomes current and is
        /// added to the recent list, while on any exception the error is shown, no file is current
        /// and false is returned.
        /// </summary>
        private bool Save(string path)
        {
            try
            {
                using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                using (var writer = new BinaryWriter(fs))
                {
                    MainViewModel.Save(writer);
                }

                CurrentProject = new FileInfo(path);
                WorkingFolder = CurrentProject.DirectoryName;
                AddRecentProject(path);
                return true;
            }
            catch (Exception ex)
            {
                TaskDialog.Show(Properties.Resources.Text_ErrorSavingProject, string.Empty, ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                CurrentProject = null;
                return false;
            }
        }


        /// <summary>
        /// Reads and writes the folder used by file dialogs; an empty setting means the default
        /// folder, and every assignment saves settings immediately.
        /// </summary>
        private static string WorkingFolder
        {
            get => string.IsNullOrEmpty(Settings.Default.WorkingFolder) ? DefaultFolder : Settings.Default.WorkingFolder;
            set
            {
                Settings.Default.WorkingFolder = value == DefaultFolder ? string.Empty : value;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Prefers the stored working folder when it still exists; otherwise returns the default
        /// folder after trying to create it, even when creation throws.
        /// </summary>
        private static string GetInitialDirectory()
        {
            if (Directory.Exists(WorkingFolder))
                return WorkingFolder;

            try
            {
                if (!Directory.Exists(DefaultFolder))
                    Directory.CreateDirectory(DefaultFolder);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch { }

            return DefaultFolder;
        }

        /// <summary>
        /// Imports a whole folder; when reading the chosen folder as a shell object throws, an
        /// error is shown and nothing is imported.
        /// </summary>
        private void ImportFolder_Click(object sender, RoutedEventArgs e)
        {
            using (var dialog = new CommonOpenFileDialog())
            {
                dialog.IsFolderPicker = true;
                if (dialog.ShowDialog(Window.GetWindow(this)) == CommonFileDialogResult.Ok)
                {
                    ShellObject shellObject = null;
                    try
                    {
                        shellObject = dialog.FileAsShellObject;
                    }
                    // ReSharper disable once EmptyGeneralCatchClause
                    catch
                    {
                        TaskDialog.Show("Folders of devices are not supported to import", string.Empty, string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                    }
                    if (shellObject != null)
                    {
                        // The folder path is passed as a one-element array because Import_Executed
                        // only accepts a string array parameter.
                        ApplicationCommands.Import.Execute(new[] { shellObject.ParsingName }, this);
                        shellObject.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// The filter uses the joined extension list both as description and as pattern, and
        /// multiple files can be chosen and imported together.
        /// </summary>
        private void ImportFile_Click(object sender, RoutedEventArgs e)
        {
            var ofd = new OpenFileDialog
            {
                Filter = $"{string.Join(";", ImportExtensions)}|{string.Join(";", ImportExtensions)}",
                FilterIndex = 1,
                Multiselect = true
            };
            if (ofd.ShowDialog() != true) return;

            ApplicationCommands.Import.Execute(ofd.FileNames, this);
        }

        /// <summary>
        /// Gathers importable files from the given paths, expands archives and passes the list to
        /// LicenseValidator.ImportFilesAsync. Paths that are neither an existing file nor a
        /// directory are ignored, and a parameter that is not a string array does nothing. The
        /// finally block re-enables the window even when awaiting throws.
        /// </summary>
        private async void Import_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(e.Parameter is string[] paths))
                return;

            Mouse.OverrideCursor = Cursors.Wait;
            Window.GetWindow(this).IsEnabled = false;

            try
            {
                var files = new List<FileInfo>();
                for (var i = 0; i < paths.Length; ++i)
                {
                    var path = paths[i];
                    if (File.Exists(path))
                    {
                        var ext = Path.GetExtension(path);
                        // The extension is lower-cased before the lookup, so "DATA.ZIP" counts as
                        // ".zip".
                        if (ext != null && ImportExtensions.Contains(ext.ToLowerInvariant()))
                            files.Add(new FileInfo(path));
                    }
                    else if (Directory.Exists(path))
                    {
                        // Directories are searched recursively with the full extension list,
                        // including archives.
                        files.AddRange(GetFiles(new DirectoryInfo(path), ImportExtensions, SearchOption.AllDirectories));
                    }
                }

                // The list is rebuilt only when an archive is present; the order of the files is
                // preserved and each archive is replaced by its contents.
                if (files.Any(x => x.Extension.ToLowerInvariant() == ".zip"))
                {
                    var newFiles = new List<FileInfo>();
                    foreach (var file in files)
                    {
                        if (file.Extension.ToLowerInvariant() == ".zip")
                        {
                            txtStatus.Text = string.Format(Properties.Resources.Text_Unzipping, file.Name);
                            // Extraction runs on the thread pool while the status shows the
                            // archive's name; execution continues on the UI thread afterwards.
                            var newPath = await Task.Run(() => Unzip(file.FullName));
                            // Only non-archive extensions are searched in the extracted folder, so
                            // archives nested inside an archive are not expanded.
                            var zipFiles = GetFiles(new DirectoryInfo(newPath), ImportExtensions.Where(x => x != ".zip").ToArray(), SearchOption.AllDirectories).ToList();
                            newFiles.AddRange(zipFiles);
                        }
                        else
                            newFiles.Add(file);
                    }
                    files = newFiles;
                }

                if (files.Count == 0)
                {
                    Mouse.OverrideCursor = null;
                    // The supported extensions are passed as format arguments to the message text.
                    var exts = string.Format(Properties.Resources.Text_SupportedFileNames, ImportExtensions.ToArray());
                    TaskDialog.Show(Properties.Resources.Text_ErrorNoFilesToImport, exts, string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Warning);
                    return;
                }

                await LicenseValidator.ImportFilesAsync(files, this);
            }
            finally
            {
                Window.GetWindow(this).IsEnabled = true;
                Mouse.OverrideCursor = null;
                txtStatus.Text = string.Empty;
            }
        }

        private static IEnumerable<FileInfo> GetFiles(DirectoryInfo directoryInfo, string[] extensions, SearchOption searchOption)
        {
            // A search pattern is built for each extension, and each result is then checked for an
            // exact lower-cased extension, because a Windows pattern with a three-letter extension
            // also matches longer ones; "*.zip" would otherwise return "a.zipx".
            return extensions.SelectMany(ext => directoryInfo.GetFiles("*" + ext, searchOption)).Where(x => extensions.Contains(x.Extension.ToLowerInvariant())).Distinct();
        }

        /// <summary>
        /// Always creates and returns a new randomly named temporary folder; all entries are
        /// extracted into it only when the file is a valid zip with at least one entry ending in a
        /// non-archive extension, otherwise it stays empty. DoNotOverwrite keeps the first copy
        /// when entries share a path.
        /// </summary>
        private static string Unzip(string fileName)
        {
            var tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempFolder);
            if (Ionic.Zip.ZipFile.IsZipFile(fileName))
            {
                using (var archive = Ionic.Zip.ZipFile.Read(fileName))
                {
                    if (archive.Entries.Any(x => ImportExtensions.Where(ext => ext != ".zip").Any(ext => x.FileName.ToLowerInvariant().EndsWith(ext))))
                        archive.ExtractAll(tempFolder, Ionic.Zip.ExtractExistingFileAction.DoNotOverwrite);
                }
            }

            return tempFolder;
        }


        /// <summary>
        /// Import is always available.
        /// </summary>
        private void Import_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Merges only the measurements of another project file into the current one; the current
        /// file does not change.
        /// </summary>
        private void ImportMeasurementsFromProject_Click(object sender, RoutedEventArgs e)
        {
            var ofd = new OpenFileDialog
            {
                Filter = $"Sonoreva Reverberation Time Reporter Project (*{Extension})|*{Extension}",
                FilterIndex = 1
            };
            if (ofd.ShowDialog() != true) return;

            ImportProject(ofd.FileName);
        }


        /// <summary>
        /// Uses the same deferred Background pattern as Open; the imported measurements become the
        /// list selection so they are shown at once, and an empty import leaves the selection
        /// untouched.
        /// </summary>
        private void ImportProject(string path)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            Window.GetWindow(this).IsEnabled = false;
            txtStatus.Text = Properties.Resources.Status_Loading;

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
            {
                try
                {
                    List<Measurement> measurements;
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    using (var reader = new BinaryReader(fs))
                    {
                        measurements = MainViewModel.LoadMeasurements(reader);
                    }
                    if (measurements.Any())
                    {
                        MeasurementListBox.SelectedItems.Clear();
                        foreach (var measurement in measurements)
                        {
                            MeasurementListBox.SelectedItems.Add(measurement);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Mouse.OverrideCursor = null;
                    // On failure only an error is shown; the current project and file stay as they
                    // were.
                    TaskDialog.Show(Properties.Resources.Text_ErrorLoadingProject, ex.Message, string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                }
                finally
                {
                    txtStatus.Text = string.Empty;
                    Window.GetWindow(this).IsEnabled = true;
                    Mouse.OverrideCursor = null;
                    MeasurementListBox.Focus();
                }
            }));
        }

        private void MeasurementListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The view model receives a new list of the selected measurements on every selection
            // change.
            MainViewModel.ChangeMeasurementsSelection(MeasurementListBox.SelectedItems.OfType<Measurement>().ToList());
        }

        /// <summary>
        /// Shared by list boxes: commands are enabled only while something is selected; a sender
        /// that is not a ListBox leaves CanExecute at its default false.
        /// </summary>
        private void ListBox_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!(sender is ListBox listBox)) return;

            e.CanExecute = listBox.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Looks up the edit, duplicate and method entries by their fixed positions 3, 4 and 8 in
        /// the menu, so reordering the menu items in XAML changes which items this affects; an
        /// entry at those positions that is not a MenuItem becomes null and is skipped.
        /// </summary>
        private void Measurement_ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (!(sender is ContextMenu contextMenu)) return;

            var selectedMeasurements = MeasurementListBox.SelectedItems.OfType<Measurement>().ToList();

            var edit = contextMenu.Items[3] as MenuItem;
            var duplicate = contextMenu.Items[4] as MenuItem;
            var method = contextMenu.Items[8] as MenuItem;

            // These entries can appear only for exactly one selected RT60 measurement; the method
            // entry also needs a non-empty Method.
            if (selectedMeasurements.Count == 1 && selectedMeasurements[0].IsRt60)
            {
                if (method != null) method.Visibility = string.IsNullOrEmpty(selectedMeasurements[0].Method) ? Visibility.Collapsed : Visibility.Visible;
                // For an editable measurement the duplicate entry is shown and the edit entry
                // hidden; for any other RT60 measurement it is the other way round.
                if (selectedMeasurements[0].IsEditable)
                {
                    if (edit != null) edit.Visibility = Visibility.Collapsed;
                    if (duplicate != null) duplicate.Visibility = Visibility.Visible;
                }
                else
                {
                    if (edit != null) edit.Visibility = Visibility.Visible;
                    if (duplicate != null) duplicate.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                if (edit != null) edit.Visibility = Visibility.Collapsed;
                if (duplicate != null) duplicate.Visibility = Visibility.Collapsed;
                if (method != null) method.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Edits the RT60 values of the first selected measurement in a dialog; an editable
        /// measurement keeps its name, while any other one is given a name with the duplicated
        /// suffix.
        /// </summary>
        private void EditRt60Values_Click(object sender, RoutedEventArgs e)
        {
            if (!(MeasurementListBox.SelectedItem is Measurement selectedMeasurement)) return;

            var measurement = new EditableRt60Measurement(selectedMeasurement.IsEditable ? selectedMeasurement.Name : selectedMeasurement.Name + Properties.Resources.Text_Duplicated, selectedMeasurement.Data);
            var w = new EditRt60ValuesWindow
            {
                Owner = System.Windows.Window.GetWindow(this),
                DataContext = measurement,
                OneOctave = MainViewModel.Settings.Resolution == Resolution.OneOctave
            };
            // Focus moves to the first focusable control once the dialog has loaded.
            w.Loaded += (o, args) => w.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            // The measurement returned by EditRt60Measurement becomes the selected item.
            if (w.ShowDialog() == true)
                MeasurementListBox.SelectedItem = MainViewModel.EditRt60Measurement(selectedMeasurement, measurement.Name, measurement.Data);
        }

        /// <summary>
        /// Selects every measurement whose Method equals that of the selected one, including the
        /// selected one itself.
        /// </summary>
        private void SelectRt60MethodMeasurements_Click(object sender, RoutedEventArgs e)
        {
            if (!(MeasurementListBox.SelectedItem is Measurement selectedMeasurement)) return;

            var rt60Measurements = MeasurementListBox.ItemsSource.Cast<Measurement>().Where(x => x.Method == selectedMeasurement.Method).ToList();
            if (rt60Measurements.Any())
            {
                MeasurementListBox.UnselectAll();
                foreach (var measurement in rt60Measurements)
                {
                    MeasurementListBox.SelectedItems.Add(measurement);
                }
            }
        }

        /// <summary>
        /// Rebuilds the assign-to submenu each time it opens. The assignable blocks are walked in
        /// reverse and each item is inserted at the top, which restores their original order:
        /// blocks A, B, C are visited as C, B, A and end up listed A, B, C.
        /// </summary>
        private void AssignTo_ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem menuItem)) return;

            while (menuItem.Items.Count > 0)
                menuItem.Items.RemoveAt(0);

            var mapping = MainViewModel.Settings.Mapping;
            var measurements = MeasurementListBox.SelectedItems.OfType<Measurement>().ToList();
            foreach (var block in Blocks.Assignable.Reverse())
            {
                var menu = new MenuItem();
                menu.Header = block.GetName(mapping);
                menu.Foreground = ConvertColor(block.Color);
                menu.DataContext = block;
                menu.Click += AssignBlock_Click;
                // The tooltip shows the description of the first mapping entry with the block's
                // group, if there is one.
                var groupNickname = mapping.List.FirstOrDefault(x => x.Group == block.Group);
                if (groupNickname != null) menu.ToolTip = groupNickname.Description;
                // An item is checked when every selected measurement already has that block's
                // group and position; with nothing selected All returns true, so every item is
                // checked.
                if (measurements.All(x => x.Block.Group == block.Group && x.Block.Position == block.Position))
                    menu.IsChecked = true;

                menuItem.Items.Insert(0, menu);
            }
        }

        private void AssignBlock_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem menuItem)) return;
            var block = menuItem.DataContext as Block;
            // All selected measurements are assigned the block held in the clicked item's
            // DataContext.
            MainViewModel.AssignBlocks(MeasurementListBox.SelectedItems.OfType<Measurement>().ToList(), block);
        }

        private System.Windows.Media.Brush ConvertColor(OxyColor color)
        {
            // Converts through the "ColorConverter" resource; FindResource throws when the key is
            // not found, and a resource that is not a value converter gives null.
            return FindResource("ColorConverter") is System.Windows.Data.IValueConverter converter ?
                       converter.Convert(color, typeof(System.Windows.Media.Brush), null, System.Globalization.CultureInfo.CurrentUICulture) as System.Windows.Media.Brush
                       : null;
        }

        private void MeasurementListBox_Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // All selected measurements are passed to the view model in one call.
            MainViewModel.DeleteMeasurements(MeasurementListBox.SelectedItems.OfType<Measurement>().ToList());
        }

        /// <summary>
        /// Copies the selected measurements as text through Copy(items, true); clipboard calls can
        /// throw, so any error is shown instead of propagating.
        /// </summary>
        private void ListBox_Copy_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(sender is ListBox listBox)) return;

            var items = listBox.SelectedItems.OfType<Measurement>().ToList();

            var s = MainViewModel.Copy(items, true);

            try
            {
                Clipboard.Clear();
                Clipboard.SetText(s);
            }
            catch (Exception ex)
            {
                TaskDialog.Show(Properties.Resources.Text_ErrorCopy, string.Empty, ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
            }
        }

        private void CopyData_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Copies the plot at its on-screen size.
            if (!(sender is PlotView pw)) return;
            CopyData(pw);
        }

        private void CopyDataFixedSize_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Copies the plot at the report chart size.
            if (!(sender is PlotView pw)) return;
            CopyData(pw, true);
        }

        /// <summary>
        /// Exports the plot to the clipboard as bitmap, XAML, SVG and text. The logo annotation is
        /// removed and the background set to white only for the export and both are put back
        /// afterwards; the catch block restores them too if an export step throws.
        /// </summary>
        private void CopyData(PlotView pw, bool fixedSize = false)
        {
            var background = pw.Model.Background;
            var imgAnnotation = pw.Model.Annotations?.FirstOrDefault(x => x is ImageAnnotation);
            try
            {
                var width = pw.ActualWidth;
                var height = pw.ActualHeight;
                // For a fixed size the width is computed for a base width of 650 and the height is
                // derived from that width, the standard family, the lowest octave index and the
                // specimen type.
                if (fixedSize)
                {
                    width = Report.GetChartWidth(MainViewModel.StandardFamily, MainViewModel.Settings.MinOctaveIndex, 650);
                    height = Report.GetChartHeight(MainViewModel.StandardFamily, MainViewModel.Settings.MinOctaveIndex, MainViewModel.Settings.SpecimenType, width);
                }

                // Sizes are truncated to whole pixels for the PNG export.
                var png = new PngExporter { Height = (int)height, Width = (int)width };

                if (imgAnnotation != null)
                    pw.Model.Annotations.Remove(imgAnnotation);

                pw.Model.Background = OxyColors.White;
                var bmp = png.ExportToBitmap(pw.Model);
                var xaml = XamlExporter.ExportToString(pw.Model, width, height);
                var svgExp = new OxyPlot.Wpf.SvgExporter
                {
                    Width = width,
                    Height = height,
                    IsDocument = true
                };
                var svg = svgExp.ExportToString(pw.Model);

                if (imgAnnotation != null)
                    pw.Model.Annotations.Add(imgAnnotation);

                pw.Model.Background = background;

                // Three passes over the SVG text, each with its own marker, inserted text and
                // offset; see SvgToBaselineY.
                svg = SvgToBaselineY(svg, "x = \"0\"", "x = \"0.5\"", 7);
                svg = SvgToBaselineY(svg, "x = \"2\"", "dy = \"0", 4);
                svg = SvgToBaselineY(svg, "x = \"0\"", "y = \"", 11.75);

                var data = new DataObject();
                data.SetData(DataFormats.Bitmap, bmp);
                data.SetData(DataFormats.Xaml, new MemoryStream(Encoding.UTF8.GetBytes(xaml)));
                // ReSharper disable once StringLiteralTypo
                data.SetData("Svg", new MemoryStream(Encoding.UTF8.GetBytes(svg)));
                // The text format holds the view model's copy of the plot data, with the flag true
                // only for the RT60 plot.
                data.SetData(DataFormats.Text, MainViewModel.Copy(pw == Rt60PlotView));

                Clipboard.Clear();
                // Passing true keeps the clipboard data available after the application exits.
                Clipboard.SetDataObject(data, true);

                if (fixedSize)
                {
                    // After a fixed-size export the plot is redrawn without updating its data.
                    pw.InvalidatePlot(false);
                }
            }
            catch (Exception ex)
            {
                // The logo is added back only when the failure happened before the try block had
                // restored it.
                if (imgAnnotation != null && !pw.Model.Annotations.Contains(imgAnnotation))
                    pw.Model.Annotations.Add(imgAnnotation);
                pw.Model.Background = background;
                TaskDialog.Show(Properties.Resources.Text_ErrorCopy, string.Empty, ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
            }
        }

        /// <summary>
        /// Rewrites numbers in SVG text. For each occurrence of s, the first match of replace at or
        /// after it gets " a" appended; then the first quoted value starting at the occurrence,
        /// which is the value inside s since each s passed here contains a quote, is parsed,
        /// increased by deltaY and written back.
        /// </summary>
        private static string SvgToBaselineY(string svg, string s, string replace, double deltaY)
        {
            int lastIndex = 0;
            var i = svg.IndexOf(s, lastIndex, StringComparison.Ordinal);
            while (i != -1)
            {
                var regex = new Regex(Regex.Escape(replace));
                // Count 1 with a start position limits the replacement to the first match of
                // replace at or after the current occurrence.
                svg = regex.Replace(svg, $"{replace} a", 1, i);
                var x1 = svg.IndexOf("\"", i, StringComparison.Ordinal);
                var x2 = svg.IndexOf("\"", x1 + 1, StringComparison.Ordinal);
                // Parsed and written with invariant culture, so "0.5" reads the same on any
                // locale; a value that is not a number throws, which CopyData catches and shows.
                var y = double.Parse(svg.Substring(x1 + 1, x2 - 1 - x1), System.Globalization.CultureInfo.InvariantCulture);
                // For example, with s = x = "0" and deltaY 7 the quoted value 0 becomes 7.
                y += deltaY;
                svg = svg.Remove(x1 + 1, x2 - 1 - x1);
                svg = svg.Insert(x1 + 1, y.ToString(System.Globalization.CultureInfo.InvariantCulture));
                // The next search starts at the position the closing quote had before the new
                // number was written.
                lastIndex = x2;

                i = svg.IndexOf(s, lastIndex, StringComparison.Ordinal);
            }

            return svg;
        }

        /// <summary>
        /// A ListBox sender supplies its selected measurements, even when that selection is empty;
        /// any other sender copies every enabled entry of EnableDisableList.
        /// </summary>
        private void CopyValues_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selected = (sender is ListBox listBox) ? listBox.SelectedItems.OfType<Measurement>().ToList() : null;
            selected = selected ?? MainViewModel.EnableDisableList.Where(x => x.IsEnabled).ToList();

            try
            {
                Clipboard.Clear();
                Clipboard.SetText(MainViewModel.Copy(selected, false));
            }
            catch (Exception ex)
            {
                TaskDialog.Show(Properties.Resources.Text_ErrorCopy, string.Empty, ex.Message, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
            }
        }

        private void CopyValues_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled when at least one entry is enabled, whatever the sender.
            e.CanExecute = MainViewModel.EnableDisableList.Any(m => m.IsEnabled);
        }

        /// <summary>
        /// Opens the settings dialog pre-filled from the current project; an integer parameter
        /// selects the tab to open on, and on OK the chosen application settings are adapted to the
        /// chosen measurement function and applied.
        /// </summary>
        private void Settings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            TrickToCommitCurrentEdit();

            var newWindow = new NewWindow { Owner = System.Windows.Window.GetWindow(this) };
            newWindow.NewWindowViewModel.CopyFrom(MainViewModel.StandardFamily, MainViewModel.Settings, MainViewModel.RoomVolume);
            if (e.Parameter is int selectedTabIndex)
                newWindow.SelectedIndex(selectedTabIndex);
            if (newWindow.ShowDialog() == true)
                MainViewModel.UpdateSettings(newWindow.NewWindowViewModel.ApplicationSettings.CopyTo(newWindow.NewWindowViewModel.MeasurementFunction));
        }

        private void Settings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }


        private void PlotView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click raises the zoom reset command on the plot that was clicked.
            ApplicationCommands.ZoomAllOut.Execute(null, sender as IInputElement);
        }

        private void ZoomAllOut_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!(sender is PlotView pw)) return;

            // Every axis returns to its automatic range and the plot is redrawn with its data
            // updated.
            pw.Model.ResetAllAxes();
            pw.InvalidatePlot();
        }

        /// <summary>
        /// The argument is true for print preview and false for direct printing; the host carries
        /// out printing.
        /// </summary>
        public event EventHandler<bool> GoPrint;

        protected void NotifyGoPrint(bool showPreview)
        {
            GoPrint?.Invoke(this, showPreview);
        }

        private void PrintPreview_Click(object sender, RoutedEventArgs e)
        {
            // Pending edits are committed first so the report includes them.
            TrickToCommitCurrentEdit();
            NotifyGoPrint(true);
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            TrickToCommitCurrentEdit();
            NotifyGoPrint(false);
        }

        /// <summary>
        /// Moves keyboard focus to a control of the current view; a text box losing focus pushes
        /// its text through bindings that update on lost focus, so the model holds the latest typed
        /// value before saving, printing or opening dialogs.
        /// </summary>
        internal void TrickToCommitCurrentEdit()
        {
            switch (MainViewModel.View)
            {
                case Core.MainView.Measurements:
                    MeasurementListBox.Focus();
                    break;
                case Core.MainView.Calculations:
                    CalculationListBox.Focus();
                    break;
                case Core.MainView.Results:
                    imageButton.Focus();
                    break;
            }
        }


        /// <summary>
        /// On a view switch, redraws the plots of the newly shown view and focuses its main
        /// control; focus, and for results the redraw too, are queued at Input priority, which the
        /// dispatcher runs after layout and rendering. A change of Image refreshes the displayed
        /// picture.
        /// </summary>
        private void MainViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MainViewModel.View))
            {
                switch (MainViewModel.View)
                {
                    case Core.MainView.Measurements:
                        RtaPlotView.InvalidatePlot();
                        Rt60PlotView.InvalidatePlot();
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (Action)(() =>
                        {
                            MeasurementListBox.Focus();
                        }));
                        break;
                    case Core.MainView.Calculations:
                        CalculationsPlotView.InvalidatePlot();
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (Action)(() =>
                        {
                            CalculationListBox.Focus();
                        }));
                        break;
                    case Core.MainView.Results:
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (Action)(() =>
                        {
                            ResultPlotView.InvalidatePlot();
                            imageButton.Focus();
                        }));
                        break;
                }
            }
            else if (e.PropertyName == nameof(MainViewModel.Image))
            {
                // The model's image is converted to a WPF image source each time the property
                // changes.
                imageImage.Source = Utilities.ToImageSource(MainViewModel.Image);
            }
        }

        /// <summary>
        /// Menu items carry the target view enum value in their DataContext; an item without one is
        /// ignored.
        /// </summary>
        private void View_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem menuItem)) return;
            if (menuItem.DataContext == null) return;

            MainViewModel.View = (Core.MainView)menuItem.DataContext;
        }

        /// <summary>
        /// When the submenu opens, each radio child is checked only when its DataContext equals the
        /// parent item's DataContext.
        /// </summary>
        private void View_MenuItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem menuItem)) return;

            foreach (var child in menuItem.Items.OfType<RadioMenuItem>())
            {
                child.IsChecked = Equals(child.DataContext, menuItem.DataContext);
            }
        }

        /// <summary>
        /// The result plot fills the grid's height and its width less 5 units, and the same width
        /// is passed to the view model to filter the x-axis labels.
        /// </summary>
        private void ResultsGrid_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var h = e.NewSize.Height;
            var w = e.NewSize.Width - 5;
            ResultPlotView.Height = h;
            ResultPlotView.Width = w;

            MainViewModel.FilterXAxisLabelsResultChart(w);
        }

        /// <summary>
        /// Sending the current selection again makes the view model rebuild what it derives from
        /// it.
        /// </summary>
        public void RefreshBlockNicknames()
        {
            MainViewModel.ChangeMeasurementsSelection(MeasurementListBox.SelectedItems.OfType<Measurement>().ToList());
        }

        /// <summary>
        /// Recalculates after a measurement is enabled or disabled, then highlights again the
        /// measurement still under the mouse.
        /// </summary>
        private void EnableDisable_OnClick(object sender, RoutedEventArgs e)
        {
            MainViewModel.Calculate();
            if (_lastMouseOver == null) return;
            MainViewModel.HighlightMeasurementInCalculation(_lastMouseOver);
        }

        /// <summary>
        /// Stores the hovered measurement so a later recalculation can highlight it again.
        /// </summary>
        private void EnabledDisable_OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (!(sender is FrameworkElement frameworkElement)) return;
            if (!(frameworkElement.DataContext is Measurement measurement)) return;
            _lastMouseOver = measurement;
            MainViewModel.HighlightMeasurementInCalculation(measurement);
        }

        /// <summary>
        /// Leaving clears the highlight and the stored measurement.
        /// </summary>
        private void EnabledDisable_OnMouseLeave(object sender, MouseEventArgs e)
        {
            MainViewModel.ClearHighlightMeasurementInCalculation();
            _lastMouseOver = null;
        }

        /// <summary>
        /// When the date picker still has a validation error on losing focus, UpdateTarget reloads
        /// the date from the model, so the invalid text disappears.
        /// </summary>
        private void dateOfTestDatePicker_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!Validation.GetHasError(dateOfTestDatePicker)) return;

            var bindingExpression = dateOfTestDatePicker.GetBindingExpression(DatePicker.SelectedDateProperty);
            bindingExpression?.UpdateTarget();
        }

        /// <summary>
        /// Measurement under the mouse in the enable/disable list, or null when there is none.
        /// </summary>
        private Measurement _lastMouseOver;

        private void imageButton_Click(object sender, RoutedEventArgs e)
        {
            // A null result, such as a cancelled selection, keeps the current image.
            var image = TordeZo.RoomAcoustics.UI.Utilities.GetImage();
            if (image == null) return;

            MainViewModel.Image = image;
        }

        private void ImageButton_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while an image is set.
            e.CanExecute = MainViewModel.Image != null;
        }

        private void ImageButton_Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
           MainViewModel.Image = null;
        }

        /// <summary>
        /// A new material is added to the project only when its dialog closes with OK.
        /// </summary>
        private void AddMaterial_Click(object sender, RoutedEventArgs e)
        {
            var material = new SoundAbsorptionObject();

            if (NewEditAbsorptionCoefficient(material, true))
                MainViewModel.AddNewMaterial(material);
        }

        private void RemoveMaterial_Click(object sender, RoutedEventArgs e)
        {
            // The material comes from the DataContext of the button that raised the click.
            var material = (e.Source as System.Windows.Controls.Button)?.DataContext as SoundAbsorptionObject;
            MainViewModel.RemoveMaterial(material);
        }

        private void EditMaterial_Click(object sender, RoutedEventArgs e)
        {
            var material = (e.Source as System.Windows.Controls.Button)?.DataContext as SoundAbsorptionObject;
            NewEditAbsorptionCoefficient(material);
        }

        /// <summary>
        /// Shows the material dialog and returns true on OK. OK closes it only when the name is not
        /// empty; otherwise an error is shown and the name field is focused. An existing material
        /// is edited inside BeginEdit, so Cancel reverts changes made through bindings, while a new
        /// one is simply discarded by the caller. After OK the material is also stored in
        /// preferences when the dialog asks for it.
        /// </summary>
        public bool NewEditAbsorptionCoefficient(SoundAbsorptionObject material, bool isNew = false)
        {
            var w = new AbsorptionCoefficientsWindow
            {
                Owner = System.Windows.Window.GetWindow(this),
                DataContext = material,
                Title = isNew ? Properties.Resources.Text_AddMaterial : Properties.Resources.Text_EditMaterial,
                OneOctave = MainViewModel.Settings.Resolution == Resolution.OneOctave
            };
            w.btnOk.Click += delegate
            {
                // Focusing OK first makes a text box still being edited push its value before the
                // name is checked.
                w.btnOk.Focus();
                if (string.IsNullOrEmpty(material.Name))
                {
                    TaskDialog.Show(Properties.Resources.Text_Error, Properties.Resources.Text_NameIsRequired, string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                    w.nameTextBox.SelectAll();
                    w.nameTextBox.Focus();
                }
                else
                {
                    w.DialogResult = true;
                }
            };

            w.Loaded += delegate
            {
                w.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            };

            if (isNew)
            {
                if (w.ShowDialog() == true)
                {
                    SaveMaterialInPreferences(material, w);
                    return true;
                }
                else
                    return false;
            }
            material.BeginEdit();

            if (w.ShowDialog() == true)
            {
                material.EndEdit();
                SaveMaterialInPreferences(material, w);
                return true;
            }
            else
            {
                material.CancelEdit();
                return false;
            }
        }

        /// <summary>
        /// Adds each material selected in the search dialog as a new object; descriptive fields are
        /// copied one by one and the coefficients through CopyValuesTo for the current resolution,
        /// so project materials are not the same objects as the search list's.
        /// </summary>
        private void SearchMaterial_Click(object sender, RoutedEventArgs e)
        {
            var win = new AbsorptionCoefficientsSearchWindow { Owner = System.Windows.Window.GetWindow(this), OneOctave = MainViewModel.Settings.Resolution == Resolution.OneOctave };
            win.Loaded += delegate { win.nameTextBox.SelectAll(); win.nameTextBox.Focus(); };
            if (win.ShowDialog() != true) return;

            foreach (var soundAbsorptionObject in win.lstMaterials.SelectedItems.OfType<SoundAbsorptionObject>())
            {
                var material = new SoundAbsorptionObject();
                material.Name = soundAbsorptionObject.Name;
                material.Location = soundAbsorptionObject.Location;
                material.Manufacturer = soundAbsorptionObject.Manufacturer;
                material.Description = soundAbsorptionObject.Description;
                material.Distance = soundAbsorptionObject.Distance;
                material.Thickness = soundAbsorptionObject.Thickness;
                material.WebAddress = soundAbsorptionObject.WebAddress;
                material.AlphaW = soundAbsorptionObject.AlphaW;
                material.Class = soundAbsorptionObject.Class;
                material.Nrc = soundAbsorptionObject.Nrc;
                material.Saa = soundAbsorptionObject.Saa;
                soundAbsorptionObject.CopyValuesTo(material, MainViewModel.Settings.Resolution);

                MainViewModel.AddNewMaterial(material);
            }
        }

        /// <summary>
        /// Updates the stored material list when the dialog requests it: the list is deserialized,
        /// the entry with the same name is updated or a new one appended, and the list is
        /// serialized and saved, after which the settings cache is refreshed.
        /// </summary>
        private void SaveMaterialInPreferences(SoundAbsorptionObject material, AbsorptionCoefficientsWindow w)
        {
            if (!w.SaveInPreferences) return;

            var list = new ObservableCollection<SoundAbsorptionObject>();

            if (!string.IsNullOrEmpty(Settings.Default.Materials))
            {
                // Sorting only fixes the order in which the list is saved again.
                foreach (var dataSoundAbsorptionObject in DataSoundAbsorptionObjectList.Deserialize(Settings.Default.Materials).OrderBy(x => x.Name).ThenBy(x => x.Location).ThenBy(x => x.Manufacturer).ThenBy(x => x.Description).ThenBy(x => x.Distance).ThenBy(x => x.Thickness).ThenBy(x => x.WebAddress).ThenBy(x => x.AlphaW).ThenBy(x => x.Class).ThenBy(x => x.Saa).ThenBy(x => x.Nrc))
                    list.Add(new SoundAbsorptionObject(dataSoundAbsorptionObject));
            }

            // Matching is by exact name, and the first of several entries with that name is
            // updated.
            var existing = list.FirstOrDefault(x => x.Name == material.Name);
            if (existing == null)
            {
                existing = new SoundAbsorptionObject();
                existing.Name = material.Name;
                list.Add(existing);
            }
            existing.Location = material.Location;
            existing.Manufacturer = material.Manufacturer;
            existing.Description = material.Description;
            existing.Distance = material.Distance;
            existing.Thickness = material.Thickness;
            existing.WebAddress = material.WebAddress;
            existing.AlphaW = material.AlphaW;
            existing.Class = material.Class;
            existing.Nrc = material.Nrc;
            existing.Saa = material.Saa;
            // In octave mode only stored indices 0 to 7 are written, and the third-octave bands 9
            // to 32 of the entry stay as they were; in third-octave mode it is the reverse.
            if (MainViewModel.Settings.Resolution == Resolution.OneOctave)
            {
                for (int i = 0; i < 8; ++i)
                {
                    // In octave mode each octave i takes the middle one of its three third-octave
                    // bands, which start at index 9. For example, i = 0 reads material[10] and i = 7
                    // reads material[31].
                    existing[i] = material[9 + 3 * i + 1];
                }
            }
            else
            {
                // Third-octave mode copies indices 9 through 32, which is 24 bands.
                for (int i = 9; i <= 32; ++i)
                {
                    existing[i] = material[i];
                }
            }

            Settings.Default.Materials = DataSoundAbsorptionObjectList.Serialize(list.Select(x => x.ToSoundAbsorptionDto));
            Settings.Default.Save();
            Settings.Default.RefreshCache();
        }

        /// <summary>
        /// Edits a tolerance set in a dialog restricted to the current octave rows and result type.
        /// OK requires a name and a passing Validate, otherwise an error is shown and the dialog
        /// stays open; Cancel reverts the edit, and OK may also store the set in preferences.
        /// </summary>
        private void EditTolerance_Click(object sender, RoutedEventArgs e)
        {
            var tso = (e.Source as System.Windows.Controls.Button)?.DataContext as ToleranceSetObject;
            var w = new ToleranceWindow
            {
                Owner = System.Windows.Window.GetWindow(this),
                DataContext = tso,
                Title = Properties.Resources.Text_Tolerances,
                OneOctave = MainViewModel.Settings.Resolution == Resolution.OneOctave,
                MinRow = MainViewModel.Settings.MinOctaveIndex,
                MaxRow = MainViewModel.Settings.MaxOctaveIndex,
                ResultType = MainViewModel.ResultType
            };
            // Bound on the dialog too, so stored tolerances can be loaded from inside it.
            w.CommandBindings.Add(new CommandBinding(ApplicationCommands.LoadTolerances, LoadTolerances_Executed, LoadTolerances_CanExecute));
            w.btnOk.Click += delegate
            {
                w.btnOk.Focus();
                if (string.IsNullOrEmpty(tso.Name))
                {
                    TaskDialog.Show(Properties.Resources.Text_Error, Properties.Resources.Text_NameIsRequired, string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                    w.nameTextBox?.SelectAll();
                    w.nameTextBox?.Focus();
                }
                else
                {
                    if (!tso.Validate())
                    {
                        TaskDialog.Show(Properties.Resources.Text_Error, Properties.Resources.Text_HighGreaterThanLow, string.Empty, MessageBoxButton.OK, MessageBoxResult.OK, CustomDialogIcons.Stop);
                        return;
                    }

                    w.DialogResult = true;
                }
            };

            w.Loaded += delegate
            {
                w.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            };

            tso.BeginEdit();

            if (w.ShowDialog() == true)
            {
                tso.EndEdit();
                SaveToleranceInPreferences(tso, w);
            }
            else
            {
                tso.CancelEdit();
            }
        }

        /// <summary>
        /// Stores the tolerance set in preferences, matched by both name and current result type,
        /// so equal names under different result types stay separate entries. Only indices inside
        /// the configured octave or frequency range are written; values outside it are left
        /// unchanged.
        /// </summary>
        private void SaveToleranceInPreferences(ToleranceSetObject tso, ToleranceWindow w)
        {
            if (!w.SaveInPreferences) return;

            var list = new ObservableCollection<ToleranceDefinitionObject>();

            if (!string.IsNullOrEmpty(Settings.Default.Tolerances))
            {
                foreach (var item in DataToleranceDefinitionObjectList.Deserialize(Settings.Default.Tolerances).OrderBy(x => x.Measurement).ThenBy(x => x.Name))
                    list.Add(new ToleranceDefinitionObject(item));
            }

            var existing = list.FirstOrDefault(x => x.Name == tso.Name && x.ResultType == MainViewModel.ResultType);
            if (existing == null)
            {
                existing = new ToleranceDefinitionObject();
                existing.Name = tso.Name;
                existing.ResultType = MainViewModel.ResultType;
                list.Add(existing);
            }

            if (MainViewModel.Settings.Resolution == Resolution.OneOctave)
            {
                // For example, octave index 2 reads the third-octave values at index 7.
                for (var i = MainViewModel.Settings.MinOctaveIndex; i <= MainViewModel.Settings.MaxOctaveIndex; ++i)
                {
                    existing.OneOctaveHigh[i] = tso.High[3 * i + 1]; // in list is stored one third values. High[3*i+1] is high value for octave centered on i
                    existing.OneOctaveLow[i] = tso.Low[3 * i + 1];
                }
            }
            else
            {
                for (var i = MainViewModel.Settings.MinFrequencyIndex; i <= MainViewModel.Settings.MaxFrequencyIndex; ++i)
                {
                    existing.OneThirdHigh[i] = tso.High[i];
                    existing.OneThirdLow[i] = tso.Low[i];
                }
            }

            Settings.Default.Tolerances = DataToleranceDefinitionObjectList.Serialize(list.Select(x => x.ToDataToleranceObject));
            Settings.Default.Save();
            Settings.Default.RefreshCache();
        }

        private void ClearTolerance_Click(object sender, RoutedEventArgs e)
        {
            MainViewModel.ClearTolerances();
            // The calculation reruns right away so results no longer use the cleared tolerances.
            MainViewModel.Calculate();
        }

        private void LoadTolerances_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when the settings cache holds at least one definition for the current
            // result type.
            e.CanExecute = Settings.Default.TolerancesCache.Count(x => x.ResultType == MainViewModel.ResultType) > 0;
        }

        /// <summary>
        /// Builds and opens a context menu under the button that raised the command, replacing any
        /// menu the button had; a source that is not a button does nothing. Only definitions of the
        /// current result type with at least one non-NaN high or low value at the current
        /// resolution are listed, sorted by name, and clicking one applies it.
        /// </summary>
        private void LoadTolerances_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var contextMenu = new System.Windows.Controls.ContextMenu();
            if (!(e.OriginalSource is System.Windows.Controls.Button button)) return;
            button.ContextMenu = contextMenu;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenu.PlacementTarget = button;
            IEnumerable<ToleranceDefinitionObject> defs = Settings.Default.TolerancesCache.Where(x => x.ResultType == MainViewModel.ResultType);
            if (MainViewModel.Settings.Resolution == Resolution.OneOctave)
            {
                defs = defs.Where(x => x.OneOctaveHigh.Values.Any(item => !double.IsNaN(item)) || x.OneOctaveLow.Values.Any(item => !double.IsNaN(item)));
            }
            else
            {
                defs = defs.Where(x => x.OneThirdHigh.Values.Any(item => !double.IsNaN(item)) || x.OneThirdLow.Values.Any(item => !double.IsNaN(item)));
            }
            foreach (var item in defs.OrderBy(x => x.Name))
            {
                var menuItem = new MenuItem();
                menuItem.DataContext = item;
                // Underscores are doubled so they display instead of acting as access-key markers.
                menuItem.Header = item.Name.Replace("_", "__");
                menuItem.Click += delegate (object o, RoutedEventArgs args)
                {
                    var tolerances = (o as MenuItem)?.DataContext as ToleranceDefinitionObject;
                    MainViewModel.SetTolerances(tolerances);
                };
                contextMenu.Items.Add(menuItem);
            }

            contextMenu.IsOpen = true;
        }

        private void RoomCategory_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any change of room category reruns the calculation.
            MainViewModel.Calculate();
        }

        /// <summary>
        /// Lets the user set the frequency range used for the single value, or switch it to
        /// automatic; OK sets the auto flag and, when auto is off, both indices, and then
        /// recalculates.
        /// </summary>
        private void EditFrequenciesRange_Click(object sender, RoutedEventArgs e)
        {
            var w = new FrequencyRangeWindow
            {
                Owner = System.Windows.Window.GetWindow(this)
            };
            w.Title = string.Format(Properties.Resources.Text_MeasurementFunctionFrequencyRange, MeasurementFunctions.ToSingleValueHeader(MainViewModel.MeasurementFunction));
            w.Frequencies = MainViewModel.SingleValueFrequencies;
            // The frequency window works with indices counted from the first band it shows, so
            // this offset is subtracted on the way in and added back on the way out. RTA uses 0,
            // third octave uses 9, and octave uses 3. For example, in third octave a
            // stored index of 12 appears as 3.
            var offset = MainViewModel.MeasurementFunction == MeasurementFunction.RTA ? 0 : MainViewModel.Settings.Resolution == Resolution.OneThirdOctave ? 9 : 3;
            w.Auto = MainViewModel.SingleValueAutoFrequencyRange;
            w.MinIndex = MainViewModel.SingleValueMinFrequencyIndex - offset;
            w.MaxIndex = MainViewModel.SingleValueMaxFrequencyIndex - offset;
            w.btnOk.Click += delegate
            {
                w.DialogResult = true;
            };

            if (w.ShowDialog() == true)
            {
                // The auto flag is always stored, while the indices are only written when auto is
                // off, so switching to auto keeps the previous indices.
                MainViewModel.SingleValueAutoFrequencyRange = w.Auto;
                if (!w.Auto)
                {
                    // Reversed bounds are swapped: window indices 5 and 2 in third octave are
                    // stored as 11 and 14.
                    MainViewModel.SingleValueMinFrequencyIndex = Math.Min(w.MinIndex, w.MaxIndex) + offset;
                    MainViewModel.SingleValueMaxFrequencyIndex = Math.Max(w.MinIndex, w.MaxIndex) + offset;
                }
                MainViewModel.Calculate();
            }
        }
    }
}
