/*
 * Reads a tab-separated measurement report from a TextReader and turns it into a list of
 * ParsedMeasurement objects. Parse reads the first line to pick a report format. It then collects
 * tab-indented "key: value" lines into a dictionary until that format's results marker, checks the
 * device, microphone, resolution and timing fields, and hands the rest of the stream to one
 * format-specific Parse method. Those methods find the wanted level or RT method column and call
 * one of the two ParseLineList overloads, which fold the file's bands into the project's rows.
 * Fields carry the shared state between these steps: format flags, header values, the number
 * culture and the level labels.
 */
using TordeZo.RoomAcoustics.Core.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// One instance handles one report: Parse fills the header fields and ParsedMeasurementList,
    /// and DeviceSN, Start and End then expose what was read.
    /// </summary>
    class Parser
    {
        /// <summary>
        /// Format strings with one placeholder, filled with the missing key, marker, level or
        /// method names.
        /// </summary>
        private readonly string errorParserNotFound = Resources.Error_Parser_NotFound;
        private readonly string errorParserErrorParsing = Resources.Error_Parser_ErrorParsing;

        /// <summary>
        /// InvariantCulture itself is read-only, so it is cloned here to let Parse change
        /// NumberDecimalSeparator per file without an InvalidOperationException.
        /// </summary>
        private readonly CultureInfo cultureEn = (CultureInfo)CultureInfo.InvariantCulture.Clone();

        /// <summary>
        /// Format flags set from the first line at the start of Parse; every later step reads them
        /// to choose keys, markers and the result parser.
        /// </summary>
        private bool isXl2Rt60;
        private bool isXl2RtaOctave;
        private bool isXl2NoiseCurves;

        /// <summary>
        /// Column index of the first band cell in RT data and header rows, after the leading label
        /// cells: 2 for ParseXl2Rt60Rta and 5 for ParseXl3Rt.
        /// </summary>
        internal const int START_INDEX_RT60_XL2 = 2;
        internal const int START_INDEX_RT60_XL3 = 5;

        internal string Location;
        private string deviceSn;
        private string micSn;
        private string micModel;
        /// <summary>
        /// Bands per octave in the file, read from the Resolution header: 1, 3 or 12. Noise-curve
        /// reports force 1.
        /// </summary>
        private int resolution;
        private string range;

        /// <summary>
        /// True when the header says Append mode is ON. The results then hold one row per stored
        /// measurement, and Parse takes Start and End from the last row instead of the header.
        /// </summary>
        private bool appendMode;
        internal List<ParsedMeasurement> ParsedMeasurementList;
        private readonly string _locationFileInfo;

        /// <summary>
        /// Upper-cased names of the enabled RT methods, matched against upper-cased RT column
        /// headers.
        /// </summary>
        private readonly List<string> _enabledRt60Methods;

        /// <summary>
        /// _partition is the project's bands per octave (1 or 3). _numRows is the length of every
        /// output array, 12 times that, so 12 or 36.
        /// </summary>
        private readonly int _partition;
        private readonly int _numRows;

        private readonly char _weighting;
        private readonly Level _level;
        /// <summary>
        /// _levelStr is the suffix matched against column labels. _levelDecayStr is the full label
        /// found or built for the level, and it is stored with each RTA measurement.
        /// </summary>
        private string _levelStr;
        private string _levelDecayStr;

        private string _start;
        private string stop;
        private string standard;

        internal string DeviceSN
        {
            get => deviceSn;
            private set => deviceSn = value;
        }

        /// <summary>
        /// Holds the start text from the header. For append-mode, noise-curve and spectrum reports,
        /// it instead holds the last measurement's start as formatted by Parse.
        /// </summary>
        internal string Start
        {
            get => _start;
            private set => _start = value;
        }

        internal string End
        {
            get => stop;
            private set => stop = value;
        }


        /// <summary>
        /// Only stores settings; nothing is read until Parse. Disabled methods are dropped and the
        /// rest upper-cased, and a null list stays null.
        /// </summary>
        internal Parser(string path, Resolution resolution, char weighting, Level level, List<Rt60MethodEnabled> enabledRt60Methods)
        {
            _locationFileInfo = path;
            // OneThirdOctave gives _partition 3 and _numRows 36; any other resolution gives 1 and
            // 12.
            _partition = resolution == Resolution.OneThirdOctave ? 3 : 1;
            _numRows = 12 * _partition;
            _weighting = weighting;
            _level = level;
            _enabledRt60Methods = enabledRt60Methods?.Where(x => x.IsEnabled).Select(x => x.MethodName.ToUpperInvariant()).ToList();
        }

        /// <summary>
        /// Runs the whole import in a fixed order, because each later step depends on fields set
        /// earlier. The order is: format flags, header dictionary, number culture, level suffix,
        /// device and mic data, resolution check, times, the format parser, and finally the times
        /// of the last measurement.
        /// </summary>
        internal void Parse(TextReader stream, bool isSoundMeasurement, MeasurementFunction measurementFunction)
        {
            var line = stream.ReadLine();

            // An empty stream has no first line to identify the format.
            if (line == null) throw new InvalidDataException(Resources.Error_Parser_InvalidFirstLine);

            // The RT60 flag is set by either RT header, so it can be true for both sound and
            // non-sound reports.
            isXl2Rt60 = line.StartsWith("XL2 RT60 Reporting") || line.StartsWith("XL3 RT Report");
            isXl2RtaOctave = line.StartsWith("XL2 1/12 Octav Analyzer Reporting");
            isXl2NoiseCurves = line.StartsWith("XL2 Noise Curves Reporting");

            // isSoundMeasurement picks the accepted family: sound reports must open with one of
            // the four sound headers, and other reports with one of the two non-sound headers. A
            // mismatch in either direction is rejected here.
            if ((isSoundMeasurement && !line.StartsWith("XL2 Sound Level Meter RTA Reporting") && !line.StartsWith("XL2 RT60 Reporting") && !isXl2RtaOctave && !isXl2NoiseCurves) ||
                (!isSoundMeasurement && !line.StartsWith("XL3 Spectrum Report") && !line.StartsWith("XL3 RT Report")))
            {
                throw new InvalidDataException(Resources.Error_Parser_InvalidFirstLine);
            }

            // && binds tighter than ||, so this rejects an RT file requested as RTA, and any
            // non-RT file requested as RT60. Other function values pass this check.
            if (isXl2Rt60 && measurementFunction == MeasurementFunction.RTA || !isXl2Rt60 && measurementFunction == MeasurementFunction.RT60)
            {
                throw new InvalidDataException(
                    measurementFunction == MeasurementFunction.RT60 ? Resources.Text_ErrorParserNoReverberationTimeData : Resources.Text_ErrorParserNoNoiseSpectrumData);
            }

            string sLineFileInfo;
            var fileInfoData = new Dictionary<string, string>();
            // The marker line that ends the header block and starts the results depends on the
            // format. For example, a sound RT60 report stops at "# RT60 Cycle Results", and a
            // non-sound RT report stops at "# RT Results".
            var stopComment = isXl2RtaOctave
                ? "# System Analyzer Results"
                : isXl2NoiseCurves
                    ? "# Noise Curves Results"
                    : isSoundMeasurement
                        ? isXl2Rt60 ? "# RT60 Cycle Results" : "# RTA Results"
                        : isXl2Rt60 ? "# RT Results" : "# Spectrum Results";

            // Only lines that start with a tab and have at least two tab cells become entries.
            // Blank lines and other lines are skipped, and a repeated key keeps its last value.
            while ((sLineFileInfo = stream.ReadLine()) != null && !sLineFileInfo.StartsWith(stopComment))
            {
                if (sLineFileInfo == string.Empty || sLineFileInfo[0] != '\t') continue;

                var itemFileInfo = sLineFileInfo.Trim('\t').Split('\t');

                if (itemFileInfo.Length < 2) continue;

                // A line "\tResolution:\t1/3 Octave" yields key "Resolution" and value "1/3
                // Octave". Only the first two cells are kept.
                fileInfoData[itemFileInfo[0].Trim().TrimEnd(':')] = itemFileInfo[1].Trim();
            }

            // A null line means the stream ended before the marker, so no results section exists.
            if (sLineFileInfo == null)
            {
                throw new InvalidDataException(string.Format(errorParserNotFound, stopComment));
            }

            // A missing sensitivity throws ArgumentException, while most other missing keys throw
            // InvalidDataException.
            if (!fileInfoData.ContainsKey("Mic Sensitivity")) throw new ArgumentException(string.Format(errorParserNotFound, "Mic Sensitivity"));

            // The separator seen in the sensitivity value is used for every later number parse.
            // For example, "12,3 mV/Pa" switches cultureEn to a comma decimal separator.
            cultureEn.NumberFormat.NumberDecimalSeparator = fileInfoData["Mic Sensitivity"].Contains(".") ? "." : ",";

            // Drops the leading "L" of the level name, so Leq becomes "eq" and matches column
            // headers such as "LAeq" whatever their weighting letter.
            _levelStr = _level.ToString().Substring(1);

            // With a "." separator, L90 gives "90" + "." + "0%" = "90.0%", matching labels that
            // end that way.
            if (_level == Level.L90)
            {
                _levelStr += cultureEn.NumberFormat.NumberDecimalSeparator + "0%";
            }

            if (!fileInfoData.ContainsKey("Device Info")) throw new ArgumentException(string.Format(errorParserNotFound, "Device Info"));

            // The serial number is taken from the second comma-separated part, with the "SNo. "
            // prefix removed.
            var deviceInfo = fileInfoData["Device Info"].Split(',');

            if (deviceInfo.Length < 2) throw new ArgumentException(string.Format(errorParserErrorParsing, "Device Info"));

            try
            {
                DeviceSN = deviceInfo[1].Trim().Replace("SNo. ", string.Empty);
            }
            catch (Exception e)
            {
                throw new ArgumentException(string.Format(errorParserErrorParsing, "Device Info"), e);
            }

            // Mic Type is optional; without it, micModel and micSn keep their previous values,
            // null on a new instance.
            if (fileInfoData.ContainsKey("Mic Type"))
            {
                var micType = fileInfoData["Mic Type"].Split(',');

                if (micType.Length < 2) throw new ArgumentException(string.Format(errorParserErrorParsing, "Mic Type"));

                try
                {
                    micModel = micType[0].Trim().Replace("TordeZo ", string.Empty);
                    micSn = micType[1].Trim().Replace("SNo. ", string.Empty);
                }
                catch (Exception e)
                {
                    throw new ArgumentException(string.Format(errorParserErrorParsing, "Mic Type"), e);
                }
            }

            // Forcing 1 means a noise-curve report passes the check below only for an octave
            // project (_partition 1).
            if (isXl2NoiseCurves)
            {
                resolution = 1;
            }
            else
            {
                if (!fileInfoData.ContainsKey("Resolution")) throw new InvalidDataException(string.Format(errorParserNotFound, "Resolution"));

                // "1/12 Octave" becomes "12" and parses to 12. Text that is not a plain number
                // makes int.Parse throw.
                resolution = int.Parse(fileInfoData["Resolution"].Replace("1/", string.Empty).Replace(" Octave", string.Empty));
            }

            // A file cannot be split finer than it was measured. For example, a 1/1 octave file
            // (resolution 1) in a third-octave project (_partition 3) is rejected.
            if (_partition > resolution) throw new InvalidDataException(string.Format(Resources.Error_Parser_CannotImportOctaveFileIntoGraterOctaveProject, resolution, _partition));

            // Range is read for every sound format except noise curves. Append mode is read only
            // for the formats that can store several rows, and stays false otherwise.
            if (isSoundMeasurement)
            {
                if (!isXl2NoiseCurves)
                {
                    if (!fileInfoData.ContainsKey("Range")) throw new InvalidDataException(string.Format(errorParserNotFound, "Range"));

                    range = fileInfoData["Range"];
                }

                if (!isXl2Rt60 && !isXl2RtaOctave)
                {
                    if (!fileInfoData.ContainsKey("Append mode")) throw new InvalidDataException(string.Format(errorParserNotFound, "Append mode"));

                    appendMode = fileInfoData["Append mode"] == "ON";
                }
            }

            if (isXl2NoiseCurves)
            {
                if (!fileInfoData.ContainsKey("Standard")) throw new InvalidDataException(string.Format(errorParserNotFound, "Standard"));

                standard = fileInfoData["Standard"];
            }

            // These placeholders only reach parsers that ignore them; each parser that uses start
            // and end is reached only when the block below has run.
            var start = DateTime.MinValue;
            var end = DateTime.MaxValue;

            // Header times are read for single sound measurements (not append mode, not noise
            // curves) and for non-sound RT reports. Other formats carry times in their result
            // rows.
            if (isSoundMeasurement && !appendMode && !isXl2NoiseCurves || !isSoundMeasurement && isXl2Rt60)
            {
                string str;

                // The octave-analyzer report names its keys "Measure Start" and "Measure End"; the
                // others use "Start".
                switch (isXl2RtaOctave)
                {
                    case true:
                        str = "Measure Start";
                        break;
                    default:
                        str = "Start";
                        break;
                }

                switch (fileInfoData.ContainsKey(str))
                {
                    case false:
                        throw new InvalidDataException(string.Format(errorParserNotFound, str));
                }

                try
                {
                    Start = fileInfoData[str];
                    // Start keeps the raw header text, while start is the parsed value for the
                    // measurements. Any parse failure is wrapped with the key name.
                    start = DateTime.Parse(Start, cultureEn);
                }
                catch (Exception e)
                {
                    throw new InvalidDataException(string.Format(errorParserErrorParsing, str), e);
                }

                switch (isXl2RtaOctave)
                {
                    case true:
                        str = "Measure End";
                        break;
                    default:
                        // Sound reports name the end key "End" and non-sound reports name it
                        // "Stop".
                        str = isSoundMeasurement ? "End" : "Stop";
                        break;
                }

                switch (fileInfoData.ContainsKey(str))
                {
                    case false:
                        throw new InvalidDataException(string.Format(errorParserNotFound, str));
                }

                try
                {
                    End = fileInfoData[str];
                    end = DateTime.Parse(End, cultureEn);
                }
                catch (Exception e)
                {
                    throw new InvalidDataException(string.Format(errorParserErrorParsing, str), e);
                }
            }

            // RT is checked first, then append mode, so an append-mode noise-curve report goes to
            // ParseXl2NcAmRta rather than ParseXl2NcRta.
            if (isXl2Rt60)
            {
                ParsedMeasurementList = isSoundMeasurement ? ParseXl2Rt60Rta(stream, start, end) : ParseXl3Rt(stream, start, end);
            }
            else if (appendMode)
            {
                ParsedMeasurementList = isXl2NoiseCurves ? ParseXl2NcAmRta(stream) : ParseXl2AmRta(stream);
            }
            else if (isXl2RtaOctave)
            {
                ParsedMeasurementList = ParseXl2OctaveRta(stream, start, end);
            }
            else if (isXl2NoiseCurves)
            {
                ParsedMeasurementList = ParseXl2NcRta(stream);
            }
            else
            {
                ParsedMeasurementList = isSoundMeasurement ? ParseXl2Rta(stream, start, end) : ParseXl3Rta(stream);
            }

            // Each parser on these paths either returns at least one measurement or throws, so
            // Last always has a row here.
            if (isSoundMeasurement && (appendMode || isXl2NoiseCurves) || !isSoundMeasurement && !isXl2Rt60)
            {
                var lastMeasurement = ParsedMeasurementList.Last();
                // Reformats the times as text so Start and End read the same whichever path set
                // them.
                Start = lastMeasurement.StartDateTime.ToString("yyyy-MM-dd, HH:mm:ss");
                End = lastMeasurement.EndDateTime.ToString("yyyy-MM-dd, HH:mm:ss");
            }
        }

        /// <summary>
        /// Reads a single RTA measurement: the first row whose label ends with the level suffix
        /// supplies the band values.
        /// </summary>
        private List<ParsedMeasurement> ParseXl2Rta(TextReader stream, DateTime start, DateTime end)
        {
            if (string.IsNullOrEmpty(stream.ReadLine())) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Headers"));

            if (string.IsNullOrEmpty(stream.ReadLine())) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Units"));

            var itemsCatch = ParseArray(stream.ReadLine());
            // Scans rows until the first cell ends with _levelStr. For example, Leq gives "eq", so
            // "LAeq" or "LZeq" matches, whichever comes first.
            while (!itemsCatch[0].EndsWith(_levelStr))
            {
                var itemsCatchReadLine = stream.ReadLine();

                if (itemsCatchReadLine == null) throw new InvalidDataException(string.Format(errorParserNotFound, _level));

                itemsCatch = ParseArray(itemsCatchReadLine);
            }

            // Parse level
            _levelDecayStr = itemsCatch[0];
            // The second character of the label is the file's weighting, such as 'A' in "LAeq".
            // ParseLineList uses it to convert values to the project weighting.
            var charWeight = _levelDecayStr[1];
            // Band values start at column 1 after the label, and every project row is filled.
            var data = ParseLineList(itemsCatch, 1, 0, _numRows, charWeight);

            var parsedMeasurementList = new List<ParsedMeasurement>
            {
                new ParsedMeasurement(
                    _locationFileInfo,
                    isXl2Rt60,
                    deviceSn,
                    micModel,
                    micSn,
                    resolution,
                    range,
                    start,
                    end,
                    string.Empty,
                    data,
                    _levelDecayStr)
            };

            return parsedMeasurementList;
        }

        /// <summary>
        /// Reads a non-sound spectrum report: one measurement per result row until a blank line or
        /// the end of the stream.
        /// </summary>
        private List<ParsedMeasurement> ParseXl3Rta(TextReader stream)
        {
            var line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Headers"));

            // The line is not trimmed, so a leading tab keeps an empty first cell, and amPosition
            // stays aligned with the untrimmed data rows.
            var units = ParseArray(line, false);
            var amPosition = units.FindIndex(x => x.EndsWith(_levelStr));

            if (amPosition == -1) throw new InvalidDataException(string.Format(errorParserNotFound, _level));

            _levelDecayStr = units[amPosition];
            var charWeight = _levelDecayStr[1];

            line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Frequencies"));

            line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Units"));

            var parsedMeasurementList = new List<ParsedMeasurement>();

            while ((line = stream.ReadLine()) != null && line.Trim() != string.Empty)
            {
                var items = ParseArray(line, false);
                // Cell 1 is the position; cells 3 and 4 are the date and time; cell 5 is the
                // duration.
                var measurementPosition = items[1];
                var dateAm = items[3] + ", " + items[4];
                var time = items[5];

                var startAm = DateTime.Parse(dateAm, cultureEn);
                // The end time is the start plus the duration, so a duration of 00:05:00 gives an
                // end five minutes after the start.
                var endAm = startAm + TimeSpan.Parse(time, cultureEn);

                var data = ParseLineList(items, amPosition, 0, _numRows, charWeight);

                parsedMeasurementList.Add(new ParsedMeasurement(
                    _locationFileInfo + " " + measurementPosition,
                    isXl2Rt60,
                    deviceSn,
                    micModel,
                    micSn,
                    resolution,
                    range,
                    startAm,
                    endAm,
                    string.Empty,
                    data,
                    _levelDecayStr));
            }

            // A results section with no rows is an error rather than an empty import.
            if (!parsedMeasurementList.Any()) throw new InvalidDataException(Resources.Error_Parser_NoData);

            return parsedMeasurementList;
        }

        /// <summary>
        /// Reads the octave-analyzer report's single row for the level, always treating values as Z
        /// weighted.
        /// </summary>
        private List<ParsedMeasurement> ParseXl2OctaveRta(TextReader stream, DateTime start, DateTime end)
        {
            if (string.IsNullOrEmpty(stream.ReadLine())) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Headers"));

            if (string.IsNullOrEmpty(stream.ReadLine())) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Headers"));

            var itemsCatch = ParseArray(stream.ReadLine());
            // Only the row label is lowered, so the match works when _levelStr is already lower
            // case, such as "eq" or "90.0%".
            while (!itemsCatch[0].ToLower().EndsWith(_levelStr))
            {
                var itemsCatchReadLine = stream.ReadLine();

                if (string.IsNullOrEmpty(itemsCatchReadLine)) throw new InvalidDataException(string.Format(errorParserNotFound, _level));

                itemsCatch = ParseArray(itemsCatchReadLine);
            }

            // The label is built rather than read, because the values are treated as Z weighted.
            _levelDecayStr = "LZ" + _levelStr;
            // Bands start at column 5. Starting at row _partition leaves the first project row, or
            // the first three in a third-octave project, as NaN.
            var data = ParseLineList(itemsCatch, 5, _partition, _numRows, 'Z');

            var parsedMeasurementList = new List<ParsedMeasurement>
            {
                new ParsedMeasurement(
                    _locationFileInfo,
                    isXl2Rt60,
                    deviceSn,
                    micModel,
                    micSn,
                    resolution,
                    range,
                    start,
                    end,
                    string.Empty,
                    data,
                    _levelDecayStr)
            };

            return parsedMeasurementList;
        }

        /// <summary>
        /// Reads the single result row of a noise-curve report.
        /// </summary>
        private List<ParsedMeasurement> ParseXl2NcRta(TextReader stream)
        {
            // Parse frequency
            if (string.IsNullOrEmpty(stream.ReadLine())) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Frequencies"));

            // Parse levels header
            if (string.IsNullOrEmpty(stream.ReadLine())) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Headers"));

            // Noise-curve reports are imported only when Leq is selected, and their levels are
            // treated as Z weighted.
            if (_level != Level.Leq) throw new InvalidDataException(string.Format(errorParserNotFound, _level));

            // Noise-curve levels are always labelled as Z-weighted Leq, matching the check above.
            _levelDecayStr = "LZeq";

            // Parse level units and NC units
            if (string.IsNullOrEmpty(stream.ReadLine())) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Units"));

            // The one data row holds start date and time in cells 0 and 1, end date and time in
            // cells 2 and 3, then the criteria-dependent band cells.
            var columns = ParseArray(stream.ReadLine());
            var startNc = DateTime.Parse(columns[0] + ", " + columns[1], cultureEn);
            var endNc = DateTime.Parse(columns[2] + ", " + columns[3], cultureEn);
            // Only 11 rows are filled, and row 11 is NaN. With "Noise Criteria (ANSI/ASA
            // 12.2-1995)", values start at column 8 and fill rows 3 to 10, so rows 0 to 2 are NaN.
            // Resolution is 1 here, so each row reads one cell.
            var data = ParseLineList(columns, GetNCCriteriaOffsetColumn(), GetNCCriteriaOffsetRow(), 11, 'Z');

            var parsedMeasurementList = new List<ParsedMeasurement>
            {
                new ParsedMeasurement(
                    _locationFileInfo,
                    isXl2Rt60,
                    deviceSn,
                    micModel,
                    micSn,
                    resolution,
                    range,
                    startNc,
                    endNc,
                    string.Empty,
                    data,
                    _levelDecayStr)
            };

            return parsedMeasurementList;
        }

        /// <summary>
        /// Append-mode form of ParseXl2NcRta: one measurement per row until a blank line or the end
        /// of the stream.
        /// </summary>
        private List<ParsedMeasurement> ParseXl2NcAmRta(TextReader stream)
        {
            // Parse frequency
            if (string.IsNullOrEmpty(stream.ReadLine())) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Frequencies"));

            // Parse levels header
            if (string.IsNullOrEmpty(stream.ReadLine())) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Headers"));

            // Same Leq-only rule as ParseXl2NcRta.
            if (_level != Level.Leq) throw new InvalidDataException(string.Format(errorParserNotFound, _level));

            _levelDecayStr = "LZeq";

            // Parse level units and NC units
            var line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Units"));

            var parsedMeasurementList = new List<ParsedMeasurement>();

            while ((line = stream.ReadLine()) != null && line.Trim() != string.Empty)
            {
                var items = ParseArray(line);
                // The two leading cells name the stored position. The leading space separates them
                // from the location in the label.
                var measurementPosition = " " + items[0] + " " + items[1];
                var startNc = items[2] + ", " + items[3];
                var endNc = items[4] + ", " + items[5];
                // Each row has two more leading cells than the single-row form, so band cells
                // start two columns later.
                var data = ParseLineList(items, GetNCCriteriaOffsetColumn() + 2, GetNCCriteriaOffsetRow(), 11, 'Z');

                parsedMeasurementList.Add(new ParsedMeasurement(
                    _locationFileInfo + measurementPosition,
                    isXl2Rt60,
                    deviceSn,
                    micModel,
                    micSn,
                    resolution,
                    range,
                    DateTime.Parse(startNc, cultureEn),
                    DateTime.Parse(endNc, cultureEn),
                    string.Empty,
                    data,
                    _levelDecayStr));
            }

            if (!parsedMeasurementList.Any()) throw new InvalidDataException(Resources.Error_Parser_NoDataInAppendMode);

            return parsedMeasurementList;
        }

        /// <summary>
        /// Gives the first band column for the standard found in the header. An unlisted or missing
        /// standard throws.
        /// </summary>
        private int GetNCCriteriaOffsetColumn()
        {
            switch (standard)
            {
                case "Noise Rating (ISO 1996)":
                case "Preferred Noise Criteria (ASA 1971)":
                case "Room Criteria (ANSI/ASA 12.2-1995)":
                    return 7;

                case "Noise Criteria (ANSI/ASA 12.2-2008)":
                case "Noise Criteria (ANSI/ASA 12.2-2019)":
                case "Noise Criteria (ANSI/ASA 12.2-1995)":
                    return 8;

                case "Room Noise Criteria (ANSI/ASA 12.2-2008)":
                case "Room Noise Criteria (ANSI/ASA 12.2-2019)":
                    return 9;
            }

            throw new InvalidDataException(string.Format(errorParserNotFound, "Standard value"));
        }

        /// <summary>
        /// Gives the first project row those band values fill; earlier rows stay NaN. An unlisted
        /// standard throws here too.
        /// </summary>
        private int GetNCCriteriaOffsetRow()
        {
            switch (standard)
            {
                case "Noise Rating (ISO 1996)":
                case "Preferred Noise Criteria (ASA 1971)":
                    return 2;

                case "Noise Criteria (ANSI/ASA 12.2-2019)":
                case "Noise Criteria (ANSI/ASA 12.2-2008)":
                case "Room Noise Criteria (ANSI/ASA 12.2-2008)":
                case "Room Noise Criteria (ANSI/ASA 12.2-2019)":
                case "Room Criteria (ANSI/ASA 12.2-1995)":
                    return 1;

                case "Noise Criteria (ANSI/ASA 12.2-1995)":
                    return 3;
            }

            throw new InvalidDataException(string.Format(errorParserNotFound, "Standard value"));
        }

        /// <summary>
        /// Reads an RT60 report with one enabled method chosen from the two cells per band, giving
        /// one measurement per decay row.
        /// </summary>
        private List<ParsedMeasurement> ParseXl2Rt60Rta(TextReader stream, DateTime start, DateTime end)
        {
            // Parse unit params
            stream.ReadLine();

            // Parse bands
            var line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RT Bands"));

            // Parse metric desired
            stream.ReadLine();

            // Parse headers
            line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RT Correltn"));

            // Each band holds two cells. The first enabled method among the two headers of a band
            // is read, compared case-insensitively because both sides are upper-cased, from its
            // own cell in every band.
            var bandHeaders = line.Split('\t').Skip(START_INDEX_RT60_XL2).Take(2).Select(x => x.Trim().ToUpperInvariant()).ToList();
            // Picks the first enabled method in header order, so if both are enabled, the one in
            // the first cell wins.
            var method = bandHeaders.FirstOrDefault(_enabledRt60Methods.Contains);

            if (method == null) throw new InvalidDataException(string.Format(errorParserNotFound, string.Join(" ,", _enabledRt60Methods)));

            // Parse units
            line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RT Units"));

            // Parse time
            stream.ReadLine();

            var parsedMeasurementList = new List<ParsedMeasurement>();

            while ((line = stream.ReadLine()) != null && line.Trim() != string.Empty)
            {
                var items = ParseArray(line, false);

                // A row of only empty cells ends the decay rows, the same as a blank line.
                if (items.All(string.IsNullOrEmpty)) break;

                var measurementPosition = " " + items[1];
                // Fills rows 3·_partition up to 11·_partition. With methodsCount 2 and method at
                // offset 1, octave row 3 reads cell 2+0+1 = 3, and row 4 reads cell 5.
                var data = ParseLineList(items, START_INDEX_RT60_XL2, bandHeaders.IndexOf(method), 2, 3 * _partition, 11 * _partition);
                // Inserting at index 0 stores the decays in reverse file order.
                parsedMeasurementList.Insert(0, new ParsedMeasurement(
                    _locationFileInfo + " Decay " + measurementPosition + " " + method,
                    isXl2Rt60,
                    deviceSn,
                    micModel,
                    micSn,
                    resolution,
                    range,
                    start,
                    end,
                    method,
                    data,
                    string.Empty));
            }

            if (!parsedMeasurementList.Any()) throw new InvalidDataException(string.Format(errorParserNotFound, "RT Decays"));

            return parsedMeasurementList;
        }

        /// <summary>
        /// Reads an RT report that can have several methods per band, giving one measurement per
        /// decay row and enabled method.
        /// </summary>
        private List<ParsedMeasurement> ParseXl3Rt(TextReader stream, DateTime start, DateTime end)
        {
            // Parse bands
            var line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RT Bands"));

            // Parse header
            line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RT Headers"));

            // Column order in methodsList fixes each method's offset inside a band, which IndexOf
            // below relies on. Cells are trimmed before Distinct, so padding makes no extra method.
            var methodsList = line.Split('\t').Skip(START_INDEX_RT60_XL3).Select(x => x.Trim().ToUpperInvariant()).Distinct().ToList();
            // Intersect keeps methodsList order, which is the order of the columns within each
            // band.
            var methodsToParse = methodsList.Intersect(_enabledRt60Methods).ToList();

            if (!methodsToParse.Any()) throw new InvalidDataException(string.Format(errorParserNotFound, string.Join(" ,", _enabledRt60Methods)));

            // Parse units
            line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RT Units"));

            var parsedMeasurementList = new List<ParsedMeasurement>();

            while ((line = stream.ReadLine()) != null && line.Trim() != string.Empty)
            {
                var items = ParseArray(line, false);

                // Parsing stops at an all-empty row or at a row whose third cell contains "av".
                if (items.All(string.IsNullOrEmpty) || items[2].Contains("av")) break;

                var measurementPosition = items[2];
                foreach (var method in methodsToParse)
                {
                    var methodPosition = methodsList.IndexOf(method);
                    // methodsList.Count is the cells per band. For example, with [T20, T30], T30
                    // (offset 1) reads cells 5+1, 5+3 and so on in an octave project.
                    var data = ParseLineList(items, START_INDEX_RT60_XL3, methodPosition, methodsList.Count, 3 * _partition, 11 * _partition);
                    parsedMeasurementList.Insert(0, new ParsedMeasurement(
                       _locationFileInfo + " Decay " + measurementPosition + " " + method,
                       isXl2Rt60,
                       deviceSn,
                       micModel,
                       micSn,
                       resolution,
                       range,
                       start,
                       end,
                       method,
                       data,
                       string.Empty));
                }
            }

            if (!parsedMeasurementList.Any()) throw new InvalidDataException(string.Format(errorParserNotFound, "RT Decays"));

            return parsedMeasurementList;
        }

        /// <summary>
        /// Reads an append-mode RTA report: the level column found in the header is read from each
        /// stored row.
        /// </summary>
        private List<ParsedMeasurement> ParseXl2AmRta(TextReader stream)
        {
            var line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Headers"));

            var units = ParseArray(line, false);
            var amPosition = units.FindIndex(x => x.EndsWith(_levelStr));

            if (amPosition == -1) throw new InvalidDataException(string.Format(errorParserNotFound, _level));

            _levelDecayStr = units[amPosition];
            var charWeight = _levelDecayStr[1];

            line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Frequencies"));

            line = stream.ReadLine();

            if (string.IsNullOrEmpty(line)) throw new InvalidDataException(string.Format(errorParserNotFound, "RTA Units"));

            var parsedMeasurementList = new List<ParsedMeasurement>();

            while ((line = stream.ReadLine()) != null && line.Trim() != string.Empty)
            {
                var items = ParseArray(line, false);
                // Cells 1 and 2 name the position. Cells 3 and 4 hold the start date and time, and
                // cells 5 and 6 the end date and time.
                var measurementPosition = " " + items[1] + " " + items[2];
                var start = items[3] + ", " + items[4];
                var end = items[5] + ", " + items[6];
                var data = ParseLineList(items, amPosition, 0, _numRows, charWeight);

                parsedMeasurementList.Add(new ParsedMeasurement(
                    _locationFileInfo + measurementPosition,
                    isXl2Rt60,
                    deviceSn,
                    micModel,
                    micSn,
                    resolution,
                    range,
                    DateTime.Parse(start, cultureEn),
                    DateTime.Parse(end, cultureEn),
                    string.Empty,
                    data,
                    _levelDecayStr));
            }

            if (!parsedMeasurementList.Any()) throw new InvalidDataException(Resources.Error_Parser_NoDataInAppendMode);

            return parsedMeasurementList;
        }

        /// <summary>
        /// Builds a _numRows array. Rows below offsetRow and from idealRows on are NaN. Each row in
        /// between combines partition = resolution / _partition consecutive cells, starting at
        /// offsetColumn.
        /// </summary>
        private double[] ParseLineList(IReadOnlyList<string> items, int offsetColumn, int offsetRow, int idealRows, char weighting)
        {
            var data = new double[_numRows];

            for (var i = 0; i < offsetRow; ++i) data[i] = double.NaN;

            // A 1/3 file in an octave project gives partition 3, so three cells form each row. A
            // 1/12 file in a third-octave project gives 4.
            int ixDesired = offsetColumn, partition = resolution / _partition;
            for (var i = offsetRow; i < idealRows; ++i)
            {
                if (partition == 1) // Get raw value
                {
                    // Files at project resolution pass each cell straight through weighting
                    // conversion, with row i as its band index.
                    data[i] = WeightingCalculator.Calculate(GetValueOrDefault(items[ixDesired]), weighting, _weighting, i, resolution);
                }
                else // Avg raw values
                {
                    double rawData = 0;
                    for (var ixPack = 0; ixPack < partition; ++ixPack)
                    {
                        // Each cell is weighted with its own file band index, partition·i +
                        // ixPack, before the cells are combined.
                        var packedValue = WeightingCalculator.Calculate(GetValueOrDefault(items[ixDesired + ixPack]), weighting, _weighting, partition * i + ixPack, resolution);
                        rawData += Partition.Pow10Div10(packedValue);
                    }

                    data[i] = Partition.TenLog10(rawData, 1);
                }

                ixDesired += partition;
            }

            // Rows past idealRows stay NaN, such as row 11 in the 11-row noise-curve case.
            for (var i = idealRows; i < _numRows; ++i) data[i] = double.NaN;

            return data;
        }

        /// <summary>
        /// RT form: cells interleave methods, methodsCount per band, so the wanted one sits
        /// offsetMethod cells into each band group. No weighting is applied.
        /// </summary>
        private double[] ParseLineList(IReadOnlyList<string> items, int offsetColumn, int offsetMethod, int methodsCount, int offsetRow, int idealRows)
        {
            var data = new double[_numRows];

            for (var i = 0; i < offsetRow; ++i) data[i] = double.NaN;

            var partition = resolution / _partition;
            for (var i = offsetRow; i < idealRows; ++i)
            {
                if (partition == 1) // Get raw value
                {
                    // Cell index = offsetColumn + methodsCount·(i − offsetRow) + offsetMethod, so
                    // the first filled row reads the first band group.
                    data[i] = GetValueOrDefault(items[offsetColumn + methodsCount * (i - offsetRow) + offsetMethod]);
                }
                else // Avg raw values
                {
                    double sumRawValue = 0;
                    for (var ixPack = 0; ixPack < partition; ++ixPack)
                    {
                        sumRawValue += GetValueOrDefault(items[offsetColumn + partition * methodsCount * (i - offsetRow) + ixPack * methodsCount + offsetMethod]);
                    }

                    // An arithmetic mean of the file bands. If any of them is NaN, the row becomes
                    // NaN.
                    data[i] = sumRawValue / partition;
                }
            }

            for (var i = idealRows; i < _numRows; ++i) data[i] = double.NaN;

            return data;
        }

        /// <summary>
        /// Empty cells and cells starting with "-.-" or "-,-" become NaN. Other text is parsed with
        /// the file's decimal separator, and anything non-numeric throws.
        /// </summary>
        private double GetValueOrDefault(string value)
        {
            value = value.Trim();

            return string.IsNullOrEmpty(value) || value.StartsWith("-.-") || value.StartsWith("-,-")
                 ? double.NaN
                 : double.Parse(value, cultureEn);
        }

        /// <summary>
        /// Splits on tabs and trims each cell. With trim false, leading and trailing tabs stay as
        /// empty cells, so column indices match the raw line.
        /// </summary>
        private static List<string> ParseArray(string line, bool trim = true)
        {
            if (trim) line = line.Trim();

            return line.Split('\t').Select(x => x.Trim()).ToList();
        }
    }
}
