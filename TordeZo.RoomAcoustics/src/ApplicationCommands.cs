/*
 * Declares a fixed set of WPF routed UI commands as static properties. The static constructor
 * creates each one once, giving it display text, a name and this class as owner type. Private
 * setters mean nothing outside the class can replace an instance. Because routed commands carry no
 * handler, a command does nothing until some element along its route supplies a CommandBinding for
 * it.
 */
using System.Windows.Input;

namespace TordeZo.RoomAcoustics
{
    public static class ApplicationCommands
    {
        /// <summary>
        /// Backing fields are assigned only through the private setters, and only from the static
        /// constructor.
        /// </summary>
        private static RoutedUICommand _duplicate;
        private static RoutedUICommand _import;
        private static RoutedUICommand _export;
        private static RoutedUICommand _preferences;
        private static RoutedUICommand _ok;
        private static RoutedUICommand _settings;
        private static RoutedUICommand _about;
        private static RoutedUICommand _checkForUpdates;
        private static RoutedUICommand _clearSelection;
        private static RoutedUICommand _zoomAllOut;
        private static RoutedUICommand _copyValues;
        private static RoutedUICommand _loadTolerances;

        /// <summary>
        /// The runtime runs this before the first access to any member, so no getter ever returns
        /// null. Each instance is created once and shared by every caller.
        /// </summary>
        static ApplicationCommands()
        {
            // The first argument is the text shown in menus and tooltips; the second is the
            // command's Name.
            Duplicate = new RoutedUICommand("Duplicate", "Duplicate", typeof (ApplicationCommands));
            // The trailing " ..." exists only in the display text, so the Name stays "Import".
            Import = new RoutedUICommand("Import ...", "Import", typeof (ApplicationCommands));
            Export = new RoutedUICommand("Export ...", "Export", typeof (ApplicationCommands));
            Preferences = new RoutedUICommand("Preferences ...", "Preferences", typeof (ApplicationCommands));
            Ok = new RoutedUICommand("Ok", "Ok", typeof (ApplicationCommands));
            Settings = new RoutedUICommand("Settings ...", "Settings", typeof (ApplicationCommands));
            About = new RoutedUICommand("About ...", "About", typeof (ApplicationCommands));
            CheckForUpdates = new RoutedUICommand("Check for updates ...", "CheckForUpdates", typeof (ApplicationCommands));
            // Both the text and the Name are "Clear", not "ClearSelection", so anything that looks
            // the command up by Name must use "Clear".
            ClearSelection = new RoutedUICommand("Clear", "Clear", typeof (ApplicationCommands));
            ZoomAllOut = new RoutedUICommand("Zoom all out", "ZoomAllOut", typeof (ApplicationCommands));
            // The owner type here matches the other commands, so all twelve belong to
            // ApplicationCommands.
            CopyValues = new RoutedUICommand("Copy values", "CopyValues", typeof(ApplicationCommands));
            LoadTolerances = new RoutedUICommand("Load tolerances", "LoadTolerances", typeof(ApplicationCommands));
        }

        /// <summary>
        ///     Duplicate profile
        /// </summary>
        public static RoutedUICommand Duplicate
        {
            get { return _duplicate; }
            // The setter is private, so each command keeps the instance made in the static
            // constructor for the life of the process.
            private set { _duplicate = value; }
        }

        /// <summary>
        /// Import data
        /// </summary>
        public static RoutedUICommand Import
        {
            get { return _import; }
            private set { _import = value; }
        }

        /// <summary>
        /// Export data
        /// </summary>
        public static RoutedUICommand Export
        {
            get { return _export; }
            private set { _export = value; }
        }

        /// <summary>
        /// Preferences
        /// </summary>
        public static RoutedUICommand Preferences
        {
            get { return _preferences; }
            private set { _preferences = value; }
        }

        /// <summary>
        /// Ok dialog
        /// </summary>
        public static RoutedUICommand Ok
        {
            get { return _ok; }
            private set { _ok = value; }
        }

        /// <summary>
        /// Settings
        /// </summary>
        public static RoutedUICommand Settings
        {
            get { return _settings; }
            private set { _settings = value; }
        }

        /// <summary>
        /// About box
        /// </summary>
        public static RoutedUICommand About
        {
            get { return _about; }
            private set { _about = value; }
        }

        /// <summary>
        /// Openup update window
        /// </summary>
        public static RoutedUICommand CheckForUpdates
        {
            get { return _checkForUpdates; }
            private set { _checkForUpdates = value; }
        }

        /// <summary>
        /// Clear selection
        /// </summary>
        public static RoutedUICommand ClearSelection
        {
            get { return _clearSelection; }
            private set { _clearSelection = value; }
        }

        /// <summary>
        /// Zoom all out
        /// </summary>
        public static RoutedUICommand ZoomAllOut
        {
            get { return _zoomAllOut; }
            private set { _zoomAllOut = value; }
        }

        /// <summary>
        /// Copy values from record to clipboard
        /// </summary>
        public static RoutedUICommand CopyValues
        {
            get { return _copyValues; }
            private set { _copyValues = value; }
        }

        /// <summary>
        /// Load tolerance list from CSV file
        /// </summary>
        public static RoutedUICommand LoadTolerances
        {
            get { return _loadTolerances; }
            private set { _loadTolerances = value; }
        }
    }
}
