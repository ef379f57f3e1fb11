/*
 * Redux action whose only payload is a System.Net HttpStatusCode, with no camera identifier.
 */
using System.Net;
using Redux;

namespace MultiCameraController.Actions
{
    public class RequestFailureAction : IAction
    {
        public HttpStatusCode StatusCode { get; set; }
    }
}
