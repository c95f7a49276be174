using System.IO;
using System.Linq;
using TordeZo.RoomAcoustics.Core;

// The core keeps the assignable blocks in a static list, as the program has one project at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TordeZo.RoomAcoustics.Core.Tests
{
    /// <summary>
    /// Drives the core as the program does: a new project from the application settings, reports
    /// imported through the parser and added to the view model.
    /// </summary>
    internal static class Project
    {
        internal static MainViewModel New(StandardFamily family, System.Action<ProjectSettings> change = null)
        {
            var settings = ApplicationSettings.CreateDefault().CopyTo(family.GetMeasurementFunction());
            change?.Invoke(settings);
            var viewModel = new MainViewModel();
            viewModel.New(family, settings, true);
            return viewModel;
        }

        /// <summary>The path of a sample report copied beside the tests.</summary>
        internal static string Sample(string name) => Path.Combine(System.AppContext.BaseDirectory, "Samples", name);

        internal static void Import(MainViewModel viewModel, string sample)
        {
            using (var reader = new StreamReader(Sample(sample)))
                Import(viewModel, sample, reader);
        }

        internal static void Import(MainViewModel viewModel, string name, TextReader reader)
        {
            var settings = viewModel.Settings;
            var parser = new Parser(name, settings.Resolution, Weightings.ToChar(settings.Weighting), settings.Level, settings.Rt60MethodEnabledList);
            parser.Parse(reader, true, viewModel.MeasurementFunction);
            // As the import does, a measurement without any value is not added.
            foreach (var measurement in parser.ParsedMeasurementList.Where(m => !m.Data.All(double.IsNaN)))
                viewModel.AddMeasurement(measurement);
            viewModel.Calculate();
        }

        /// <summary>
        /// An XL2 third-octave reverberation report of one decay: T20 per band from 50 Hz to 10 kHz.
        /// </summary>
        internal static TextReader Rt60ThirdOctaveReport(System.Func<int, double> t20)
        {
            var bands = Enumerable.Range(9, 24).ToList();
            var sample = File.ReadAllText(Sample("Xxxx_2024-03-05_RT60_000_Report.txt"));
            var header = sample.Substring(0, sample.IndexOf("# RT60 Cycle Results")).Replace("1/1 Octave", "1/3 Octave");
            var text = header + "# RT60 Cycle Results\n\tRT60 [s]\n\tBand [Hz]" + string.Concat(bands.Select(b => "\t" + Const.Frequencies[b] + "\t"))
                + "\n\tMethod: T20\n\tCycle" + string.Concat(bands.Select(b => "\tT20\tCorreltn"))
                + "\n\t" + string.Concat(bands.Select(b => "\t[s]\t[%]")) + "\n\t[#]\n\t1"
                + string.Concat(bands.Select(b => "\t" + t20(b).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture) + "\t0.99")) + "\n";
            return new StringReader(text);
        }

        /// <summary>
        /// An XL2 third-octave spectrum report of one position: LZeq per band, no value where NaN.
        /// </summary>
        internal static TextReader RtaThirdOctaveReport(System.Func<int, double> lzeq)
        {
            var lines = File.ReadAllLines(Sample("Xxxx_2024-03-05_SLM_002_RTA_3rd_Report.txt"));
            var index = System.Array.FindIndex(lines, l => l.StartsWith("\tLZeq"));
            lines[index] = "\tLZeq     " + string.Concat(Enumerable.Range(0, 36).Select(b => "\t" + (double.IsNaN(lzeq(b)) ? "-.-" : lzeq(b).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture))));
            return new StringReader(string.Join("\n", lines));
        }

        internal static void Assign(MainViewModel viewModel, Group group, System.Func<Measurement, bool> which = null)
        {
            viewModel.AssignBlocks(viewModel.Measurements.Where(which ?? (m => true)).ToList(), new Block(group, 0));
        }
    }
}
