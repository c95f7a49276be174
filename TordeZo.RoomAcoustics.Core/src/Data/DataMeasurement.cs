using System;

namespace TordeZo.RoomAcoustics.Core.Data
{
    /// <summary>
    /// Object for transferring measurement data to the DataManager class.
    /// </summary>
    public class DataMeasurement
    {
        /// <summary>
        /// Gets or sets the filename of the measurement.
        /// </summary>
        /// <value>
        /// The filename.
        /// </value>
        public string Filename { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DataMeasurement"/>
        /// is 1/3 octave.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the measurement is 1/3 octave; otherwise, <c>false</c>.
        /// </value>
        public bool Is1ThirdOctave { get; set; }

        /// <summary>
        /// Gets or sets the octave resolution.
        /// </summary>
        /// <value>
        /// The octave resolution.
        /// </value>
        public int OctaveResolution { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a reverberation
        /// time measurement.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is a reverberation time measurement;
        /// otherwise, <c>false</c>.
        /// </value>
        public bool IsRt60 { get; set; }

        /// <summary>
        /// Gets or sets the method of this measurement.
        /// </summary>
        /// <value>The method.</value>
        public string Method { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DataMeasurement"/> is
        /// enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets the group of this measurement.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        public Group Group { get; set; }

        /// <summary>
        /// Gets or sets the position of this measurement.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public int Position { get; set; }

        /// <summary>
        /// Gets or sets the start time of this measurement.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time of this measurement.
        /// </summary>
        /// <value>
        /// The end time.
        /// </value>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the device used for measuring.
        /// </summary>
        /// <value>
        /// The device serial number.
        /// </value>
        public string DeviceSN { get; set; }

        /// <summary>
        /// Gets or sets the type of the microphone.
        /// </summary>
        /// <value>
        /// The type of the microphone.
        /// </value>
        public string MicType { get; set; }

        /// <summary>
        /// Gets or sets the serial number of the microphone.
        /// </summary>
        /// <value>
        /// The microphone serial number.
        /// </value>
        public string MicSN { get; set; }

        /// <summary>
        /// Gets or sets the range of the microphone.
        /// </summary>
        /// <value>
        /// The microphone range.
        /// </value>
        public string Range { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DataMeasurement"/>
        /// is editable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if editable; otherwise, <c>false</c>.
        /// </value>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Gets or sets the data of this measurement.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public double[] Data { get; set; }

        /// <summary>
        /// Gets or sets the level of this measurement.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        public string Level { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataMeasurement"/> class.
        /// </summary>
        public DataMeasurement()
        {
            // New records count as enabled unless told otherwise; the copy constructor takes the
            // flag from the source instead.
            IsEnabled = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataMeasurement"/>. Copies
        /// properties from given Measurement.
        /// </summary>
        /// <param name="measurement">The measurement.</param>
        public DataMeasurement(Measurement measurement)
        {
            // The measurement and its Block must not be null. Is1ThirdOctave is not set here and
            // stays false; OctaveResolution carries the resolution instead.
            Filename = measurement.Filename;
            OctaveResolution = measurement.OctaveResolution;
            IsRt60 = measurement.IsRt60;
            Method = measurement.Method;
            IsEnabled = measurement.IsEnabled;
            Group = measurement.Block.Group;
            Position = measurement.Block.Position;
            StartTime = measurement.StartTime;
            EndTime = measurement.EndTime;
            DeviceSN = measurement.DeviceSN;
            MicType = measurement.MicType;
            MicSN = measurement.MicSN;
            Range = measurement.Range;
            IsEditable = measurement.IsEditable;
            Data = measurement.Data;
            Level = measurement.Level;
        }

        /// <summary>
        /// Infers (one third) octave resolution.
        /// </summary>
        public void InferOctaveResolution()
        {
            // 0 means unknown, and only then is it derived from the flag: 3 for one-third octave,
            // 1 otherwise. A non-zero resolution is kept even if it disagrees with Is1ThirdOctave.
            if (OctaveResolution == 0)
                OctaveResolution = Is1ThirdOctave ? 3 : 1;
        }

        /// <summary>
        /// Infers the level pieces.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="weighting">The weighting.</param>
        public void InferLevel(Core.Level level, char weighting)
        {
            // Reverberation-time results never carry a level label, so any existing one is
            // discarded.
            if (IsRt60)
            {
                Level = null;
            }
            // An existing label wins over the given level and weighting; only null or empty labels
            // are filled in.
            if (!string.IsNullOrEmpty(Level) || IsRt60)
            {
                return;
            }

            // Builds the label around the weighting character, e.g. Leq with 'A' gives "LAeq",
            // Lmin with 'C' gives "LCFmin", Lmax with 'Z' gives "LZFmax".
            switch (level)
            {
                case Core.Level.Leq:
                    Level = "L" + weighting + "eq";
                    break;
                case Core.Level.Lmin:
                    Level = "L" + weighting + "Fmin";
                    break;
                case Core.Level.Lmax:
                    Level = "L" + weighting + "Fmax";
                    break;
                // Other levels leave Level null or empty.
                default:
                    break;
            }
        }
    }
}
