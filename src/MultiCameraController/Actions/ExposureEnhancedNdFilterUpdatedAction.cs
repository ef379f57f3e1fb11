/*
 * Redux action carrying an integer EnhancedNdFilter together with a CanUseEnhancedNdFilter bool
 * for one camera.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureEnhancedNdFilterUpdatedAction : IAction
    {

        public string MacAddress { get; set; }
        public int EnhancedNdFilter { get; set; }
        public bool CanUseEnhancedNdFilter { get; set; }
    }
}
