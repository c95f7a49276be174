using System;
using System.Collections.Generic;

namespace TordeZo.RoomAcoustics.Core
{
    public static class Const
    {
        /// <summary>
        /// Nominal third-octave mid-band frequencies, 6.3 Hz to 20 kHz; 1 kHz is index 22.
        /// </summary>
        public static readonly List<double> Frequencies = new List<double>
        {
            6.3, 8, 10, 12.5, 16, 20, 25, 31.5, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315,
            400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000, 20000
        };

        /// <summary>
        /// Nominal octave mid-band frequencies; octave k is third-octave 3k+1.
        /// </summary>
        public static readonly List<double> OctaveFrequencies = new List<double>
        {
            8, 16, 31.5, 63, 125, 250, 500, 1000, 2000, 4000, 8000, 16000
        };

        public static readonly List<string> RtaOctaves = new List<string>
        {
            "8", "16", "31.5", "63", "125", "250", "500", "1k", "2k", "4k", "8k", "16k"
        };

        /// <summary>
        /// Third-octave axis labels, written only at the octave centres.
        /// </summary>
        public static readonly List<string> XLabelsWithHoles = new List<string>
        {
            "", "8", "", "", "16", "", "", "31.5", "", "", "63", "", "", "125", "", "", "250", "",
            "", "500", "", "", "1k", "", "", "2k", "", "", "4k", "", "", "8k", "", "", "16k", ""
        };

        /// <summary>
        /// 10·lg(e), converts an attenuation in dB into nepers.
        /// </summary>
        public static readonly double TenLog10E = 10 * Math.Log10(Math.E);

        /// <summary>
        /// Exact base-ten mid-band frequency (IEC 61260-1, octave ratio 10^0.3) of a band with the
        /// given number of bands per octave, counted so that 1 kHz is octave 7 and third-octave 22.
        /// </summary>
        public static double ExactMidBandFreq(int index, int bandsPerOctave)
        {
            var index1K = 7 * bandsPerOctave + (bandsPerOctave - 1) / 2;
            return 1000 * Math.Pow(10, 0.3 * (index - index1K) / bandsPerOctave);
        }
    }
}
