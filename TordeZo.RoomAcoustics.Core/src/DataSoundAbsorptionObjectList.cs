/*
 * Converts sound absorption records to and from JSON text with Newtonsoft.Json, and Deserialize
 * reads that text back as a List.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordeZo.RoomAcoustics.Core
{
	public static class DataSoundAbsorptionObjectList
	{
		public static string Serialize(IEnumerable<SoundAbsorptionDto> dataObjectList)
		{
			return JsonConvert.SerializeObject(dataObjectList);
		}

		public static List<SoundAbsorptionDto> Deserialize(string json)
		{
			return JsonConvert.DeserializeObject<List<SoundAbsorptionDto>>(json);
		}
	}
}
