/*
 * Wraps one set of band values, whether imported from a report file, restored from saved data or
 * computed, and binds it to the UI through property change notification and an OxyPlot line
 * series. Each constructor calls Init, which builds the series, then assigns _mapping before
 * Block. This order is required because the Color setter writes to Series, and the Block setter
 * resolves names through _mapping and rebuilds Info. SetMapping refreshes the mapping-derived
 * names and Info later on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TordeZo.RoomAcoustics.Core.Data;
using TordeZo.RoomAcoustics.Core.Mvvm;
using TordeZo.RoomAcoustics.Core.Properties;
using OxyPlot;
using OxyPlot.Series;

namespace TordeZo.RoomAcoustics.Core
{
    public class Measurement : BindableBase
    {
        private string _filename;

        public string Filename
        {
            get => _filename;
            private set
            {
                _filename = value;
                Name = RemoveSuffixes(value);
            }
        }

        /// <summary>
        /// Order matters because every suffix is removed wherever it occurs, not only at the end.
        /// "Room_RT60" loses "_RT60" before "_RT" is tried and becomes "Room". With "_RT" first it
        /// would become "Room60". The longer report suffixes likewise precede "_Report.txt".
        /// </summary>
        private static readonly List<string> Suffixes = new List<string>
        {
            "_SLM",
            "_RTA_3rd_Report.txt",
            "_RTA_Oct_Report.txt",
            "_RT60",
            "_Spectrum_Report.txt",
            "_RT",
            "_Report.txt"
        };

        private static string RemoveSuffixes(string filename)
        {
            foreach (var suffix in Suffixes)
            {
                filename = filename.Replace(suffix, string.Empty);
            }

            return filename;
        }

        private string _name;

        public string Name
        {
            get => _name;
            private set => SetProperty(ref _name, value);
        }

        internal double[] Data { get; set; }

        private int _octaveResolution;

        public int OctaveResolution
        {
            get => _octaveResolution;
            private set => SetProperty(ref _octaveResolution, value);
        }

        private bool _isRt60;

        public bool IsRt60
        {
            get => _isRt60;
            private set => SetProperty(ref _isRt60, value);
        }

        private bool _isEnabled;

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public LineSeries Series { get; private set; }

        private OxyColor _color;

        public OxyColor Color
        {
            get => _color;
            // Series must already exist, which Init guarantees; line, marker fill and marker
            // stroke all follow the new colour.
            set
            {
                SetProperty(ref _color, value);
                Series.Color = _color;
                Series.MarkerFill = _color;
                Series.MarkerStroke = _color;
            }
        }

        private Block _block;

        public Block Block
        {
            get => _block;
            // A null block throws here. The colour comes from the block, and the names and Info
            // are rebuilt with the current _mapping, so _mapping has to be set before this.
            set
            {
                SetProperty(ref _block, value);
                Color = value.Color;
                BlockName = value.GetName(_mapping);
                BlockNameWithSubscript = value.GetNameWithSubscript(_mapping);
                Info = GetInfo();
            }
        }

        private string _blockName;

        public string BlockName
        {
            get => _blockName;
            private set => SetProperty(ref _blockName, value);
        }

        private string _blockNameWithSubscript;

        public string BlockNameWithSubscript
        {
            get => _blockNameWithSubscript;
            private set => SetProperty(ref _blockNameWithSubscript, value);
        }

        private Mapping _mapping;

        /// <summary>
        /// Block must already be set; only the mapping-dependent names and Info are refreshed, not
        /// the colour.
        /// </summary>
        public void SetMapping(Mapping mapping)
        {
            _mapping = mapping;
            BlockName = Block.GetName(_mapping);
            BlockNameWithSubscript = Block.GetNameWithSubscript(_mapping);
            Info = GetInfo();
        }

        private DateTime _startTime;

        public DateTime StartTime
        {
            get => _startTime;
            private set => SetProperty(ref _startTime, value);
        }

        private DateTime _endTime;

        public DateTime EndTime
        {
            get => _endTime;
            private set => SetProperty(ref _endTime, value);
        }

        private readonly string _deviceSN;

        public string DeviceSN => _deviceSN;

        private readonly string _micType;

        public string MicType => _micType;

        private readonly string _micSN;

        public string MicSN => _micSN;

        private readonly string _range;

        public string Range => _range;

        private readonly string _method;

        public string Method => _method;

        private readonly string _level;

        public string Level => _level;

        private readonly bool _isEditable;

        public bool IsEditable => _isEditable;

        private string _info;

        public string Info
        {
            get => _info;
            private set => SetProperty(ref _info, value);
        }

        /// <summary>
        /// Builds the tooltip text line by line. The Level and Range lines are left out when null
        /// or empty, and RT measurements show the method in parentheses. A resolution of 3 prints
        /// "1/3 Octave". The last line has no trailing newline unless the edited notice is
        /// appended.
        /// </summary>
        protected virtual string GetInfo()
        {
            var sb = new StringBuilder();

            sb.AppendLine(Name);

            sb.Append("SNo.:\t\t");
            sb.AppendLine(DeviceSN);

            sb.Append("Measurement:\t");
            sb.AppendLine(IsRt60 ? "RT (" + Method + ")" : Resources.Text_Spectrum);

            if (!string.IsNullOrEmpty(Level))
            {
                sb.Append("Level:\t\t");
                sb.AppendLine(Level);
            }

            sb.Append("Resolution:\t");
            sb.AppendLine(string.Format("1/{0} Octave", OctaveResolution));

            if (!string.IsNullOrEmpty(Range))
            {
                sb.Append("Range:\t\t");
                sb.AppendLine(Range);
            }

            sb.Append("Start:\t\t");
            sb.AppendLine(StartTime.ToString("yyyy-MM-dd, HH:mm:ss"));

            sb.Append("End:\t\t");
            sb.AppendLine(EndTime.ToString("yyyy-MM-dd, HH:mm:ss"));

            if (Block.Group == Group.Unspecified)
            {
                sb.Append(Resources.Body_GetInfoNotAssigned);
            }
            else
            {
                sb.Append("Assigned:\t");
                sb.Append(BlockName);
            }

            if (IsEditable)
            {
                sb.AppendLine();
                sb.Append(Resources.Text_EditedMeasurement);
            }

            return sb.ToString();
        }

        private string _unit;

        public string Unit
        {
            get => _unit;
            set => SetProperty(ref _unit, value);
        }

        /// <summary>
        /// Imported from a parsed report: always enabled and not editable, and the block is derived
        /// from the RT flag and filename through the mapping. Unit is "s" for RT data, otherwise
        /// "dB".
        /// </summary>
        internal Measurement(ParsedMeasurement parsedMeasurement, Mapping mapping)
        {
            Filename = parsedMeasurement.Name;
            Init(parsedMeasurement.OctaveResolution, parsedMeasurement.Data);
            IsRt60 = parsedMeasurement.IsRt60;
            Unit = IsRt60 ? "s" : "dB";
            IsEnabled = true;
            StartTime = parsedMeasurement.StartDateTime;
            EndTime = parsedMeasurement.EndDateTime;
            _deviceSN = parsedMeasurement.DeviceSN;
            _micType = parsedMeasurement.MicType;
            _micSN = parsedMeasurement.MicSN;
            _range = parsedMeasurement.Range;
            _method = parsedMeasurement.Method;
            _level = parsedMeasurement.Level;
            _isEditable = false;
            _mapping = mapping;
            Block = new Block(IsRt60, Filename, _mapping);
        }

        /// <summary>
        /// Restores a saved measurement, keeping its stored enabled and editable flags, group and
        /// position.
        /// </summary>
        internal Measurement(DataMeasurement dm, Mapping mapping)
        {
            Filename = dm.Filename;
            Init(dm.OctaveResolution, dm.Data);
            IsRt60 = dm.IsRt60;
            Unit = IsRt60 ? "s" : "dB";
            IsEnabled = dm.IsEnabled;
            StartTime = dm.StartTime;
            EndTime = dm.EndTime;
            _deviceSN = dm.DeviceSN;
            _micType = dm.MicType;
            _micSN = dm.MicSN;
            _range = dm.Range;
            _method = dm.Method;
            _level = dm.Level;
            _isEditable = dm.IsEditable;
            _mapping = mapping;
            Block = new Block(dm.Group, dm.Position);
        }

        /// <summary>
        /// Computed series: Name is set directly, so Filename stays null and the start and end
        /// times keep their defaults. The RT flag comes from the block group (T1, T2 or Pred).
        /// </summary>
        internal Measurement(string name, Mapping mapping, Block block, string unit, double[] d)
        {
            Name = name;
            // Resolution is inferred from 12 values per band step by integer division: 36 values
            // give 3 and 12 give 1. Null data gives 1 and no points.
            Init(d != null ? d.Length / 12 : 1, d);
            IsRt60 = block.Group == Group.T1 || block.Group == Group.T2 || block.Group == Group.Pred;
            Unit = unit;
            IsEnabled = true;
            _mapping = mapping;
            Block = block;
        }

        /// <summary>
        /// Copies every descriptor of m but takes the new value array, with a fresh Block carrying
        /// the same group and position.
        /// </summary>
        internal Measurement(Measurement m, double[] d)
        {
            Filename = m.Filename;
            Init(m.OctaveResolution, d);
            IsRt60 = m.IsRt60;
            Unit = m.Unit;
            IsEnabled = m.IsEnabled;
            StartTime = m.StartTime;
            EndTime = m.EndTime;
            _deviceSN = m.DeviceSN;
            _micType = m.MicType;
            _micSN = m.MicSN;
            _range = m.Range;
            _method = m.Method;
            _level = m.Level;
            _isEditable = m.IsEditable;
            _mapping = m._mapping;
            Block = new Block(m.Block.Group, m.Block.Position);
        }

        /// <summary>
        /// Edited copy under a new filename: marked editable, so GetInfo adds the edited notice.
        /// Level is not carried over, so its line disappears from Info. d must be non-null; exactly
        /// 36 values mean resolution 3, any other length means 1.
        /// </summary>
        internal Measurement(Measurement m, string name, double[] d)
        {
            Filename = name;
            Init(d.Length == 36 ? 3 : 1, d);
            IsRt60 = m.IsRt60;
            IsEnabled = m.IsEnabled;
            StartTime = m.StartTime;
            EndTime = m.EndTime;
            _deviceSN = m.DeviceSN;
            _micType = m.MicType;
            _micSN = m.MicSN;
            _range = m.Range;
            _method = m.Method;
            _isEditable = true;
            _mapping = m._mapping;
            Block = new Block(m.Block.Group, m.Block.Position);
        }

        /// <summary>
        /// Data keeps the caller's array itself, not a copy. The series Tag points back to this
        /// measurement, so a chart series can be traced to its source, and tracker interpolation is
        /// off, so the tracker reports only real band values.
        /// </summary>
        private void Init(int octRes, double[] d)
        {
            Data = d;
            Series = new LineSeries
            {
                Tag = this,
                StrokeThickness = 1,
                CanTrackerInterpolatePoints = false
            };
            if (Data != null)
            {
                // Each value becomes a point at its index: [40, 42] gives (0, 40) and (1, 42).
                Series.Points.AddRange(Data.Select((t, i) => new DataPoint(i, t)));
            }

            OctaveResolution = octRes;
        }

        /// <summary>
        /// For example Name "A", BlockName "B" and the default separator give "A B".
        /// </summary>
        internal virtual string GetTitle(string separator = " ")
        {
            return string.Format("{0}{1}{2}", Name, separator, BlockName);
        }
    }
}
