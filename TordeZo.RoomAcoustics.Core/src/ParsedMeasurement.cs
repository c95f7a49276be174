/*
 * Holds the header values and numeric data read from one measurement file as an immutable record:
 * each field is set once by the constructor and exposed through a read-only property. Name is the
 * only value with a private setter, and the constructor assigns it through that property rather
 * than directly to the field.
 */
using System;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>Details of a measurement file selected to provide data.</summary>
    internal class ParsedMeasurement
    {
        private string name;
        /// <summary>Name.</summary>
        internal string Name { get { return name; } private set { name = value; } }

        private readonly bool isRt60;
        /// <summary>True if file was a RT60 file; false if an EDT or an NR file.</summary>
        internal bool IsRt60 { get { return isRt60; } }

        private readonly string deviceSN;
        /// <summary>Device SN.</summary>
        internal string DeviceSN { get { return deviceSN; } }

        private readonly string micType;
        /// <summary>Mic Type.</summary>
        internal string MicType { get { return micType; } }

        private readonly string micSN;
        /// <summary>Mic SN.</summary>
        internal string MicSN { get { return micSN; } }

        private readonly int octaveResolution;
        /// <summary>Octave Resolution.</summary>
        internal int OctaveResolution { get { return octaveResolution; } }

        private readonly string range;
        /// <summary>Range.</summary>
        internal string Range { get { return range; } }

        private readonly DateTime startDateTime;
        /// <summary>Start Date Time.</summary>
        internal DateTime StartDateTime { get { return startDateTime; } }

        private readonly DateTime endDateTime;
        /// <summary>End Date Time.</summary>
        internal DateTime EndDateTime { get { return endDateTime; } }

        private readonly string method;
        /// <summary>Calculation Method.</summary>
        internal string Method { get { return method; } }

        /// <summary>
        /// The array reference is stored as given and returned as is, so a caller that changes an
        /// element of Data changes the stored values too.
        /// </summary>
        private readonly double[] data;
        /// <summary>Data.</summary>
        internal double[] Data { get { return data; } }

        private readonly string level;
        /// <summary>Level.</summary>
        internal string Level { get { return level; } }

        /// <summary>
        /// Takes the values in the order the properties are declared and does no validation; null
        /// strings or a null data array are stored unchanged.
        /// </summary>
        internal ParsedMeasurement(string name, bool isRt60, string deviceSN, string micType, string micSN, int octaveResolution, string range, DateTime startDateTime, DateTime endDateTime, string method, double[] data, string level)
        {
            this.Name = name;
            this.isRt60 = isRt60;
            this.deviceSN = deviceSN;
            this.micType = micType;
            this.micSN = micSN;
            this.octaveResolution = octaveResolution;
            this.range = range;
            this.startDateTime = startDateTime;
            this.endDateTime = endDateTime;
            this.method = method;
            this.data = data;
            this.level = level;
        }
    }
}
