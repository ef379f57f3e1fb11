/*
 * Declares lens status actions for one camera: mount state, lens name, and focus, iris and zoom
 * switch states. Each sets its MAC address and value in the constructor and exposes them through
 * private setters, so an action keeps the values it was built with.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    // Lens装着状況更新
    public class LensMountStatusUpdatedAction : Redux.IAction
    {
        /// <summary>
        /// Takes mount as a plain bool, while the focus, iris and zoom actions below take switch
        /// enum values.
        /// </summary>
        public LensMountStatusUpdatedAction(string mac, bool mount)
        {
            MacAddress = mac;
            IsLensMounting = mount;
        }
        public string MacAddress { get; private set; }
        public bool IsLensMounting { get; private set; }
    }

    // レンズ名更新
    public class LensNameUpdatedAction : Redux.IAction
    {
        /// <summary>
        /// The name string is stored as given; null or empty is not rejected.
        /// </summary>
        public LensNameUpdatedAction(string mac, string name)
        {
            MacAddress = mac;
            LensName = name;
        }
        public string MacAddress { get; private set; }
        public string LensName { get; private set; }
    }

    // Focus状態更新
    public class LensFocusStatusUpdatedAction : Redux.IAction
    {
        public LensFocusStatusUpdatedAction(string mac, LensFocusSwitch status)
        {
            MacAddress = mac;
            LensFocusStatus = status;
        }
        public string MacAddress { get; private set; }
        public LensFocusSwitch LensFocusStatus { get; private set; }
    }

    // Iris状態更新
    public class LensIrisStatusUpdatedAction : Redux.IAction
    {
        public LensIrisStatusUpdatedAction(string mac, LensIrisSwitch status)
        {
            MacAddress = mac;
            LensIrisStatus = status;
        }
        public string MacAddress { get; private set; }
        public LensIrisSwitch LensIrisStatus { get; private set; }
    }

    // Zoom状態更新
    public class LensZoomStatusUpdatedAction : Redux.IAction
    {
        public LensZoomStatusUpdatedAction(string mac, LensZoomSwitch status)
        {
            MacAddress = mac;
            LensZoomStatus = status;
        }
        public string MacAddress { get; private set; }
        public LensZoomSwitch LensZoomStatus { get; private set; }
    }
}
