// Stand-in for the instrument licence readers (the licence block of XL2 and XL3 files and the
// licensing server's answer), whose format these files do not hold. They never find a licence,
// and the server's answer is always refused, so the licence check stays in force.
using System.Data.SQLite;
using System.IO;

namespace TordeZo.RoomAcoustics
{
    internal static class Xl2Parser
    {
        internal static SBlkData Parse(BinaryReader br)
        {
            return null;
        }

        internal static SBlkData ParseWithoutLcbk(BinaryReader br)
        {
            return null;
        }

        internal static SBlkData ParseLcbk(BinaryReader br, int length)
        {
            return null;
        }
    }

    internal static class Xl3Parser
    {
        internal static SBlkData Parse(SQLiteConnection connection)
        {
            return null;
        }
    }
}
