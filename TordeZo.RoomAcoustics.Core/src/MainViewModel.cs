/*
 * Holds one room-acoustics project: header text, room geometry, climate readings, measurements,
 * tolerances, people and materials. It turns that state into OxyPlot charts, data tables and
 * report titles. The room, climate and result-choice setters end in Calculate, which builds a
 * Partition from a snapshot of the inputs, runs it, and then refreshes the calculations chart and
 * the results chart and tables from its output. New must run before anything else, because it
 * fixes resolution and band ranges for the standard family and creates the four chart models that
 * later code reads by axis index. A shared _ignoreEvents counter holds back recalculation while
 * New, Load and the geometry helpers set many properties in a row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using TordeZo.RoomAcoustics.Core.Data;
using TordeZo.RoomAcoustics.Core.Mvvm;
using TordeZo.RoomAcoustics.Core.Properties;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;

namespace TordeZo.RoomAcoustics.Core
{
	/// <summary>
	/// Chart models are created only in New, which assigns the properties and raises change
	/// notifications for them. Everywhere else the existing models are changed in place and redrawn
	/// through their PlotView when one is attached.
	/// </summary>
	public class MainViewModel : BindableBase
	{
		#region Fields
		private string _client;
		private string _object;
		private string _description;
		private DateTime _dateOfTest;
		private double _roomArea;
		private double _roomVolume;
		private double _roomLength;
		private double _roomWidth;
		private double _roomHeight;
		private double _floorArea;
		private double _wallArea;
		private double _ceilingArea;
		private double _specimenArea;
		private int _objectsNumber;
		private double _t1Temperature;
		private double _t1Humidity;
		private double _t1Pressure;
		private double _t2Temperature;
		private double _t2Humidity;
		private double _t2Pressure;
		private string _numberOfTest;
		private DateTime? _date;
		private byte[] _image;
		/// <summary>
		/// Dirty flag. Header setters and Calculate raise it. Save clears it, and New and Load
		/// clear it as their last step, after their own Calculate has raised it.
		/// </summary>
		private bool _hasChanged;
		private bool _hasRta;
		private bool _hasRt60;
		private RtaResult _rtaResult;
		private RtaUsageType _rtaUsageType;
		private string _rtaLevelText;
		private Rt60Result _rt60Result;
		private ToleranceSetObject _tolerance;
		/// <summary>
		/// One tolerance set per result type, so switching Rt60Result brings back the set kept for
		/// that kind instead of discarding it. The active set is also held in _tolerance, and both
		/// refer to the same object.
		/// </summary>
		private readonly Dictionary<ResultType, ToleranceSetObject> _tolerances;
		private MainView _view;
		/// <summary>
		/// Saved by BackupResultChart and put back by RestoreResultChart.
		/// </summary>
		private List<string> _backupLabels;
		private double _backupFontSize;
		/// <summary>
		/// Output of the last Calculate that passed the _ignoreEvents check. SetResultsChartAxes
		/// tolerates null here, while the result builders only run after Calculate has filled it.
		/// </summary>
		private Partition _results;
		/// <summary>
		/// Nesting counter rather than a flag. Load raises it to 1, New raises it to 2 and lowers
		/// it back to 1, so the Calculate at the end of New returns early. Only Load's own
		/// Calculate, made after the counter reaches 0, does the work.
		/// </summary>
		private int _ignoreEvents;
		/// <summary>
		/// The calculation shown in detail on the calculations chart. Null means all calculations
		/// are drawn together as averages.
		/// </summary>
		private Calculation _calculationsSelection;
		private ObservableCollection<string> _singleValueFrequencies;
		/// <summary>
		/// While true, UpdateSettings resets the single-value band range to its defaults, and Save
		/// writes null indices to mark the range as automatic.
		/// </summary>
		private bool _singleValueAutoFrequencyRange = true;
		private int _singleValueMinFrequencyIndex;
		private int _singleValueMaxFrequencyIndex;
		#endregion
		#region Settings
		public StandardFamily StandardFamily { get; private set; }
		public string RoomUnit { get; private set; }
		public string AreaUnit { get; private set; }
		public string VolumeUnit { get; private set; }
		public string TemperatureUnit { get; private set; }
		#endregion
		#region Header
		/// <summary>
		/// Client or manufacturer
		/// </summary>
		public string Client
		{
			get => _client;
			// Calculate does not read the header values, so their setters only mark the project as
			// changed.
			set { SetProperty(ref _client, value); HasChanged = true; }
		}

		/// <summary>
		/// Specimen
		/// </summary>
		public string Object
		{
			get => _object;
			set { SetProperty(ref _object, value); HasChanged = true; }
		}

		public string Description
		{
			get => _description;
			set { SetProperty(ref _description, value); HasChanged = true; }
		}

		public DateTime DateOfTest
		{
			get => _dateOfTest;
			set { SetProperty(ref _dateOfTest, value); HasChanged = true; }
		}
		#endregion
		#region Preconditions
		public double RoomArea
		{
			get => _roomArea;
			set
			{
				// Geometry and climate setters store the value and then recalculate. While
				// _ignoreEvents is above zero, that Calculate returns at once.
				SetProperty(ref _roomArea, value);
				Calculate();
			}
		}

		public double RoomVolume
		{
			get => _roomVolume;
			set
			{
				SetProperty(ref _roomVolume, value);
				Calculate();
			}
		}

		/// <summary>
		/// Derives volume and surface areas from length, width and height, but only for RT60
		/// families other than Rt60Iso354 and Rt60AstmC423, and only for rectangular rooms. Worked
		/// example with the defaults 5 × 5 × 5: volume 125, floor and ceiling 25 each, walls 2 × (5
		/// + 5) × 5 = 100, so RoomArea = 150. Each component is rounded to two decimals, and their
		/// sum is not rounded again.
		/// </summary>
		private void RoomComponentsChanged()
		{
			if (Standards.GetMeasurementFunction(StandardFamily) == MeasurementFunction.RTA)
				return;

			if (StandardFamily == StandardFamily.Rt60Iso354 || StandardFamily == StandardFamily.Rt60AstmC423)
				return;

			if (Settings.RoomGeometry != RoomGeometry.RectangularShape)
				return;

			// Raised so that the five assignments below, each of which calls Calculate, do not
			// recompute five times. The calling setter runs Calculate itself after this returns.
			// The FloorArea, WallArea and CeilingArea setters also call
			// OpenSpaceComponentsChanged, which returns early here because the geometry is
			// rectangular.
			_ignoreEvents++;

			RoomVolume = Math.Round(RoomLength * RoomWidth * RoomHeight, 2);
			FloorArea = Math.Round(RoomLength * RoomWidth, 2);
			WallArea = Math.Round(2 * (RoomLength + RoomWidth) * RoomHeight, 2);
			CeilingArea = Math.Round(RoomLength * RoomWidth, 2);
			RoomArea = FloorArea + WallArea + CeilingArea;

			_ignoreEvents--;
		}

		/// <summary>
		/// For open-shape rooms, the total area is just the sum of the three surfaces entered
		/// separately, and no volume is derived. For example, floor 25, walls 100 and ceiling 25
		/// give 150. The same family filters apply as in RoomComponentsChanged.
		/// </summary>
		private void OpenSpaceComponentsChanged()
		{
			if (Standards.GetMeasurementFunction(StandardFamily) == MeasurementFunction.RTA)
				return;

			if (StandardFamily == StandardFamily.Rt60Iso354 || StandardFamily == StandardFamily.Rt60AstmC423)
				return;

			if (Settings.RoomGeometry != RoomGeometry.OpenShape)
				return;

			_ignoreEvents++;

			RoomArea = FloorArea + WallArea + CeilingArea;

			_ignoreEvents--;
		}

		public double RoomLength
		{
			get => _roomLength;
			set
			{
				SetProperty(ref _roomLength, value);
				// The dependent values are derived before Calculate runs, so the recalculation
				// sees a volume and areas that match the new dimension.
				RoomComponentsChanged();
				Calculate();
			}
		}

		public double RoomWidth
		{
			get => _roomWidth;
			set
			{
				SetProperty(ref _roomWidth, value);
				RoomComponentsChanged();
				Calculate();
			}
		}

		public double RoomHeight
		{
			get => _roomHeight;
			set
			{
				SetProperty(ref _roomHeight, value);
				RoomComponentsChanged();
				Calculate();
			}
		}

		public double FloorArea
		{
			get => _floorArea;
			set
			{
				SetProperty(ref _floorArea, value);
				OpenSpaceComponentsChanged();
				Calculate();
			}
		}

		public double WallArea
		{
			get => _wallArea;
			set
			{
				SetProperty(ref _wallArea, value);
				OpenSpaceComponentsChanged();
				Calculate();
			}
		}

		public double CeilingArea
		{
			get => _ceilingArea;
			set
			{
				SetProperty(ref _ceilingArea, value);
				OpenSpaceComponentsChanged();
				Calculate();
			}
		}

		public double SpecimenArea
		{
			get => _specimenArea;
			set
			{
				SetProperty(ref _specimenArea, value);
				Calculate();
			}
		}

		public int ObjectsNumber
		{
			get => _objectsNumber;
			set
			{
				SetProperty(ref _objectsNumber, value);
				Calculate();
			}
		}

		public double T1Temperature
		{
			get => _t1Temperature;
			set
			{
				SetProperty(ref _t1Temperature, value);
				Calculate();
			}
		}

		public double T1Humidity
		{
			get => _t1Humidity;
			set
			{
				SetProperty(ref _t1Humidity, value);
				Calculate();
			}
		}

		public double T1Pressure
		{
			get => _t1Pressure;
			set
			{
				SetProperty(ref _t1Pressure, value);
				Calculate();
			}
		}

		public double T2Temperature
		{
			get => _t2Temperature;
			set
			{
				SetProperty(ref _t2Temperature, value);
				Calculate();
			}
		}

		public double T2Humidity
		{
			get => _t2Humidity;
			set
			{
				SetProperty(ref _t2Humidity, value);
				Calculate();
			}
		}

		public double T2Pressure
		{
			get => _t2Pressure;
			set
			{
				SetProperty(ref _t2Pressure, value);
				Calculate();
			}
		}

		/// <summary>
		/// The limits are fixed in metric degrees and converted to the project unit on every read.
		/// A unit change therefore needs only a change notification, which UpdateSettings sends.
		/// The 15-degree floor applies to Rt60Iso354 only, not to Rt60AstmC423.
		/// </summary>
		public double MinTemperature => Units.TemperatureConverter(Unit.Metric, Settings.Unit, StandardFamily == StandardFamily.Rt60Iso354 ? 15.0 : 10.0);

		public double MaxTemperature => Units.TemperatureConverter(Unit.Metric, Settings.Unit, 30.0);

		/// <summary>
		/// This limit has no unit conversion. It is 30 for Rt60Iso354 and 40 for every other
		/// family.
		/// </summary>
		public double MinHumidity => StandardFamily == StandardFamily.Rt60Iso354 ? 30.0 : 40.0;
		#endregion
		#region Settings
		public ProjectSettings Settings { get; set; }

		/// <summary>
		/// This is called on the application settings
		/// </summary>
		/// <param name="settings"></param>
		public void UpdateSettings(ProjectSettings settings)
		{
			// The old weighting, unit and temperatures are read before CopyFrom overwrites
			// Settings. Without them, the temperatures could not be converted from the old unit,
			// and SetWeighting could not tell which weighting the stored RTA data carry.
			var weighting = Settings.Weighting;
			var unit = Settings.Unit;
			var t1 = T1Temperature;
			var t2 = T2Temperature;
			Settings.CopyFrom(settings, true);

			// Recomputed because the assignable blocks depend on the standard family and the
			// prediction basis, which the new settings may change.
			Blocks.Assignable = Blocks.GetAssignable(StandardFamily, Settings.PredBasedOn);

			RoomUnit = Units.GetAbbreviationForLength(Settings.Unit);
			OnPropertyChanged(nameof(RoomUnit));
			// Area and volume units are the length abbreviation with a superscript two or three
			// appended; a length abbreviation "m" would give "m²" and "m³".
			AreaUnit = $"{RoomUnit}{"\u00B2"}";
			OnPropertyChanged(nameof(AreaUnit));
			VolumeUnit = $"{RoomUnit}{"\u00B3"}";
			OnPropertyChanged(nameof(VolumeUnit));

			TemperatureUnit = Units.GetAbbreviationForTemperature(Settings.Unit);
			OnPropertyChanged(nameof(TemperatureUnit));
			OnPropertyChanged(nameof(MinTemperature));
			OnPropertyChanged(nameof(MaxTemperature));

			// Guarded so converting the two temperatures does not recalculate twice. The Calculate
			// at the end of this method covers both values.
			_ignoreEvents++;
			T1Temperature = Units.TemperatureConverter(unit, Settings.Unit, t1);
			T2Temperature = Units.TemperatureConverter(unit, Settings.Unit, t2);
			_ignoreEvents--;

			// Both geometry helpers are called. Each returns early unless the room geometry
			// matches, so only the helper for the current geometry rederives the areas.
			RoomComponentsChanged();
			OpenSpaceComponentsChanged();

			// Existing measurements take the new mapping. Their markers are recomputed because the
			// band range in the settings decides whether a point counts as isolated.
			foreach (var measurement in Measurements)
			{
				measurement.SetMapping(Settings.Mapping);
				ApplyPlotLineSeriesMarkers(measurement.Series);
			}

			// A user-chosen single-value range survives a settings change. Only the automatic
			// range is reset, because the resolution may have changed.
			if (SingleValueAutoFrequencyRange)
				SetSingleValueDefaultFrequencyRange();

			SetWeighting(weighting, Settings.Weighting);
			SetAxes();
			Calculate();
		}

		/// <summary>
		/// Re-expresses RTA data from one frequency weighting to another. A new Measurement is
		/// built from each set of converted data, so the collection and the RTA chart series are
		/// cleared and refilled in their original order.
		/// </summary>
		public void SetWeighting(Weighting oldWeighting, Weighting newWeighting)
		{
			if (oldWeighting == newWeighting)
				return;

			// Weighting is just applied to RTA stuff
			if (MeasurementFunction.RTA != MeasurementFunction)
				return;

			var measurements = Measurements.ToList();
			Measurements.Clear();
			RtaChart.Series.Clear();

			foreach (var measurement in measurements)
			{
				var data = WeightingCalculator.Calculate(measurement.Data, Weightings.ToChar(oldWeighting), Weightings.ToChar(newWeighting));
				var newMeasurement = new Measurement(measurement, data);
				Measurements.Add(newMeasurement);
				RtaChart.Series.Add(newMeasurement.Series);
				ApplyPlotLineSeriesMarkers(newMeasurement.Series);
			}

			// The level text contains the weighting letter, so both it and the chart title are
			// rebuilt after the conversion.
			RtaLevelText = GetRtaLevel();
			RtaChart.Title = GetChartTitle(false);
		}
		#endregion
		#region Save/Load Properties
		/// <summary>
		/// Number of Test
		/// </summary>
		public string NumberOfTest
		{
			get => _numberOfTest;
			set { SetProperty(ref _numberOfTest, value); HasChanged = true; }
		}

		/// <summary>
		/// Date of Test
		/// </summary>
		public DateTime? Date
		{
			get => _date;
			set { SetProperty(ref _date, value); HasChanged = true; }
		}

		public byte[] Image
		{
			get => _image;
			set { SetProperty(ref _image, value); HasChanged = true; }
		}

		/// <summary>
		/// The project has unsaved changes
		/// </summary>
		public bool HasChanged
		{
			get => _hasChanged;
			private set => SetProperty(ref _hasChanged, value);
		}

		/// <summary>
		/// The project measures RTA
		/// </summary>
		public bool HasRta
		{
			get => _hasRta;
			private set => SetProperty(ref _hasRta, value);
		}

		/// <summary>
		/// The project measures RT60
		/// </summary>
		public bool HasRt60
		{
			get => _hasRt60;
			private set => SetProperty(ref _hasRt60, value);
		}

		public RtaResult RtaResult
		{
			get => _rtaResult;
			set { SetProperty(ref _rtaResult, value); Calculate(); }
		}

		public RtaUsageType RtaUsageType
		{
			get => _rtaUsageType; set { SetProperty(ref _rtaUsageType, value); Calculate(); }
		}

		/// <summary>
		/// Private and without change notification. Chart titles, report titles and Copy read it,
		/// and it is refreshed whenever measurements or the weighting change.
		/// </summary>
		private string RtaLevelText
		{
			get => _rtaLevelText;
			set => _rtaLevelText = value;
		}

		/// <summary>
		/// Report titles uses this method
		/// </summary>
		private string GetRtaLevel()
		{
			if (MeasurementFunction != MeasurementFunction.RTA)
				return string.Empty;

			// Builds "L" + weighting letter + level suffix. When all measurements share one Level
			// string, the suffix is that string from its third character on. Otherwise, including
			// when there are no measurements (zero distinct levels), the suffix is the name of
			// Settings.Level from its second character on; for example, Level.Leq gives "eq".
			return $"L{Weightings.ToChar(Settings.Weighting)}{(Measurements.Select(x => x.Level).Distinct().Count() == 1 ? Measurements.First().Level.Substring(2) : Settings.Level.ToString().Substring(1))}";
		}

		private string GetChartTitle(bool result)
		{
			// The result flag selects the results-chart title, and false gives the title for the
			// raw measurement charts. A family without a case throws ArgumentOutOfRangeException,
			// so a new StandardFamily value needs an entry here and in GetReportTitle.
			switch (StandardFamily)
			{
				case StandardFamily.Rt60Iso3382:
				case StandardFamily.Rt60Din18041:
				case StandardFamily.Rt60Iso33821:
				case StandardFamily.Rt60Asra37:
				case StandardFamily.Rt60OeNormB81153:
					if (result && Rt60Result == Rt60Result.SplChange)
						return Resources.RT60_SplChange_Title;
					if (result && Rt60Result == Rt60Result.AVRatio)
						return Resources.RT60_AVRatio_Title;
					if (result && Rt60Result == Rt60Result.AbsorptionCoefficient)
						return Resources.RT60_AbsorptionCoefficient_Title;
					return Resources.RT60_ReverberationTime_Title;
				case StandardFamily.RtaIec61260:
				case StandardFamily.RtaIsoR1996:
				case StandardFamily.RtaAnsiAsaNc:
				case StandardFamily.RtaAnsiAsaRnc:
				case StandardFamily.RtaDin15996:
					// The title uses octave or third-octave wording plus the level text, so
					// RtaLevelText must be current. That is why callers refresh it just before
					// asking for this title.
					var resolution = Settings.Resolution == Resolution.OneOctave ? Resources.Text_Octave : Resources.Text_ThirdOctave;
					return string.Format(Resources.RTA_Title, resolution, RtaLevelText);
				case StandardFamily.Rt60Iso354:
				case StandardFamily.Rt60AstmC423:
					if (result)
						return Settings.SpecimenType == SpecimenType.SingleObject ? Resources.Rt60Iso354_Title_SingleObject : Resources.Rt60Iso354_Title;
					return Resources.RT60_ReverberationTime_Title;
				case StandardFamily.RtaGb50371:
					// The GB families always use third-octave wording, which matches the
					// OneThirdOctave resolution New forces for them.
					return result ? Resources.RTA_ShiftedReferenceLevelResult_Title : string.Format(Resources.RTA_Title, Resources.Text_ThirdOctave, RtaLevelText);
				case StandardFamily.RtaGb50526:
					return result ? Resources.RTA_TransmissionFrequencyResponse_Title : string.Format(Resources.RTA_Title, Resources.Text_ThirdOctave, RtaLevelText);
				default:
					throw new ArgumentOutOfRangeException(nameof(StandardFamily), StandardFamily, null);
			}
		}

		public string GetReportTitle()
		{
			// Chooses a localized format string by family and, for RT60 families, by Rt60Result.
			// It then fills in the standard number and, depending on the case, the RT60 method
			// text, room category, description or RTA usage type.
			switch (StandardFamily)
			{
				case StandardFamily.Rt60Iso3382:
				case StandardFamily.Rt60Iso33821:
					switch (Rt60Result)
					{
						case Rt60Result.SplChange:
							return Resources.Report_Title_SplChange_Iso3382;
						case Rt60Result.AVRatio:
							return Resources.Report_Title_AVRatio_Iso3382;
						case Rt60Result.AbsorptionCoefficient:
							return Resources.Report_Title_AbsorptionCoefficient_Iso3382;
						default:
							// Nested conditional: Iso3382 uses the standards wording or the
							// generic wording depending on Settings.UsingStandards, while Iso33821
							// always uses its own format.
							return string.Format(StandardFamily == StandardFamily.Rt60Iso3382 ? Settings.UsingStandards ? Resources.Report_Title_ReverberationTime_Iso3382 : Resources.Report_Title_ReverberationTime_Iso3382Generic : Resources.Report_Title_ReverberationTime_Iso33821, Rt60MethodsList.GetRt60MethodForReportTitle(Measurements), Standards.ToNumber(StandardFamily));
					}
				case StandardFamily.Rt60Din18041:
				case StandardFamily.Rt60Asra37:
				case StandardFamily.Rt60OeNormB81153:
					switch (Rt60Result)
					{
						case Rt60Result.SplChange:
							return string.Format(Resources.Report_Title_SplChange_Din18041, Standards.ToNumber(StandardFamily), Rooms.RoomToString(Settings.RoomCategory));
						case Rt60Result.AVRatio:
							return string.Format(Resources.Report_Title_AVRatio_Din18041, Standards.ToNumber(StandardFamily), Rooms.RoomToString(Settings.RoomCategory));
						case Rt60Result.AbsorptionCoefficient:
							return string.Format(Resources.Report_Title_AbsorptionCoefficient_Din18041, Standards.ToNumber(StandardFamily), Rooms.RoomToString(Settings.RoomCategory));
						default:
							return string.Format(Resources.Report_Title_ReverberationTime_Din18041, Rt60MethodsList.GetRt60MethodForReportTitle(Measurements), Standards.ToNumber(StandardFamily), Rooms.RoomToString(Settings.RoomCategory));
					}
				case StandardFamily.RtaIec61260:
					var text = Settings.Resolution == Resolution.OneOctave ? Resources.Text_Octave : Resources.Text_ThirdOctave;
					return string.Format(Settings.UsingStandards ? Resources.Report_Title_Rta : Resources.Report_Title_RtaGeneric, text, RtaLevelText, Standards.ToNumber(StandardFamily));
				case StandardFamily.RtaIsoR1996:
				case StandardFamily.RtaAnsiAsaNc:
				case StandardFamily.RtaAnsiAsaRnc:
				case StandardFamily.RtaDin15996:
					var text2 = Settings.Resolution == Resolution.OneOctave ? Resources.Text_Octave : Resources.Text_ThirdOctave;
					return string.Format(Resources.Report_Title_RtaNoiseCurves, text2, RtaLevelText, Standards.ToNumber(StandardFamily), Standards.ToDescription(StandardFamily));
				case StandardFamily.Rt60Iso354:
				case StandardFamily.Rt60AstmC423:
					return string.Format(Resources.Report_Title_Rt60Iso354, Standards.ToNumber(StandardFamily));
				case StandardFamily.RtaGb50371:
					return string.Format(Resources.Report_Title_RtaGb50371, Standards.ToNumber(StandardFamily), RtaUsages.RtaUsageTypeToString(RtaUsageType));
				case StandardFamily.RtaGb50526:
					return string.Format(Resources.Report_Title_RtaGb50526, Standards.ToNumber(StandardFamily), RtaUsages.RtaUsageTypeToString(RtaUsageType));
				default:
					throw new ArgumentOutOfRangeException(nameof(StandardFamily), StandardFamily, null);
			}
		}

		public Rt60Result Rt60Result
		{
			get => _rt60Result;
			set
			{
				// Changing the result kind also swaps the tolerance set. Handlers move from the
				// current set to the stored set for the new ResultType, or, when none is stored,
				// ClearTolerances creates and stores an empty one. Detaching first keeps edits to
				// a set that is no longer shown from triggering Calculate.
				SetProperty(ref _rt60Result, value);
				ResultType = GetResultType();

				if (_tolerances.ContainsKey(ResultType))
				{
					Tolerances.High.PropertyChanged -= TolerancesOnPropertyChanged;
					Tolerances.Low.PropertyChanged -= TolerancesOnPropertyChanged;

					Tolerances = _tolerances[ResultType];
					OnPropertyChanged(nameof(Tolerances));
					Tolerances.High.PropertyChanged += TolerancesOnPropertyChanged;
					Tolerances.Low.PropertyChanged += TolerancesOnPropertyChanged;
				}
				else
					ClearTolerances();

				Calculate();
			}
		}

		public string GetYAxisTitle()
		{
			// Rt60Iso354 and Rt60AstmC423 take the title from Results[2], and the GB families show
			// sound pressure level. The unit comes from Results[0], falling back to Results[2],
			// and no unit gives no bracket; a title "X" with unit "s" becomes "X [s]".
			var title = StandardFamily == StandardFamily.Rt60Iso354 || StandardFamily == StandardFamily.Rt60AstmC423 ? Results[2].BlockNameWithSubscript : (StandardFamily == StandardFamily.RtaGb50371 || StandardFamily == StandardFamily.RtaGb50526 ? Resources.Text_SPL : MeasurementFunctions.ToYAxisText(MeasurementFunction, Rt60Result));
			var unit = StandardFamily != StandardFamily.Rt60Iso354 && StandardFamily != StandardFamily.Rt60AstmC423 && Results[0] != null ? Results[0].Unit : (Results[2] != null ? Results[2].Unit : "");
			if (unit != "")
				title += $" [{unit}]";

			return title;
		}
		#endregion
		#region Preconditions
		/// <summary>
		/// One entry per Person enum value, created in the constructor. Calculate and Save read
		/// only each entry's Number.
		/// </summary>
		public Dictionary<Person, SoundAbsorptionObject> People { get; }

		/// <summary>
		/// The normative and user defined tolerance set 
		/// </summary>
		public ToleranceSetObject Tolerances
		{
			// Plain field access with no notification. Code that replaces the set raises the
			// change itself and moves the handlers on High and Low.
			get => _tolerance;
			set => _tolerance = value;
		}

		/// <summary>
		/// This is called every time the data table changes
		/// </summary>
		private void TolerancesOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A value is changed (not a category or frequency)
			if (e.PropertyName == "Item[]")
				Calculate();
		}

		/// <summary>
		/// This is called when Clear selected is called in Tolerances menu
		/// </summary>
		public void ClearTolerances()
		{
			// Replaces the active set with an empty one and stores it under the current
			// ResultType, overwriting any earlier set for that type. Sets kept for other result
			// types stay in _tolerances.
			if (Tolerances != null)
			{
				Tolerances.High.PropertyChanged -= TolerancesOnPropertyChanged;
				Tolerances.Low.PropertyChanged -= TolerancesOnPropertyChanged;
			}

			Tolerances = new ToleranceSetObject();
			OnPropertyChanged(nameof(Tolerances));
			Tolerances.High.PropertyChanged += TolerancesOnPropertyChanged;
			Tolerances.Low.PropertyChanged += TolerancesOnPropertyChanged;
			_tolerances[ResultType] = Tolerances;
		}

		/// <summary>
		/// This is called every time the Sound Absorption Data Grid changes
		/// </summary>
		private void MaterialsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only changes to surface, location or table values trigger a recalculation. Other
			// property names are ignored.
			if (e.PropertyName == "Surface" ||
				e.PropertyName == "Item[]" ||
				e.PropertyName == "Location")
				Calculate();
		}

		public MainViewModel()
		{
			Measurements = new ObservableCollection<Measurement>();
			Calculations = new ObservableCollection<Calculation>();
			// Four placeholder slots. UpdateResults writes by index, and BuildResultsChart and
			// GetYAxisTitle read fixed indices, so the slots must exist before the first
			// Calculate.
			Results = new ObservableCollection<Calculation> { null, null, null, null };
			EnableDisableList = new ObservableCollection<Measurement>();
			DataTable = new ObservableCollection<FrequencyValue>();
			ExtendedDataTable = new ObservableCollection<ExtendedDataValues>();
			SingleValues = new ObservableCollection<FrequencyRangeValue>();
			RatingValues = new ObservableCollection<RatingValues>();
			// Code in this class copies into this object through CopyFrom rather than replacing
			// it.
			Settings = ProjectSettings.CreateDefault();
			// Each person entry gets its display name and a handler that recalculates when its
			// Number changes.
			People = Enum.GetValues(typeof(Person)).OfType<Person>().ToDictionary(x => x, x => new SoundAbsorptionObject());
			foreach (var person in People)
			{
				person.Value.Name = Persons.PersonToString(person.Key);
				person.Value.PropertyChanged += PeoplePropertyChanged;
			}

			_tolerances = new Dictionary<ResultType, ToleranceSetObject>();
			Materials = new ObservableCollection<SoundAbsorptionObject>();
			RoomCategories = new ObservableCollection<RoomCategory>();
			RtaUsageTypes = new ObservableCollection<RtaUsageType>();
			RtaResults = new ObservableCollection<RtaResult>();
		}

		/// <summary>
		/// First called when is added/imported the first file.
		/// </summary>
		/// <param name="standardFamily"></param>
		public void New(StandardFamily standardFamily, ProjectSettings settings, bool createProjectTemplate)
		{
			// Resets the project for a standard family, and it must run before the charts are used
			// because it creates RtaChart, Rt60Chart, CalculationsChart and ResultsChart. All the
			// work below runs with the counter raised. One Calculate follows at the end, after
			// which HasChanged is cleared, because Calculate sets it.
			_ignoreEvents++;
			this.StandardFamily = standardFamily;
			OnPropertyChanged(nameof(StandardFamily));
			RoomCategories.Clear();
			if (StandardFamily == StandardFamily.Rt60Din18041 || StandardFamily == StandardFamily.Rt60Asra37 || StandardFamily == StandardFamily.Rt60OeNormB81153)
			{
				foreach (var value in Standards.GetRoomCategories(StandardFamily))
					RoomCategories.Add(value);
				Settings.RoomCategory = RoomCategory.NT; // The first time fill the values
				// Because NT is assigned first, this assignment is a change unless
				// RoomCategories[0] is NT itself.
				Settings.RoomCategory = RoomCategories[0];
			}

			RtaUsageTypes.Clear();
			// Only the GB families fill RtaUsageTypes. For all others the list stays empty and
			// RtaUsageType keeps its previous value.
			if (StandardFamily == StandardFamily.RtaGb50526 || StandardFamily == StandardFamily.RtaGb50371)
			{
				foreach (var value in Standards.GetRtaUsageTypes(StandardFamily))
					RtaUsageTypes.Add(value);

				RtaUsageType = RtaUsageTypes[0];
				OnPropertyChanged(nameof(RtaUsageType));
			}

			RtaResults.Clear();
			// Noise-curve families offer only None and Corr. Every other family lists all
			// RtaResult values, and the first entry becomes the current result.
			if (Standards.IsNoiseCurves(StandardFamily))
			{
				RtaResults.Add(RtaResult.None);
				RtaResults.Add(RtaResult.Corr);
			}
			else
				foreach (var value in Enum.GetValues(typeof(RtaResult)))
					RtaResults.Add((RtaResult)value);

			RtaResult = RtaResults[0];
			OnPropertyChanged(nameof(RtaResult));

			Settings.CopyFrom(settings, createProjectTemplate);

			Blocks.Assignable = Blocks.GetAssignable(StandardFamily, Settings.PredBasedOn);

			MeasurementFunction = Standards.GetMeasurementFunction(StandardFamily);
			OnPropertyChanged(nameof(MeasurementFunction));
			HasRta = MeasurementFunction == MeasurementFunction.RTA;
			HasRt60 = MeasurementFunction == MeasurementFunction.RT60;

			// MeasurementFunction must be set
			ResultType = GetResultType();

			// Families without a case (Iso3382, Iso33821, Iec61260) keep the resolution and band
			// range from the copied settings. Rt60OeNormB81153 and the specimen families fix only
			// the resolution.
			switch (StandardFamily)
			{
				case StandardFamily.Rt60Din18041:
				case StandardFamily.Rt60Asra37:
					Settings.Resolution = Resolution.OneOctave;
					// Always the same
					Settings.MinOctaveIndex = 3;
					Settings.MaxOctaveIndex = 10;
					break;
				case StandardFamily.Rt60OeNormB81153:
					Settings.Resolution = Resolution.OneOctave;
					break;
				case StandardFamily.RtaIsoR1996:
					Settings.Resolution = Resolution.OneOctave;
					// Always the same
					Settings.MinOctaveIndex = 2;
					Settings.MaxOctaveIndex = 10;
					break;
				case StandardFamily.RtaAnsiAsaNc:
				case StandardFamily.RtaAnsiAsaRnc:
					Settings.Resolution = Resolution.OneOctave;
					// Always the same
					Settings.MinOctaveIndex = 1;
					Settings.MaxOctaveIndex = 10;
					break;
				case StandardFamily.RtaDin15996:
					Settings.Resolution = Resolution.OneThirdOctave;
					// Always the same
					Settings.MinOctaveIndex = 3;
					Settings.MaxOctaveIndex = 10;
					break;
				case StandardFamily.Rt60Iso354:
				case StandardFamily.Rt60AstmC423:
					Settings.Resolution = Resolution.OneThirdOctave;
					break;
				case StandardFamily.RtaGb50371:
					Settings.Resolution = Resolution.OneThirdOctave;
					Settings.MinOctaveIndex = 2;
					Settings.MaxOctaveIndex = 11;
					Settings.Level = Level.Leq;
					Settings.Weighting = Weighting.ZWeighting;
					break;
				case StandardFamily.RtaGb50526:
					Settings.Resolution = Resolution.OneThirdOctave;
					Settings.MinOctaveIndex = 3;
					Settings.MaxOctaveIndex = 11;
					Settings.Level = Level.Leq;
					Settings.Weighting = Weighting.ZWeighting;
					break;
			}

			// Runs after the switch because the default range depends on the resolution just
			// fixed.
			SetSingleValueDefaultFrequencyRange();

			RoomUnit = Units.GetAbbreviationForLength(Settings.Unit);
			OnPropertyChanged(nameof(RoomUnit));
			AreaUnit = $"{RoomUnit}{"\u00B2"}";
			OnPropertyChanged(nameof(AreaUnit));
			VolumeUnit = $"{RoomUnit}{"\u00B3"}";
			OnPropertyChanged(nameof(VolumeUnit));

			TemperatureUnit = Units.GetAbbreviationForTemperature(Settings.Unit);
			OnPropertyChanged(nameof(TemperatureUnit));

			OnPropertyChanged(nameof(MinTemperature));
			OnPropertyChanged(nameof(MaxTemperature));
			OnPropertyChanged(nameof(MinHumidity));

			Measurements.Clear();

			RtaLevelText = GetRtaLevel();

			// All four charts share the margin, colours, x range, extra gridlines and labels, but
			// each one gets its own axis and legend objects.
			var margin = new OxyThickness(30, 0, 7, 28);
			var gridColor = OxyColor.FromArgb(40, 0, 0, 139);
			var extraGridColor = OxyColor.FromArgb(20, 0, 0, 139);
			var minXAxisValue = Settings.MinFrequencyIndex;
			var maxXAxisValue = Settings.MaxFrequencyIndex;
			// Third-octave charts get an extra gridline at every third index from 1 (1, 4, 7, …,
			// 34). Octave charts get one at every index from 0 to 12.
			var gridlines = Settings.Resolution == Resolution.OneThirdOctave ?
				new double[] { 1, 4, 7, 10, 13, 16, 19, 22, 25, 28, 31, 34 } :
				new double[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
			// Label lists are indexed by frequency index, so the CategoryAxis minimum and maximum
			// below are band indices, not hertz.
			var xLabels = Settings.Resolution == Resolution.OneThirdOctave ? Const.XLabelsWithHoles : Const.RtaOctaves;

			var categoryAxisX = new CategoryAxis
			{
				Title = "Hz",
				Position = AxisPosition.Bottom,
				AxislineStyle = LineStyle.Solid,
				TickStyle = TickStyle.Inside
			};
			categoryAxisX.AbsoluteMinimum = categoryAxisX.Minimum = minXAxisValue;
			categoryAxisX.AbsoluteMaximum = categoryAxisX.Maximum = maxXAxisValue;
			categoryAxisX.IsTickCentered = true;
			categoryAxisX.MinorStep = 1;
			categoryAxisX.Labels.AddRange(xLabels);
			categoryAxisX.ExtraGridlines = gridlines;
			categoryAxisX.ExtraGridlineColor = gridColor;

			var linearAxisY = new LinearAxis
			{
				Title = "dB",
				TickStyle = TickStyle.Inside
			};
			linearAxisY.AbsoluteMinimum = linearAxisY.Minimum = Settings.MinRta;
			linearAxisY.AbsoluteMaximum = linearAxisY.Maximum = Settings.MaxRta;
			linearAxisY.MinorStep = 10;
			linearAxisY.MajorGridlineColor = gridColor;
			linearAxisY.MajorGridlineStyle = LineStyle.Solid;
			linearAxisY.MinorGridlineColor = extraGridColor;
			linearAxisY.MinorGridlineStyle = LineStyle.Solid;

			var plot = new PlotModel
			{
				Title = GetChartTitle(false),
				TitleFontWeight = 1,
				TitleFontSize = 14,
				TitlePadding = 0,
				IsLegendVisible = false,
				PlotMargins = margin
			};
			plot.Axes.Add(categoryAxisX);
			plot.Axes.Add(linearAxisY);

			// Image annotations are carried over from the chart being replaced. On the first New
			// the previous chart is null, so nothing moves.
			AssignNewAnnotations(RtaChart, plot);
			RtaChart = plot;
			OnPropertyChanged(nameof(RtaChart));

			categoryAxisX = new CategoryAxis
			{
				Title = "Hz",
				Position = AxisPosition.Bottom,
				AxislineStyle = LineStyle.Solid,
				TickStyle = TickStyle.Inside
			};
			categoryAxisX.AbsoluteMinimum = categoryAxisX.Minimum = minXAxisValue;
			categoryAxisX.AbsoluteMaximum = categoryAxisX.Maximum = maxXAxisValue;
			categoryAxisX.IsTickCentered = true;
			categoryAxisX.MinorStep = 1;
			categoryAxisX.Labels.AddRange(xLabels);
			categoryAxisX.ExtraGridlines = gridlines;
			categoryAxisX.ExtraGridlineColor = gridColor;

			linearAxisY = new LinearAxis
			{
				Title = "s",
				TickStyle = TickStyle.Inside
			};
			linearAxisY.AbsoluteMinimum = linearAxisY.Minimum = Settings.MinRt60;
			linearAxisY.AbsoluteMaximum = linearAxisY.Maximum = Settings.MaxRt60;
			linearAxisY.MinorStep = 1;
			linearAxisY.MajorGridlineColor = gridColor;
			linearAxisY.MajorGridlineStyle = LineStyle.Solid;
			linearAxisY.MinorGridlineColor = extraGridColor;
			linearAxisY.MinorGridlineStyle = LineStyle.Solid;

			plot = new PlotModel
			{
				Title = GetChartTitle(false),
				TitleFontWeight = 1,
				TitleFontSize = 14,
				TitlePadding = 0,
				IsLegendVisible = false,
				PlotMargins = margin
			};
			plot.Axes.Add(categoryAxisX);
			plot.Axes.Add(linearAxisY);

			AssignNewAnnotations(Rt60Chart, plot);
			Rt60Chart = plot;
			OnPropertyChanged(nameof(Rt60Chart));

			// Calculations is cleared before CalculationsSelection is set to null. The
			// BuildCalculationsChart call inside that setter therefore takes its empty-list branch
			// and leaves the chart empty.
			Calculations.Clear();
			EnableDisableList.Clear();
			categoryAxisX = new CategoryAxis
			{
				Title = "Hz",
				Position = AxisPosition.Bottom,
				AxislineStyle = LineStyle.Solid,
				TickStyle = TickStyle.Inside
			};
			categoryAxisX.AbsoluteMinimum = categoryAxisX.Minimum = minXAxisValue;
			categoryAxisX.AbsoluteMaximum = categoryAxisX.Maximum = maxXAxisValue;
			categoryAxisX.IsTickCentered = true;
			categoryAxisX.MinorStep = 1;
			categoryAxisX.Labels.AddRange(xLabels);
			categoryAxisX.ExtraGridlines = gridlines;
			categoryAxisX.ExtraGridlineColor = gridColor;

			linearAxisY = new LinearAxis
			{
				TickStyle = TickStyle.Inside
			};
			linearAxisY.AbsoluteMinimum = linearAxisY.Minimum = Settings.MinRta;
			linearAxisY.AbsoluteMaximum = linearAxisY.Maximum = Settings.MaxRta;
			linearAxisY.MajorGridlineColor = gridColor;
			linearAxisY.MajorGridlineStyle = LineStyle.Solid;
			linearAxisY.MinorGridlineColor = extraGridColor;
			linearAxisY.MinorGridlineStyle = LineStyle.Solid;

			plot = new PlotModel
			{
				TitleFontWeight = 1,
				TitleFontSize = 14,
				TitlePadding = 0,
				PlotMargins = margin
			};
			plot.Axes.Add(categoryAxisX);
			plot.Axes.Add(linearAxisY);
			var legend = new Legend
			{
				LegendSymbolLength = 50
			};
			plot.Legends.Add(legend);

			AssignNewAnnotations(CalculationsChart, plot);
			CalculationsChart = plot;
			OnPropertyChanged(nameof(CalculationsChart));
			CalculationsSelection = null;

			// Always reset
			for (var i = 0; i < Results.Count; i++)
				Results[i] = null;

			// Sets from the previous project are dropped. ClearTolerances then stores one empty
			// set for the ResultType computed above.
			_tolerances.Clear();
			ClearTolerances();
			foreach (var person in People)
			{
				// Unsubscribe and reset first so the table responds to the changes in the second time (e.g. it goes from 1 to 1)
				person.Value.PropertyChanged -= PeoplePropertyChanged;
				person.Value.Number = 0;
				person.Value.PropertyChanged += PeoplePropertyChanged;
			}

			// Each material goes through RemoveMaterial so its change handler is detached. The
			// Calculate inside returns early because the counter is raised.
			while (Materials.Any())
				RemoveMaterial(Materials.First());

			// Template materials are added only for a new template project that predicts from room
			// simulation. Each table has 36 entries. The octave version fills only indices 10, 13,
			// …, 31, the same middle-of-group indices ForceNaNForUnTableValues keeps, and the
			// third-octave version fills indices 9 to 32.
			if (createProjectTemplate && Standards.SupportsRoomSimulation(StandardFamily) && Settings.PredBasedOn == PredBasedOn.RoomSimulation)
			{
				AddNewMaterial(new SoundAbsorptionObject(
					Resources.Text_MineralTileSample,
					Locations.Ceiling,
					Resources.Text_MineralTileSampleDescription,
					25,
					Resources.Text_SampleManufacturer,
					"200 mm",
					"15 mm",
					"http://www.sample-materials.example",
					0.7,
					"C",
					0.7,
					0.75,
					Settings.Resolution == Resolution.OneOctave ?
					new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 0.35, double.NaN, double.NaN, 0.50, double.NaN, double.NaN, 0.65, double.NaN, double.NaN, 0.70, double.NaN, double.NaN, 0.85, double.NaN, double.NaN, 1.00, double.NaN, double.NaN, 1.00, double.NaN, double.NaN, 1.00, double.NaN, double.NaN, double.NaN, double.NaN } :
					new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 0.32, 0.34, 0.34, 0.45, 0.50, 0.55, 0.60, 0.65, 0.70, 0.70, 0.70, 0.70, 0.77, 0.85, 0.93, 0.98, 1.00, 1.00, 1.00, 1.00, 1.00, 1.00, 1.00, 1.00, double.NaN, double.NaN, double.NaN }
					));

				AddNewMaterial(new SoundAbsorptionObject(
					Resources.Text_BrickWallSample,
					Locations.Wall,
					Resources.Text_BrickWallSampleDescription,
					100,
					Resources.Text_SampleManufacturer,
					string.Empty,
					string.Empty,
					"http://www.sample-materials.example",
					0.05,
					string.Empty,
					0.05,
					0.05,
					Settings.Resolution == Resolution.OneOctave ?
					new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 0.05, double.NaN, double.NaN, 0.05, double.NaN, double.NaN, 0.05, double.NaN, double.NaN, 0.05, double.NaN, double.NaN, 0.05, double.NaN, double.NaN, 0.05, double.NaN, double.NaN, 0.10, double.NaN, double.NaN, 0.15, double.NaN, double.NaN, double.NaN, double.NaN } :
					new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 0.01, 0.02, 0.02, 0.03, 0.03, 0.03, 0.03, 0.03, 0.03, 0.03, 0.03, 0.03, 0.04, 0.04, 0.04, 0.05, 0.05, 0.05, 0.06, 0.06, 0.06, 0.09, 0.11, 0.12, double.NaN, double.NaN, double.NaN }
					));

				AddNewMaterial(new SoundAbsorptionObject(
					Resources.Text_CarpetSample,
					Locations.Floor,
					Resources.Text_CarpetSampleDescription,
					25,
					Resources.Text_SampleManufacturer,
					"5 mm",
					string.Empty,
					"http://www.sample-materials.example",
					0.6,
					"C",
					0.6,
					0.65,
					Settings.Resolution == Resolution.OneOctave ?
					new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 0.05, double.NaN, double.NaN, 0.10, double.NaN, double.NaN, 0.25, double.NaN, double.NaN, 0.60, double.NaN, double.NaN, 0.70, double.NaN, double.NaN, 0.85, double.NaN, double.NaN, 0.75, double.NaN, double.NaN, 0.65, double.NaN, double.NaN, double.NaN, double.NaN } :
					new[] { double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, double.NaN, 0.02, 0.02, 0.03, 0.04, 0.06, 0.11, 0.14, 0.19, 0.30, 0.54, 0.57, 0.60, 0.64, 0.68, 0.72, 0.78, 0.85, 0.80, 0.74, 0.72, 0.70, 0.63, 0.62, 0.61, double.NaN, double.NaN, double.NaN }
					));
			}

			// No y limits are set here. SetResultsChartAxes sets them from the measurement
			// function, result kind and settings, and the legend sits inside the plot area.
			categoryAxisX = new CategoryAxis
			{
				Title = $"{Resources.Body_FrequencyF} [Hz]",
				Position = AxisPosition.Bottom,
				AxislineStyle = LineStyle.Solid,
				TickStyle = TickStyle.Inside
			};
			categoryAxisX.AbsoluteMinimum = categoryAxisX.Minimum = minXAxisValue;
			categoryAxisX.AbsoluteMaximum = categoryAxisX.Maximum = maxXAxisValue;
			categoryAxisX.IsTickCentered = true;
			categoryAxisX.Labels.AddRange(xLabels);
			categoryAxisX.ExtraGridlines = gridlines;
			categoryAxisX.ExtraGridlineColor = gridColor;

			linearAxisY = new LinearAxis
			{
				TickStyle = TickStyle.Inside
			};
			linearAxisY.MajorGridlineColor = gridColor;
			linearAxisY.MajorGridlineStyle = LineStyle.Solid;
			linearAxisY.MinorGridlineColor = extraGridColor;
			linearAxisY.MinorGridlineStyle = LineStyle.Solid;

			plot = new PlotModel
			{
				TitleFontWeight = 1,
				TitleFontSize = 14,
				TitlePadding = 0,
				PlotMargins = margin
			};
			plot.Axes.Add(categoryAxisX);
			plot.Axes.Add(linearAxisY);
			legend = new Legend
			{
				LegendBackground = OxyColor.FromArgb(200, 255, 255, 255),
				LegendBorder = gridColor,
				LegendSymbolLength = 50,
				LegendPlacement = LegendPlacement.Inside
			};
			plot.Legends.Add(legend);

			AssignNewAnnotations(ResultsChart, plot);
			ResultsChart = plot;
			SetResultsChartAxes();
			OnPropertyChanged(nameof(ResultsChart));

			// These assignments raise HasChanged and, for the dimensions, rerun the geometry
			// helpers, but every Calculate stays suppressed. The 5 × 5 × 5 room agrees with the
			// default area 150, volume 125 and surfaces 25, 100 and 25.
			Client = Resources.Header_ClientName;
			Object = string.Empty;
			Description = string.Empty;
			DateOfTest = DateTime.Today;

			Image = null;

			RoomArea = 150;
			RoomVolume = 125;
			RoomLength = 5;
			RoomWidth = 5;
			RoomHeight = 5;
			FloorArea = 25;
			WallArea = 100;
			CeilingArea = 25;
			SpecimenArea = 10;
			ObjectsNumber = 1;
			// Both temperatures default to 20 in metric, converted to the project unit.
			T1Temperature = Units.TemperatureConverter(Unit.Metric, Settings.Unit, 20);
			T2Temperature = Units.TemperatureConverter(Unit.Metric, Settings.Unit, 20);
			T1Humidity = 50;
			T2Humidity = 50;
			T1Pressure = 101.325;
			T2Pressure = 101.325;

			IsValid = false;
			OnPropertyChanged(nameof(IsValid));

			// Room-simulation projects open on the results view, all others on the measurement
			// list.
			View = Standards.SupportsRoomSimulation(StandardFamily) && Settings.PredBasedOn == PredBasedOn.RoomSimulation ? MainView.Results : MainView.Measurements;

			_ignoreEvents--;
			Calculate();

			// By default is not changed
			HasChanged = false;
		}

		/// <summary>
		/// Moves the image annotations of the previous chart to the new one
		/// </summary>
		private static void AssignNewAnnotations(PlotModel previous, PlotModel fresh)
		{
			// Empties the previous chart's annotation list and keeps only the image annotations.
			// Text annotations, such as noise-curve labels, are dropped and rebuilt later by
			// BuildResultsChart.
			if (previous != null && previous.Annotations.Count > 0)
			{
				while (previous.Annotations.Count > 0)
				{
					var annotation = previous.Annotations[0];
					previous.Annotations.RemoveAt(0);
					if (annotation is ImageAnnotation)
						fresh.Annotations.Add(annotation);
				}
			}
		}

		/// <summary>
		/// Move the axes
		/// </summary>
		private void SetResultsChartAxes()
		{
			// Axis 0 is the category x axis and axis 1 the value axis, the order in which New adds
			// them. With noise curves present, the x maximum grows by one octave step (1 index) or
			// by three third-octave indices; for example, octave maximum index 10 becomes 11,
			// adding a band to the right of the data.
			var xAxis = (CategoryAxis)ResultsChart.Axes[0];
			xAxis.AbsoluteMinimum = xAxis.Minimum = Settings.MinFrequencyIndex;
			xAxis.AbsoluteMaximum = xAxis.Maximum = Settings.MaxFrequencyIndex;
			if (_results != null)
				if (_results.NoiseCurves.Any())
					xAxis.AbsoluteMaximum = xAxis.Maximum = Settings.MaxFrequencyIndex + (Settings.Resolution == Resolution.OneOctave ? 1 : 3);

			var yAxis = ResultsChart.Axes[1];
			yAxis.AbsoluteMinimum = yAxis.Minimum = MeasurementFunctions.ToYAxisMin(MeasurementFunction, Rt60Result, Settings, StandardFamily);
			yAxis.AbsoluteMaximum = yAxis.Maximum = MeasurementFunctions.ToYAxisMax(MeasurementFunction, Rt60Result, Settings, StandardFamily);
			yAxis.MinorStep = MeasurementFunctions.ToYAxisMinorStep(MeasurementFunction, Rt60Result, Settings, StandardFamily);
		}

		/// <summary>
		/// Backup the result chart size of frequencies and title font to apply small one so all frequencies fit in the image.
		/// </summary>
		public void BackupResultChart()
		{
			var xAxis = (CategoryAxis)ResultsChart.Axes[0];
			// The label list is copied because FilterXAxisLabelsResultChart clears and refills the
			// same list. The title font drops to 12 until RestoreResultChart puts back the saved
			// size, so Restore must follow a Backup.
			_backupLabels = new List<string>(xAxis.Labels);
			_backupFontSize = ResultsChart.TitleFontSize;
			ResultsChart.TitleFontSize = 12;
		}

		/// <summary>
		/// Restore the result chart size of frequencies and title font after temporal change. Use this after BackupResultChart.
		/// </summary>
		public void RestoreResultChart()
		{
			var xAxis = (CategoryAxis)ResultsChart.Axes[0];
			xAxis.Labels.Clear();
			xAxis.Labels.AddRange(_backupLabels);
			ResultsChart.TitleFontSize = _backupFontSize;
		}

		/// <summary>
		/// Thins out the x axis labels of the result chart when the target width is small
		/// </summary>
		public void FilterXAxisLabelsResultChart(double targetWidth)
		{
			// Starts from the full label list on every call, so repeated calls never thin the
			// labels twice. Below a width of 600, every second non-empty label within the band
			// range is blanked: labels A, B, C, D become A, blank, C, blank. Empty labels do not
			// count toward the alternation, and labels outside the range stay as they are.
			var xLabels = new List<string>(Settings.Resolution == Resolution.OneThirdOctave ? Const.XLabelsWithHoles : Const.RtaOctaves);
			// By if print dimension is low compared, remove labels
			if (targetWidth < 600)
			{
				var showLabel = true;
				for (var i = Settings.MinFrequencyIndex; i <= Settings.MaxFrequencyIndex; i++)
				{
					if (!string.IsNullOrEmpty(xLabels[i]))
					{
						if (!showLabel)
							xLabels[i] = string.Empty;
						showLabel = !showLabel;
					}
				}
			}

			// And add them
			var xAxis = (CategoryAxis)ResultsChart.Axes[0];
			xAxis.Labels.Clear();
			xAxis.Labels.AddRange(xLabels);
		}

		/// <summary>
		/// The view that is showing/selected
		/// </summary>
		public MainView View
		{
			get => _view;
			set => SetProperty(ref _view, value);
		}
		#endregion
		#region Measurement
		/// <summary>
		/// The collection of added measurements
		/// </summary>
		public ObservableCollection<Measurement> Measurements { get; }

		public PlotModel RtaChart { get; private set; }

		public PlotModel Rt60Chart { get; private set; }

		public ObservableCollection<Calculation> Calculations { get; }

		public ObservableCollection<Measurement> EnableDisableList { get; }

		public PlotModel CalculationsChart { get; private set; }

		/// <summary>
		/// Four slots, overwritten by index from the last partition's results.
		/// </summary>
		public ObservableCollection<Calculation> Results { get; }

		public MeasurementFunction MeasurementFunction { get; private set; }

		public ResultType ResultType { get; private set; }

		private ResultType GetResultType()
		{
			// RTA projects always map to ResultType.Rta, whatever Rt60Result holds. RT60 projects
			// map one-to-one from Rt60Result and throw for any other value.
			if (MeasurementFunction == MeasurementFunction.RTA)
				return ResultType.Rta;

			switch (Rt60Result)
			{
				case Rt60Result.ReverberationTime:
					return ResultType.Rt60;
				case Rt60Result.SplChange:
					return ResultType.Rt60SplChange;
				case Rt60Result.AVRatio:
					return ResultType.Rt60AVRatio;
				case Rt60Result.AbsorptionCoefficient:
					return ResultType.Rt60AbsorptionCoefficient;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public PlotModel ResultsChart { get; private set; }

		public ObservableCollection<FrequencyValue> DataTable { get; }

		public ObservableCollection<ExtendedDataValues> ExtendedDataTable { get; }

		public ObservableCollection<FrequencyRangeValue> SingleValues { get; }

		public ObservableCollection<RatingValues> RatingValues { get; }

		/// <summary>
		/// Copied from the partition on each Calculate. New sets it false until then.
		/// </summary>
		public bool IsValid { get; private set; }

		public string Message { get; private set; }

		/// <summary>
		/// Called when a file is parsed
		/// </summary>
		/// <param name="measurement"></param>
		internal void AddMeasurement(ParsedMeasurement measurement)
		{
			// New measurements go into the collection in start-time order and onto the chart that
			// matches their kind. The RTA branch also refreshes the level text and title, since a
			// new level may change them. No Calculate runs here.
			var newMeasurement = new Measurement(measurement, Settings.Mapping);
			MoveTo(newMeasurement);
			if (measurement.IsRt60)
			{
				Rt60Chart.Series.Add(newMeasurement.Series);
				ApplyPlotLineSeriesMarkers(newMeasurement.Series);
				Rt60Chart.PlotView?.InvalidatePlot(true);
			}
			else
			{
				RtaChart.Series.Add(newMeasurement.Series);
				ApplyPlotLineSeriesMarkers(newMeasurement.Series);
				RtaChart.PlotView?.InvalidatePlot(true);
				RtaLevelText = GetRtaLevel();
				RtaChart.Title = GetChartTitle(false);
			}

			HasChanged = true;
		}

		private void MoveTo(Measurement newMeasurement)
		{
			// The first measurement sets the test date. Insertion keeps Measurements sorted by
			// start time. The scan stops at the first item that is not earlier, so a tie goes
			// before existing entries with the same time; for example, existing 10:00 and 10:05
			// plus a new 10:05 gives index 1.
			if (!Measurements.Any())
				DateOfTest = newMeasurement.StartTime.Date;
			var index = 0;
			while (index < Measurements.Count && Measurements[index].StartTime < newMeasurement.StartTime)
				index++;
			Measurements.Insert(index, newMeasurement);
		}

		public void DeleteMeasurements(List<Measurement> measurements)
		{
			// Removes each item, then refreshes the title and runs one Calculate for the whole
			// batch.
			foreach (var measurement in measurements)
				DeleteMeasurement(measurement);
			RtaLevelText = GetRtaLevel();
			RtaChart.Title = GetChartTitle(false);
			Calculate();
		}

		/// <summary>
		/// Called internally
		/// </summary>
		/// <param name="existing">Measurement from Measurements collection</param>
		private void DeleteMeasurement(Measurement existing)
		{
			// The series is removed from both charts, so the caller does not need to know which
			// chart holds it. The chart without that series is left unchanged.
			Measurements.Remove(existing);
			Rt60Chart.Series.Remove(existing.Series);
			RtaChart.Series.Remove(existing.Series);

			RtaLevelText = GetRtaLevel();
			RtaChart.Title = GetChartTitle(false);
		}

		/// <summary>
		/// Called when a Block is applied over a Measurement
		/// </summary>
		/// <param name="measurements">Every measurement in the list will get the same Block</param>
		/// <param name="block">To be set in measurement Block property</param>
		public void AssignBlocks(List<Measurement> measurements, Block block)
		{
			foreach (var measurement in measurements)
				AssignBlock(measurement, block);
			Calculate();
		}

		private static void AssignBlock(Measurement existing, Block block)
		{
			// The equality check skips the assignment when the block is already set.
			if (existing.Block == block)
				return;

			existing.Block = block;
		}

		/// <summary>
		/// Called when a Measurement row is selected in grid
		/// </summary>
		public void ChangeMeasurementsSelection(IList<Measurement> selectedItems)
		{
			// With nothing selected, every series shows in full colour. Otherwise unselected
			// series fade to alpha 50, and marker colours follow the line colour. Both measurement
			// charts need an attached PlotView here.
			foreach (var measurement in Measurements)
			{
				if (selectedItems is null || selectedItems.Count == 0 || selectedItems.Contains(measurement))
					measurement.Series.Color = measurement.Color;
				else
					measurement.Series.Color = Faded(measurement.Color);
				measurement.Series.MarkerFill = measurement.Series.Color;
				measurement.Series.MarkerStroke = measurement.Series.Color;
			}

			RtaChart.PlotView.InvalidatePlot(true);
			Rt60Chart.PlotView.InvalidatePlot(true);
		}
		#endregion
		#region RT60 Edit

		/// <summary>
		/// Setup the chart axis
		/// </summary>
		private void SetAxes()
		{
			// Pushes the band range and level or time limits from Settings onto the RTA and RT60
			// charts and resets any zoom, redrawing only when a view is attached. The calculations
			// and results charts get their axes in BuildCalculationsChart and SetResultsChartAxes.
			var xAxis = RtaChart.Axes[0];
			xAxis.AbsoluteMinimum = xAxis.Minimum = Settings.MinFrequencyIndex;
			xAxis.AbsoluteMaximum = xAxis.Maximum = Settings.MaxFrequencyIndex;
			var yAxis = RtaChart.Axes[1];
			yAxis.AbsoluteMinimum = yAxis.Minimum = Settings.MinRta;
			yAxis.AbsoluteMaximum = yAxis.Maximum = Settings.MaxRta;
			RtaChart.ResetAllAxes();
			if (RtaChart.PlotView != null)
				RtaChart.PlotView.InvalidatePlot(true);

			xAxis = Rt60Chart.Axes[0];
			xAxis.AbsoluteMinimum = xAxis.Minimum = Settings.MinFrequencyIndex;
			xAxis.AbsoluteMaximum = xAxis.Maximum = Settings.MaxFrequencyIndex;
			yAxis = Rt60Chart.Axes[1];
			yAxis.AbsoluteMinimum = yAxis.Minimum = Settings.MinRt60;
			yAxis.AbsoluteMaximum = yAxis.Maximum = Settings.MaxRt60;
			Rt60Chart.ResetAllAxes();
			if (Rt60Chart.PlotView != null)
				Rt60Chart.PlotView.InvalidatePlot(true);
		}

		public Measurement EditRt60Measurement(Measurement existing, string name, double[] data)
		{
			// The edited copy keeps the original's block and unit and is inserted right after it.
			// If the original is editable, it is then removed from its old index, which still
			// holds it because the insert went after it, so a new edit replaces an earlier one. A
			// non-editable original stays beside its edit. The chart series follow the same steps.
			var newMeasurement = new Measurement(existing, name, data)
			{
				Block = existing.Block,
				Unit = existing.Unit
			};
			var index = Measurements.IndexOf(existing);
			Measurements.Insert(index + 1, newMeasurement);
			if (existing.IsEditable)
				Measurements.RemoveAt(index);
			index = Rt60Chart.Series.IndexOf(existing.Series);
			Rt60Chart.Series.Insert(index + 1, newMeasurement.Series);
			if (existing.IsEditable)
				Rt60Chart.Series.RemoveAt(index);
			if (Rt60Chart.PlotView != null)
				Rt60Chart.PlotView.InvalidatePlot(true);
			Calculate();
			return newMeasurement;
		}
		#endregion
		#region Calculation
		/// <summary>
		/// Recalculates the results from the measurements and the project data
		/// </summary>
		public void Calculate()
		{
			// Returns at once while _ignoreEvents is nonzero. Otherwise every run marks the
			// project changed, builds a new Partition from a snapshot of all inputs and replaces
			// _results.
			if (_ignoreEvents != 0)
				return;

			HasChanged = true;

			var people = People.ToDictionary(p => p.Key, p => p.Value.Number);
			// Single-object specimens pass the object count where other specimen types pass
			// SpecimenArea; for example, ObjectsNumber 3 is passed instead of an area of 10.
			var area = Settings.SpecimenType == SpecimenType.SingleObject ? ObjectsNumber : SpecimenArea;

			_results = PartitionFactory.CreatePartition(StandardFamily, Measurements.ToList(), Settings.Resolution, RoomVolume, RoomArea, Settings.RoomGeometry, FloorArea, WallArea, CeilingArea,
				Settings.SpecimenType, area, Settings.Weighting, T1Temperature, T2Temperature, T1Humidity, T2Humidity, T1Pressure, T2Pressure, Settings.Unit, Settings.Mapping, Settings.Formula, Settings.PredBasedOn, Settings.RoomCategory, RoomHeight, people, Tolerances, Materials, RtaResult, Rt60Result, RtaUsageType, SingleValueMinFrequencyIndex, SingleValueMaxFrequencyIndex, Settings.MinFrequencyIndex, Settings.MaxFrequencyIndex);
			_results.Calculate();

			IsValid = _results.IsValid;
			OnPropertyChanged(nameof(IsValid));
			Message = _results.GetMessage();
			OnPropertyChanged(nameof(Message));
			if (RtaChart.PlotView != null)
				RtaChart.PlotView.InvalidatePlot(true);
			if (Rt60Chart.PlotView != null)
				Rt60Chart.PlotView.InvalidatePlot(true);
			
			// Calculations are refreshed before results. Both read _results, which is complete at
			// this point.
			UpdateCalculationsVisualization();
			UpdateResults();
		}

		/// <summary>
		/// Update the visual representation of the results
		/// </summary>
		private void UpdateResults()
		{
			// Copies by index into the existing slots, so the collection object bound to the view
			// stays the same.
			for (var i = 0; i < _results.Results.Count; i++)
				Results[i] = _results.Results[i];

			BuildResultsChart();
		}

		public void BuildResultsChart()
		{
			// The chart is rebuilt from scratch on each call. Annotations after the first are
			// removed, which drops the noise-curve labels from the previous build while keeping
			// the first annotation.
			ResultsChart.Series.Clear();
			while (ResultsChart.Annotations.Count > 1)
				ResultsChart.Annotations.RemoveAt(ResultsChart.Annotations.Count - 1);

			// When the results are invalid, the chart stays empty and all four tables are cleared;
			// the axes and title are left as they were.
			if (!IsValid)
			{
				DataTable.Clear();
				ExtendedDataTable.Clear();
				SingleValues.Clear();
				RatingValues.Clear();
				return;
			}

			// ReSharper disable once PossibleMultipleEnumeration
			foreach (var calculation in _results.NoiseCurves.Where(x => !x.Name.EndsWith("5")))
			{
				ResultsChart.Series.Add(calculation.Series);

				var targetIndex = Settings.Resolution == Resolution.OneOctave ? 10 : 32;
				var text = new TextAnnotation
				{
					Text = calculation.Name,
					TextPosition = new DataPoint(targetIndex, calculation.Data[targetIndex]),
					TextHorizontalAlignment = HorizontalAlignment.Left,
					TextVerticalAlignment = VerticalAlignment.Middle,
					TextColor = OxyColors.Gray,
					Offset = new ScreenVector(5, 0),
					StrokeThickness = 0
				};
				ResultsChart.Annotations.Add(text);
			}

			foreach (var calculation in Results.Where(x => x != null && x.ShowInResultsChart))
			{
				ResultsChart.Series.Add(calculation.Series);
				ApplyPlotLineSeriesMarkers(calculation.Series);
			}

			// Tolerance band: a missing or NaN upper limit defaults to 200 and a missing lower
			// limit to -200. Where both are missing, the point is NaN, so the band breaks instead
			// of filling the full height. Example: high NaN and low 3 give a band from 3 up to
			// 200. The length comes from High when present, otherwise from Low.
			if (_results.High != null || _results.Low != null)
			{
				var series = new AreaSeries
				{
					Title = Resources.Text_Tolerance,
					StrokeThickness = 0,
					Fill = OxyColor.FromAColor(40, OxyColors.Green),
					CanTrackerInterpolatePoints = false
				};
				for (var i = 0; i < (_results.High?.Length ?? _results.Low.Length); i++)
				{
					var high = _results.High == null || double.IsNaN(_results.High[i]) ? 200 : _results.High[i];
					var low = _results.Low == null || double.IsNaN(_results.Low[i]) ? -200 : _results.Low[i];

					if (high != 200 || low != -200)
					{
						series.Points.Add(new DataPoint(i, low));
						series.Points2.Add(new DataPoint(i, high));
					}
					else
					{
						series.Points.Add(new DataPoint(i, double.NaN));
						series.Points2.Add(new DataPoint(i, double.NaN));
					}
				}

				// The band's tag takes block and unit from Results[0], or from Results[2] when
				// slot 0 is empty.
				var block = Results[0] != null ? Results[0].Block : Results[2].Block;
				var unit = Results[0] != null ? Results[0].Unit : Results[2].Unit;
				series.Tag = new Calculation(CalculationType.Tolerance, block, unit, _results.High ?? _results.Low, Settings.Mapping, true, null);

				ResultsChart.Series.Add(series);
			}

			// Computed only after Results are filled, because the title reads Results[0] and
			// Results[2].
			ResultsChart.Axes[1].Title = GetYAxisTitle();
			// Axes is not updateable by bindings
			SetResultsChartAxes();
			ResultsChart.Title = GetChartTitle(true);
			ResultsChart.ResetAllAxes();
			if (ResultsChart.PlotView != null)
				ResultsChart.PlotView.InvalidatePlot(true);

			DataTable.Clear();
			var octaveFrequencies = Settings.Resolution == Resolution.OneThirdOctave ? Const.Frequencies : Const.OctaveFrequencies;
			for (var i = Settings.MinFrequencyIndex; i <= Settings.MaxFrequencyIndex; i++)
			{
				// A row ends a group after every third third-octave band (indices 2, 5, 8, …) and,
				// for octaves, only at the last band. Example: index 11 gives 11 % 3 = 2, so
				// separate is true.
				var separate = Settings.Resolution == Resolution.OneThirdOctave && i % 3 == 2 || Settings.Resolution == Resolution.OneOctave && i == Settings.MaxFrequencyIndex;
				// Each row carries up to four result values for that band; a missing result gives
				// null.
				DataTable.Add(new FrequencyValue(octaveFrequencies[i], _results.Results[0]?.Data[i], _results.Results[1]?.Data[i], _results.Results[2]?.Data[i], _results.Results[3]?.Data[i], separate));
			}

			ExtendedDataTable.Clear();
			foreach (var dataValues in _results.ExtendedDataValues)
				ExtendedDataTable.Add(dataValues);

			SingleValues.Clear();
			if (_results.SingleValue != null)
				SingleValues.Add(_results.SingleValue);

			RatingValues.Clear();
			foreach (var ratingValues in _results.RatingValues)
				RatingValues.Add(ratingValues);
		}

		public void AddNewMaterial(SoundAbsorptionObject material)
		{
			// The handler is attached before the material is added, so later edits recalculate;
			// RemoveMaterial undoes both steps. Each call recalculates unless the counter is
			// raised.
			material.PropertyChanged += MaterialsPropertyChanged;
			Materials.Add(material);
			Calculate();
		}

		public void RemoveMaterial(SoundAbsorptionObject material)
		{
			material.PropertyChanged -= MaterialsPropertyChanged;
			Materials.Remove(material);
			Calculate();
		}

		/// <summary>
		/// Decides markers from the current band range. Calling it again after the range changes
		/// turns markers on or off as needed, because the else branch clears markers set earlier.
		/// </summary>
		private void ApplyPlotLineSeriesMarkers(LineSeries lineSeries)
		{
			// The empty check prevents out-of-range access in HasIsolatedValue.
			if (lineSeries.Points.Count != 0 && HasIsolatedValue(lineSeries.Points, Settings.MinFrequencyIndex, Settings.MaxFrequencyIndex))
			{
				lineSeries.MarkerSize = 2;
				lineSeries.MarkerType = MarkerType.Circle;
			}
			else
				lineSeries.MarkerType = MarkerType.None;
		}

		/// <summary>
		/// True if between from and to, both included, there is a valid value whose neighbours are NaN
		/// </summary>
		private static bool HasIsolatedValue(IReadOnlyList<DataPoint> data, int from, int to)
		{
			// Example with from 3 and to 5, and Y values NaN, 7, NaN at indices 3 to 5: at i = 4
			// both neighbours are NaN and 7 is not, so the result is true. A value at index 3
			// followed by NaN at index 4 also counts, because the range edge stands in for the
			// left neighbour.
			for (var i = from; i <= to; i++)
			{
				// True only for a point whose neighbours on both sides are NaN, or whose range
				// edge stands in for a neighbour. Such an isolated point draws no line segment, so
				// it needs a marker to be visible. When i > from the point at i - 1 must exist, and
				// when i < to the point at i + 1 must exist.
				if ((i == from || double.IsNaN(data[i - 1].Y)) && !double.IsNaN(data[i].Y) && (i == to || double.IsNaN(data[i + 1].Y)))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Calculation on which chart compare measurements and averages
		/// </summary>
		public Calculation CalculationsSelection
		{
			get => _calculationsSelection;
			set
			{
				// Setting it always rebuilds the calculations chart, even when the value is
				// unchanged.
				_calculationsSelection = value;
				BuildCalculationsChart();
				OnPropertyChanged(nameof(CalculationsSelection));
			}
		}

		/// <summary>
		/// Extra calculates that need data from other measurements
		/// </summary>
		private void UpdateCalculationsVisualization()
		{
			// The partition creates new Calculation objects on each run, so the previous selection
			// is found again by name, block group and block position. If nothing matches, the
			// selection becomes null and the chart shows all averages.
			var existing = _calculationsSelection;
			Calculations.Clear();
			foreach (var value in _results.Calculations)
				Calculations.Add(value);
			if (existing != null)
			{
				_calculationsSelection = Calculations.FirstOrDefault(x => x.Name == existing.Name && x.Block.Group == existing.Block.Group && x.Block.Position == existing.Block.Position);
				OnPropertyChanged(nameof(CalculationsSelection));
			}

			// Percentiles is the only 1 position Calculation, try to show it
			if (_calculationsSelection == null && Calculations.Count == 1 && Calculations[0].Block.Group == Group.T1)
			{
				// Auto-selection happens only when no earlier selection survived the lookup above.
				_calculationsSelection = Calculations[0];
				OnPropertyChanged(nameof(CalculationsSelection));
			}

			BuildCalculationsChart();
		}

		/// <summary>
		/// When a calculation is selected (or not)
		/// </summary>
		public void BuildCalculationsChart()
		{
			// The x range always follows the band settings. With no calculations, the chart stays
			// empty and only the y title is cleared.
			CalculationsChart.Series.Clear();

			var xAxis = CalculationsChart.Axes[0];
			xAxis.Minimum = xAxis.AbsoluteMinimum = Settings.MinFrequencyIndex;
			xAxis.Maximum = xAxis.AbsoluteMaximum = Settings.MaxFrequencyIndex;
			var yAxis = CalculationsChart.Axes[1];
			if (Calculations.Count == 0)
			{
				yAxis.Title = string.Empty;
				return;
			}

			if (_calculationsSelection == null)
			{
				// No selection: every calculation is drawn as its own series, the y axis takes the
				// RT60 or RTA limits, and EnableDisableList is emptied because there are no
				// children to toggle.
				CalculationsChart.Title = $"{GetChartTitle(false)} - {Resources.Body_Averages}";
				EnableDisableList.Clear();

				foreach (var calculation in Calculations)
				{					
					CalculationsChart.Series.Add(calculation.Series);
					ApplyPlotLineSeriesMarkers(calculation.Series);
				}

				if (MeasurementFunction == MeasurementFunction.RT60)
				{
					yAxis.MinorStep = 1;
					yAxis.Minimum = yAxis.AbsoluteMinimum = Settings.MinRt60;
					yAxis.Maximum = yAxis.AbsoluteMaximum = Settings.MaxRt60;
					yAxis.Title = "s";
				}
				else
				{
					yAxis.MinorStep = 10;
					yAxis.Minimum = yAxis.AbsoluteMinimum = Settings.MinRta;
					yAxis.Maximum = yAxis.AbsoluteMaximum = Settings.MaxRta;
					yAxis.Title = "dB";
				}

				CalculationsChart.ResetAllAxes();
				if (CalculationsChart.PlotView != null)
					CalculationsChart.PlotView.InvalidatePlot(true);

				return;
			}

			if (_calculationsSelection.Data != null)
			{
				// Builds a min/max envelope per band over the enabled children that have a value
				// there. Bands where no child qualifies keep the infinite start values, which
				// become NaN, so the area has a gap there. Example: children 1.2, NaN and 1.5 at
				// one band give low 1.2 and high 1.5.
				var low = new double[_calculationsSelection.Data.Length];
				var high = new double[_calculationsSelection.Data.Length];

				for (var i = 0; i < _calculationsSelection.Data.Length; i++)
				{
					low[i] = double.PositiveInfinity;
					high[i] = double.NegativeInfinity;

					// E.g. for percentiles when changed it removed or added one item so the i wasn't valid anymore
					foreach (var measurement in _calculationsSelection.Children.Where(m => m.IsEnabled && !double.IsNaN(m.Data[i])))
					{
						if (measurement.Data[i] < low[i])
							low[i] = measurement.Data[i];
						if (measurement.Data[i] > high[i])
							high[i] = measurement.Data[i];
					}
				}

				var series = new AreaSeries
				{
					Title = Resources.Text_MinMax,
					StrokeThickness = 0,
					Fill = OxyColor.FromAColor(40, OxyColors.Brown),
					CanTrackerInterpolatePoints = false
				};

				series.Points.AddRange(low.Select((t, i) => new DataPoint(i, double.IsInfinity(t) ? double.NaN : t)));
				series.Points2.AddRange(high.Select((t, i) => new DataPoint(i, double.IsInfinity(t) ? double.NaN : t)));

				CalculationsChart.Series.Add(series);
			}

			// Child calculations reuse their own series. Plain measurements get a new faded copy
			// tagged with the measurement, which the highlight methods find by tag, while the
			// original series on the measurement charts keeps its colour.
			foreach (var measurement in _calculationsSelection.Children.Where(m => m.IsEnabled))
			{
				if (measurement is Calculation)
				{
					CalculationsChart.Series.Add(measurement.Series);
					ApplyPlotLineSeriesMarkers(measurement.Series);
				}
				else
				{
					// To control the Marker size
					var series = new LineSeries
					{
						Tag = measurement,
						StrokeThickness = 1,
						CanTrackerInterpolatePoints = false,
						MarkerSize = measurement.Series.MarkerSize,
						MarkerType = measurement.Series.MarkerType,
						Color = Faded(measurement.Color)
					};
					series.Points.AddRange(measurement.Data.Select((t, i) => new DataPoint(i, t)));
					series.MarkerFill = series.Color;
					series.MarkerStroke = series.Color;

					CalculationsChart.Series.Add(series);
					ApplyPlotLineSeriesMarkers(series);
				}
			}

			// The selected calculation is added after the envelope and the children, so it is the
			// last series in the chart.
			CalculationsChart.Series.Add(_calculationsSelection.Series);
			ApplyPlotLineSeriesMarkers(_calculationsSelection.Series);

			if (MeasurementFunction == MeasurementFunction.RT60)
			{
				yAxis.MinorStep = 1;
				yAxis.Minimum = yAxis.AbsoluteMinimum = Settings.MinRt60;
				yAxis.Maximum = yAxis.AbsoluteMaximum = Settings.MaxRt60;
			}
			else
			{
				yAxis.MinorStep = 10;
				yAxis.Minimum = yAxis.AbsoluteMinimum = Settings.MinRta;
				yAxis.Maximum = yAxis.AbsoluteMaximum = Settings.MaxRta;
			}
			yAxis.Title = _calculationsSelection.Unit;

			CalculationsChart.Title = $"{GetChartTitle(false)} - {_calculationsSelection.Name} {_calculationsSelection.BlockName}";
			CalculationsChart.ResetAllAxes();
			if (CalculationsChart.PlotView != null)
				CalculationsChart.PlotView.InvalidatePlot(true);

			// Only non-calculation children can be enabled or disabled, so child calculations are
			// skipped.
			EnableDisableList.Clear();
			foreach (var measurement in _calculationsSelection.Children)
			{
				if (measurement is Calculation)
					continue;
				EnableDisableList.Add(measurement);
			}
		}

		public void HighlightMeasurementInCalculation(Measurement measurement)
		{
			// Only copies tagged with a Measurement are changed: the match turns black and the
			// rest return to the faded colour. The chart's PlotView must be attached.
			foreach (var series in CalculationsChart.Series.OfType<LineSeries>())
			{
				if (series.Tag == null || series.Tag is Calculation)
					continue;
				if (!(series.Tag is Measurement m))
					continue;
				series.Color = measurement == m ? OxyColors.Black : Faded(m.Color);
				series.MarkerFill = series.Color;
				series.MarkerStroke = series.Color;
			}
			CalculationsChart.PlotView.InvalidatePlot(true);
		}

		public void ClearHighlightMeasurementInCalculation()
		{
			// Returns every tagged measurement copy to its faded colour.
			foreach (var series in CalculationsChart.Series.OfType<LineSeries>())
			{
				if (series.Tag == null || series.Tag is Calculation)
					continue;
				if (!(series.Tag is Measurement m))
					continue;
				series.Color = Faded(m.Color);
				series.MarkerFill = series.Color;
				series.MarkerStroke = series.Color;
			}
			CalculationsChart.PlotView.InvalidatePlot(true);
		}
		#endregion

		#region Collections

		public ObservableCollection<SoundAbsorptionObject> Materials { get; }

		public ObservableCollection<RoomCategory> RoomCategories { get; }

		public ObservableCollection<RtaUsageType> RtaUsageTypes { get; }

		public ObservableCollection<RtaResult> RtaResults { get; }

		#endregion

		#region Helpers

		public string Copy(bool rt60)
		{
			// What gets copied follows the current view. The measurement list is filtered by kind.
			// The calculations view copies all calculations, or the selection followed by its
			// enabled children. The results view copies the filled result slots only when valid.
			// Any other view gives an empty list and so an empty string.
			var measurements = new List<Measurement>();
			switch (View)
			{
				case MainView.Measurements:
					measurements.AddRange(Measurements.Where(m => rt60 == m.IsRt60));
					break;
				case MainView.Calculations:
					if (Calculations.Count != 0)
					{
						if (_calculationsSelection == null)
						{
							measurements.AddRange(Calculations);
						}
						else
						{
							measurements.Add(_calculationsSelection);
							measurements.AddRange(_calculationsSelection.Children.Where(m => m.IsEnabled));
						}
					}
					break;
				case MainView.Results:
					if (IsValid)
					{
						measurements.AddRange(Results.Where(x => x != null));
					}
					break;
			}

			return Copy(measurements);
		}

		public string Copy(List<Measurement> measurements, bool includeHeader = true)
		{
			// Produces tab-separated text: an optional header row with the frequency label, two
			// empty cells, "Hz" and the band frequencies in range, then one row per item. With the
			// header, each row starts with the item's title, the level text and the unit; without
			// it, only the values are written.
			if (!measurements.Any())
				return string.Empty;

			var sb = new StringBuilder();
			if (includeHeader)
			{
				sb.Append($"{Resources.Text_Frequency}\t\t\tHz\t");
				var octaveFrequencies = Settings.Resolution == Resolution.OneThirdOctave ? Const.Frequencies : Const.OctaveFrequencies;
				sb.AppendLine(string.Join("\t", octaveFrequencies.Where(IsFrequencyInRange)));
			}

			foreach (var item in measurements)
			{
				if (includeHeader)
					sb.Append($"{item.GetTitle("\t")}\t{RtaLevelText}\t{item.Unit}\t");
				// Values are filtered by index with the same rule as the header, so the columns
				// line up; a band range of 3 to 10 copies eight values per row.
				var dataCollection = item.Data.Where(IsValueInRange).Select(x => x.ToNtiString(item.Unit));

				sb.AppendLine(string.Join("\t", dataCollection));
			}

			return sb.ToString();
		}

		public string GetEquipment()
		{
			// Lists each distinct device string once, in first-seen order. Returns null, not an
			// empty string, when no measurement names a device.
			var devices = new List<string>();
			foreach (var measurement in Measurements)
			{
				var d = GetDevice(measurement.DeviceSN, measurement.MicType, measurement.MicSN);
				if (d != null && !devices.Contains(d))
					devices.Add(d);
			}

			if (!devices.Any())
				return null;

			return $"{Resources.Text_Equipment1}{string.Join(", ", devices)}";
		}

		private static string GetDevice(string serialNumber, string micType, string micSn)
		{
			// Without a device serial number nothing is reported, even if a microphone is known.
			// With a microphone type, the result is "serial (type: mic serial)".
			if (!string.IsNullOrEmpty(serialNumber))
			{
				if (!string.IsNullOrEmpty(micType))
					return $"{serialNumber} ({micType}: {micSn})";
				return serialNumber;
			}

			return null;
		}

		#endregion

		#region Extra Options in Single value

		private void SetSingleValueDefaultFrequencyRange()
		{
			// RTA uses the full project band range. RT60 offers a reduced frequency list: in
			// octaves it skips 3 bands and keeps 8, in third octaves it skips 9 and keeps 24. The
			// RT60 range is 6 to 7 for octaves or 18 to 23 for third octaves, or 5 to 8 for
			// Rt60Asra37.
			var thirdOctave = Settings.Resolution == Resolution.OneThirdOctave;
			var list = (thirdOctave ? Const.Frequencies : Const.OctaveFrequencies).ToList();
			if (MeasurementFunction == MeasurementFunction.RT60)
			{
				var setter = thirdOctave ? 3 : 1;
				list = list.Skip(3 * setter).Take(8 * setter).ToList();
			}

			SingleValueFrequencies = new ObservableCollection<string>(list.Select(x => x.ToString()));
			SingleValueMinFrequencyIndex = MeasurementFunction == MeasurementFunction.RTA ? Settings.MinFrequencyIndex : StandardFamily == StandardFamily.Rt60Asra37 ? 5 : (thirdOctave ? 18 : 6);
			SingleValueMaxFrequencyIndex = MeasurementFunction == MeasurementFunction.RTA ? Settings.MaxFrequencyIndex : StandardFamily == StandardFamily.Rt60Asra37 ? 8 : (thirdOctave ? 23 : 7);
		}

		/// <summary>
		/// The list of frequencies in third or octave bands
		/// </summary>
		public ObservableCollection<string> SingleValueFrequencies
		{
			get => _singleValueFrequencies;
			private set => _singleValueFrequencies = value;
		}

		public bool SingleValueAutoFrequencyRange
		{
			get => _singleValueAutoFrequencyRange;
			set
			{
				SetProperty(ref _singleValueAutoFrequencyRange, value);
				if (value)
					SetSingleValueDefaultFrequencyRange();
			}
		}

		public int SingleValueMinFrequencyIndex
		{
			get => _singleValueMinFrequencyIndex;
			// Marks the project changed but does not recalculate. The index reaches the partition
			// on the next Calculate.
			set { _singleValueMinFrequencyIndex = value; HasChanged = true; }
		}

		public int SingleValueMaxFrequencyIndex
		{
			get => _singleValueMaxFrequencyIndex;
			set { _singleValueMaxFrequencyIndex = value; HasChanged = true; }
		}
		#endregion

		#region Files
		/// <summary>
		/// Called by Save As dialog invoked by Save->As...
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			// Copies all project state into a DataModel, serializes it, runs the text through
			// Encode and writes the bytes, then clears HasChanged. The room area is stored under
			// the RoomSurface name.
			var model = new DataModel
			{
				StandardFamily = StandardFamily,
				Client = Client,
				Object = Object,
				Description = Description,
				DateOfTest = DateOfTest,
				RoomSurface = RoomArea,
				RoomVolume = RoomVolume,
				RoomLength = RoomLength,
				RoomWidth = RoomWidth,
				RoomHeight = RoomHeight,
				FloorArea = FloorArea,
				WallArea = WallArea,
				CeilingArea = CeilingArea,
				SpecimenArea = SpecimenArea,
				ObjectsNumber = ObjectsNumber,
				T1Temperature = T1Temperature,
				T1Humidity = T1Humidity,
				T1Pressure = T1Pressure,
				T2Temperature = T2Temperature,
				T2Humidity = T2Humidity,
				T2Pressure = T2Pressure,
			};

			// Null indices mark the automatic range. Load turns the automatic range back on only
			// when both are null.
			if (SingleValueAutoFrequencyRange)
			{
				model.SingleValueMinFrequencyIndex = null;
				model.SingleValueMaxFrequencyIndex = null;
			}
			else
			{
				model.SingleValueMinFrequencyIndex = SingleValueMinFrequencyIndex;
				model.SingleValueMaxFrequencyIndex = SingleValueMaxFrequencyIndex;
			}

			model.Measurements = new List<DataMeasurement>();
			foreach (var measurement in Measurements)
				model.Measurements.Add(new DataMeasurement(measurement));

			// Always overwrite Tolerances with proper ToleranceSetObject according to the ResultType (RTA or RT60). Doing this way, a project saved BEFORE ToleranceList was introduced is still compatible.
			var ts = _tolerances.ContainsKey(ResultType.Rta) ? _tolerances[ResultType.Rta] : _tolerances.ContainsKey(ResultType.Rt60) ? _tolerances[ResultType.Rt60] : null;
			if (ts != null)
				model.Tolerances = new DataToleranceObject { Name = ts.Name, High = ts.High.ToToleranceDto, Low = ts.Low.ToToleranceDto };

			// ToleranceList holds every stored set keyed by result type, including sets for result
			// kinds not currently selected.
			model.ToleranceList = new Dictionary<ResultType, DataToleranceObject>();
			foreach (var key in _tolerances.Keys)
			{
				var tObj = new DataToleranceObject { Name = _tolerances[key].Name, High = _tolerances[key].High.ToToleranceDto, Low = _tolerances[key].Low.ToToleranceDto };
				model.ToleranceList[key] = tObj;
			}

			model.People = new Dictionary<Person, int>();
			foreach (var person in People.Keys)
				model.People.Add(person, People[person].Number);

			model.Materials = new List<DataSoundAbsorptionObject>();
			foreach (var material in Materials)
				model.Materials.Add(material.ToDataSoundAbsorptionObject);

			model.Settings = ProjectSettings.CreateDefault();
			model.Settings.CopyFrom(Settings, false);

			model.NumberOfTest = NumberOfTest;
			model.Date = Date;
			model.Image = Image;
			model.RtaResult = RtaResult;
			model.Rt60Result = Rt60Result;
			model.RtaUsageType = RtaUsageType;
			var content = model.Serialize();
			// Load and LoadMeasurements reverse this with Decode before deserializing.
			writer.Write(Encode(content));

			HasChanged = false;
		}

		/// <summary>
		/// Called by Open... dialog invoked by Open..., but it is called once for each Project File selected
		/// </summary>
		public void Load(BinaryReader reader)
		{
			// Reads the whole stream in one block, so the stream must be at its start and its
			// length must fit in an int.
			var model = DataModel.Deserialize(Decode(reader.ReadBytes((int)reader.BaseStream.Length)));

			// Raised before New so the Calculate at the end of New returns early. The values below
			// then overwrite New's defaults without recomputing.
			_ignoreEvents++;
			// Passing false for createProjectTemplate means no template materials are added.
			New(model.StandardFamily, model.Settings, false);

			Client = model.Client;
			Object = model.Object;
			Description = model.Description;
			DateOfTest = model.DateOfTest;

			RoomArea = model.RoomSurface;
			RoomVolume = model.RoomVolume;
			RoomLength = model.RoomLength;
			RoomWidth = model.RoomWidth;
			RoomHeight = model.RoomHeight;
			FloorArea = model.FloorArea;
			WallArea = model.WallArea;
			CeilingArea = model.CeilingArea;
			SpecimenArea = model.SpecimenArea;
			ObjectsNumber = model.ObjectsNumber;
			T1Temperature = model.T1Temperature;
			T1Humidity = model.T1Humidity;
			T1Pressure = model.T1Pressure;
			T2Temperature = model.T2Temperature;
			T2Humidity = model.T2Humidity;
			T2Pressure = model.T2Pressure;

			// Setting the automatic flag first resets the range to its defaults. Stored indices,
			// when present, then override them.
			SingleValueAutoFrequencyRange = model.SingleValueMinFrequencyIndex == null && model.SingleValueMaxFrequencyIndex == null;

			if (model.SingleValueMinFrequencyIndex != null)
				SingleValueMinFrequencyIndex = model.SingleValueMinFrequencyIndex.Value;

			if (model.SingleValueMaxFrequencyIndex != null)
				SingleValueMaxFrequencyIndex = model.SingleValueMaxFrequencyIndex.Value;

			// Measurements are appended in file order instead of through MoveTo, and no test date
			// is taken from them. Resolution and level are inferred for each one before it is
			// converted.
			foreach (var measurement in model.Measurements)
			{
				measurement.InferOctaveResolution();
				measurement.InferLevel(Settings.Level, Weightings.ToChar(Settings.Weighting));

				var newMeasurement = new Measurement(measurement, Settings.Mapping);
				Measurements.Add(newMeasurement);

				if (newMeasurement.IsRt60)
				{
					Rt60Chart.Series.Add(newMeasurement.Series);
					ApplyPlotLineSeriesMarkers(newMeasurement.Series);
				}
				else
				{
					RtaChart.Series.Add(newMeasurement.Series);
					ApplyPlotLineSeriesMarkers(newMeasurement.Series);
				}
			}

			RtaLevelText = GetRtaLevel();
			RtaChart.Title = GetChartTitle(false);

			// Compatible with prior versions
			if (model.ToleranceList == null)
			{
				// Older files: the result kind is set first, so Tolerances points at the set for
				// its ResultType, and the single stored set is then written into it with handlers
				// moved to the new High and Low objects. That set is the same object held in
				// _tolerances, so Save writes it back.
				Rt60Result = model.Rt60Result;
				if (model.Tolerances != null)
				{
					Tolerances.Name = model.Tolerances.Name;
					Tolerances.High.PropertyChanged -= TolerancesOnPropertyChanged;
					Tolerances.High = new ToleranceObject(model.Tolerances.High, ToleranceType.High);
					Tolerances.High.PropertyChanged += TolerancesOnPropertyChanged;
					Tolerances.Low.PropertyChanged -= TolerancesOnPropertyChanged;
					Tolerances.Low = new ToleranceObject(model.Tolerances.Low, ToleranceType.Low);
					Tolerances.Low.PropertyChanged += TolerancesOnPropertyChanged;
				}
			}
			else
			{
				// Newer files: all sets go into the dictionary first. Only then does the
				// Rt60Result setter pick the set for the current ResultType and attach its
				// handlers.
				foreach (var key in model.ToleranceList.Keys)
				{
					var tObj = new ToleranceSetObject
					{
						Name = model.ToleranceList[key].Name,
						High = new ToleranceObject(model.ToleranceList[key].High, ToleranceType.High),
						Low = new ToleranceObject(model.ToleranceList[key].Low, ToleranceType.Low)
					};

					_tolerances[key] = tObj;
				}

				Rt60Result = model.Rt60Result;
			}

			if (model.People != null)
			{
				foreach (var person in model.People.Keys)
				{
					// The handler is detached while Number changes, so the assignment causes no
					// recalculation.
					People[person].PropertyChanged -= PeoplePropertyChanged;
					People[person].Number = model.People[person];
					People[person].PropertyChanged += PeoplePropertyChanged;
				}
			}

			if (model.Materials != null)
			{
				foreach (var so in model.Materials)
				{
					// Band cells that the material table does not show are set to NaN before the
					// material is built.
					ForceNaNForUnTableValues(so.Values);
					var material = new SoundAbsorptionObject(so);
					Materials.Add(material);
					material.PropertyChanged += MaterialsPropertyChanged;
				}
			}

			NumberOfTest = model.NumberOfTest;
			Date = model.Date;
			Image = model.Image;
			RtaResult = model.RtaResult;
			RtaUsageType = model.RtaUsageType;
			// SetAxes also resets any zoom on both measurement charts.
			SetAxes();

			_ignoreEvents--;
			Calculate();

			// By default is not changed
			HasChanged = false;
		}

		/// <summary>
		/// Forces to NaN the values that are outside the table bands.
		/// </summary>
		private void ForceNaNForUnTableValues(double[] array)
		{
			// Expects at least 36 entries. Indices 0 to 8 and 33 to 35 always become NaN. In
			// octave mode, only the middle index of each three-band group from 9 to 32 is kept:
			// for i = 0, indices 9 and 11 are cleared and 10 stays; for i = 7, 30 and 32 go and 31
			// stays.
			for (var i = 0; i < 9; i++)
				array[i] = double.NaN;
			for (var i = 33; i < 36; i++)
				array[i] = double.NaN;

			if (Settings.Resolution == Resolution.OneOctave)
			{
				for (var i = 0; i < 8; i++)
				{
					array[9 + 3 * i + 0] = double.NaN;
					array[9 + 3 * i + 2] = double.NaN;
				}
			}
		}

		/// <summary>
		/// Called by Open... dialog invoked by Import
		/// </summary>
		public List<Measurement> LoadMeasurements(BinaryReader reader)
		{
			// Imports only the measurements of another project file into the current project. Each
			// compatibility check that fails throws an Exception with a localized message.
			var model = DataModel.Deserialize(Decode(reader.ReadBytes((int)reader.BaseStream.Length)));

			// An RT60 project cannot import RTA files, and an RTA project cannot import RT60
			// files.
			if (MeasurementFunction != Standards.GetMeasurementFunction(model.StandardFamily))
			{
				throw new Exception(MeasurementFunction == MeasurementFunction.RT60 ? Resources.Text_ErrorParserNoReverberationTimeData : Resources.Text_ErrorParserNoNoiseSpectrumData);
			}

			if (HasRta)
			{
				// RTA imports must share the level. Weighting differences are converted further
				// down instead.
				if (model.Settings.Level != Settings.Level)
					throw new Exception(string.Format(Resources.Error_RtaLevelNotCompatible, model.Settings.Level, Settings.Level));
			}

			// A third-octave project cannot take an octave file. The opposite direction is
			// converted in the loop below.
			if (model.Settings.Resolution == Resolution.OneOctave && Settings.Resolution == Resolution.OneThirdOctave)
			{
				throw new Exception(string.Format(Resources.Error_Parser_CannotImportOctaveFileIntoGraterOctaveProject, 1, 3));
			}

			// First throws if either method name is missing from the list.
			var isT30Selected = Settings.Rt60MethodEnabledList.First(x => x.MethodName == "T30").IsEnabled;
			var isT20Selected = Settings.Rt60MethodEnabledList.First(x => x.MethodName == "T20").IsEnabled;

			// Rejects the file when every measurement is unusable: it has a method that is not
			// enabled, or it has no method while neither T30 nor T20 is enabled. A measurement
			// without a method passes when T30 or T20 is enabled.
			if (MeasurementFunction == MeasurementFunction.RT60 && model.Measurements.Any() && model.Measurements.All(m => (m.Method != null || !isT30Selected && !isT20Selected) && Settings.Rt60MethodEnabledList.FirstOrDefault(x => x.MethodName == m.Method && x.IsEnabled) == null))
			{
				throw new Exception(Resources.Error_NoReverberationTimeDataBasedOnMethodInProject);
			}

			var parsed = new List<Measurement>();
			foreach (var measurement in model.Measurements)
			{
				if (!string.IsNullOrEmpty(measurement.Method))
				{
					var method = Settings.Rt60MethodEnabledList.FirstOrDefault(x => x.MethodName == measurement.Method);
					// Measurements with an unknown or disabled method are skipped silently; null
					// or empty methods are not filtered here.
					if (method == null || !method.IsEnabled)
						continue;

					// When no edited, the name not necessarily contains the method, but it is required for the second import
					if (!measurement.IsEditable && !measurement.Filename.Contains(measurement.Method))
						measurement.Filename += " " + measurement.Method;
				}

				// File saved with third octave resolution
				if (model.Settings.Resolution == Resolution.OneThirdOctave && Settings.Resolution == Resolution.OneOctave)
				{
					// Twelve octaves are built from groups of three third-octave bands starting at
					// index 0, so octave 2 uses bands 6, 7 and 8. RT60 values are averaged, and a
					// NaN band makes that octave NaN. RTA levels are combined through Pow10Div10
					// and TenLog10. A measurement whose octaves are all NaN is dropped.
					var octaveData = new double[12];
					for (var octaveIndex = 0; octaveIndex < 12; octaveIndex++)
					{
						if (measurement.IsRt60)
							octaveData[octaveIndex] = measurement.Data.Skip(octaveIndex * 3).Take(3).Average();
						else
							octaveData[octaveIndex] = Partition.TenLog10(measurement.Data.Skip(octaveIndex * 3).Take(3).Sum(Partition.Pow10Div10), 1);
					}
					// At least one has valid value in it
					if (octaveData.All(double.IsNaN))
						continue;

					// Replace
					measurement.Data = octaveData;
					// Update resolution
					measurement.OctaveResolution = 1;
				}
				// Convert to the weighting of the project
				if (HasRta && !measurement.IsRt60 && Settings.Weighting != model.Settings.Weighting)
					measurement.Data = WeightingCalculator.Calculate(measurement.Data, Weightings.ToChar(model.Settings.Weighting), Weightings.ToChar(Settings.Weighting));

				// Measurements whose block is not assignable in this project get no block
				var newMeasurement = new Measurement(measurement, Settings.Mapping);
				// A block group not assignable under the current standard and prediction basis
				// falls back to the unassigned group (Unspecified), position 0.
				if (Blocks.Assignable.All(x => x.Group != newMeasurement.Block.Group))
					newMeasurement.Block = new Block(Group.Unspecified, 0);
				// Only measurements matching the project's function are kept, charted and returned.
				if (newMeasurement.IsRt60 && HasRt60)
				{
					Measurements.Add(newMeasurement);
					Rt60Chart.Series.Add(newMeasurement.Series);
					ApplyPlotLineSeriesMarkers(newMeasurement.Series);
					parsed.Add(newMeasurement);
				}
				else if (!newMeasurement.IsRt60 && HasRta)
				{
					Measurements.Add(newMeasurement);
					RtaChart.Series.Add(newMeasurement.Series);
					ApplyPlotLineSeriesMarkers(newMeasurement.Series);
					parsed.Add(newMeasurement);
				}
			}

			// Import that yields nothing throws after the loop.
			if (!parsed.Any())
			{
				// Measurements kept before this throw are already in Measurements and on a chart.
				throw new Exception(MeasurementFunction == MeasurementFunction.RT60 ? Resources.Error_NoReverberationTimeDataInProject : Resources.Error_NoNoiseSpectrumDataInProject);
			}

			// Axes are updated too
			SetAxes();
			// Importing recalculates once for all new measurements.
			Calculate();
			return parsed;
		}
		#endregion

		#region Private

		/// <summary>
		/// Shifts each UTF-8 byte down by 53 plus 15 times its position, and the byte cast in
		/// unchecked arithmetic wraps the result into 0 to 255. Decode adds the same amount back,
		/// so the pair round-trips any text; position 2, for example, shifts by 53 + 30 = 83.
		/// </summary>
		private static byte[] Encode(string str)
		{
			var bytes = Encoding.UTF8.GetBytes(str);
			for (var x = 0; x < bytes.Length; x++)
			{
				bytes[x] = (byte)((bytes[x] - 53 - 15 * x) % 256);
			}

			return bytes;
		}

		private static string Decode(byte[] bytes)
		{
			// Changes the passed array in place and then reads it as UTF-8.
			for (var x = 0; x < bytes.Length; x++)
			{
				bytes[x] = (byte)((bytes[x] + 53 + 15 * x) % 256);
			}

			return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Converts the original color with an alpha of 50
		/// </summary>
		private static OxyColor Faded(OxyColor original)
		{
			// Used for unselected measurements and for the measurement copies on the calculations
			// chart.
			return OxyColor.FromAColor(50, original);
		}

		/// <summary>
		/// Applies a tolerance definition to the current tolerance set
		/// </summary>
		public void SetTolerances(ToleranceDefinitionObject tdo)
		{
			// Name is set even when High or Low is still null and the method returns early.
			// Third-octave projects copy every band, while octave projects write only index 3 × i
			// + 1; octave 0 goes to 1 and octave 3 to 10. Handlers are detached during the copy,
			// so Calculate runs once at the end.
			Tolerances.Name = tdo.Name;
			// It can happen that tolerances are still empty when import uses this methods
			if (Tolerances.High == null)
				return;
			if (Tolerances.Low == null)
				return;

			Tolerances.High.PropertyChanged -= TolerancesOnPropertyChanged;
			Tolerances.Low.PropertyChanged -= TolerancesOnPropertyChanged;

			if (Settings.Resolution == Resolution.OneThirdOctave)
			{
				for (var index = 0; index < Const.Frequencies.Count; index++)
				{
					Tolerances.High[index] = tdo.OneThirdHigh[index];
					Tolerances.Low[index] = tdo.OneThirdLow[index];
				}
			}
			else
			{
				for (var index = 0; index < Const.OctaveFrequencies.Count; index++)
				{
					Tolerances.High[3 * index + 1] = tdo.OneOctaveHigh[index];
					Tolerances.Low[3 * index + 1] = tdo.OneOctaveLow[index];
				}
			}
			Tolerances.High.PropertyChanged += TolerancesOnPropertyChanged;
			Tolerances.Low.PropertyChanged += TolerancesOnPropertyChanged;
			// Stores the set under the current ResultType, so switching back to this result kind
			// later finds it again.
			_tolerances[ResultType] = Tolerances;
			Calculate();
		}

		/// <summary>
		/// This is called every time the number of Person changes in Persons DataGrid
		/// </summary>
		private void PeoplePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A value is changed (not a category or frequency)
			if (e.PropertyName == "Number")
				Calculate();
		}

		/// <summary>
		/// Used by Copy for the frequency header
		/// </summary>
		private bool IsFrequencyInRange(double value, int index)
		{
			// The band value is ignored and the index alone decides, so the header columns match
			// the value columns from IsValueInRange.
			return index >= Settings.MinFrequencyIndex && index <= Settings.MaxFrequencyIndex;
		}

		/// <summary>
		/// Used by Copy for the measurement values
		/// </summary>
		private bool IsValueInRange(double value, int index)
		{
			return index >= Settings.MinFrequencyIndex && index <= Settings.MaxFrequencyIndex;
		}
		#endregion
	}
}
