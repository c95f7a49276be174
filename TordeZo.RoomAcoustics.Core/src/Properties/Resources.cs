using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace TordeZo.RoomAcoustics.Core.Properties
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	public class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("TordeZo.RoomAcoustics.Core.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		public static string Body_Area => ResourceManager.GetString("Body_Area", resourceCulture);

		public static string Body_Average => ResourceManager.GetString("Body_Average", resourceCulture);

		public static string Body_Averages => ResourceManager.GetString("Body_Averages", resourceCulture);

		public static string Body_Corr => ResourceManager.GetString("Body_Corr", resourceCulture);

		public static string Body_D => ResourceManager.GetString("Body_D", resourceCulture);

		public static string Body_FrequencyF => ResourceManager.GetString("Body_FrequencyF", resourceCulture);

		public static string Body_GetInfoNotAssigned => ResourceManager.GetString("Body_GetInfoNotAssigned", resourceCulture);

		public static string Body_High => ResourceManager.GetString("Body_High", resourceCulture);

		public static string Body_Low => ResourceManager.GetString("Body_Low", resourceCulture);

		public static string Body_Pred => ResourceManager.GetString("Body_Pred", resourceCulture);

		public static string Body_Predicted => ResourceManager.GetString("Body_Predicted", resourceCulture);

		public static string Body_Result => ResourceManager.GetString("Body_Result", resourceCulture);

		public static string Body_Sum => ResourceManager.GetString("Body_Sum", resourceCulture);

		public static string Enum_Formula_Eyring => ResourceManager.GetString("Enum_Formula_Eyring", resourceCulture);

		public static string Enum_Formula_Sabine => ResourceManager.GetString("Enum_Formula_Sabine", resourceCulture);

		public static string Enum_Group_DeltaL => ResourceManager.GetString("Enum_Group_DeltaL", resourceCulture);

		public static string Enum_Group_L1 => ResourceManager.GetString("Enum_Group_L1", resourceCulture);

		public static string Enum_Group_L2 => ResourceManager.GetString("Enum_Group_L2", resourceCulture);

		public static string Enum_Group_T1 => ResourceManager.GetString("Enum_Group_T1", resourceCulture);

		public static string Enum_Group_T2 => ResourceManager.GetString("Enum_Group_T2", resourceCulture);

		public static string Enum_Locations_Ceiling => ResourceManager.GetString("Enum_Locations_Ceiling", resourceCulture);

		public static string Enum_Locations_Floor => ResourceManager.GetString("Enum_Locations_Floor", resourceCulture);

		public static string Enum_Locations_SingleObject => ResourceManager.GetString("Enum_Locations_SingleObject", resourceCulture);

		public static string Enum_Locations_Wall => ResourceManager.GetString("Enum_Locations_Wall", resourceCulture);

		public static string Enum_Person_A1_1 => ResourceManager.GetString("Enum_Person_A1_1", resourceCulture);

		public static string Enum_Person_A1_2 => ResourceManager.GetString("Enum_Person_A1_2", resourceCulture);

		public static string Enum_Person_A1_3 => ResourceManager.GetString("Enum_Person_A1_3", resourceCulture);

		public static string Enum_Person_A1_4 => ResourceManager.GetString("Enum_Person_A1_4", resourceCulture);

		public static string Enum_Person_A1_5 => ResourceManager.GetString("Enum_Person_A1_5", resourceCulture);

		public static string Enum_Person_A1_6 => ResourceManager.GetString("Enum_Person_A1_6", resourceCulture);

		public static string Enum_Person_A1_7 => ResourceManager.GetString("Enum_Person_A1_7", resourceCulture);

		public static string Enum_PredBasedOn_Measurement => ResourceManager.GetString("Enum_PredBasedOn_Measurement", resourceCulture);

		public static string Enum_PredBasedOn_RoomSimulation => ResourceManager.GetString("Enum_PredBasedOn_RoomSimulation", resourceCulture);

		public static string Enum_ProjectType_RT60 => ResourceManager.GetString("Enum_ProjectType_RT60", resourceCulture);

		public static string Enum_ProjectType_RTA => ResourceManager.GetString("Enum_ProjectType_RTA", resourceCulture);

		public static string Enum_ProjectType_Standards => ResourceManager.GetString("Enum_ProjectType_Standards", resourceCulture);

		public static string Enum_Resolution_OneOctave => ResourceManager.GetString("Enum_Resolution_OneOctave", resourceCulture);

		public static string Enum_Resolution_OneThirdOctave => ResourceManager.GetString("Enum_Resolution_OneThirdOctave", resourceCulture);

		public static string Enum_ResultType_Rt60 => ResourceManager.GetString("Enum_ResultType_Rt60", resourceCulture);

		public static string Enum_ResultType_Rt60AbsorptionCoefficient => ResourceManager.GetString("Enum_ResultType_Rt60AbsorptionCoefficient", resourceCulture);

		public static string Enum_ResultType_Rt60AVRatio => ResourceManager.GetString("Enum_ResultType_Rt60AVRatio", resourceCulture);

		public static string Enum_ResultType_Rt60SplChange => ResourceManager.GetString("Enum_ResultType_Rt60SplChange", resourceCulture);

		public static string Enum_ResultType_Rta => ResourceManager.GetString("Enum_ResultType_Rta", resourceCulture);

		public static string Enum_RoomCategory_A1 => ResourceManager.GetString("Enum_RoomCategory_A1", resourceCulture);

		public static string Enum_RoomCategory_A2 => ResourceManager.GetString("Enum_RoomCategory_A2", resourceCulture);

		public static string Enum_RoomCategory_A3 => ResourceManager.GetString("Enum_RoomCategory_A3", resourceCulture);

		public static string Enum_RoomCategory_A4 => ResourceManager.GetString("Enum_RoomCategory_A4", resourceCulture);

		public static string Enum_RoomCategory_A5 => ResourceManager.GetString("Enum_RoomCategory_A5", resourceCulture);

		public static string Enum_RoomCategory_B1 => ResourceManager.GetString("Enum_RoomCategory_B1", resourceCulture);

		public static string Enum_RoomCategory_B2 => ResourceManager.GetString("Enum_RoomCategory_B2", resourceCulture);

		public static string Enum_RoomCategory_B3 => ResourceManager.GetString("Enum_RoomCategory_B3", resourceCulture);

		public static string Enum_RoomCategory_B4 => ResourceManager.GetString("Enum_RoomCategory_B4", resourceCulture);

		public static string Enum_RoomCategory_B5 => ResourceManager.GetString("Enum_RoomCategory_B5", resourceCulture);

		public static string Enum_RoomCategory_Callcenter => ResourceManager.GetString("Enum_RoomCategory_Callcenter", resourceCulture);

		public static string Enum_RoomCategory_Communication => ResourceManager.GetString("Enum_RoomCategory_Communication", resourceCulture);

		public static string Enum_RoomCategory_Edu => ResourceManager.GetString("Enum_RoomCategory_Edu", resourceCulture);

		public static string Enum_RoomCategory_Furnished => ResourceManager.GetString("Enum_RoomCategory_Furnished", resourceCulture);

		public static string Enum_RoomCategory_Music => ResourceManager.GetString("Enum_RoomCategory_Music", resourceCulture);

		public static string Enum_RoomCategory_MusicRehearsal => ResourceManager.GetString("Enum_RoomCategory_MusicRehearsal", resourceCulture);

		public static string Enum_RoomCategory_NoFurnishing => ResourceManager.GetString("Enum_RoomCategory_NoFurnishing", resourceCulture);

		public static string Enum_RoomCategory_NT => ResourceManager.GetString("Enum_RoomCategory_NT", resourceCulture);

		public static string Enum_RoomCategory_OfficeMulti => ResourceManager.GetString("Enum_RoomCategory_OfficeMulti", resourceCulture);

		public static string Enum_RoomCategory_OfficeOne => ResourceManager.GetString("Enum_RoomCategory_OfficeOne", resourceCulture);

		public static string Enum_RoomCategory_SpeechPresentation => ResourceManager.GetString("Enum_RoomCategory_SpeechPresentation", resourceCulture);

		public static string Enum_RoomGeometry_Legacy => ResourceManager.GetString("Enum_RoomGeometry_Legacy", resourceCulture);

		public static string Enum_RoomGeometry_OpenShape => ResourceManager.GetString("Enum_RoomGeometry_OpenShape", resourceCulture);

		public static string Enum_RoomGeometry_RectangularShape => ResourceManager.GetString("Enum_RoomGeometry_RectangularShape", resourceCulture);

		public static string Enum_Rt60Result_AbsorptionCoefficient => ResourceManager.GetString("Enum_Rt60Result_AbsorptionCoefficient", resourceCulture);

		public static string Enum_Rt60Result_AVRatio => ResourceManager.GetString("Enum_Rt60Result_AVRatio", resourceCulture);

		public static string Enum_Rt60Result_ReverberationTime => ResourceManager.GetString("Enum_Rt60Result_ReverberationTime", resourceCulture);

		public static string Enum_Rt60Result_SplChange => ResourceManager.GetString("Enum_Rt60Result_SplChange", resourceCulture);

		public static string Enum_RtaResult_Corr => ResourceManager.GetString("Enum_RtaResult_Corr", resourceCulture);

		public static string Enum_RtaResult_D => ResourceManager.GetString("Enum_RtaResult_D", resourceCulture);

		public static string Enum_RtaResult_None => ResourceManager.GetString("Enum_RtaResult_None", resourceCulture);

		public static string Enum_RtaResult_Sum => ResourceManager.GetString("Enum_RtaResult_Sum", resourceCulture);

		public static string Enum_RtaUsageType_Art1 => ResourceManager.GetString("Enum_RtaUsageType_Art1", resourceCulture);

		public static string Enum_RtaUsageType_Art2 => ResourceManager.GetString("Enum_RtaUsageType_Art2", resourceCulture);

		public static string Enum_RtaUsageType_Bg1 => ResourceManager.GetString("Enum_RtaUsageType_Bg1", resourceCulture);

		public static string Enum_RtaUsageType_Bg2 => ResourceManager.GetString("Enum_RtaUsageType_Bg2", resourceCulture);

		public static string Enum_RtaUsageType_Bus1 => ResourceManager.GetString("Enum_RtaUsageType_Bus1", resourceCulture);

		public static string Enum_RtaUsageType_Bus2 => ResourceManager.GetString("Enum_RtaUsageType_Bus2", resourceCulture);

		public static string Enum_RtaUsageType_Bus3 => ResourceManager.GetString("Enum_RtaUsageType_Bus3", resourceCulture);

		public static string Enum_RtaUsageType_Conf1 => ResourceManager.GetString("Enum_RtaUsageType_Conf1", resourceCulture);

		public static string Enum_RtaUsageType_Conf2 => ResourceManager.GetString("Enum_RtaUsageType_Conf2", resourceCulture);

		public static string Enum_RtaUsageType_Multi1 => ResourceManager.GetString("Enum_RtaUsageType_Multi1", resourceCulture);

		public static string Enum_RtaUsageType_Multi2 => ResourceManager.GetString("Enum_RtaUsageType_Multi2", resourceCulture);

		public static string Enum_SpecimenType_ObjectsArray => ResourceManager.GetString("Enum_SpecimenType_ObjectsArray", resourceCulture);

		public static string Enum_SpecimenType_PlaneAbsorber => ResourceManager.GetString("Enum_SpecimenType_PlaneAbsorber", resourceCulture);

		public static string Enum_SpecimenType_SingleObject => ResourceManager.GetString("Enum_SpecimenType_SingleObject", resourceCulture);

		public static string Enum_ToleranceType_High => ResourceManager.GetString("Enum_ToleranceType_High", resourceCulture);

		public static string Enum_ToleranceType_Low => ResourceManager.GetString("Enum_ToleranceType_Low", resourceCulture);

		public static string Enum_Unit_Imperial => ResourceManager.GetString("Enum_Unit_Imperial", resourceCulture);

		public static string Enum_Unit_Metric => ResourceManager.GetString("Enum_Unit_Metric", resourceCulture);

		public static string Enum_Weighting_AWeighting => ResourceManager.GetString("Enum_Weighting_AWeighting", resourceCulture);

		public static string Enum_Weighting_CWeighting => ResourceManager.GetString("Enum_Weighting_CWeighting", resourceCulture);

		public static string Enum_Weighting_ZWeighting => ResourceManager.GetString("Enum_Weighting_ZWeighting", resourceCulture);

		public static string Error_MissingForPred => ResourceManager.GetString("Error_MissingForPred", resourceCulture);

		public static string Error_NoNoiseSpectrumDataInProject => ResourceManager.GetString("Error_NoNoiseSpectrumDataInProject", resourceCulture);

		public static string Error_NoReverberationTimeDataBasedOnMethodInProject => ResourceManager.GetString("Error_NoReverberationTimeDataBasedOnMethodInProject", resourceCulture);

		public static string Error_NoReverberationTimeDataInProject => ResourceManager.GetString("Error_NoReverberationTimeDataInProject", resourceCulture);

		public static string Error_NotEnoughMeasurements => ResourceManager.GetString("Error_NotEnoughMeasurements", resourceCulture);

		public static string Error_NotUniqueMeasurements => ResourceManager.GetString("Error_NotUniqueMeasurements", resourceCulture);

		public static string Error_OpenOldVersion => ResourceManager.GetString("Error_OpenOldVersion", resourceCulture);

		public static string Error_Parser_CannotImportOctaveFileIntoGraterOctaveProject => ResourceManager.GetString("Error_Parser_CannotImportOctaveFileIntoGraterOctaveProject", resourceCulture);

		public static string Error_Parser_ErrorParsing => ResourceManager.GetString("Error_Parser_ErrorParsing", resourceCulture);

		public static string Error_Parser_InvalidFirstLine => ResourceManager.GetString("Error_Parser_InvalidFirstLine", resourceCulture);

		public static string Error_Parser_NoData => ResourceManager.GetString("Error_Parser_NoData", resourceCulture);

		public static string Error_Parser_NoDataInAppendMode => ResourceManager.GetString("Error_Parser_NoDataInAppendMode", resourceCulture);

		public static string Error_Parser_NotFound => ResourceManager.GetString("Error_Parser_NotFound", resourceCulture);

		public static string Error_RtaLevelNotCompatible => ResourceManager.GetString("Error_RtaLevelNotCompatible", resourceCulture);

		public static string Header_CeilingArea => ResourceManager.GetString("Header_CeilingArea", resourceCulture);

		public static string Header_Client => ResourceManager.GetString("Header_Client", resourceCulture);

		public static string Header_ClientName => ResourceManager.GetString("Header_ClientName", resourceCulture);

		public static string Header_DateOfTest => ResourceManager.GetString("Header_DateOfTest", resourceCulture);

		public static string Header_Description => ResourceManager.GetString("Header_Description", resourceCulture);

		public static string Header_FloorArea => ResourceManager.GetString("Header_FloorArea", resourceCulture);

		public static string Header_Humidity => ResourceManager.GetString("Header_Humidity", resourceCulture);

		public static string Header_Image => ResourceManager.GetString("Header_Image", resourceCulture);

		public static string Header_Object => ResourceManager.GetString("Header_Object", resourceCulture);

		public static string Header_ObjectsNumber => ResourceManager.GetString("Header_ObjectsNumber", resourceCulture);

		public static string Header_Pressure => ResourceManager.GetString("Header_Pressure", resourceCulture);

		public static string Header_RoomArea => ResourceManager.GetString("Header_RoomArea", resourceCulture);

		public static string Header_RoomHeight => ResourceManager.GetString("Header_RoomHeight", resourceCulture);

		public static string Header_RoomLength => ResourceManager.GetString("Header_RoomLength", resourceCulture);

		public static string Header_RoomVolume => ResourceManager.GetString("Header_RoomVolume", resourceCulture);

		public static string Header_RoomWidth => ResourceManager.GetString("Header_RoomWidth", resourceCulture);

		public static string Header_SpecimenArea => ResourceManager.GetString("Header_SpecimenArea", resourceCulture);

		public static string Header_Temperature => ResourceManager.GetString("Header_Temperature", resourceCulture);

		public static string Header_WallArea => ResourceManager.GetString("Header_WallArea", resourceCulture);

		public static string Report_Date => ResourceManager.GetString("Report_Date", resourceCulture);

		public static string Report_FrequencyF => ResourceManager.GetString("Report_FrequencyF", resourceCulture);

		public static string Report_Material_Description => ResourceManager.GetString("Report_Material_Description", resourceCulture);

		public static string Report_Material_Distance => ResourceManager.GetString("Report_Material_Distance", resourceCulture);

		public static string Report_Material_Manufacturer => ResourceManager.GetString("Report_Material_Manufacturer", resourceCulture);

		public static string Report_Material_Thickness => ResourceManager.GetString("Report_Material_Thickness", resourceCulture);

		public static string Report_NameOfInstitue => ResourceManager.GetString("Report_NameOfInstitue", resourceCulture);

		public static string Report_NoOfTest => ResourceManager.GetString("Report_NoOfTest", resourceCulture);

		public static string Report_NoOfTestReport => ResourceManager.GetString("Report_NoOfTestReport", resourceCulture);

		public static string Report_OneThirdOctave => ResourceManager.GetString("Report_OneThirdOctave", resourceCulture);

		public static string Report_Signature => ResourceManager.GetString("Report_Signature", resourceCulture);

		public static string Report_Title_AbsorptionCoefficient_Din18041 => ResourceManager.GetString("Report_Title_AbsorptionCoefficient_Din18041", resourceCulture);

		public static string Report_Title_AbsorptionCoefficient_Iso3382 => ResourceManager.GetString("Report_Title_AbsorptionCoefficient_Iso3382", resourceCulture);

		public static string Report_Title_AVRatio_Din18041 => ResourceManager.GetString("Report_Title_AVRatio_Din18041", resourceCulture);

		public static string Report_Title_AVRatio_Iso3382 => ResourceManager.GetString("Report_Title_AVRatio_Iso3382", resourceCulture);

		public static string Report_Title_MaterialsObjects => ResourceManager.GetString("Report_Title_MaterialsObjects", resourceCulture);

		public static string Report_Title_ReverberationTime_Din18041 => ResourceManager.GetString("Report_Title_ReverberationTime_Din18041", resourceCulture);

		public static string Report_Title_ReverberationTime_Iso3382 => ResourceManager.GetString("Report_Title_ReverberationTime_Iso3382", resourceCulture);

		public static string Report_Title_ReverberationTime_Iso33821 => ResourceManager.GetString("Report_Title_ReverberationTime_Iso33821", resourceCulture);

		public static string Report_Title_ReverberationTime_Iso3382Generic => ResourceManager.GetString("Report_Title_ReverberationTime_Iso3382Generic", resourceCulture);

		public static string Report_Title_Rt60Iso354 => ResourceManager.GetString("Report_Title_Rt60Iso354", resourceCulture);

		public static string Report_Title_Rta => ResourceManager.GetString("Report_Title_Rta", resourceCulture);

		public static string Report_Title_RtaGb50371 => ResourceManager.GetString("Report_Title_RtaGb50371", resourceCulture);

		public static string Report_Title_RtaGb50526 => ResourceManager.GetString("Report_Title_RtaGb50526", resourceCulture);

		public static string Report_Title_RtaGeneric => ResourceManager.GetString("Report_Title_RtaGeneric", resourceCulture);

		public static string Report_Title_RtaNoiseCurves => ResourceManager.GetString("Report_Title_RtaNoiseCurves", resourceCulture);

		public static string Report_Title_SplChange_Din18041 => ResourceManager.GetString("Report_Title_SplChange_Din18041", resourceCulture);

		public static string Report_Title_SplChange_Iso3382 => ResourceManager.GetString("Report_Title_SplChange_Iso3382", resourceCulture);

		public static string RT60_AbsorptionCoefficient_Title => ResourceManager.GetString("RT60_AbsorptionCoefficient_Title", resourceCulture);

		public static string RT60_AVRatio_Title => ResourceManager.GetString("RT60_AVRatio_Title", resourceCulture);

		public static string RT60_ReverberationTime_Title => ResourceManager.GetString("RT60_ReverberationTime_Title", resourceCulture);

		public static string RT60_SplChange_Title => ResourceManager.GetString("RT60_SplChange_Title", resourceCulture);

		public static string Rt60Iso354_Title => ResourceManager.GetString("Rt60Iso354_Title", resourceCulture);

		public static string Rt60Iso354_Title_SingleObject => ResourceManager.GetString("Rt60Iso354_Title_SingleObject", resourceCulture);

		public static string RTA_ShiftedReferenceLevelResult_Title => ResourceManager.GetString("RTA_ShiftedReferenceLevelResult_Title", resourceCulture);

		public static string RTA_Title => ResourceManager.GetString("RTA_Title", resourceCulture);

		public static string RTA_TransmissionFrequencyResponse_Title => ResourceManager.GetString("RTA_TransmissionFrequencyResponse_Title", resourceCulture);

		public static string Text_0DbPosition => ResourceManager.GetString("Text_0DbPosition", resourceCulture);

		public static string Text_AverageWithFreqencyRange => ResourceManager.GetString("Text_AverageWithFreqencyRange", resourceCulture);

		public static string Text_BrickWallSample => ResourceManager.GetString("Text_BrickWallSample", resourceCulture);

		public static string Text_BrickWallSampleDescription => ResourceManager.GetString("Text_BrickWallSampleDescription", resourceCulture);

		public static string Text_CarpetSample => ResourceManager.GetString("Text_CarpetSample", resourceCulture);

		public static string Text_CarpetSampleDescription => ResourceManager.GetString("Text_CarpetSampleDescription", resourceCulture);

		public static string Text_Class => ResourceManager.GetString("Text_Class", resourceCulture);

		public static string Text_EditedMeasurement => ResourceManager.GetString("Text_EditedMeasurement", resourceCulture);

		public static string Text_EnsuredSoundPressureLevel => ResourceManager.GetString("Text_EnsuredSoundPressureLevel", resourceCulture);

		public static string Text_Equipment1 => ResourceManager.GetString("Text_Equipment1", resourceCulture);

		public static string Text_EquivalentSoundAbsorptionArea => ResourceManager.GetString("Text_EquivalentSoundAbsorptionArea", resourceCulture);

		public static string Text_ErrorParserNoNoiseSpectrumData => ResourceManager.GetString("Text_ErrorParserNoNoiseSpectrumData", resourceCulture);

		public static string Text_ErrorParserNoReverberationTimeData => ResourceManager.GetString("Text_ErrorParserNoReverberationTimeData", resourceCulture);

		public static string Text_Failed => ResourceManager.GetString("Text_Failed", resourceCulture);

		public static string Text_Frequency => ResourceManager.GetString("Text_Frequency", resourceCulture);

		public static string Text_La => ResourceManager.GetString("Text_La", resourceCulture);

		public static string Text_LeakOutAcousticAttenuation => ResourceManager.GetString("Text_LeakOutAcousticAttenuation", resourceCulture);

		public static string Text_Level => ResourceManager.GetString("Text_Level", resourceCulture);

		public static string Text_Li => ResourceManager.GetString("Text_Li", resourceCulture);

		public static string Text_Lm => ResourceManager.GetString("Text_Lm", resourceCulture);

		public static string Text_MaxMinusMin => ResourceManager.GetString("Text_MaxMinusMin", resourceCulture);

		public static string Text_MaxMinusMinNoHz => ResourceManager.GetString("Text_MaxMinusMinNoHz", resourceCulture);

		public static string Text_Mid => ResourceManager.GetString("Text_Mid", resourceCulture);

		public static string Text_MineralTileSample => ResourceManager.GetString("Text_MineralTileSample", resourceCulture);

		public static string Text_MineralTileSampleDescription => ResourceManager.GetString("Text_MineralTileSampleDescription", resourceCulture);

		public static string Text_MinMax => ResourceManager.GetString("Text_MinMax", resourceCulture);

		public static string Text_NoiseCurves => ResourceManager.GetString("Text_NoiseCurves", resourceCulture);

		public static string Text_NoiseCurvesResult => ResourceManager.GetString("Text_NoiseCurvesResult", resourceCulture);

		public static string Text_Octave => ResourceManager.GetString("Text_Octave", resourceCulture);

		public static string Text_Passed => ResourceManager.GetString("Text_Passed", resourceCulture);

		public static string Text_People => ResourceManager.GetString("Text_People", resourceCulture);

		public static string Text_Rating => ResourceManager.GetString("Text_Rating", resourceCulture);

		public static string Text_RatingInAccordance => ResourceManager.GetString("Text_RatingInAccordance", resourceCulture);

		public static string Text_ReferenceLevel => ResourceManager.GetString("Text_ReferenceLevel", resourceCulture);

		public static string Text_ReverberationTime => ResourceManager.GetString("Text_ReverberationTime", resourceCulture);

		public static string Text_Room => ResourceManager.GetString("Text_Room", resourceCulture);

		public static string Text_SampleManufacturer => ResourceManager.GetString("Text_SampleManufacturer", resourceCulture);

		public static string Text_SoundAbsorption => ResourceManager.GetString("Text_SoundAbsorption", resourceCulture);

		public static string Text_SoundAbsorptionCoefficients => ResourceManager.GetString("Text_SoundAbsorptionCoefficients", resourceCulture);

		public static string Text_SoundDistribution => ResourceManager.GetString("Text_SoundDistribution", resourceCulture);

		public static string Text_SoundFieldIrregularity => ResourceManager.GetString("Text_SoundFieldIrregularity", resourceCulture);

		public static string Text_Spectrum => ResourceManager.GetString("Text_Spectrum", resourceCulture);

		public static string Text_SPL => ResourceManager.GetString("Text_SPL", resourceCulture);

		public static string Text_StandardFamily_Din18041 => ResourceManager.GetString("Text_StandardFamily_Din18041", resourceCulture);

		public static string Text_StandardFamily_Iec61260 => ResourceManager.GetString("Text_StandardFamily_Iec61260", resourceCulture);

		public static string Text_StandardFamily_Iso3382 => ResourceManager.GetString("Text_StandardFamily_Iso3382", resourceCulture);

		public static string Text_StandardFamily_Iso33821 => ResourceManager.GetString("Text_StandardFamily_Iso33821", resourceCulture);

		public static string Text_StandardFamily_IsoR1996 => ResourceManager.GetString("Text_StandardFamily_IsoR1996", resourceCulture);

		public static string Text_StandardFamily_Rt60Asra37 => ResourceManager.GetString("Text_StandardFamily_Rt60Asra37", resourceCulture);

		public static string Text_StandardFamily_Rt60AstmC423 => ResourceManager.GetString("Text_StandardFamily_Rt60AstmC423", resourceCulture);

		public static string Text_StandardFamily_Rt60Iso354 => ResourceManager.GetString("Text_StandardFamily_Rt60Iso354", resourceCulture);

		public static string Text_StandardFamily_Rt60OeNormB81153 => ResourceManager.GetString("Text_StandardFamily_Rt60OeNormB81153", resourceCulture);

		public static string Text_StandardFamily_RtaAnsiAsaNc => ResourceManager.GetString("Text_StandardFamily_RtaAnsiAsaNc", resourceCulture);

		public static string Text_StandardFamily_RtaAnsiAsaRnc => ResourceManager.GetString("Text_StandardFamily_RtaAnsiAsaRnc", resourceCulture);

		public static string Text_StandardFamily_RtaDIN15996 => ResourceManager.GetString("Text_StandardFamily_RtaDIN15996", resourceCulture);

		public static string Text_StandardFamily_RtaGb50371 => ResourceManager.GetString("Text_StandardFamily_RtaGb50371", resourceCulture);

		public static string Text_StandardFamily_RtaGb50526 => ResourceManager.GetString("Text_StandardFamily_RtaGb50526", resourceCulture);

		public static string Text_Sum => ResourceManager.GetString("Text_Sum", resourceCulture);

		public static string Text_ThirdOctave => ResourceManager.GetString("Text_ThirdOctave", resourceCulture);

		public static string Text_Tolerance => ResourceManager.GetString("Text_Tolerance", resourceCulture);

		public static string Text_TransmissionGain => ResourceManager.GetString("Text_TransmissionGain", resourceCulture);

		public static string Text_UsageType => ResourceManager.GetString("Text_UsageType", resourceCulture);

		public static string Unit_Humidity => ResourceManager.GetString("Unit_Humidity", resourceCulture);

		public static string Unit_Pressure => ResourceManager.GetString("Unit_Pressure", resourceCulture);

		public static string Warning_AveragingDifferentMeasurementMethods => ResourceManager.GetString("Warning_AveragingDifferentMeasurementMethods", resourceCulture);

		public static string Warning_MaterialsAreaBiggerThanArea => ResourceManager.GetString("Warning_MaterialsAreaBiggerThanArea", resourceCulture);

		public static string Warning_MaterialsAreaBiggerThanRoomArea => ResourceManager.GetString("Warning_MaterialsAreaBiggerThanRoomArea", resourceCulture);

		public static string Warning_MaterialsAreaNotEqualToAreaOrMissingSoundAbsorption => ResourceManager.GetString("Warning_MaterialsAreaNotEqualToAreaOrMissingSoundAbsorption", resourceCulture);

		public static string Warning_MaterialsAreaNotEqualToRoomAreaOrMissingSoundAbsorption => ResourceManager.GetString("Warning_MaterialsAreaNotEqualToRoomAreaOrMissingSoundAbsorption", resourceCulture);

		public static string Warning_NaNValuesInRT60 => ResourceManager.GetString("Warning_NaNValuesInRT60", resourceCulture);

		public static string Warning_RoomVolumeGreaterThenMaximum => ResourceManager.GetString("Warning_RoomVolumeGreaterThenMaximum", resourceCulture);

		public static string Warning_RoomVolumeLessThenMinimum => ResourceManager.GetString("Warning_RoomVolumeLessThenMinimum", resourceCulture);

		public static string Warning_SmallRoomVolume => ResourceManager.GetString("Warning_SmallRoomVolume", resourceCulture);

		internal Resources()
		{
		}
	}
}
