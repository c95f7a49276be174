/*
 * Holds everything about one room-acoustics test project and converts it to and from JSON with
 * Newtonsoft.Json. The stored data covers the test metadata, the room geometry, two sets of
 * climate readings, the measurements, people, tolerances, materials, settings, analysis results
 * and an image. The properties only store and return their fields and do no validation, so callers
 * must keep values consistent themselves. Serialize stamps the format version before writing.
 * Deserialize accepts only text that starts with that version, then fills in a default object
 * count and, for RT60 projects, a missing method list.
 */
using Newtonsoft.Json;
using TordeZo.RoomAcoustics.Core.Properties;
using System;
using System.Collections.Generic;

namespace TordeZo.RoomAcoustics.Core.Data
{
	public class DataModel
	{
		/// <summary>
		/// Format version of the saved JSON; Serialize always overwrites it with 1, so any value
		/// set by a caller is discarded on save.
		/// </summary>
		private int version;

		private StandardFamily standardFamily;

		private string client;

		private string objectName;

		private string description;

		private DateTime dateOfTest;

		private double roomSurface;

		private double roomVolume;

		private double roomLength;

		private double roomWidth;

		private double roomHeight;

		private double floorArea;

		private double wallArea;

		private double ceilingArea;

		private double specimenArea;

		private int objectsNumber;

		private double t1Temperature;

		private double t1Humidity;

		private double t1Pressure;

		private double t2Temperature;

		private double t2Humidity;

		private double t2Pressure;

		/// <summary>
		/// Nullable so that null can mean no single-value frequency range has been chosen; a
		/// missing key in the JSON also deserializes to null.
		/// </summary>
		private int? singleValueMinFrequencyIndex;

		private int? singleValueMaxFrequencyIndex;

		private List<DataMeasurement> measurements;

		private Dictionary<Person, int> people;

		private DataToleranceObject tolerances;

		private Dictionary<ResultType, DataToleranceObject> toleranceList;

		private List<DataSoundAbsorptionObject> materials;

		private ProjectSettings settings;

		private RtaResult rtaResult;

		private Rt60Result rt60Result;

		private RtaUsageType rtaUsageType;

		private DateTime? date;

		private string numberOfTest;

		/// <summary>
		/// Json.NET writes a byte array as a base64 string, so a large image makes the saved JSON
		/// large.
		/// </summary>
		private byte[] image;

		/// <summary>
		/// Json.NET writes public properties, not these private fields, and the load check in
		/// Deserialize needs this property to come out first, so it must stay the first property
		/// declared.
		/// </summary>
		public int Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		public StandardFamily StandardFamily
		{
			get
			{
				return standardFamily;
			}
			set
			{
				standardFamily = value;
			}
		}

		public string Client
		{
			get
			{
				return client;
			}
			set
			{
				client = value;
			}
		}

		/// <summary>
		/// The JSON key is the property name "Object", not the field name, so renaming this
		/// property breaks loading of existing files.
		/// </summary>
		public string Object
		{
			get
			{
				return objectName;
			}
			set
			{
				objectName = value;
			}
		}

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		public DateTime DateOfTest
		{
			get
			{
				return dateOfTest;
			}
			set
			{
				dateOfTest = value;
			}
		}

		public double RoomSurface
		{
			get
			{
				return roomSurface;
			}
			set
			{
				roomSurface = value;
			}
		}

		public double RoomVolume
		{
			get
			{
				return roomVolume;
			}
			set
			{
				roomVolume = value;
			}
		}

		public double RoomLength
		{
			get
			{
				return roomLength;
			}
			set
			{
				roomLength = value;
			}
		}

		public double RoomWidth
		{
			get
			{
				return roomWidth;
			}
			set
			{
				roomWidth = value;
			}
		}

		public double RoomHeight
		{
			get
			{
				return roomHeight;
			}
			set
			{
				roomHeight = value;
			}
		}

		public double FloorArea
		{
			get
			{
				return floorArea;
			}
			set
			{
				floorArea = value;
			}
		}

		public double WallArea
		{
			get
			{
				return wallArea;
			}
			set
			{
				wallArea = value;
			}
		}

		public double CeilingArea
		{
			get
			{
				return ceilingArea;
			}
			set
			{
				ceilingArea = value;
			}
		}

		public double SpecimenArea
		{
			get
			{
				return specimenArea;
			}
			set
			{
				specimenArea = value;
			}
		}

		public int ObjectsNumber
		{
			get
			{
				return objectsNumber;
			}
			set
			{
				objectsNumber = value;
			}
		}

		public double T1Temperature
		{
			get
			{
				return t1Temperature;
			}
			set
			{
				t1Temperature = value;
			}
		}

		public double T1Humidity
		{
			get
			{
				return t1Humidity;
			}
			set
			{
				t1Humidity = value;
			}
		}

		public double T1Pressure
		{
			get
			{
				return t1Pressure;
			}
			set
			{
				t1Pressure = value;
			}
		}

		public double T2Temperature
		{
			get
			{
				return t2Temperature;
			}
			set
			{
				t2Temperature = value;
			}
		}

		public double T2Humidity
		{
			get
			{
				return t2Humidity;
			}
			set
			{
				t2Humidity = value;
			}
		}

		public double T2Pressure
		{
			get
			{
				return t2Pressure;
			}
			set
			{
				t2Pressure = value;
			}
		}

		public int? SingleValueMinFrequencyIndex
		{
			get
			{
				return singleValueMinFrequencyIndex;
			}
			set
			{
				singleValueMinFrequencyIndex = value;
			}
		}

		public int? SingleValueMaxFrequencyIndex
		{
			get
			{
				return singleValueMaxFrequencyIndex;
			}
			set
			{
				singleValueMaxFrequencyIndex = value;
			}
		}

		public List<DataMeasurement> Measurements
		{
			get
			{
				return measurements;
			}
			set
			{
				measurements = value;
			}
		}

		public Dictionary<Person, int> People
		{
			get
			{
				return people;
			}
			set
			{
				people = value;
			}
		}

		public DataToleranceObject Tolerances
		{
			get
			{
				return tolerances;
			}
			set
			{
				tolerances = value;
			}
		}

		public Dictionary<ResultType, DataToleranceObject> ToleranceList
		{
			get
			{
				return toleranceList;
			}
			set
			{
				toleranceList = value;
			}
		}

		public List<DataSoundAbsorptionObject> Materials
		{
			get
			{
				return materials;
			}
			set
			{
				materials = value;
			}
		}

		public ProjectSettings Settings
		{
			get
			{
				return settings;
			}
			set
			{
				settings = value;
			}
		}

		public RtaResult RtaResult
		{
			get
			{
				return rtaResult;
			}
			set
			{
				rtaResult = value;
			}
		}

		public Rt60Result Rt60Result
		{
			get
			{
				return rt60Result;
			}
			set
			{
				rt60Result = value;
			}
		}

		public RtaUsageType RtaUsageType
		{
			get
			{
				return rtaUsageType;
			}
			set
			{
				rtaUsageType = value;
			}
		}

		/// <summary>
		/// Nullable, unlike DateOfTest, so it can be absent from the JSON and read back as null.
		/// </summary>
		public DateTime? Date
		{
			get
			{
				return date;
			}
			set
			{
				date = value;
			}
		}

		public string NumberOfTest
		{
			get
			{
				return numberOfTest;
			}
			set
			{
				numberOfTest = value;
			}
		}

		public byte[] Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}
		/// <summary>
		/// Sets Version on this instance, so calling Serialize changes the object it is called on.
		/// </summary>
		public string Serialize()
		{
			Version = 1;
			// Uses the default unindented formatting, which is what lets the prefix check in
			// Deserialize match the output text directly.
			return JsonConvert.SerializeObject(this);
		}

		public static DataModel Deserialize(string json)
		{
			// The check compares raw text, not parsed JSON: {"Version":1,"StandardFamily":...
			// passes, while leading whitespace, a space after the colon, another version number or
			// a different key order are all rejected.
			if (!json.StartsWith("{\"Version\":" + 1.ToString() + ","))
			{
				throw new ArgumentException(Resources.Error_OpenOldVersion);
			}
			// Keys that are absent from the JSON leave their members at default values, so lists,
			// dictionaries and results can come back null.
			DataModel dataModel = JsonConvert.DeserializeObject<DataModel>(json);
			// An object count below 1, including a missing count that reads as 0, is raised to 1,
			// so later code can rely on at least one object.
			if (dataModel.ObjectsNumber < 1)
			{
				dataModel.ObjectsNumber = 1;
			}
			// Only projects whose standard family maps to the RT60 measurement function get a
			// method list filled in, and this step expects Settings to be present in such files.
			if (Standards.GetMeasurementFunction(dataModel.StandardFamily) == MeasurementFunction.RT60 && dataModel.Settings.Rt60MethodEnabledList == null)
			{
				dataModel.Settings.Rt60MethodEnabledList = Rt60MethodsList.CreateForBackwardCompatibility();
			}
			return dataModel;
		}
	}
}
