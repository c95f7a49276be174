using System.Runtime.Serialization;

namespace TordeZo.RoomAcoustics.Core
{
	/// <remarks>Because this class will be serialziered to dataclass, it's necessary to keep the property and member orders!</remarks>
	[DataContract]
	public class SoundAbsorptionXml
	{
		#region Properties
		/// <summary>
		/// Name of the product.
		/// </summary>
		[DataMember(Order = 0)]
		public string Name { get; set; }

		/// <summary>
		/// Location of the measurement, may be front or side (that influences some standards)
		/// </summary>
		[DataMember(Order = 1)]
		public Locations Location { get; set; }

		/// <summary>
		/// Company of brand of the product
		/// </summary>
		[DataMember(Order = 2)]
		public string Manufacturer { get; set; }

		/// <summary>
		/// A longer description if necessary
		/// </summary>
		[DataMember(Order = 3)]
		public string Description { get; set; }

		/// <summary>
		/// Distance of the absorber during measurement. May be e.g. W450 L450
		/// </summary>
		[DataMember(Order = 4)]
		public string Distance { get; set; }

		/// <summary>
		/// Thickness of the absorber e.g. 5cm
		/// </summary>
		[DataMember(Order = 5)]
		public string Thickness { get; set; }

		/// <summary>
		/// Web address of the product
		/// </summary>
		[DataMember(Order = 6)]
		public string WebAddress { get; set; }

		/// <summary>
		/// Overall absorber following ISO 11654
		/// </summary>
		[DataMember(Order = 7)]
		public double? AlphaW { get; set; }

		/// <summary>
		/// Absorber class - following ISO 11654
		/// </summary>
		[DataMember(Order = 8)]
		public string Class { get; set; }

		/// <summary>
		/// Equivalent sound absorption area.
		/// </summary>
		[DataMember(Order = 9)]
		public double? Saa { get; set; }

		/// <summary>
		/// Noise Reduction Coefficient. Calculation remark: (alpha 250 Hz + alpha 500 Hz + alpha 1000 Hz + alpha 2000 Hz) /4.
		/// This calculations is done using non-rounded values. Rounding takes place after the calculation to the nearest multiple of five.
		/// </summary>
		[DataMember(Order = 10)]
		public double? Nrc { get; set; }

		/// <summary>
		/// Band values are stored under explicit data member names containing spaces and a slash,
		/// so renaming a property leaves the serialized key unchanged; changing a Name string
		/// breaks existing data.
		/// </summary>
		[DataMember(Name = "1/1 Oct 63", Order = 11)]
		public double? OneOct63 { get; set; }

		[DataMember(Name = "1/1 Oct 125", Order = 12)]
		public double? OneOct125 { get; set; }

		[DataMember(Name = "1/1 Oct 250", Order = 13)]
		public double? OneOct250 { get; set; }

		[DataMember(Name = "1/1 Oct 500", Order = 14)]
		public double? OneOct500 { get; set; }

		[DataMember(Name = "1/1 Oct 1000", Order = 15)]
		public double? OneOct1000 { get; set; }

		[DataMember(Name = "1/1 Oct 2000", Order = 16)]
		public double? OneOct2000 { get; set; }

		[DataMember(Name = "1/1 Oct 4000", Order = 17)]
		public double? OneOct4000 { get; set; }

		[DataMember(Name = "1/1 Oct 8000", Order = 18)]
		public double? OneOct8000 { get; set; }

		/// <summary>
		/// Third-octave bands start at Order 19, right after the last octave band at 18; a new
		/// member needs an Order that keeps this sequence consistent with the class remark on
		/// ordering.
		/// </summary>
		[DataMember(Name = "1/3 Oct 50", Order = 19)]
		public double? OneThirdOct50 { get; set; }

		[DataMember(Name = "1/3 Oct 63", Order = 20)]
		public double? OneThirdOct63 { get; set; }

		[DataMember(Name = "1/3 Oct 80", Order = 21)]
		public double? OneThirdOct80 { get; set; }

		[DataMember(Name = "1/3 Oct 100", Order = 22)]
		public double? OneThirdOct100 { get; set; }

		[DataMember(Name = "1/3 Oct 125", Order = 23)]
		public double? OneThirdOct125 { get; set; }

		[DataMember(Name = "1/3 Oct 160", Order = 24)]
		public double? OneThirdOct160 { get; set; }

		[DataMember(Name = "1/3 Oct 200", Order = 25)]
		public double? OneThirdOct200 { get; set; }

		[DataMember(Name = "1/3 Oct 250", Order = 26)]
		public double? OneThirdOct250 { get; set; }

		[DataMember(Name = "1/3 Oct 315", Order = 27)]
		public double? OneThirdOct315 { get; set; }

		[DataMember(Name = "1/3 Oct 400", Order = 28)]
		public double? OneThirdOct400 { get; set; }

		[DataMember(Name = "1/3 Oct 500", Order = 29)]
		public double? OneThirdOct500 { get; set; }

		[DataMember(Name = "1/3 Oct 630", Order = 30)]
		public double? OneThirdOct630 { get; set; }

		[DataMember(Name = "1/3 Oct 800", Order = 31)]
		public double? OneThirdOct800 { get; set; }

		[DataMember(Name = "1/3 Oct 1000", Order = 32)]
		public double? OneThirdOct1000 { get; set; }

		[DataMember(Name = "1/3 Oct 1250", Order = 33)]
		public double? OneThirdOct1250 { get; set; }

		[DataMember(Name = "1/3 Oct 1600", Order = 34)]
		public double? OneThirdOct1600 { get; set; }

		[DataMember(Name = "1/3 Oct 2000", Order = 35)]
		public double? OneThirdOct2000 { get; set; }

		[DataMember(Name = "1/3 Oct 2500", Order = 36)]
		public double? OneThirdOct2500 { get; set; }

		[DataMember(Name = "1/3 Oct 3150", Order = 37)]
		public double? OneThirdOct3150 { get; set; }

		[DataMember(Name = "1/3 Oct 4000", Order = 38)]
		public double? OneThirdOct4000 { get; set; }

		[DataMember(Name = "1/3 Oct 5000", Order = 39)]
		public double? OneThirdOct5000 { get; set; }

		[DataMember(Name = "1/3 Oct 6300", Order = 40)]
		public double? OneThirdOct6300 { get; set; }

		[DataMember(Name = "1/3 Oct 8000", Order = 41)]
		public double? OneThirdOct8000 { get; set; }

		/// <summary>
		/// Order 42 is the last member; every band value is nullable so a missing band stays null
		/// rather than reading as zero absorption.
		/// </summary>
		[DataMember(Name = "1/3 Oct 10000", Order = 42)]
		public double? OneThirdOct10000 { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new <see cref="SoundAbsorptionXml"/>.
		/// </summary>
		public SoundAbsorptionXml() { }

		#endregion
	}
}
