/*
 * Holds a snapshot of one joystick's input: 128 button flags, six axis and rotation values, a
 * slider and a point-of-view hat angle. GetPovDirection turns the hat angle into
 * up/down/left/right flags. It splits the circle into eight 45-degree sectors centred on the four
 * compass and four diagonal directions, so a diagonal sets two flags.
 */
using System.Numerics;

namespace MultiCameraController.Models.States
{
    public class JoystickControllerState
    {
        /// <summary>
        /// ボタン状態取得/設定
        /// </summary>
        public bool[] Buttons { get; set; } = new bool[ButtonsCount];

        /// <summary>
        /// Buttons配列のサイズ
        /// </summary>
        public static int ButtonsCount { get; } = 128;

        /// <summary>
        /// X軸座標
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// Y軸座標
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// Zアクシス
        /// </summary>
        public int Z { get; set; }

        /// <summary>
        /// X回転制御
        /// </summary>
        public int RotationX { get; set; }

        /// <summary>
        /// Y回転制御
        /// </summary>
        public int RotationY { get; set; }

        /// <summary>
        /// Z回転制御
        /// </summary>
        public int RotationZ { get; set; }

        /// <summary>
        /// スライダー
        /// </summary>
        public int Slider { get; set; }

        public int PointOfView { get; set; } = -1; // 角度(0.01 degrees)、POVが中央の場合は -1

        /// <summary>
        /// POV(ハットスイッチ)の方向を確認
        /// </summary>
        /// <returns>Up/Down/Left/Right</returns>
        public (bool Up, bool Down, bool Left, bool Right) GetPovDirection()
        {
            bool up = false;
            bool down = false;
            bool left = false;
            bool right = false;

            int angle = this.PointOfView;
            // 2250 hundredths of a degree is 22.5 degrees, half of a 45-degree sector. Each branch
            // takes the angles up to 22.5 degrees past its own direction.
            const int threshold = 2250;
            // -1 (centred) and any other negative angle skip every check and return all four flags
            // false.
            if (angle >= 0)
            {
                // Up wraps across zero: angles above 33750 or at most 2250 count as straight up,
                // for example 35000 or 1000. Angles of 36000 or more also land here.
                if (((36000 - threshold) < angle) || (angle <= threshold))
                {
                    up = true;
                }
                else
                if (angle <= (4500 + threshold))
                {
                    // Reached only for angles above 2250, so this covers 2251 to 6750. For
                    // example, 4500 sets both up and right.
                    up = true;
                    right = true;
                }
                else
                if (angle <= (9000 + threshold))
                {
                    // Covers 6751 to 11250; 9000 gives right alone.
                    right = true;
                }
                else
                if (angle <= (13500 + threshold))
                {
                    right = true;
                    down = true;
                }
                else
                if (angle <= (18000 + threshold))
                {
                    down = true;
                }
                else
                if (angle <= (22500 + threshold))
                {
                    down = true;
                    left = true;
                }
                else
                if (angle <= (27000 + threshold))
                {
                    left = true;
                }
                else
                if (angle <= (31500 + threshold))
                {
                    left = true;
                    up = true;
                }
            }

            return new(up, down, left, right);
        }
    }
}
