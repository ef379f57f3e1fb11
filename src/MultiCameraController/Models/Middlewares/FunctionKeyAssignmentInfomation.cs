/*
 * Serializable data-contract record that binds a controller function to a WPF keyboard key plus
 * modifier keys, compared by value on all three fields.
 */
using System.Runtime.Serialization;
using System.Windows.Input;
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Middlewares;

[DataContract]
public class FunctionKeyAssignmentInfomation
{
    [DataMember]
    public ControllerFunction Function { get; set; }

    [DataMember]
    public Key Key { get; set; }

    /// <summary>
    /// ModifierKeys is a flags enum, so a combination such as Control|Shift is a single value and
    /// must match exactly for equality.
    /// </summary>
    [DataMember]
    public ModifierKeys ModifierKeys { get; set; }

    public override bool Equals(object? obj)
    {
        if (obj is FunctionKeyAssignmentInfomation info)
        {
            return info.Function == Function &&
                   info.Key      == Key &&
                   info.ModifierKeys == ModifierKeys;
        }
        
        // Objects of other types fall back to reference equality.
        return base.Equals(obj);
    }

    /// <summary>
    /// Summed hashes keep equal instances hashing alike; different combinations may still collide.
    /// </summary>
    public override int GetHashCode() => Function.GetHashCode() + Key.GetHashCode() + ModifierKeys.GetHashCode();
}
