using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using OxyPlot;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// The group a measurement or a result belongs to (T1, T2, L1, ...), with its colour and its
    /// display name from the project's mapping.
    /// </summary>
    public class Block
    {
        private static readonly Dictionary<Group, OxyColor> Colors = new Dictionary<Group, OxyColor>
        {
            { Group.T1, OxyColors.Blue },
            { Group.L1, OxyColors.Blue },
            { Group.T2, OxyColors.Red },
            { Group.L2, OxyColors.Red },
            { Group.DeltaL, OxyColors.DarkOrange },
            { Group.Pred, OxyColors.Green },
            { Group.Sum, OxyColors.Green },
            { Group.Corr, OxyColors.Green },
            { Group.D, OxyColors.Green },
            { Group.Result, OxyColors.Green },
            { Group.EquivalentAbsorptionArea, OxyColors.Green },
            { Group.AlphaS, OxyColors.Green },
            { Group.AlphaSab, OxyColors.Green },
            { Group.AlphaP, OxyColors.DarkOrange }
        };

        /// <summary>
        /// Names of the sound absorption groups, plain and with the subscript markup.
        /// </summary>
        private static readonly Dictionary<Group, string> Subscripts = new Dictionary<Group, string>
        {
            { Group.EquivalentAbsorptionArea, "A_{T}" },
            { Group.AlphaS, "α_{s}" },
            { Group.AlphaSab, "α_{Sab}" },
            { Group.AlphaP, "α_{p}" }
        };

        public Group Group { get; }

        public int Position { get; }

        public OxyColor Color => Colors.TryGetValue(Group, out var color) ? color : OxyColors.Gray;

        public Block(Group group, int position = 0)
        {
            Group = group;
            Position = position;
        }

        /// <summary>
        /// The group whose nickname the file name holds; a name without one is not assigned.
        /// </summary>
        public Block(bool isRt60, string filename, Mapping mapping)
        {
            var groups = isRt60 ? new[] { Group.T1, Group.T2 } : new[] { Group.L1, Group.L2 };
            // The nickname must stand as a word of its own, so "T2" is not found in "T20".
            Group = groups.FirstOrDefault(g => IsWordOf(mapping.GetNickname(g), filename));
        }

        private static bool IsWordOf(string nickname, string filename)
        {
            return !string.IsNullOrEmpty(nickname) && filename != null
                && Regex.IsMatch(filename, $"(?<![A-Za-z0-9]){Regex.Escape(nickname)}(?![A-Za-z0-9])");
        }

        public string GetName(Mapping mapping)
        {
            return Subscripts.TryGetValue(Group, out var name) ? name.Replace("_{", string.Empty).Replace("}", string.Empty) : mapping.GetNickname(Group);
        }

        public string GetNameWithSubscript(Mapping mapping)
        {
            return Subscripts.TryGetValue(Group, out var name) ? name : mapping.GetNickname(Group);
        }
    }

    public static class Blocks
    {
        /// <summary>
        /// The blocks the user may assign measurements to in the current project.
        /// </summary>
        public static Block[] Assignable { get; set; } = new Block[0];

        /// <summary>
        /// Reverberation families take T1 and T2, spectrum families L1 and L2. T1 stays
        /// assignable in a room simulation, where it is the measured state that the prediction is
        /// compared with.
        /// </summary>
        public static Block[] GetAssignable(StandardFamily family, PredBasedOn predBasedOn)
        {
            return family.GetMeasurementFunction() == MeasurementFunction.RT60
                ? new[] { new Block(Group.T1), new Block(Group.T2) }
                : new[] { new Block(Group.L1), new Block(Group.L2) };
        }
    }
}
