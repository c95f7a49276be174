/*
 * Turns a room category into its display text, taken from the Resources strings, through an
 * extension method.
 */
namespace TordeZo.RoomAcoustics.Core
{
    using System;
    using Properties;

    public static class Rooms
    {
        /// <summary>
        /// The parameter is named standardFamily but holds a RoomCategory. Each of the 21 listed
        /// categories maps to exactly one resource string, so for example RoomCategory.B2 yields
        /// Resources.Enum_RoomCategory_B2.
        /// </summary>
        public static string RoomToString(this RoomCategory standardFamily)
        {
            switch (standardFamily)
            {
                // The five A categories come first, each mapped to the resource string with the
                // same suffix.
                case RoomCategory.A1:
                    return Resources.Enum_RoomCategory_A1;

                case RoomCategory.A2:
                    return Resources.Enum_RoomCategory_A2;

                case RoomCategory.A3:
                    return Resources.Enum_RoomCategory_A3;

                case RoomCategory.A4:
                    return Resources.Enum_RoomCategory_A4;

                case RoomCategory.A5:
                    return Resources.Enum_RoomCategory_A5;

                // The B categories follow the same one-to-one naming as the A group.
                case RoomCategory.B1:
                    return Resources.Enum_RoomCategory_B1;

                case RoomCategory.B2:
                    return Resources.Enum_RoomCategory_B2;

                case RoomCategory.B3:
                    return Resources.Enum_RoomCategory_B3;

                case RoomCategory.B4:
                    return Resources.Enum_RoomCategory_B4;

                case RoomCategory.B5:
                    return Resources.Enum_RoomCategory_B5;

                // From here on, the categories carry word names rather than letter-number codes,
                // but the mapping stays one-to-one.
                case RoomCategory.NT:
                    return Resources.Enum_RoomCategory_NT;

                case RoomCategory.Callcenter:
                    return Resources.Enum_RoomCategory_Callcenter;

                case RoomCategory.OfficeMulti:
                    return Resources.Enum_RoomCategory_OfficeMulti;

                case RoomCategory.OfficeOne:
                    return Resources.Enum_RoomCategory_OfficeOne;

                case RoomCategory.Edu:
                    return Resources.Enum_RoomCategory_Edu;

                case RoomCategory.Communication:
                    return Resources.Enum_RoomCategory_Communication;

                case RoomCategory.SpeechPresentation:
                    return Resources.Enum_RoomCategory_SpeechPresentation;

                case RoomCategory.Music:
                    return Resources.Enum_RoomCategory_Music;

                case RoomCategory.MusicRehearsal:
                    return Resources.Enum_RoomCategory_MusicRehearsal;

                case RoomCategory.Furnished:
                    return Resources.Enum_RoomCategory_Furnished;

                case RoomCategory.NoFurnishing:
                    return Resources.Enum_RoomCategory_NoFurnishing;

                // A value without a case throws ArgumentOutOfRangeException naming the parameter
                // and carrying the value. A new RoomCategory member therefore needs its own case
                // and resource string, or any call with that member throws instead of returning
                // text.
                default:
                    throw new ArgumentOutOfRangeException(nameof(standardFamily), standardFamily, null);
            }
        }
    }
}
