/*
 * Holds two Redux actions for one camera: one carries a single string value, the other a list of
 * strings that defaults to null.
 */
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class ExposureBaseIsoValueUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
    }

    public class ExposureBaseIsoListUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public List<string> Value { get; set; }
    }
}
