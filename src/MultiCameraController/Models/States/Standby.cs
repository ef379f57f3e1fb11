/*
 * Holds a camera's standby status, covering idle, standby, the transitions between them and an
 * unconnected state. StandbyStatus defaults to Idle, the enum's first value.
 */
namespace MultiCameraController.Models.States
{
    public class Standby
    {
        public Status StandbyStatus { get; set; }

        /// <summary>
        /// Standbyステータス
        /// </summary>
        public enum Status
        {
            Idle,              // 待機
            SwitchStandby,     // スタンバイ移行中
            Standby,           // スタンバイ状態
            SwitchIdle,        // 起動移行中
            Unconnected,       // 通信未確立
        }
    }
}
