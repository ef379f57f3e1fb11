/*
 * Action pairing a camera MAC address with a loop number that the setter keeps within 1 to 3.
 */
using Redux;
namespace MultiCameraController.Actions
{    
    public class SelectLoopNumberChangedAction : IAction
    {
        public string MacAddress { get; set; } = string.Empty;
        private int _number = 1;
        /// <summary>
        /// 1～3のループ番号
        /// </summary>
        public int Number
        {
            get { return _number; }
            // Any value outside 1 to 3 becomes 1, so 5 or 0 give 1 while 3 stays 3.
            set
            {
                // 1～3
                _number = value > 0 && value < 4 ? value : 1;
            }
        }
    }
}
