/*
 * Records which on-screen display menu type is current and which menu types exist. It also keeps
 * int-keyed on/off states for the displayed OSD and the on/off choices per key.
 */
using Prism.Mvvm;

namespace MultiCameraController.Models.States
{
    public class OSD : IEquatable<OSD>
    {
        /// <summary>
        /// 表示中のOSD画面を保持するリスト情報
        /// </summary>
        public enum MenuType
        {
            None,
            Menu,
            CustomPicture,
            Func,
        }

        public MenuType CurrentOSDMenuType { get; set; }

        public List<MenuType> OSDMenuTypeList { get; set; } = [];

        /// <summary>
        /// 現在画面上に表示しているOSD情報を保持
        /// </summary>
        public enum OnScreen
        {
            Off,
            On,
        }

        public Dictionary<int, OnScreen> CurrentOSDList { get; set; } = [];

        public Dictionary<int, List<OnScreen>> OutputOnScreenList { get; set; } = [];

        /// <summary>
        /// Forwards to the typed Equals through an as-cast, so any object that is not an OSD
        /// compares unequal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return Equals(obj as OSD);
        }

        /// <summary>
        /// Only the current menu type and OSDMenuTypeList are compared. CurrentOSDList and
        /// OutputOnScreenList take no part in equality.
        /// </summary>
        public bool Equals(OSD? other)
        {
            return other != null &&
                   CurrentOSDMenuType == other.CurrentOSDMenuType &&
                   OSDMenuTypeList.Equals(other.OSDMenuTypeList);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(CurrentOSDMenuType, OSDMenuTypeList, CurrentOSDList);
        }
    }
}
