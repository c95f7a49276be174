namespace TordeZo.RoomAcoustics
{
    /// <summary>
    /// Where the check for updates stands.
    /// </summary>
    public enum State
    {
        Checking,
        Checked
    }
}
