using Newtonsoft.Json;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Absorptionsdatensatz für eine oder mehrere Flächen
    /// </summary>
    public class DataSoundAbsorptionObject
    {
        /// <summary>
        /// Verwendete Fläche
        /// </summary>
        public double Surface { get; set; }

        /// <summary>
        /// Absorptionsmaterial
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Ort
        /// </summary>
        public Locations Location { get; set; }

        /// <summary>
        /// Hersteller
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Beschreibung
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Luftabstand
        /// </summary>
        public string Distance { get; set; }

        /// <summary>
        /// Dicke
        /// </summary>
        public string Thickness { get; set; }

        /// <summary>
        /// Web-Adresse
        /// </summary>
        public string WebAddress { get; set; }

        /// <summary>
        /// Bewerteter Schallabsorptionsgrad
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        [System.ComponentModel.DefaultValue(double.NaN)]
        public double AlphaW { get; set; }

        /// <summary>
        /// Absorbarklasse
        /// </summary>
        public string Class { get; set; }

        /// <summary>
        /// Schallabsorptionsfläche
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        [System.ComponentModel.DefaultValue(double.NaN)]
        public double Saa { get; set; }

        /// <summary>
        /// Absorptionsmaß
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        [System.ComponentModel.DefaultValue(double.NaN)]
        public double Nrc { get; set; }

        /// <summary>
        /// Absorptionswerte
        /// </summary>
        public double[] Values { get; set; }

    }

    /// <summary>
    /// Absorptionsdatensatz für eine oder mehrere Flächen
    /// </summary>
    public class SoundAbsorptionDto
    {
        /// <summary>
        /// Absorptionsmaterial
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Ort
        /// </summary>
        public Locations Location { get; set; }

        /// <summary>
        /// Hersteller
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Beschreibung
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Luftabstand
        /// </summary>
        public string Distance { get; set; }

        /// <summary>
        /// Dicke
        /// </summary>
        public string Thickness { get; set; }

        /// <summary>
        /// Web-Adresse
        /// </summary>
        public string WebAddress { get; set; }

        /// <summary>
        /// Bewerteter Schallabsorptionsgrad
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        [System.ComponentModel.DefaultValue(double.NaN)]
        public double AlphaW { get; set; }

        /// <summary>
        /// Absorbarklasse
        /// </summary>
        public string Class { get; set; }

        /// <summary>
        /// Schallabsorptionsfläche
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        [System.ComponentModel.DefaultValue(double.NaN)]
        public double Saa { get; set; }

        /// <summary>
        /// Absorptionsmaß
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        [System.ComponentModel.DefaultValue(double.NaN)]
        public double Nrc { get; set; }

        /// <summary>
        /// Absorptionswerte
        /// </summary>
        public double[] Values { get; set; }

    }
}
