using System;
using System.Runtime.InteropServices;

namespace TordeZo.RoomAcoustics.Behaviours
{
    /// <summary>
    /// The WINDOWPLACEMENT structure of Get/SetWindowPlacement.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct WindowPlacement
    {
        /// <summary>
        /// The fields are marshalled in declaration order, so their order and types must match the
        /// native structure exactly.
        /// </summary>
        public int length;
        public int flags;
        public ShowWindowCommands showCmd;
        public Point minPosition;
        public Point maxPosition;
        public Rect normalPosition;
    }

    public enum ShowWindowCommands
    {
        Normal = 1,
        ShowMinimized = 2
    }
}
