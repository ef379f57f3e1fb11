/*
 * Lists tally lamp states; Off is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// タリーランプの状態
    /// </summary>
    public enum TallyLampState
    {
        Off,
        Preview,
        Program,
        PreviewProgram
    }
}
