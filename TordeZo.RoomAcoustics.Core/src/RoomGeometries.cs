/*
 * Supplies the room geometries in a fixed order, as a new list on each call, so callers may change
 * it freely.
 */
namespace TordeZo.RoomAcoustics.Core
{
    using System.Collections.Generic;
    using Properties;

    public static class RoomGeometries
    {
        public static List<RoomGeometry> GetSortedRoomGeometries()
        {
            return new List<RoomGeometry>() { RoomGeometry.RectangularShape, RoomGeometry.OpenShape, RoomGeometry.Legacy };
        }
    }
}
