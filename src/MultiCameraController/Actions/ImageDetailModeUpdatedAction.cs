/*
 * Two Redux actions for knee settings, each pairing a nullable current value with a list of
 * allowed choices for one camera. Both lists default to null.
 */
using System.Collections.Generic;
using static MultiCameraController.Models.States.ImageDetail;
using Redux;

namespace MultiCameraController.Actions
{
    public class KneeActiveUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public KneeActive? KneeActive { get; set; }
        public List<KneeActive> KneeActiveList { get; set; }
    }

    public class KneeAutomaticUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public KneeAutomatic? KneeAutomatic { get; set; }
        public List<KneeAutomatic> KneeAutomaticList { get; set; }
    }
}
