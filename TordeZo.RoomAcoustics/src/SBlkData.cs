/*
 * Plain data holder with no behavior: remaining days, serial number, start and end dates kept as
 * strings, firmware version, an array of license names and a raw byte buffer.
 */
using System.IO.Ports;
using System.Timers;

namespace TordeZo.RoomAcoustics
{
    #region SBlkData - Data Structure

    /// <summary>
    /// Data structure for storing Software license information
    /// </summary>
    class SBlkData
    {
        #region Properties, Constructor

        internal uint DaysLeft;
        internal string SerialNumber;
        internal string StartDate;
        internal string EndDate;
        internal string FirmwareVersion;
        internal string[] Licenses;
        internal byte[] Data;

        #endregion

    }


    #endregion

}
