/*
 * Serializable camera group holding an id, a name, a selection flag and its member cameras.
 * Equality and hashing use only the id, the name and the selection flag, so two groups with
 * different GroupCameras lists still compare equal.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MultiCameraController.Models.Middlewares;

namespace MultiCameraController.Models
{
    /// <summary>
    /// UserGroup
    /// </summary>
    [DataContract]
    public class CameraGroup
    {
        [DataMember]
        public int GroupId { get; set; } = -1;

        [DataMember]
        public string GroupName { get; set; } = string.Empty;

        [DataMember]
        public bool IsSelected { get; set; } = false;

        [DataMember]
        public List<GroupCameraInformation> GroupCameras { get; set; } = new();

        /// <summary>
        /// An argument that is not a CameraGroup falls back to reference equality through
        /// object.Equals.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is CameraGroup temp)
            {
                return temp.GroupId == GroupId &&
                    temp.GroupName == GroupName &&
                    temp.IsSelected == IsSelected;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return GroupId.GetHashCode() + GroupName.GetHashCode() + IsSelected.GetHashCode();
        }
    }
}
