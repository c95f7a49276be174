namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Defines the available weightings.
    /// </summary>
    public enum Weighting
    {
        /// <summary>
        /// The A weighting.
        /// </summary>
        AWeighting,

        /// <summary>
        /// The C weighting.
        /// </summary>
        CWeighting,

        /// <summary>
        /// The Z weighting.
        /// </summary>
        ZWeighting
    }

    /// <summary>
    /// Defines extension methods for <see cref="Weighting"/>.
    /// </summary>
    public static class Weightings
    {
        /// <summary>
        /// Gets the character of the given weighting.
        /// </summary>
        /// <param name="weighting">The origin weighting.</param>
        /// <returns>The character.</returns>
        public static char ToChar(this Weighting weighting)
        {
            // These letters are what WeightingCalculator.Calculate and DataMeasurement.InferLevel
            // take; values outside the enum throw rather than map to a default letter.
            switch (weighting)
            {
                case Weighting.AWeighting:
                    return 'A';
                case Weighting.CWeighting:
                    return 'C';
                case Weighting.ZWeighting:
                    return 'Z';
                default:
                    throw new System.ArgumentOutOfRangeException("weighting", weighting, null);
            }
        }
    }
}
