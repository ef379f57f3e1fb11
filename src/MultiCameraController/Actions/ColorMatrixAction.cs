/*
 * Declares gamma, color space and look-file-use update actions for one camera. Each takes all its
 * values in the constructor and exposes them through private setters, so they cannot be reassigned
 * after the action is built.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    // Update Gamma
    public class GammaUpdatedAction : Redux.IAction
    {
        /// <summary>
        /// Stores both arguments without checks; a null mac or gamma is kept as given.
        /// </summary>
        public GammaUpdatedAction(string mac, Gamma gamma)
        {
            MacAddress = mac;
            Gamma = gamma;
        }
        public string MacAddress { get; private set; }
        public Gamma Gamma { get; private set; }
    }

    // Update ColorSpace
    public class ColorSpaceUpdatedAction : Redux.IAction
    {
        public ColorSpaceUpdatedAction(string mac, ColorSpace colorSpace)
        {
            MacAddress = mac;
            ColorSpace = colorSpace;
        }
        public string MacAddress { get; private set; }
        public ColorSpace ColorSpace { get; private set; }
    }

    // Update LookFileUse
    public class IsUsingLookFileUpdatedAction : Redux.IAction
    {
        public IsUsingLookFileUpdatedAction(string mac, bool look)
        {
            MacAddress = mac;
            IsUsingLookFile = look;
        }
        public string MacAddress { get; private set; }
        public bool IsUsingLookFile { get; private set; }
    }
}
