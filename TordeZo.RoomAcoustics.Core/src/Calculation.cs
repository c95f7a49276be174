/*
 * Builds derived chart series such as averages, tolerances, reverberation times and absorption
 * values on top of the measurement base class. The constructor names the series from
 * CalculationNames unless a name is passed, and the base constructor builds the plot series and
 * assigns the block first. Init then records the type and restyles the series for some types.
 * GetTitle and GetInfo pick a per-type title, in which the text Resources.Body_Pred is swapped for
 * Resources.Body_Predicted.
 */
using System.Collections.Generic;
using TordeZo.RoomAcoustics.Core.Properties;
using OxyPlot;

namespace TordeZo.RoomAcoustics.Core
{
    public class Calculation : Measurement
    {
        /// <summary>
        /// Readonly, so the same list instance lives as long as the calculation; callers add and
        /// remove entries through Children rather than replacing it.
        /// </summary>
        private readonly List<Measurement> _children = new List<Measurement>();

        internal List<Measurement> Children => _children;

        private CalculationType _type;

        internal CalculationType Type
        {
            get => _type;
            private set => _type = value;
        }

        private bool _showInResultsChart;

        internal bool ShowInResultsChart
        {
            get => _showInResultsChart;
            private set => _showInResultsChart = value;
        }

        /// <summary>
        /// Default series names by type: RTA and Coefficient map to an empty name, so they stay
        /// unnamed unless a name is passed. The absorption entry formats to α, an underscore, then
        /// the room text inside braces. A type missing from this table throws KeyNotFoundException
        /// in the constructor when no name is given.
        /// </summary>
        internal static readonly Dictionary<CalculationType, string> CalculationNames = new Dictionary<CalculationType, string>
        {
            { CalculationType.Average, Resources.Body_Average },
            { CalculationType.Tolerance, Resources.Text_Tolerance },
            { CalculationType.RTA, string.Empty },
            { CalculationType.RT60, "RT" },
            { CalculationType.DeltaSpl, "ΔSPL" },
            { CalculationType.ADivV, "A/V" },
            { CalculationType.Coefficient, string.Empty },
            { CalculationType.AbsorptionCoefficient, string.Format("{0}_{{{1}}}", "α", Resources.Text_Room) }
        };

        /// <summary>
        /// A calculated series of the given type; its name is the type's name unless one is
        /// given (noise curves). Only a summary series is drawn in the results chart.
        /// </summary>
        internal Calculation(CalculationType type, Block block, string unit, double[] vals, Mapping mapping, bool isSummary = false, string name = null)
            : base(name ?? CalculationNames[type], mapping, block, unit, vals)
        {
            ShowInResultsChart = isSummary;
            Init(type);
        }

        /// <summary>
        /// BlockName is already set by the base Block setter when this runs, so the per-type series
        /// title can be taken from it; Average and Tolerance keep their series settings unchanged.
        /// </summary>
        private void Init(CalculationType type)
        {
            Type = type;
            switch (Type)
            {
                case CalculationType.RTA:
                case CalculationType.RT60:
                case CalculationType.DeltaSpl:
                case CalculationType.ADivV:
                case CalculationType.AbsorptionCoefficient:
                    Series.Title = Replace(BlockName);
                    Series.LineStyle = LineStyle.Automatic;
                    break;
                case CalculationType.Coefficient:
                    Series.LineStyle = LineStyle.Automatic;
                    break;
            }
        }

        /// <summary>
        /// Tolerance and noise curves show only their own name; RTA, RT60 and Coefficient show only
        /// the block name plus separator, for example "X " for block X and the default separator;
        /// the rest use the base "Name, separator, BlockName" form.
        /// </summary>
        internal override string GetTitle(string separator = " ")
        {
            switch (Type)
            {
                case CalculationType.Tolerance:
                case CalculationType.NoiseCurve:
                    return Name;
                case CalculationType.RTA:
                case CalculationType.RT60:
                case CalculationType.Coefficient:
                    return Replace(string.Format("{0}{1}", BlockName, separator));
                default:
                    return Replace(base.GetTitle(separator));
            }
        }

        private static string Replace(string title)
        {
            return title.Replace(Resources.Body_Pred, Resources.Body_Predicted);
        }

        protected override string GetInfo()
        {
            return GetTitle();
        }
    }
}
