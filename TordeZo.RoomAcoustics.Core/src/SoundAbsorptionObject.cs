/*
 * Holds one absorber record as a bindable object: descriptive texts, location, used surface, the
 * single-number ratings and an array of absorption values per frequency band. It converts to and
 * from DataSoundAbsorptionObject, SoundAbsorptionDto and SoundAbsorptionXml. A missing number is
 * kept as double.NaN, and the XML path maps it to and from null. The band array has
 * Const.Frequencies.Count slots, with octave values in slots 0 to 7 and third-octave values in
 * slots 9 to 32, as the XML mapping shows. Edits follow IEditableObject: BeginEdit stores a
 * snapshot in backup, and then CancelEdit restores it or EndEdit discards it.
 */
using Newtonsoft.Json;
using TordeZo.RoomAcoustics.Core.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Absorptionsdatensatz für eine oder mehrere Flächen
    /// </summary>
    public class SoundAbsorptionObject : BindableBase, IEditableObject
    {
        /// <summary>
        /// Initialisiert einen neuen und leeren Datensatz
        /// </summary>
        public SoundAbsorptionObject()
        {
            // NaN marks a rating that was not given; ToSoundAbsorptionXml turns it into null, and
            // the XML constructor turns null back into NaN.
            this.alphaW = double.NaN;
            this.saa = double.NaN;
            this.nrc = double.NaN;

            // There is one slot per entry in Const.Frequencies, and every slot starts as NaN, so a
            // new record reports no value in any band until one is written.
            this.values = new double[Const.Frequencies.Count];
            for (int iCounter = 0; iCounter < Const.Frequencies.Count; iCounter++)
            {
                this.values[iCounter] = double.NaN;
            }
        }

        /// <summary>
        /// Initialisiert einen neuen Objekt und kopiert die Daten aus dem angegebenen Objekt
        /// </summary>
        /// <param name="source">Quellobjekt</param>
        public SoundAbsorptionObject(DataSoundAbsorptionObject source)
        {
            this.alphaW = double.NaN;
            this.saa = double.NaN;
            this.nrc = double.NaN;

            // Number is not taken over from the source and stays 0.
            this.Surface = source.Surface;
            this.Name = source.Name;
            this.Location = source.Location;
            this.Manufacturer = source.Manufacturer;
            this.Description = source.Description;
            this.Distance = source.Distance;
            this.Thickness = source.Thickness;
            this.WebAddress = source.WebAddress;
            this.AlphaW = source.AlphaW;
            this.Class = source.Class;
            this.Saa = source.Saa;
            this.Nrc = source.Nrc;
            // The record keeps the source's array itself rather than a copy, so band edits through
            // the indexer also change source.Values. If Values is null, any indexer access throws
            // NullReferenceException.
            this.values = source.Values;
        }

        /// <summary>
        /// Initialisiert einen neuen Objekt und kopiert die Daten aus dem angegebenen Objekt
        /// </summary>
        /// <param name="source">Quellobjekt</param>
        public SoundAbsorptionObject(SoundAbsorptionDto source)
        {
            this.alphaW = double.NaN;
            this.saa = double.NaN;
            this.nrc = double.NaN;

            // SoundAbsorptionDto carries no surface, so a record built from it starts with a used
            // surface of 0.
            this.Surface = 0;
            this.Name = source.Name;
            this.Location = source.Location;
            this.Manufacturer = source.Manufacturer;
            this.Description = source.Description;
            this.Distance = source.Distance;
            this.Thickness = source.Thickness;
            this.WebAddress = source.WebAddress;
            this.AlphaW = source.AlphaW;
            this.Class = source.Class;
            this.Saa = source.Saa;
            this.Nrc = source.Nrc;
            // As with DataSoundAbsorptionObject, the DTO's array is shared with this record rather
            // than copied.
            this.values = source.Values;
        }

        /// <summary>
        /// Initialisiert einen neuen Objekt und kopiert die Daten aus dem angegebenen Objekt
        /// </summary>
        /// <param name="source">Quellobjekt</param>
        public SoundAbsorptionObject(SoundAbsorptionObject source)
        {
            this.alphaW = double.NaN;
            this.saa = double.NaN;
            this.nrc = double.NaN;

            // Number is not copied, so the copy starts with 0.
            this.Surface = source.Surface;
            this.Name = source.Name;
            this.Location = source.Location;
            this.Manufacturer = source.Manufacturer;
            this.Description = source.Description;
            this.Distance = source.Distance;
            this.Thickness = source.Thickness;
            this.WebAddress = source.WebAddress;
            this.AlphaW = source.AlphaW;
            this.Class = source.Class;
            this.Saa = source.Saa;
            this.Nrc = source.Nrc;
            // The copy gets its own values array, so band edits on either do not reach the other.
            this.values = (double[])source.values.Clone();
        }

        /// <summary>
        /// Initialisiert einen neuen Absorptionsdatensatz aus den übergebenen Daten
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="location">Ort</param>
        /// <param name="Description">Beschreibung</param>
        /// <param name="surface">Verwendete Fläche</param>
        /// <param name="Manufacturer">Hersteller</param>
        /// <param name="Distance">Luftabstand</param>
        /// <param name="Thickness">Dicke</param>
        /// <param name="WebAddress">Webadresse</param>
        /// <param name="AlphaW">Bewerteter Schallabsorptionsgrad</param>
        /// <param name="Class">Absorberklasse</param>
        /// <param name="Saa">Schallabsorptionsfläche</param>
        /// <param name="NRC">Absorptionsmaß</param>
        /// <param name="SoundAbsorptionValues">Absorptionswerte</param>
        public SoundAbsorptionObject(string name, Locations location, string Description, double surface, string Manufacturer, string Distance, string Thickness, string WebAddress, double AlphaW, string Class, double Saa, double NRC, double[] SoundAbsorptionValues)
        {
            this.alphaW = double.NaN;
            this.saa = double.NaN;
            this.nrc = double.NaN;

            this.Surface = surface;
            this.Name = name;
            this.Location = location;
            this.Manufacturer = Manufacturer;
            this.Description = Description;
            this.Distance = Distance;
            this.Thickness = Thickness;
            this.WebAddress = WebAddress;
            this.AlphaW = AlphaW;
            this.Class = Class;
            this.Saa = Saa;
            this.Nrc = NRC;
            // The caller's array is kept as given, so a caller that writes to it after
            // construction also changes this record's bands.
            this.values = SoundAbsorptionValues;
        }

        /// <summary>
        /// Each read builds a new DataSoundAbsorptionObject from the current state. Values is the
        /// same array this record uses, and Number is left out.
        /// </summary>
        public DataSoundAbsorptionObject ToDataSoundAbsorptionObject
        {
            get
            {
                return new DataSoundAbsorptionObject
                {
                    Surface = this.Surface,
                    Name = this.Name,
                    Location = this.Location,
                    Manufacturer = this.Manufacturer,
                    Description = this.Description,
                    Distance = this.Distance,
                    Thickness = this.Thickness,
                    WebAddress = this.WebAddress,
                    AlphaW = this.AlphaW,
                    Class = this.Class,
                    Saa = this.Saa,
                    Nrc = this.Nrc,
                    Values = this.values
                };
            }
        }
        /// <summary>
        /// Works like ToDataSoundAbsorptionObject but leaves out Surface, because
        /// SoundAbsorptionDto has none; reading the DTO back in therefore sets the surface to 0.
        /// </summary>
        public SoundAbsorptionDto ToSoundAbsorptionDto
        {
            get
            {
                return new SoundAbsorptionDto
                {
                    Name = this.Name,
                    Location = this.Location,
                    Manufacturer = this.Manufacturer,
                    Description = this.Description,
                    Distance = this.Distance,
                    Thickness = this.Thickness,
                    WebAddress = this.WebAddress,
                    AlphaW = this.AlphaW,
                    Class = this.Class,
                    Saa = this.Saa,
                    Nrc = this.Nrc,
                    Values = this.values
                };
            }
        }

        /// <summary>
        /// Initialisiert einen neuen Objekt und kopiert die Daten aus dem angegebenen Objekt
        /// </summary>
        /// <param name="source">Quellobjekt</param>
        public SoundAbsorptionObject(SoundAbsorptionXml source)
            : this()
        {

            // Turns an absent XML value into NaN, which matches the NaN default already set by
            // this().
            Func<double?, double> StornOnNull = x => x ?? double.NaN;

            // The XML record has no surface, so it starts at 0.
            this.Surface = 0;
            this.Name = source.Name;
            this.Location = source.Location;
            this.Manufacturer = source.Manufacturer;
            this.Description = source.Description;
            this.Distance = source.Distance;
            this.Thickness = source.Thickness;
            this.WebAddress = source.WebAddress;
            this.AlphaW = StornOnNull(source.AlphaW);
            this.Class = source.Class;
            this.Saa = StornOnNull(source.Saa);
            this.Nrc = StornOnNull(source.Nrc);
            // Octave values go into slots 0 to 7 and third-octave values into slots 9 to 32. Slot
            // 8 gets nothing from XML and keeps the NaN set by this(). Writing slot 32 needs
            // Const.Frequencies.Count to be at least 33.
            this.values[0] = StornOnNull(source.OneOct63);
            this.values[1] = StornOnNull(source.OneOct125);
            this.values[2] = StornOnNull(source.OneOct250);
            this.values[3] = StornOnNull(source.OneOct500);
            this.values[4] = StornOnNull(source.OneOct1000);
            this.values[5] = StornOnNull(source.OneOct2000);
            this.values[6] = StornOnNull(source.OneOct4000);
            this.values[7] = StornOnNull(source.OneOct8000);
            this.values[9] = StornOnNull(source.OneThirdOct50);
            this.values[10] = StornOnNull(source.OneThirdOct63);
            this.values[11] = StornOnNull(source.OneThirdOct80);
            this.values[12] = StornOnNull(source.OneThirdOct100);
            this.values[13] = StornOnNull(source.OneThirdOct125);
            this.values[14] = StornOnNull(source.OneThirdOct160);
            this.values[15] = StornOnNull(source.OneThirdOct200);
            this.values[16] = StornOnNull(source.OneThirdOct250);
            this.values[17] = StornOnNull(source.OneThirdOct315);
            this.values[18] = StornOnNull(source.OneThirdOct400);
            this.values[19] = StornOnNull(source.OneThirdOct500);
            this.values[20] = StornOnNull(source.OneThirdOct630);
            this.values[21] = StornOnNull(source.OneThirdOct800);
            this.values[22] = StornOnNull(source.OneThirdOct1000);
            this.values[23] = StornOnNull(source.OneThirdOct1250);
            this.values[24] = StornOnNull(source.OneThirdOct1600);
            this.values[25] = StornOnNull(source.OneThirdOct2000);
            this.values[26] = StornOnNull(source.OneThirdOct2500);
            this.values[27] = StornOnNull(source.OneThirdOct3150);
            this.values[28] = StornOnNull(source.OneThirdOct4000);
            this.values[29] = StornOnNull(source.OneThirdOct5000);
            this.values[30] = StornOnNull(source.OneThirdOct6300);
            this.values[31] = StornOnNull(source.OneThirdOct8000);
            this.values[32] = StornOnNull(source.OneThirdOct10000);

            // Clamps each band after loading. For example, 12.0 becomes 10.0 on a SingleObject,
            // 2.5 becomes 2.0 at any other location, and -0.1 becomes 0.0. AlphaW, Saa and Nrc are
            // not clamped.
            for (int iCounter = 0; iCounter < Const.Frequencies.Count; iCounter++)
            {
                // A SingleObject record may hold band values up to 10.0; every other location is
                // capped at 2.0.
                if (this.Location == Locations.SingleObject)
                {
                    if (this.values[iCounter] > 10.0)
                    {
                        this.values[iCounter] = 10.0;
                    }
                }
                else
                {
                    if (this.values[iCounter] > 2.0)
                    {
                        this.values[iCounter] = 2.0;
                    }
                }
                // NaN fails every comparison here, so a missing band stays NaN instead of becoming
                // 0.
                if (this.values[iCounter] < 0.0)
                {
                    this.values[iCounter] = 0.0;
                }
            }

        }

        /// <summary>
        /// Reverses the XML constructor: NaN becomes null, while Surface, Number and slot 8 are not
        /// written. Band values are exported as stored, without the clamping applied on import.
        /// </summary>
        public SoundAbsorptionXml ToSoundAbsorptionXml
        {
            get
            {
                // NaN is the only value turned into null; 0 and negative values are written as
                // numbers.
                Func<double, double?> NILonNan = x => double.IsNaN(x) ? null : (double?)x;

                return new SoundAbsorptionXml
                {
                    Name = this.Name,
                    Location = this.Location,
                    Manufacturer = this.Manufacturer,
                    Description = this.Description,
                    Distance = this.Distance,
                    Thickness = this.Thickness,
                    WebAddress = this.WebAddress,
                    AlphaW = NILonNan(this.AlphaW),
                    Class = this.Class,
                    Saa = NILonNan(this.Saa),
                    Nrc = NILonNan(this.Nrc),
                    OneOct63 = NILonNan(this.values[0]),
                    OneOct125 = NILonNan(this.values[1]),
                    OneOct250 = NILonNan(this.values[2]),
                    OneOct500 = NILonNan(this.values[3]),
                    OneOct1000 = NILonNan(this.values[4]),
                    OneOct2000 = NILonNan(this.values[5]),
                    OneOct4000 = NILonNan(this.values[6]),
                    OneOct8000 = NILonNan(this.values[7]),
                    OneThirdOct50 = NILonNan(this.values[9]),
                    OneThirdOct63 = NILonNan(this.values[10]),
                    OneThirdOct80 = NILonNan(this.values[11]),
                    OneThirdOct100 = NILonNan(this.values[12]),
                    OneThirdOct125 = NILonNan(this.values[13]),
                    OneThirdOct160 = NILonNan(this.values[14]),
                    OneThirdOct200 = NILonNan(this.values[15]),
                    OneThirdOct250 = NILonNan(this.values[16]),
                    OneThirdOct315 = NILonNan(this.values[17]),
                    OneThirdOct400 = NILonNan(this.values[18]),
                    OneThirdOct500 = NILonNan(this.values[19]),
                    OneThirdOct630 = NILonNan(this.values[20]),
                    OneThirdOct800 = NILonNan(this.values[21]),
                    OneThirdOct1000 = NILonNan(this.values[22]),
                    OneThirdOct1250 = NILonNan(this.values[23]),
                    OneThirdOct1600 = NILonNan(this.values[24]),
                    OneThirdOct2000 = NILonNan(this.values[25]),
                    OneThirdOct2500 = NILonNan(this.values[26]),
                    OneThirdOct3150 = NILonNan(this.values[27]),
                    OneThirdOct4000 = NILonNan(this.values[28]),
                    OneThirdOct5000 = NILonNan(this.values[29]),
                    OneThirdOct6300 = NILonNan(this.values[30]),
                    OneThirdOct8000 = NILonNan(this.values[31]),
                    OneThirdOct10000 = NILonNan(this.values[32])
                };
            }
        }
        #region Datenfelder

        /// <summary>
        /// Anzeigenummer
        /// </summary>
        private int number;

        /// <summary>
        /// Verwendete Fläche
        /// </summary>
        private double surface;

        /// <summary>
        /// Name
        /// </summary>
        private string name;

        /// <summary>
        /// Ort
        /// </summary>
        private Locations location;

        /// <summary>
        /// Hersteller
        /// </summary>
        private string manufacturer;

        /// <summary>
        /// Beschreibung
        /// </summary>
        private string description;

        /// <summary>
        /// Luftabstand
        /// </summary>
        private string distance;

        /// <summary>
        /// Dicke
        /// </summary>
        private string thickness;

        /// <summary>
        /// Web-Adresse
        /// </summary>
        private string webAddress;

        /// <summary>
        /// Bewerteter Schallabsorptionsgrad
        /// </summary>
        private double alphaW;

        /// <summary>
        /// Absorbarklasse
        /// </summary>
        private string absorberClass;

        /// <summary>
        /// Schallabsorptionsfläche
        /// </summary>
        private double saa;

        /// <summary>
        /// Absorptionsmaß
        /// </summary>
        private double nrc;

        /// <summary>
        /// Absorptionswerte
        /// </summary>
        private readonly double[] values;

        /// <summary>
        /// Datensicherung
        /// </summary>
        private SoundAbsorptionObject backup;

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Anzeigenummer
        /// </summary>
        public int Number
        {
            // Number is not part of any conversion or constructor copy; BeginEdit and CancelEdit
            // are the only places that save and restore it.
            get => this.number;
            set => base.SetProperty(ref this.number, value);
        }

        /// <summary>
        /// Verwendete Fläche
        /// </summary>
        public double Surface
        {
            // Only DataSoundAbsorptionObject carries the surface; the DTO and XML constructors set
            // it to 0.
            get { return this.surface; }
            set { this.SetProperty(ref surface, value); }
        }

        /// <summary>
        /// Absorptionsmaterial
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.SetProperty(ref this.name, value); }
        }

        /// <summary>
        /// Ort
        /// </summary>
        public Locations Location
        {
            get { return this.location; }
            set
            {
                // Group mirrors location, so its change is raised only when SetProperty reports
                // that Location was changed.
                if (this.SetProperty(ref this.location, value))
                    this.OnPropertyChanged(nameof(Group));
            }
        }

        /// <summary>
        /// The list of materials is grouped by location
        /// </summary>
        public Locations Group => this.location;

        /// <summary>
        /// Hersteller
        /// </summary>
        public string Manufacturer
        {
            get { return this.manufacturer; }
            set { this.SetProperty(ref this.manufacturer, value); }
        }

        /// <summary>
        /// Beschreibung
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set { this.SetProperty(ref this.description, value); }
        }

        /// <summary>
        /// Luftabstand
        /// </summary>
        public string Distance
        {
            get { return this.distance; }
            set { this.SetProperty(ref this.distance, value); }
        }

        /// <summary>
        /// Dicke
        /// </summary>
        public string Thickness
        {
            get { return this.thickness; }
            set { this.SetProperty(ref this.thickness, value); }
        }

        /// <summary>
        /// Web-Adresse
        /// </summary>
        public string WebAddress
        {
            get { return this.webAddress; }
            set { this.SetProperty(ref this.webAddress, value); }
        }

        /// <summary>
        /// Bewerteter Schallabsorptionsgrad
        /// </summary>
        public double AlphaW
        {
            get { return this.alphaW; }
            set { this.SetProperty(ref this.alphaW, value); }
        }

        /// <summary>
        /// Absorbarklasse
        /// </summary>
        public string Class
        {
            get { return this.absorberClass; }
            set { this.SetProperty(ref this.absorberClass, value); }
        }

        /// <summary>
        /// Schallabsorptionsfläche
        /// </summary>
        public double Saa
        {
            get { return this.saa; }
            set { this.SetProperty(ref this.saa, value); }
        }

        /// <summary>
        /// Absorptionsmaß
        /// </summary>
        public double Nrc
        {
            get { return this.nrc; }
            set { this.SetProperty(ref this.nrc, value); }
        }

        #endregion

        #region Zugriff

        /// <summary>
        /// Auf eine Absorption zugreifen
        /// </summary>
        /// <param name="iIndex">Nummer im Frequenzband</param>
        /// <returns>Schallabsorptionswert</returns>
        public double this[int iIndex]
        {
            get
            {
                // iIndex is a band slot of values, and an index outside the array throws
                // IndexOutOfRangeException.
                return this.values[iIndex];
            }
            set
            {
                // The array is written in place and "Item[]" is raised, the property name that
                // announces an indexer change, so bindings to any band read their value again.
                this.values[iIndex] = value;
                this.OnPropertyChanged("Item[]");
            }
        }

        #endregion

        /// <summary>
        /// Gibt die Beschreibung des Objekts zurück
        /// </summary>
        /// <returns>Bezeichnung des Objekt</returns>
        public override string ToString()
        {
            // Returns Name, which is null when the source gave none.
            return this.Name;
        }

        #region IEditableObject Members

        /// <summary>
        /// Datensatzbearbeitung starten
        /// </summary>
        public void BeginEdit()
        {
            // The backup is built with the parameterless constructor, so it owns a fresh array of
            // Const.Frequencies.Count slots. Its fields are written directly, so the backup raises
            // no notifications. A second BeginEdit replaces the snapshot with the state at that
            // moment.
            this.backup = new SoundAbsorptionObject();
            this.backup.number = this.Number;
            this.backup.surface = this.Surface;
            this.backup.name = this.Name;
            this.backup.location = this.Location;
            this.backup.manufacturer = this.Manufacturer;
            this.backup.description = this.Description;
            this.backup.distance = this.Distance;
            this.backup.thickness = this.Thickness;
            this.backup.webAddress = this.WebAddress;
            this.backup.alphaW = this.AlphaW;
            this.backup.absorberClass = this.Class;
            this.backup.saa = this.Saa;
            this.backup.nrc = this.Nrc;
            // Copies the band values into the backup's own array, so later indexer writes do not
            // reach the snapshot. CopyTo throws if values is longer than the backup's array.
            this.values.CopyTo(this.backup.values, 0);
        }

        /// <summary>
        /// Änderungen an Datensatz rückgängig machen
        /// </summary>
        public void CancelEdit()
        {
            // Without a prior BeginEdit there is nothing to restore, and only the null assignment
            // below runs.
            if (this.backup != null)
            {
                // Restores through the property setters, so bindings are notified through
                // SetProperty just as for a normal edit, and a restored Location also raises
                // Group.
                this.Number = this.backup.number;
                this.Surface = this.backup.surface;
                this.Name = this.backup.name;
                this.Location = this.backup.location;
                this.Manufacturer = this.backup.manufacturer;
                this.Description = this.backup.description;
                this.Distance = this.backup.distance;
                this.Thickness = this.backup.thickness;
                this.WebAddress = this.backup.webAddress;
                this.AlphaW = this.backup.alphaW;
                this.Class = this.backup.absorberClass;
                this.Saa = this.backup.saa;
                this.Nrc = this.backup.nrc;
                // Bands are copied back into the existing array without going through the indexer,
                // so a single "Item[]" notification follows for all of them.
                this.backup.values.CopyTo(this.values, 0);
                this.OnPropertyChanged("Item[]");
            }
            // Dropping the snapshot ends the edit, so a later CancelEdit without BeginEdit does
            // nothing.
            this.backup = null;
        }

        /// <summary>
        /// Änderungen an Datensatz beenden
        /// </summary>
        public void EndEdit()
        {
            // Keeps the current values and discards the snapshot, so a following CancelEdit no
            // longer restores anything.
            this.backup = null;
        }

        #endregion

        /// <summary>
        /// Kopiert die Werte aus dem angegebenen Datensatz in das aktuelle Objekt
        /// </summary>
        /// <param name="sTemp">Quellobjekt</param>
        public void CopyValuesFrom(SoundAbsorptionObject sTemp)
        {
            // Copies every band through the indexer, so "Item[]" is raised once per band. Both
            // this record and sTemp need at least Const.Frequencies.Count values.
            for (int iCounter = 0; iCounter < Const.Frequencies.Count; iCounter++)
            {
                this[iCounter] = sTemp[iCounter];
            }
        }

        /// <summary>
        /// Übergibt die Absorptionswerte auf Abhängigkeit der gewünschten Auflösung
        /// </summary>
        /// <param name="sTemp">Zielobjekt</param>
        /// <param name="iAufloesung">Gewünschte Auflösung</param>
        public void CopyValuesTo(SoundAbsorptionObject sTemp, Resolution iAufloesung)
        {
            // Every target band is first set to NaN, so any band not filled below reads as
            // missing. These writes go straight to the field and raise nothing until the single
            // notification at the end.
            for (int iCounter = 0; iCounter < Const.Frequencies.Count; iCounter++)
            {
                sTemp.values[iCounter] = Double.NaN;
            }
            if (iAufloesung == Resolution.OneOctave)
            {
                // Octave slot i goes to third-octave slot 9 + 3i + 1, the one with the same centre
                // frequency in the XML mapping. For example, i = 0 (63 Hz) goes to 10, i = 1 (125
                // Hz) to 13 and i = 7 (8000 Hz) to 31. Slots 9 and 32 and the third-octave slots
                // next to each filled one stay NaN.
                for (int iCounter = 0; iCounter < 8; iCounter++)
                {
                    sTemp.values[9 + iCounter * 3 + 1] = this[iCounter];
                }
            }
            else
            {
                // Any other resolution copies third-octave slots 9 to 32 unchanged, and the
                // target's slots 0 to 8 stay NaN.
                for (int iCounter = 9; iCounter <= 32; iCounter++)
                {
                    sTemp.values[iCounter] = this[iCounter];
                }
            }
            // One notification covers all the bands written above, because the loops bypass
            // sTemp's indexer.
            sTemp.OnPropertyChanged("Item[]");
        }

    }
}
