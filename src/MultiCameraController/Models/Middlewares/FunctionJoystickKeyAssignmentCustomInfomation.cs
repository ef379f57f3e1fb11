/*
 * Serializable data-contract record that pairs a joystick device type with an ordered list of
 * function-to-key assignments and compares by value. Two instances are equal only when their
 * device types match and their lists hold equal assignments in the same order.
 */
using System.Runtime.Serialization;
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Middlewares;

[DataContract]
public class FunctionJoystickKeyAssignmentCustomInfomation
{
    [DataMember]
    public JoystickKeyAssignmentDeviceType DeviceType { get; set; }

    [DataMember]
    public List<FunctionJoystickKeyAssignmentInfomation> JoystickKeyAssignment { get; set; } = new();

    public override bool Equals(object? obj)
    {
        if (obj is FunctionJoystickKeyAssignmentCustomInfomation info)
        {
            if (info.DeviceType == DeviceType &&
                info.JoystickKeyAssignment.Count == JoystickKeyAssignment.Count)
            {
                // Pairs each element with its index and compares it to this list's element at that
                // index, so [A,B] against [B,A] is false; two empty lists are equal.
                return info.JoystickKeyAssignment.Select((assignment, index) => (assignment, index)).All(item => item.assignment.Equals(JoystickKeyAssignment[item.index]));
            }
        }
        else
        {
            // Objects of any other type fall back to reference equality.
            return base.Equals(obj);
        }

        return false;
    }

    public override int GetHashCode() => DeviceType.GetHashCode() + JoystickKeyAssignment.GetHashCode();
}
