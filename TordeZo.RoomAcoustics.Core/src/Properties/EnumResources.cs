using System;

namespace TordeZo.RoomAcoustics.Core.Properties
{
    public static class EnumResources
    {
        /// <summary>
        /// The text of the resource Enum_&lt;Type&gt;_&lt;Member&gt;, or the member name where
        /// there is none.
        /// </summary>
        public static string GetValue(Enum value)
        {
            return Resources.ResourceManager.GetString($"Enum_{value.GetType().Name}_{value}", Resources.Culture) ?? value.ToString();
        }
    }
}
