/*
 * Redux action pairing a camera MAC address with an integer Min and Max.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class AssignButtonUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Min { get; set; }
        public int Max { get; set; }
    }
}
