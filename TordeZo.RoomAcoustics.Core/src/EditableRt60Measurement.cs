namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// The name and values of a reverberation measurement while they are edited.
    /// </summary>
    public class EditableRt60Measurement
    {
        public string Name { get; set; }

        public double[] Data { get; }

        public EditableRt60Measurement(string name, double[] data)
        {
            Name = name;
            Data = (double[])data.Clone();
        }
    }
}
