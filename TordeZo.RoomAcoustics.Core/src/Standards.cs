/*
 * Extension methods that turn a StandardFamily value into display text and classify it. They give
 * the standard's designation, a description from Resources, a UI group, and whether it is an RTA
 * or RT60 measurement. GetSortedFamilies fixes the display order, and the other methods split the
 * same families into overlapping subsets: room categories, usage types, simulation support and
 * noise curves. Each switch without a default result throws ArgumentOutOfRangeException for a
 * family it does not list. A new family must therefore be added to ToNumber, ToDescription,
 * ToGroup and GetMeasurementFunction together, and to GetSortedFamilies if it should be offered.
 */
using TordeZo.RoomAcoustics.Core.Properties;
using System;
using System.Collections.Generic;

namespace TordeZo.RoomAcoustics.Core
{
    public static class Standards
    {
        /// <summary>
        /// Maps each listed family to the fixed designation text of its standard; an unlisted value
        /// throws rather than returning an empty string.
        /// </summary>
        public static string ToNumber(this StandardFamily standardFamily)
        {
            switch (standardFamily)
            {
                case StandardFamily.Rt60Iso3382:
                    return "ISO 3382-2:2008";
                case StandardFamily.Rt60Din18041:
                    return "DIN 18041:2016";
                case StandardFamily.RtaIec61260:
                    return "IEC 61260";
                case StandardFamily.RtaIsoR1996:
                    return "ISO R 1996-1971";
                // NC and RNC share one designation here, so only ToDescription tells them apart.
                case StandardFamily.RtaAnsiAsaNc:
                    return "ANSI/ASA S12.2-2019";
                case StandardFamily.RtaAnsiAsaRnc:
                    return "ANSI/ASA S12.2-2019";
                case StandardFamily.RtaDin15996:
                    return "DIN 15996:2020";
                case StandardFamily.Rt60Iso354:
                    return "ISO 354:2003";
                case StandardFamily.Rt60AstmC423:
                    return "ASTM C423-17";
                case StandardFamily.Rt60Iso33821:
                    return "ISO 3382-1:2009";
                case StandardFamily.Rt60Asra37:
                    return "ASR A3.7:2021";
                case StandardFamily.RtaGb50371:
                    return "GB 50371";
                case StandardFamily.RtaGb50526:
                    return "GB 50526";
                case StandardFamily.Rt60OeNormB81153:
                    return "ÖNORM B 8115-3:2005";
                default:
                    throw new ArgumentOutOfRangeException(nameof(standardFamily), standardFamily, null);
		    }
	    }

        /// <summary>
        /// Joins ToNumber and ToDescription with " - "; for example, Rt60Iso354 gives "ISO 354:2003
        /// - " followed by the Text_StandardFamily_Rt60Iso354 resource text. It throws whenever
        /// either lookup throws.
        /// </summary>
        public static string ToNumberAndDescription(this StandardFamily standardFamily)
        {
            return $"{ToNumber(standardFamily)} - {ToDescription(standardFamily)}";
        }

        /// <summary>
        /// Reads each description from a Resources property; as in ToNumber, an unlisted family
        /// throws.
        /// </summary>
        public static string ToDescription(this StandardFamily standardFamily)
        {
            switch (standardFamily)
            {
                case StandardFamily.Rt60Iso3382:
                    return Resources.Text_StandardFamily_Iso3382;
                case StandardFamily.Rt60Din18041:
                    return Resources.Text_StandardFamily_Din18041;
                case StandardFamily.RtaIec61260:
                    return Resources.Text_StandardFamily_Iec61260;
                case StandardFamily.RtaIsoR1996:
                    return Resources.Text_StandardFamily_IsoR1996;
                case StandardFamily.RtaAnsiAsaNc:
                    return Resources.Text_StandardFamily_RtaAnsiAsaNc;
                case StandardFamily.RtaAnsiAsaRnc:
                    return Resources.Text_StandardFamily_RtaAnsiAsaRnc;
                case StandardFamily.RtaDin15996:
                    return Resources.Text_StandardFamily_RtaDIN15996;
                case StandardFamily.Rt60Iso354:
                    return Resources.Text_StandardFamily_Rt60Iso354;
                case StandardFamily.Rt60AstmC423:
                    return Resources.Text_StandardFamily_Rt60AstmC423;
                case StandardFamily.Rt60Iso33821:
                    return Resources.Text_StandardFamily_Iso33821;
                case StandardFamily.Rt60Asra37:
                    return Resources.Text_StandardFamily_Rt60Asra37;
                case StandardFamily.RtaGb50371:
                    return Resources.Text_StandardFamily_RtaGb50371;
                case StandardFamily.RtaGb50526:
                    return Resources.Text_StandardFamily_RtaGb50526;
                case StandardFamily.Rt60OeNormB81153:
                    return Resources.Text_StandardFamily_Rt60OeNormB81153;
                default:
                    throw new ArgumentOutOfRangeException(nameof(standardFamily), standardFamily, null);
            }
        }

		/// <summary>
		/// Builds a new list on each call, so callers may filter or reorder it without affecting
		/// later calls. The 14 entries keep each ToGroup group adjacent, in this order: Spectrum
		/// (Iec61260, the two GB families), NoiseCurves, ReverberationTime, then SoundAbsorption
		/// (AstmC423, Iso354).
		/// </summary>
		public static List<StandardFamily> GetSortedFamilies()
		{
			return new List<StandardFamily>()
			{
				StandardFamily.RtaIec61260,
				StandardFamily.RtaGb50371,
				StandardFamily.RtaGb50526,
				StandardFamily.RtaAnsiAsaNc,
				StandardFamily.RtaAnsiAsaRnc,
				StandardFamily.RtaDin15996,
				StandardFamily.RtaIsoR1996,
				StandardFamily.Rt60Iso33821,
				StandardFamily.Rt60Iso3382,
				StandardFamily.Rt60Asra37,
				StandardFamily.Rt60Din18041,
				StandardFamily.Rt60OeNormB81153,
				StandardFamily.Rt60AstmC423,
				StandardFamily.Rt60Iso354
			};
		}

		/// <summary>
		/// Puts each family into one of four UI groups. The noise-curve cases match IsNoiseCurves,
		/// and the reverberation-time cases match SupportsRoomSimulation, so changing one list
		/// means checking the other.
		/// </summary>
		public static string ToGroup(this StandardFamily standardFamily)
		{
			switch (standardFamily)
			{
				case StandardFamily.RtaIec61260:
				case StandardFamily.RtaGb50371:
				case StandardFamily.RtaGb50526:
					return Resources.Text_Spectrum;
				case StandardFamily.RtaIsoR1996:
				case StandardFamily.RtaAnsiAsaNc:
				case StandardFamily.RtaAnsiAsaRnc:
				case StandardFamily.RtaDin15996:
					return Resources.Text_NoiseCurves;
				case StandardFamily.Rt60Iso3382:
				case StandardFamily.Rt60Din18041:

				case StandardFamily.Rt60Iso33821:
				case StandardFamily.Rt60Asra37:
				case StandardFamily.Rt60OeNormB81153:
					return Resources.Text_ReverberationTime;

				case StandardFamily.Rt60Iso354:
				case StandardFamily.Rt60AstmC423:
					return Resources.Text_SoundAbsorption;
				default:
					throw new ArgumentOutOfRangeException(nameof(standardFamily), standardFamily, null);
			}
		}

		/// <summary>
		/// Splits families by measurement type: every Rt60 family maps to RT60, including the sound
		/// absorption families Iso354 and AstmC423, and every Rta family maps to RTA.
		/// </summary>
		public static MeasurementFunction GetMeasurementFunction(this StandardFamily family)
		{
			switch (family)
			{
				case StandardFamily.Rt60Iso3382:
				case StandardFamily.Rt60Din18041:
				case StandardFamily.Rt60Iso354:
				case StandardFamily.Rt60AstmC423:
				case StandardFamily.Rt60Iso33821:
				case StandardFamily.Rt60Asra37:
				case StandardFamily.Rt60OeNormB81153:
					return MeasurementFunction.RT60;
				case StandardFamily.RtaIec61260:
				case StandardFamily.RtaIsoR1996:
				case StandardFamily.RtaAnsiAsaNc:
				case StandardFamily.RtaAnsiAsaRnc:
				case StandardFamily.RtaDin15996:
				case StandardFamily.RtaGb50371:
				case StandardFamily.RtaGb50526:
					return MeasurementFunction.RTA;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Only Din18041, Asra37 and OeNormB81153 have category tables, all taken from
		/// Rt60Din18041Partition. Any other family gets a new empty array rather than null, so
		/// callers can test Length without a null check.
		/// </summary>
		public static RoomCategory[] GetRoomCategories(this StandardFamily family)
		{
			switch (family)
			{
				case StandardFamily.Rt60Din18041:
					return Rt60Din18041Partition.Din18041RoomCategories;
				case StandardFamily.Rt60Asra37:
					return Rt60Din18041Partition.Asra37RoomCategories;
				case StandardFamily.Rt60OeNormB81153:
					return Rt60Din18041Partition.OeNormB81153RoomCategories;
				default:
					return new RoomCategory[]{ }; // Other standards do not specify room categories
			}
		}

		/// <summary>
		/// Follows the same pattern as GetRoomCategories: Gb50371 and Gb50526 read their tables
		/// from their own partition classes, and every other family yields a new empty array.
		/// </summary>
		public static RtaUsageType[] GetRtaUsageTypes(this StandardFamily family)
		{
			switch (family)
			{
				case StandardFamily.RtaGb50371:
					return RtaGb50371Partition.Gb50371RtaUsageTypes;
				case StandardFamily.RtaGb50526:
					return RtaGb50526Partition.Gb50526RtaUsageTypes;
				default:
					return new RtaUsageType[]{ }; // Other standards do not specify usage types
			}
		}

		/// <summary>
		/// Returns true exactly for the five families ToGroup places under ReverberationTime.
		/// Iso354 and AstmC423 also measure RT60 but return false.
		/// </summary>
		public static bool SupportsRoomSimulation(this StandardFamily family)
		{
			if (family == StandardFamily.Rt60Iso3382
				|| family == StandardFamily.Rt60Din18041
				|| family == StandardFamily.Rt60Iso33821
				|| family == StandardFamily.Rt60Asra37
				|| family == StandardFamily.Rt60OeNormB81153)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true for the four families ToGroup puts under NoiseCurves. Iec61260 and the two
		/// GB families are RTA too, but return false.
		/// </summary>
		public static bool IsNoiseCurves(this StandardFamily standardFamily)
		{
			// We determine if the given parameter is NR-, NC-, RC- or PNC-curves
			if (standardFamily == StandardFamily.RtaIsoR1996 
				|| standardFamily == StandardFamily.RtaAnsiAsaNc 
				|| standardFamily == StandardFamily.RtaAnsiAsaRnc 
				|| standardFamily == StandardFamily.RtaDin15996)
			{
				return true;
			}

			return false;
		}
    }
}
