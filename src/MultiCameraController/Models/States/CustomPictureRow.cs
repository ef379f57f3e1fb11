/*
 * One custom picture entry: a number, a name starting empty, a protect mode and whether protection
 * can be used.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カスタムピクチャーの1行
    /// </summary>
    public class CustomPictureRow
    {
        public int Number { get; set; }

        public string Name { get; set; } = string.Empty;

        public CustomPictureProtectMode Protect { get; set; }

        public bool CanUseProtect { get; set; }
    }
}
