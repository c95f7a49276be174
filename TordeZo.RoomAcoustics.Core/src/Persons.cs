using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// Display text of a Person value from the enum resources, or the member name where no resource
    /// exists.
    /// </summary>
    public static class Persons
    {
        public static string PersonToString(this Person person)
        {
            return EnumResources.GetValue(person);
        }
    }

    public static class RtaUsages
    {
        public static string RtaUsageTypeToString(this RtaUsageType rtaUsageType)
        {
            return EnumResources.GetValue(rtaUsageType);
        }
    }

    public static class RtaResults
    {
        /// <summary>
        /// The result group of a calculated IEC 61260 result; None has no group.
        /// </summary>
        public static Group GetGroup(this RtaResult rtaResult)
        {
            switch (rtaResult)
            {
                case RtaResult.Sum:
                    return Group.Sum;
                case RtaResult.Corr:
                    return Group.Corr;
                case RtaResult.D:
                    return Group.D;
                // Every value not listed above lands here, not only None.
                default:
                    return Group.Unspecified;
            }
        }
    }
}
