/*
 * Sets IsActive to true on every given target when constructed and to false on each of them in
 * Dispose, so a using block marks them active for its duration.
 */
using Prism;

namespace MultiCameraController.Interactions
{
    /// <summary>
    /// 範囲の間だけ対象(コマンド等)を実行中(IsActive)にする
    /// </summary>
    public class ScopedIsActive : IDisposable
    {
        private readonly IActiveAware[] _targets;

        /// <summary>
        /// 対象を実行中にする
        /// </summary>
        /// <param name="targets">対象</param>
        public ScopedIsActive(params IActiveAware[] targets)
        {
            _targets = targets;
            foreach (var target in _targets)
            {
                target.IsActive = true;
            }
        }

        /// <summary>
        /// 対象の実行中を解除する
        /// </summary>
        public void Dispose()
        {
            foreach (var target in _targets)
            {
                // Clears the flag unconditionally, even if another scope still covers the same
                // target.
                target.IsActive = false;
            }
        }
    }
}
