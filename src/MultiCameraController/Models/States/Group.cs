/*
 * Holds a group's id, name, selection flag and GroupCamera list, which starts empty. AllGroupId is
 * a get-only static 0, which is also GroupId's default, so a new Group matches it until its id is
 * set.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラのグループ
    /// </summary>
    public class Group
    {
        /// <summary>
        /// 全カメラを含むグループのID
        /// </summary>
        public static int AllGroupId { get; } = 0;

        public int GroupId { get; set; }

        public string GroupName { get; set; } = string.Empty;

        public bool IsSelected { get; set; }

        public List<GroupCamera> GroupCameraList { get; set; } = new List<GroupCamera>();
    }
}
