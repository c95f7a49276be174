using System.IO;
using System.Linq;
using TordeZo.RoomAcoustics.Core;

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

        internal static void Import(MainViewModel viewModel, string sample)
        {
            var path = Path.Combine(System.AppContext.BaseDirectory, "Samples", sample);
            var settings = viewModel.Settings;
            var parser = new Parser(Path.GetFileName(path), settings.Resolution, Weightings.ToChar(settings.Weighting), settings.Level, settings.Rt60MethodEnabledList);
            using (var reader = new StreamReader(path))
                parser.Parse(reader, true, viewModel.MeasurementFunction);
            // As the import does, a measurement without any value is not added.
            foreach (var measurement in parser.ParsedMeasurementList.Where(m => !m.Data.All(double.IsNaN)))
                viewModel.AddMeasurement(measurement);
            viewModel.Calculate();
        }

        internal static void Assign(MainViewModel viewModel, Group group, System.Func<Measurement, bool> which = null)
        {
            viewModel.AssignBlocks(viewModel.Measurements.Where(which ?? (m => true)).ToList(), new Block(group, 0));
        }
    }
}
