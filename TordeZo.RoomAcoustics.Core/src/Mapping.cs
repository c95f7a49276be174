/*
 * Keeps a user-editable nickname for each measurement group. It is seeded with one entry per
 * Groups.Mapped group, labelled with the group's enum name, and later nicknames are merged in from
 * another mapping. Measurements read labels from it through GetNickname.
 */
using System.Collections.Generic;
using System.Linq;
using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.Core
{
    public class Mapping
    {
        private List<GroupNickname> _list = new List<GroupNickname>();

        public List<GroupNickname> List
        {
            get => _list;
            set => _list = value;
        }

        public static Mapping CreateDefault()
        {
            var mapping = new Mapping();
            foreach (var group in Groups.Mapped)
            {
                var gn = new GroupNickname(group, group.ToString());
                mapping.List.Add(gn);
            }

            return mapping;
        }

        /// <summary>
        /// Null resets the list to defaults. Otherwise only nicknames of groups already in this
        /// list are overwritten: groups found only in the source are ignored, and entries absent
        /// from the source keep their nickname. With duplicate groups, only the first match here is
        /// updated.
        /// </summary>
        public void CopyFrom(Mapping mapping)
        {
            if (mapping == null)
            {
                List.Clear();
                List.AddRange(CreateDefault().List);
                return;
            }
            foreach (var groupNickname in mapping.List)
            {
                var found = List.FirstOrDefault(x => x.Group == groupNickname.Group);
                if (found != null)
                {
                    found.Nickname = groupNickname.Nickname;
                }
            }
        }

        /// <summary>
        /// Pred, Sum, Corr, D and Result always get their fixed resource text, whatever the list
        /// says. Any other group gets the first matching nickname, falling back to the enum name
        /// when the group has no entry.
        /// </summary>
        public string GetNickname(Group group)
        {
            if (group == Group.Pred) return Resources.Body_Pred;
            if (group == Group.Sum) return Resources.Body_Sum;
            if (group == Group.Corr) return Resources.Body_Corr;
            if (group == Group.D) return Resources.Body_D;
            if (group == Group.Result) return Resources.Body_Result;

            var gn = List.FirstOrDefault(x => x.Group == group);
            if (gn != null)
            {
                return gn.Nickname;
            }

            return group.ToString();
        }
    }
}
