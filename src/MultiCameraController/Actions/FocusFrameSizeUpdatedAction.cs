/*
 * Redux action giving a camera's focus frame Width and Height as integers.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusFrameSizeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
