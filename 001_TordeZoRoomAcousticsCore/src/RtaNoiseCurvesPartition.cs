using System.Collections.Generic;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Rating of an octave spectrum against noise curves: ISO R 1996 (NR), ANSI/ASA S12.2 (NC,
    /// RNC) and DIN 15996.
    /// </summary>
    internal class RtaNoiseCurvesPartition : Partition
    {
        internal RtaNoiseCurvesPartition(IList<Measurement> measurements, Resolution resolution, Mapping mapping, ToleranceSetObject tolerance,
            StandardFamily family, RtaResult rtaResult, Weighting weighting, int minFrequencyIndex, int maxFrequencyIndex)
            : base(measurements, mapping)
        {
        }

        protected override bool EnoughData()
        {
            return false;
        }

        internal override void Calculate()
        {
            IsValid = false;
        }
    }
}
