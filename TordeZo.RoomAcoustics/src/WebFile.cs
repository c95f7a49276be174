/*
 * Result of an update check: a three-state availability flag plus, for a found installer, its
 * version, file name, download URL and optional description text.
 */
namespace TordeZo.RoomAcoustics
{
    public class WebFile
    {
        #region Propertos, Constructor

        public bool? NewVersionAvailable { get; private set; }

        public System.Version Version { get; private set; }

        public string Description { get; set; }

        public string Name { get; private set; }

        public string Url { get; set; }

        /// <summary>
        /// Used for "no newer version" (false) and for a failed check (null).
        /// </summary>
        public WebFile(bool? newVersionAvailable)
        {
            NewVersionAvailable = newVersionAvailable;
        }

        public WebFile(System.Version version, string name)
        {
            NewVersionAvailable = true;
            Version = version;
            Name = name;
        }

        #endregion

    }

}
