using Newtonsoft.Json;
using TordeZo.RoomAcoustics.Core.Mvvm;
using TordeZo.RoomAcoustics.Core.Properties;

namespace TordeZo.RoomAcoustics.Core
{
    /// <summary>
    /// The name the user gives a group; saved with the project settings.
    /// </summary>
    public class GroupNickname : BindableBase
    {
        private string _nickname;

        public Group Group { get; }

        public string Nickname
        {
            get => _nickname;
            set => SetProperty(ref _nickname, value);
        }

        [JsonIgnore]
        public string Description => EnumResources.GetValue(Group);

        public GroupNickname(Group group, string nickname)
        {
            Group = group;
            _nickname = nickname;
        }
    }

    public static class Groups
    {
        /// <summary>
        /// The groups that carry a nickname.
        /// </summary>
        public static readonly Group[] Mapped = { Group.T1, Group.T2, Group.L1, Group.L2, Group.DeltaL };
    }
}
