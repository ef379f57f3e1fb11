/*
 * Declares the payload classes that the program dispatches as Redux actions for camera
 * disconnects, info requests, login, restored profiles and settings, joystick input, and config
 * load, import and export. Each class only carries data through public auto-properties and has no
 * methods, so its type and property values are all it passes on. Classes with no properties signal
 * an event by their type alone. UserConfigRestoredAction holds the same properties as
 * KeyAssignmentRestoredAction, JoystickKeyAssignmentRestoredAction and PTDirectionRestoredAction
 * together.
 */
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models;
using MultiCameraController.Models.States;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// Implements IStopMetaDataStreamAction instead of Redux.IAction directly, so any code that
    /// tests for that interface also matches this action; MacAddress is its only payload.
    /// </summary>
    public class CameraDisconnectedAction : IStopMetaDataStreamAction
    {
        public string MacAddress { get; set; }
    }

    public class GetInfoAction : Redux.IAction
    {
        /// <summary>
        /// Starts as an empty array, so an action built without parameters can be iterated with
        /// zero passes; it is null only if a caller assigns null.
        /// </summary>
        public string[] Parameters { get; set; } = new string[] { };
    }

    public class ServerLoginAction : Redux.IAction
    {
    }

    public class UserProfileRestoredAction : Redux.IAction
    {
        /// <summary>
        /// Neither list has an initializer, so both stay null until the creator sets them.
        /// </summary>
        public List<Camera> CameraList { get; set; }

        public List<Group> GroupList { get; set; }
    }

    public class ApplicationConfigRestoredAction : Redux.IAction
    {
        public ImageDisplayType DisplayType { get; set; }

        public bool IsFullScreen { get; set; }

        public int UserConfigId { get; set; }

        public int GroupId { get; set; }

        public double ZSpeedPercentage { get; set; }

        public ListSortInfomation CameraManagementListSort { get; set; }

        public CameraOperationVisibility CameraOperationVisivility { get; set; }

        public bool CameraOperationAreaVisibility { get; set; }

        public bool CameraListAreaVisibility { get; set; }

        public PresetShotMode ShotMode { get; set; }

        /// <summary>
        /// These defaults apply whenever an object initializer leaves the property out; for example
        /// new ApplicationConfigRestoredAction { IsFullScreen = true } still has PtSpeed 3,
        /// ShotTime 2000, ShotSpeed 100 and SpeedMode On.
        /// </summary>
        public int PtSpeed { get; set; } = 3;

        public int ShotTime { get; set; } = 2000;

        public int ShotSpeed { get; set; } = 100;

        public PresetActive SpeedMode { get; set; } = PresetActive.On;

        /// <summary>
        /// The three flags from here down default to true, unlike the earlier bool properties,
        /// which default to false.
        /// </summary>
        public bool IsUpdateThumbnailImage { get; set; } = true;

        public bool IsVisiblePowerCondition { get; set; } = true;

        public bool IsVisibleAudioLevelCondition { get; set; } = true;
    }

    public class JoystickPtOperationAction : Redux.IAction
    {
        /// <summary>
        /// PtParameters travels alongside the raw PanValue, TiltValue and SliderValue integers;
        /// nothing in this class checks or limits their range.
        /// </summary>
        public PtParameters PtParameters { get; set; }

        public int PanValue { get; set; }

        public int TiltValue { get; set; }

        public int SliderValue { get; set; }
    }

    public class JoystickZoomOperationAction : Redux.IAction
    {
        public ZoomParameter ZoomParameter { get; set; }

        public int ZoomValue { get; set; }

        public int SliderValue { get; set; }
    }

    /// <summary>
    /// Has no properties; the left and right camera select actions differ only by their type.
    /// </summary>
    public class JoystickLeftCameraSelectOperationAction : Redux.IAction
    {
    }

    public class JoystickRightCameraSelectOperationAction : Redux.IAction
    {
    }

    /// <summary>
    /// Holds the same properties, under the same names, as KeyAssignmentRestoredAction,
    /// JoystickKeyAssignmentRestoredAction and PTDirectionRestoredAction combined, so one instance
    /// carries all of those values at once.
    /// </summary>
    public class UserConfigRestoredAction : Redux.IAction
    {
        public bool IsButtonPanDirectionForward { get; set; }

        public bool IsButtonTiltDirectionForward { get; set; }

        public bool IsJoystickPanDirectionForward { get; set; }

        public bool IsJoystickTiltDirectionForward { get; set; }

        public bool IsJoystickZoomDirectionForward { get; set; }

        public bool IsJoystickPtzSpeedDirectionForward { get; set; }

        public List<FunctionKeyAssignment> KeyAssignmentList { get; set; }

        public List<FunctionJoystickKeyAssignment> JoystickKeyAssignmentList { get; set; }

        public List<FunctionJoystickKeyAssignmentCustom> JoystickKeyAssignmentCustomList
        {
            get;
            set;
        }

        public JoystickKeyAssignmentDeviceType JoystickKeyAssignmentSelectedDeviceType
        {
            get;
            set;
        }

        public bool JoystickKeyAssignmentIsButtonCustom
        {
            get;
            set;
        }
    }

    public class KeyAssignmentRestoredAction : Redux.IAction
    {
        public List<FunctionKeyAssignment> KeyAssignmentList { get; set; }
    }

    public class JoystickKeyAssignmentRestoredAction : Redux.IAction
    {
        public List<FunctionJoystickKeyAssignment> JoystickKeyAssignmentList { get; set; }

        public List<FunctionJoystickKeyAssignmentCustom> JoystickKeyAssignmentCustomList { get; set; }

        public JoystickKeyAssignmentDeviceType JoystickKeyAssignmentSelectedDeviceType { get; set; }
        public bool JoystickKeyAssignmentIsButtonCustom { get; set; }
    }

    public class PTDirectionRestoredAction : Redux.IAction
    {
        public bool IsButtonPanDirectionForward { get; set; }

        public bool IsButtonTiltDirectionForward { get; set; }

        public bool IsJoystickPanDirectionForward { get; set; }

        public bool IsJoystickTiltDirectionForward { get; set; }

        public bool IsJoystickZoomDirectionForward { get; set; }

        public bool IsJoystickPtzSpeedDirectionForward { get; set; }
    }

    public class ExportFileSuccessAction : Redux.IAction
    {
    }

    /// <summary>
    /// Each Does flag marks whether a section was loaded, but only the camera list, user config and
    /// application config have a payload property here; the key assignment, joystick key assignment
    /// and PT direction flags have no data field of their own.
    /// </summary>
    public class LoadConfigSuccessAction : Redux.IAction
    {
        public bool DoesLoadCameraList { get; set; }

        public bool DoesLoadUserConfig { get; set; }

        public bool DoesLoadKeyAssignment { get; set; }

        public bool DoesLoadJoystickKeyAssignment { get; set; }

        public bool DoesLoadPTDirection { get; set; }

        public bool DoesLoadApplicationConfig { get; set; }

        public CameraList LoadedCameraList { get; set; }

        public UserConfig LoadedUserConfig { get; set; }

        public ApplicationConfig LoadedApplicationConfig { get; set; }
    }

    public class ImportConfigSuccessAction : Redux.IAction
    {
    }

    public class PtzStopRequestSentAction : Redux.IAction
    {
    }
}
