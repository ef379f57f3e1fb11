/*
 * Data contract holding a user's control preferences. It keeps forward-direction flags for button
 * and joystick pan, tilt, zoom and PTZ speed, plus the joystick key-assignment device type and
 * custom-button flag. It also holds three key-assignment lists, and every member is marked for
 * data-contract serialization.
 */
using MultiCameraController.Models.States;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    [DataContract]
    public class UserConfig
    {
        /// <summary>
        /// Direction flags start as true, so a newly constructed config has every axis set to
        /// forward.
        /// </summary>
        [DataMember]
        public bool IsButtonPanDirectionForward { get; set; } = true;
        [DataMember]
        public bool IsButtonTiltDirectionForward { get; set; } = true;
        [DataMember]
        public bool IsJoystickPanDirectionForward { get; set; } = true;
        [DataMember]
        public bool IsJoystickTiltDirectionForward { get; set; } = true;
        [DataMember]
        public bool IsJoystickZoomDirectionForward { get; set; } = true;
        [DataMember]
        public bool IsJoystickPtzSpeedDirectionForward { get; set; } = true;

        [DataMember]
        public JoystickKeyAssignmentDeviceType JoystickKeyAssignmentSelectedDeviceType { get; set; }

        [DataMember]
        public bool JoystickKeyAssignmentIsButtonCustom { get; set; }

        /// <summary>
        /// The assignment lists start empty rather than null, so a new instance can be appended to
        /// directly.
        /// </summary>
        [DataMember]
        public List<FunctionKeyAssignmentInfomation> KeyAssignment { get; set; } = [];

        [DataMember]
        public List<FunctionJoystickKeyAssignmentInfomation> JoystickKeyAssignment { get; set; } = [];

        [DataMember]
        public List<FunctionJoystickKeyAssignmentCustomInfomation> JoystickKeyAssignmentCustomList { get; set; } = [];
    }
}
