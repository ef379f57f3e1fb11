/*
 * Redux action carrying a MacAddress and an integer Number, which stays zero unless set.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class LastUsedLoopNoUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Number { get; set; }
    }
}
