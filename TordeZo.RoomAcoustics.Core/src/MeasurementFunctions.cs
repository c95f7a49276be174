/*
 * Extension methods that turn the active measurement function, the RT60 result view and the
 * standard family into chart y-axis settings: label, minimum, maximum and minor step, plus the
 * single-value column header. The Rt60Iso354 and Rt60AstmC423 families short-circuit the limits
 * before the function or result is examined. Other cases read project-level limits from
 * ProjectSettings or use fixed values. Enum values outside the handled cases raise
 * ArgumentOutOfRangeException.
 */
using System;
using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.Core
{
    public static class MeasurementFunctions
    {
        /// <summary>
        /// RTA ignores rt60Result; for RT60 the label depends on the result view, and the
        /// absorption label has the same α-subscript form as the calculation name.
        /// </summary>
        public static string ToYAxisText(this MeasurementFunction measurementFunction, Rt60Result rt60Result)
        {
            switch (measurementFunction)
            {
                case MeasurementFunction.RTA:
                    return Resources.Text_Level;
                case MeasurementFunction.RT60:
                    switch (rt60Result)
                    {
                        case Rt60Result.ReverberationTime:
                            return "T";
                        case Rt60Result.SplChange:
                            return "ΔSPL";
                        case Rt60Result.AVRatio:
                            return "A/V";
                        case Rt60Result.AbsorptionCoefficient:
                            return string.Format("{0}_{{{1}}}", "α", Resources.Text_Room);
                        default:
                            throw new ArgumentOutOfRangeException("rt60Result", rt60Result, null);
                    }
                default:
                    throw new ArgumentOutOfRangeException("measurementFunction", measurementFunction, null);
            }
        }

        /// <summary>
        /// The two absorption families always start at 0 without reading p, whatever the function
        /// and result. Otherwise p must be non-null.
        /// </summary>
        public static double ToYAxisMin(this MeasurementFunction measurementFunction, Rt60Result rt60Result,
            ProjectSettings p, StandardFamily standardFamily)
        {
            if (standardFamily == StandardFamily.Rt60Iso354 || standardFamily == StandardFamily.Rt60AstmC423)
            {
                return 0;
            }

            switch (measurementFunction)
            {
                // RTA limits depend on the family: each GB standard has its own pair of project
                // settings, and any other family uses the general RTA limit.
                case MeasurementFunction.RTA:
                    switch (standardFamily)
                    {
                        case StandardFamily.RtaGb50371:
                            return p.MinResultGb50371;
                        case StandardFamily.RtaGb50526:
                            return p.MinResultGb50526;
                        default:
                            return p.MinRta;
                    }
                case MeasurementFunction.RT60:
                    switch (rt60Result)
                    {
                        case Rt60Result.ReverberationTime:
                            return p.MinRt60;
                        case Rt60Result.SplChange:
                            return p.MinDelta;
                        case Rt60Result.AVRatio:
                            return p.MinAVRatio;
                        case Rt60Result.AbsorptionCoefficient:
                            return 0;
                        default:
                            throw new ArgumentOutOfRangeException("rt60Result", rt60Result, null);
                    }
                default:
                    throw new ArgumentOutOfRangeException("measurementFunction", measurementFunction, null);
            }
        }

        /// <summary>
        /// Same branching as ToYAxisMin. The absorption-coefficient view always tops out at the
        /// fixed 1.2, while the other RT60 views use project settings.
        /// </summary>
        public static double ToYAxisMax(this MeasurementFunction measurementFunction, Rt60Result rt60Result,
            ProjectSettings p, StandardFamily standardFamily)
        {
            if (standardFamily == StandardFamily.Rt60Iso354 || standardFamily == StandardFamily.Rt60AstmC423)
            {
                // A single-object specimen plots against the project's MaxArea; any other specimen
                // type uses the fixed coefficient scale up to 1.2.
                return (p.SpecimenType == SpecimenType.SingleObject) ? p.MaxArea : 1.2;
            }

            switch (measurementFunction)
            {
                case MeasurementFunction.RTA:
                    switch (standardFamily)
                    {
                        case StandardFamily.RtaGb50371:
                            return p.MaxResultGb50371;
                        case StandardFamily.RtaGb50526:
                            return p.MaxResultGb50526;
                        default:
                            return p.MaxRta;
                    }
                case MeasurementFunction.RT60:
                    switch (rt60Result)
                    {
                        case Rt60Result.ReverberationTime:
                            return p.MaxRt60;
                        case Rt60Result.SplChange:
                            return p.MaxDelta;
                        case Rt60Result.AVRatio:
                            return p.MaxAVRatio;
                        case Rt60Result.AbsorptionCoefficient:
                            return 1.2;
                        default:
                            throw new ArgumentOutOfRangeException("rt60Result", rt60Result, null);
                    }
                default:
                    throw new ArgumentOutOfRangeException("measurementFunction", measurementFunction, null);
            }
        }

        public static double ToYAxisMinorStep(this MeasurementFunction measurementFunction, Rt60Result rt60Result,
            ProjectSettings p, StandardFamily standardFamily)
        {
            if (standardFamily == StandardFamily.Rt60Iso354 || standardFamily == StandardFamily.Rt60AstmC423)
            {
                // Step 1 fits the area scale of a single object; 0.1 fits the 0–1.2 coefficient
                // scale.
                return (p.SpecimenType == SpecimenType.SingleObject) ? 1 : 0.1;
            }

            switch (measurementFunction)
            {
                case MeasurementFunction.RTA:
                    // Level axes step by 10 regardless of family, and rt60Result is not read.
                    return 10;
                case MeasurementFunction.RT60:
                    switch (rt60Result)
                    {
                        case Rt60Result.ReverberationTime:
                        case Rt60Result.SplChange:
                            return 1;
                        case Rt60Result.AVRatio:
                            return 0.1;
                        case Rt60Result.AbsorptionCoefficient:
                            return 0.1;
                        default:
                            throw new ArgumentOutOfRangeException("rt60Result", rt60Result, null);
                    }
                default:
                    throw new ArgumentOutOfRangeException("measurementFunction", measurementFunction, null);
            }
        }

        public static string ToSingleValueHeader(this MeasurementFunction measurementFunction)
        {
            // Any function other than RT60 gets the Sum header, so unknown values do not throw
            // here.
            return measurementFunction == MeasurementFunction.RT60 ? Resources.Text_Mid : Resources.Text_Sum;
        }
    }
}
