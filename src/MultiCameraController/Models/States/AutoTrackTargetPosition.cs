namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ターゲット位置
    /// </summary>
    public class AutoTrackTargetPosition
    {
        /// <summary>
        /// X位置
        /// </summary>
        public int XPosition { get; set; }

        /// <summary>
        /// Y位置
        /// </summary>
        public int YPosition { get; set; }

        /// <summary>
        /// 指定したオブジェクトがこのインスタンスと同じ値であるかどうかを判断します。
        /// </summary>
        /// <param name="obj">比較するオブジェクト</param>
        /// <returns>指定したオブジェクトがこのインスタンスと同じ値である場合は true。それ以外の場合は false。</returns>
        public override bool Equals(object obj)
        {
            // Only another AutoTrackTargetPosition can be equal; null or any other type gives
            // false.
            if (obj is AutoTrackTargetPosition other)
            {
                return XPosition == other.XPosition && YPosition == other.YPosition;
            }
            return false;
        }

        /// <summary>
        /// このオブジェクトのハッシュ コードを返します。
        /// </summary>
        /// <returns>このオブジェクトのハッシュ コード。</returns>
        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal positions always give
            // equal hash codes.
            var hashCode = new System.HashCode();
            hashCode.Add(XPosition);
            hashCode.Add(YPosition);
            return hashCode.ToHashCode();
        }
    }
}
