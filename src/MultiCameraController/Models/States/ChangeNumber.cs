/*
 * Names the value the increase and decrease buttons change: color checker values or rectangle
 * widths.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 増減ボタンで変更する数値
    /// </summary>
    public enum ChangeNumber
    {
        ColorCheckerH,
        ColorCheckerV,
        ReferenceRectangleWidth,
        TargetRectangleWidth
    }
}
