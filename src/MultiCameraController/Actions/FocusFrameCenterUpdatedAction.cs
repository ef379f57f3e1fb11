/*
 * Redux action giving a camera's focus frame center as integer XPos and YPos.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusFrameCenterUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int XPos { get; set; }
        public int YPos { get; set; }
    }
}
