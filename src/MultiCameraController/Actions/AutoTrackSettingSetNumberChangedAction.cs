/*
 * Action carrying a setting set number, which Num always keeps between 1 and 3.
 */
using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// セッティングセット更新アクション 
    /// </summary>
    public class AutoTrackSettingSetNumberChangedAction: IAction
    {
        private int _num = 1;
        /// <summary>
        /// 番号
        /// </summary>
        public int Num
        {
            get { return _num; }
            // Out-of-range input falls back to 1, so 0, 4 or -2 become 1 while 2 stays 2.
            set
            {
                // 1～3
                _num = value > 0 && value < 4 ? value : 1;
            }
        }
    }
}
