/*
 * Serializable data-contract record that maps one joystick controller function to one joystick
 * input value, with value equality on both fields.
 */
using System.Runtime.Serialization;
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Middlewares;

[DataContract]
public class FunctionJoystickKeyAssignmentInfomation
{
    [DataMember]
    public JoystickControllerFunction Function { get; set; }


    /// <summary>
    /// Defaults to None, so a new assignment has no input bound.
    /// </summary>
    [DataMember]
    public JoystickControllerValue Key { get; set; } = JoystickControllerValue.None;

    public override bool Equals(object? obj)
    {
        if (obj is FunctionJoystickKeyAssignmentInfomation info)
        {
            return info.Function == Function &&
                   info.Key == Key;
        }
        
        // Objects of other types fall back to reference equality.
        return base.Equals(obj);
    }

    /// <summary>
    /// Sums the two field hashes so that equal instances hash alike.
    /// </summary>
    public override int GetHashCode() => Function.GetHashCode() + Key.GetHashCode();
}
