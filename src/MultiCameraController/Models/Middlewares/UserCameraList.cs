/*
 * Data contract for one user's saved camera list: the user name plus lists of candidates, order
 * numbers, protocol types and image areas, each marked for data-contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    [DataContract]
    public class UserCameraList
    {
        [DataMember]
        public string UserName { get; set; }


        [DataMember]
        public List<string> CandidateList { get; set; }

        [DataMember]
        public List<int> OrderList { get; set; }

        [DataMember]
        public List<string> ProtocolType { get; set; }

        [DataMember]
        public List<string> ImageAreaList { get; set; }
    }
}
