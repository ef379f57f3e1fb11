/*
 * Serializable data-contract entry for one camera in a group, holding its MAC, its order and a
 * focus-guide support flag.
 */
using System.Runtime.Serialization;

namespace MultiCameraController.Models.Middlewares;

[DataContract]
public class GroupCameraInformation
{
    [DataMember]
    public string MacAddress { get; set; } = string.Empty;

    /// <summary>
    /// Starts at -1 until set.
    /// </summary>
    [DataMember]
    public int Order { get; set; } = -1;

    [DataMember]
    public bool IsSupportFocusGuide { get; set; }

    public override bool Equals(object? obj)
    {
        if (obj is GroupCameraInformation targetInfo)
        {
            // IsSupportFocusGuide takes no part in equality, so two entries that differ only in it
            // are equal.
            return targetInfo.MacAddress == MacAddress && targetInfo.Order == Order;
        }

        return base.Equals(obj);
    }

    public override int GetHashCode() => MacAddress.GetHashCode() + Order.GetHashCode();
}
