/*
 * Lists the states of fetching video; Blank is the zero value, so unset fields read Blank.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 映像取得の状態
    /// </summary>
    public enum FetchState
    {
        Blank,
        Connecting,
        Fetching,
        Fetched,
        Restored,
        Unconnected,
        Standby,
        SwitchStandby,
        SwitchIdle
    }
}
