/*
 * Keeps the selectable reverberation evaluation methods as bindable name and flag pairs and builds
 * the standard lists of them. It also derives the method suffix for report titles from the enabled
 * measurements.
 */
using TordeZo.RoomAcoustics.Core.Mvvm;
using System.Collections.Generic;
using System.Linq;

namespace TordeZo.RoomAcoustics.Core
{
    public class Rt60MethodEnabled : BindableBase
    {
        private readonly string _methodName;
        private bool _isEnabled;

        public string MethodName => _methodName;

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public Rt60MethodEnabled(string methodName, bool isEnabled)
        {
            _methodName = methodName;
            _isEnabled = isEnabled;
        }
    }

    public static class Rt60MethodsList
    {
        public static List<Rt60MethodEnabled> CreateDefault()
        {
            return new List<Rt60MethodEnabled>()
            {
                new Rt60MethodEnabled("T30", false),
                new Rt60MethodEnabled("T20", true),
                new Rt60MethodEnabled("T15", false),
                new Rt60MethodEnabled("EDT", false)
            };
        }

        /// <summary>
        /// Unlike the default list, both T30 and T20 are enabled here.
        /// </summary>
        public static List<Rt60MethodEnabled> CreateForBackwardCompatibility()
        {
            return new List<Rt60MethodEnabled>()
            {
                new Rt60MethodEnabled("T30", true),
                new Rt60MethodEnabled("T20", true),
                new Rt60MethodEnabled("T15", false),
                new Rt60MethodEnabled("EDT", false)
            };
        }

        /// <summary>
        /// Creates new entries, so toggling the copy leaves the source list unchanged; null yields
        /// the default list.
        /// </summary>
        public static List<Rt60MethodEnabled> CopyFrom(List<Rt60MethodEnabled> copyFrom)
        {
            if (copyFrom == null)
                return CreateDefault();

            return copyFrom.Select(x => new Rt60MethodEnabled(x.MethodName, x.IsEnabled)).ToList();
        }

        /// <summary>
        /// Returns " (method)" only when all enabled measurements share one non-null method. No
        /// enabled measurements, mixed methods or a null method give an empty string.
        /// </summary>
        public static string GetRt60MethodForReportTitle(this System.Collections.ObjectModel.ObservableCollection<Measurement> measurements)
        {
            var one = measurements.Where(x => x.IsEnabled).Select(x => x.Method).Distinct().ToList();
            if (one.Count == 1 && one[0] != null)
                return $" ({one[0]})";
            else
                return string.Empty;
        }
    }
}
