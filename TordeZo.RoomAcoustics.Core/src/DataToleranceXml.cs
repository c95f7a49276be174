using System.Runtime.Serialization;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Checksheet-Datenkontainer
    /// </summary>
    [DataContract]
    public class DataToleranceXml
    {
        /// <summary>
        /// Name der Datengruppe
        /// </summary>
        [DataMember(Order = 0)]
        public string Name { get; set; }
        /// <summary>
        /// Ergebnistyp in der Datengruppe
        /// </summary>
        [DataMember(Order = 1)]
        public ResultType ResultType { get; set; }
        #region Oktavdaten
        /// <summary>
        /// Toleranz für Oktav High 8
        /// </summary>
        [DataMember(Order = 3, Name = "1/1 Oct High 8")]
        public double? OneOctHigh8 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 16
        /// </summary>
        [DataMember(Order = 4, Name = "1/1 Oct High 16")]
        public double? OneOctHigh16 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 31,5
        /// </summary>
        [DataMember(Order = 5, Name = "1/1 Oct High 31.5")]
        public double? OneOctHigh31p5 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 63
        /// </summary>
        [DataMember(Order = 6, Name = "1/1 Oct High 63")]
        public double? OneOctHigh63 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 125
        /// </summary>
        [DataMember(Order = 7, Name = "1/1 Oct High 125")]
        public double? OneOctHigh125 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 250
        /// </summary>
        [DataMember(Order = 8, Name = "1/1 Oct High 250")]
        public double? OneOctHigh250 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 500
        /// </summary>
        [DataMember(Order = 9, Name = "1/1 Oct High 500")]
        public double? OneOctHigh500 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 1000
        /// </summary>
        [DataMember(Order = 10, Name = "1/1 Oct High 1000")]
        public double? OneOctHigh1000 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 2000
        /// </summary>
        [DataMember(Order = 11, Name = "1/1 Oct High 2000")]
        public double? OneOctHigh2000 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 4000
        /// </summary>
        [DataMember(Order = 12, Name = "1/1 Oct High 4000")]
        public double? OneOctHigh4000 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 8000
        /// </summary>
        [DataMember(Order = 13, Name = "1/1 Oct High 8000")]
        public double? OneOctHigh8000 { get; set; }
        /// <summary>
        /// Toleranz für Oktav High 16000
        /// </summary>
        [DataMember(Order = 14, Name = "1/1 Oct High 16000")]
        public double? OneOctHigh16000 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 8
        /// </summary>
        [DataMember(Order = 16, Name = "1/1 Oct Low 8")]
        public double? OneOctLow8 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 16
        /// </summary>
        [DataMember(Order = 17, Name = "1/1 Oct Low 16")]
        public double? OneOctLow16 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 31,5
        /// </summary>
        [DataMember(Order = 18, Name = "1/1 Oct Low 31.5")]
        public double? OneOctLow31p5 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 63
        /// </summary>
        [DataMember(Order = 19, Name = "1/1 Oct Low 63")]
        public double? OneOctLow63 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 125
        /// </summary>
        [DataMember(Order = 20, Name = "1/1 Oct Low 125")]
        public double? OneOctLow125 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 250
        /// </summary>
        [DataMember(Order = 21, Name = "1/1 Oct Low 250")]
        public double? OneOctLow250 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 500
        /// </summary>
        [DataMember(Order = 22, Name = "1/1 Oct Low 500")]
        public double? OneOctLow500 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 1000
        /// </summary>
        [DataMember(Order = 23, Name = "1/1 Oct Low 1000")]
        public double? OneOctLow1000 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 2000
        /// </summary>
        [DataMember(Order = 24, Name = "1/1 Oct Low 2000")]
        public double? OneOctLow2000 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 4000
        /// </summary>
        [DataMember(Order = 25, Name = "1/1 Oct Low 4000")]
        public double? OneOctLow4000 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 8000
        /// </summary>
        [DataMember(Order = 26, Name = "1/1 Oct Low 8000")]
        public double? OneOctLow8000 { get; set; }
        /// <summary>
        /// Toleranz für Oktav Low 16000
        /// </summary>
        [DataMember(Order = 27, Name = "1/1 Oct Low 16000")]
        public double? OneOctLow16000 { get; set; }
        #endregion
        #region Höhere Auflösung obere Berechnungsgrenze
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 6,3 Hz
        /// </summary>
        [DataMember(Order = 29, Name = "1/3 Oct High 6.3")]
        public double? OneThirdHigh6p3 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 8 Hz
        /// </summary>
        [DataMember(Order = 30, Name = "1/3 Oct High 8")]
        public double? OneThirdHigh8 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 10 Hz
        /// </summary>
        [DataMember(Order = 31, Name = "1/3 Oct High 10")]
        public double? OneThirdHigh10 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 12.5 Hz
        /// </summary>
        [DataMember(Order = 32, Name = "1/3 Oct High 12.5")]
        public double? OneThirdHigh12p5 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 16 Hz
        /// </summary>
        [DataMember(Order = 33, Name = "1/3 Oct High 16")]
        public double? OneThirdHigh16 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 20 Hz
        /// </summary>
        [DataMember(Order = 34, Name = "1/3 Oct High 20")]
        public double? OneThirdHigh20 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 25 Hz
        /// </summary>
        [DataMember(Order = 35, Name = "1/3 Oct High 25")]
        public double? OneThirdHigh25 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 31.5 Hz
        /// </summary>
        [DataMember(Order = 36, Name = "1/3 Oct High 31.5")]
        public double? OneThirdHigh31p5 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 40 Hz
        /// </summary>
        [DataMember(Order = 37, Name = "1/3 Oct High 40")]
        public double? OneThirdHigh40 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 50 Hz
        /// </summary>
        [DataMember(Order = 38, Name = "1/3 Oct High 50")]
        public double? OneThirdHigh50 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 63 Hz
        /// </summary>
        [DataMember(Order = 39, Name = "1/3 Oct High 63")]
        public double? OneThirdHigh63 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 80 Hz
        /// </summary>
        [DataMember(Order = 40, Name = "1/3 Oct High 80")]
        public double? OneThirdHigh80 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 100 Hz
        /// </summary>
        [DataMember(Order = 41, Name = "1/3 Oct High 100")]
        public double? OneThirdHigh100 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 125 Hz
        /// </summary>
        [DataMember(Order = 42, Name = "1/3 Oct High 125")]
        public double? OneThirdHigh125 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 160 Hz
        /// </summary>
        [DataMember(Order = 43, Name = "1/3 Oct High 160")]
        public double? OneThirdHigh160 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 200 Hz
        /// </summary>
        [DataMember(Order = 44, Name = "1/3 Oct High 200")]
        public double? OneThirdHigh200 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 250 Hz
        /// </summary>
        [DataMember(Order = 45, Name = "1/3 Oct High 250")]
        public double? OneThirdHigh250 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 315 Hz
        /// </summary>
        [DataMember(Order = 46, Name = "1/3 Oct High 315")]
        public double? OneThirdHigh315 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 400 Hz
        /// </summary>
        [DataMember(Order = 47, Name = "1/3 Oct High 400")]
        public double? OneThirdHigh400 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 500 Hz
        /// </summary>
        [DataMember(Order = 48, Name = "1/3 Oct High 500")]
        public double? OneThirdHigh500 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 630 Hz
        /// </summary>
        [DataMember(Order = 49, Name = "1/3 Oct High 630")]
        public double? OneThirdHigh630 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 800 Hz
        /// </summary>
        [DataMember(Order = 50, Name = "1/3 Oct High 800")]
        public double? OneThirdHigh800 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 1000 Hz
        /// </summary>
        [DataMember(Order = 51, Name = "1/3 Oct High 1000")]
        public double? OneThirdHigh1000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 1250 Hz
        /// </summary>
        [DataMember(Order = 52, Name = "1/3 Oct High 1250")]
        public double? OneThirdHigh1250 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 1600 Hz
        /// </summary>
        [DataMember(Order = 53, Name = "1/3 Oct High 1600")]
        public double? OneThirdHigh1600 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 2000 Hz
        /// </summary>
        [DataMember(Order = 54, Name = "1/3 Oct High 2000")]
        public double? OneThirdHigh2000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 2500 Hz
        /// </summary>
        [DataMember(Order = 55, Name = "1/3 Oct High 2500")]
        public double? OneThirdHigh2500 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 3150 Hz
        /// </summary>
        [DataMember(Order = 56, Name = "1/3 Oct High 3150")]
        public double? OneThirdHigh3150 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 4000 Hz
        /// </summary>
        [DataMember(Order = 57, Name = "1/3 Oct High 4000")]
        public double? OneThirdHigh4000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 5000 Hz
        /// </summary>
        [DataMember(Order = 58, Name = "1/3 Oct High 5000")]
        public double? OneThirdHigh5000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 6300 Hz
        /// </summary>
        [DataMember(Order = 59, Name = "1/3 Oct High 6300")]
        public double? OneThirdHigh6300 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 8000 Hz
        /// </summary>
        [DataMember(Order = 60, Name = "1/3 Oct High 8000")]
        public double? OneThirdHigh8000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 10000 Hz
        /// </summary>
        [DataMember(Order = 61, Name = "1/3 Oct High 10000")]
        public double? OneThirdHigh10000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 12500 Hz
        /// </summary>
        [DataMember(Order = 62, Name = "1/3 Oct High 12500")]
        public double? OneThirdHigh12500 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 16000 Hz
        /// </summary>
        [DataMember(Order = 63, Name = "1/3 Oct High 16000")]
        public double? OneThirdHigh16000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer oberen Freqenz von mind. 3150 Hz mit einer Mittenfrequenz von 20000 Hz
        /// </summary>
        [DataMember(Order = 64, Name = "1/3 Oct High 20000")]
        public double? OneThirdHigh20000 { get; set; }
        #endregion
        #region Höhere Auflösung untere Berechnungsgrenze
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 6,3 Hz
        /// </summary>
        [DataMember(Order = 66, Name = "1/3 Oct Low 6.3")]
        public double? OneThirdLow6p3 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 8 Hz
        /// </summary>
        [DataMember(Order = 67, Name = "1/3 Oct Low 8")]
        public double? OneThirdLow8 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 10 Hz
        /// </summary>
        [DataMember(Order = 68, Name = "1/3 Oct Low 10")]
        public double? OneThirdLow10 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 12,5 Hz
        /// </summary>
        [DataMember(Order = 69, Name = "1/3 Oct Low 12.5")]
        public double? OneThirdLow12p5 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 16 Hz
        /// </summary>
        [DataMember(Order = 70, Name = "1/3 Oct Low 16")]
        public double? OneThirdLow16 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 20 Hz
        /// </summary>
        [DataMember(Order = 71, Name = "1/3 Oct Low 20")]
        public double? OneThirdLow20 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 25 Hz
        /// </summary>
        [DataMember(Order = 72, Name = "1/3 Oct Low 25")]
        public double? OneThirdLow25 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 31,5 Hz
        /// </summary>
        [DataMember(Order = 73, Name = "1/3 Oct Low 31.5")]
        public double? OneThirdLow31p5 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 40 Hz
        /// </summary>
        [DataMember(Order = 74, Name = "1/3 Oct Low 40")]
        public double? OneThirdLow40 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 50 Hz
        /// </summary>
        [DataMember(Order = 75, Name = "1/3 Oct Low 50")]
        public double? OneThirdLow50 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 63 Hz
        /// </summary>
        [DataMember(Order = 76, Name = "1/3 Oct Low 63")]
        public double? OneThirdLow63 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 80 Hz
        /// </summary>
        [DataMember(Order = 77, Name = "1/3 Oct Low 80")]
        public double? OneThirdLow80 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 100 Hz
        /// </summary>
        [DataMember(Order = 78, Name = "1/3 Oct Low 100")]
        public double? OneThirdLow100 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 125 Hz
        /// </summary>
        [DataMember(Order = 79, Name = "1/3 Oct Low 125")]
        public double? OneThirdLow125 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 160 Hz
        /// </summary>
        [DataMember(Order = 80, Name = "1/3 Oct Low 160")]
        public double? OneThirdLow160 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 200 Hz
        /// </summary>
        [DataMember(Order = 81, Name = "1/3 Oct Low 200")]
        public double? OneThirdLow200 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unteren Freqenz von bis zu 160 Hz mit einer Mittenfrequenz von 250 Hz
        /// </summary>
        [DataMember(Order = 82, Name = "1/3 Oct Low 250")]
        public double? OneThirdLow250 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 315 Hz
        /// </summary>
        [DataMember(Order = 83, Name = "1/3 Oct Low 315")]
        public double? OneThirdLow315 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 400 Hz
        /// </summary>
        [DataMember(Order = 84, Name = "1/3 Oct Low 400")]
        public double? OneThirdLow400 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 500 Hz
        /// </summary>
        [DataMember(Order = 85, Name = "1/3 Oct Low 500")]
        public double? OneThirdLow500 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 630 Hz
        /// </summary>
        [DataMember(Order = 86, Name = "1/3 Oct Low 630")]
        public double? OneThirdLow630 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 800 Hz
        /// </summary>
        [DataMember(Order = 87, Name = "1/3 Oct Low 800")]
        public double? OneThirdLow800 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 1000 Hz
        /// </summary>
        [DataMember(Order = 88, Name = "1/3 Oct Low 1000")]
        public double? OneThirdLow1000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 1250 Hz
        /// </summary>
        [DataMember(Order = 89, Name = "1/3 Oct Low 1250")]
        public double? OneThirdLow1250 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 1600 Hz
        /// </summary>
        [DataMember(Order = 90, Name = "1/3 Oct Low 1600")]
        public double? OneThirdLow1600 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 2000 Hz
        /// </summary>
        [DataMember(Order = 91, Name = "1/3 Oct Low 2000")]
        public double? OneThirdLow2000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 2500 Hz
        /// </summary>
        [DataMember(Order = 92, Name = "1/3 Oct Low 2500")]
        public double? OneThirdLow2500 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 3150 Hz
        /// </summary>
        [DataMember(Order = 93, Name = "1/3 Oct Low 3150")]
        public double? OneThirdLow3150 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 4000 Hz
        /// </summary>
        [DataMember(Order = 94, Name = "1/3 Oct Low 4000")]
        public double? OneThirdLow4000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 5000 Hz
        /// </summary>
        [DataMember(Order = 95, Name = "1/3 Oct Low 5000")]
        public double? OneThirdLow5000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 6300 Hz
        /// </summary>
        [DataMember(Order = 96, Name = "1/3 Oct Low 6300")]
        public double? OneThirdLow6300 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 8000 Hz
        /// </summary>
        [DataMember(Order = 97, Name = "1/3 Oct Low 8000")]
        public double? OneThirdLow8000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 10000 Hz
        /// </summary>
        [DataMember(Order = 98, Name = "1/3 Oct Low 10000")]
        public double? OneThirdLow10000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 12500 Hz
        /// </summary>
        [DataMember(Order = 99, Name = "1/3 Oct Low 12500")]
        public double? OneThirdLow12500 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 16000 Hz
        /// </summary>
        [DataMember(Order = 100, Name = "1/3 Oct Low 16000")]
        public double? OneThirdLow16000 { get; set; }
        /// <summary>
        /// Toleranz für Terzdaten mit einer unterenFreqenz von bis zu 160 Hz mit einer Mittenfrequenz von 20000 Hz
        /// </summary>
        [DataMember(Order = 101, Name = "1/3 Oct Low 20000")]
        public double? OneThirdLow20000 { get; set; }
        #endregion
    }
}
