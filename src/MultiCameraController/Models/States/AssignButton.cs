/*
 * Assign button capability: a usable flag, a Min/Max range and names keyed by number, starting as
 * an empty dictionary.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// アサインボタン情報
    /// </summary>
    public class AssignButton
    {
        public bool CanUseAssignButton { get; set; }

        public int Min { get; set; }

        public int Max { get; set; }

        public Dictionary<int, string> Name { get; set; } = new Dictionary<int, string>();
    }
}
