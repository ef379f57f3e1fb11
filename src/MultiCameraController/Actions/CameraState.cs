/*
 * Redux action that pairs a MacAddress string with a CameraState value from the states models.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class CameraStateConfirmedAction : IAction
    {
        public string MacAddress { get; set; }
        public CameraState State { get; set; }
    }
}
