/*
 * Holds the image list and the message-area message. Each sits in a DetectChanged wrapper created
 * with an empty entity, so neither starts null.
 */
namespace MultiCameraController.Models.States
{
    public class VideoState
    {
        public DetectChanged<List<Video>> ImageList { get; set; }
            = new DetectChanged<List<Video>>() { Entity = new List<Video>() };

        public DetectChanged<Message> Message { get; set; }
            = new DetectChanged<Message>() { Entity = new Message() };
    }
}
