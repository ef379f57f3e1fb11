/*
 * Defines the MessagePack form of camera metadata: a version, two time strings, and lists of
 * detections and focus-guide entries, each with a pixel rectangle. Every member is mapped by a
 * string key, so the serialized form is a map keyed by these short names rather than a positional
 * array. Changing a Key value changes which field in the received data a property binds to.
 * MetaDataMiddleware converts this model into the app's MetaData state.
 */
using MessagePack;

namespace MultiCameraController.Models.Middlewares
{
    [MessagePackObject]
    public class MetaDataMessagePack
    {
        [Key("version")]
        public string Version { get; set; }

        [Key("timestamp")]
        public string TimeStamp { get; set; }

        [Key("realtime")]
        public string RealTime { get; set; }

        /// <summary>
        /// Left null when the key is absent, and the middleware's converter carries that null
        /// through with null-propagation.
        /// </summary>
        [Key("detect")]
        public List<Detect> DetectObjects { get; set; }

        [Key("fguide")]
        public List<FGuide> FGuideObjects { get; set; }

        [MessagePackObject]
        public class Detect
        {
            [Key("type")]
            public string Type { get; set; }

            /// <summary>
            /// Same rectangle type as FGuide uses, with x, y, width and height as integers.
            /// </summary>
            [Key("pos")]
            public Position Position { get; set; }

            [Key("main")]
            public bool IsMainTarget { get; set; }

            [Key("track")]
            public bool IsTracking { get; set; }

            /// <summary>
            /// Optional; the converter turns a null Disp into a null display setting.
            /// </summary>
            [Key("disp")]
            public Disp Disp { get; set; }
        }

        [MessagePackObject]
        public class Position
        {
            [Key("x")]
            public int XPosition { get; set; }

            [Key("y")]
            public int YPosition { get; set; }

            [Key("w")]
            public int Width { get; set; }

            [Key("h")]
            public int Height { get; set; }
        }

        [MessagePackObject]
        public class FGuide
        {
            [Key("status")]
            public bool Status { get; set; }

            [Key("pos")]
            public Position Position { get; set; }

            /// <summary>
            /// Kept as an int here and turned into a level by
            /// MetaData.ConvertStringToDirectionLevel during conversion.
            /// </summary>
            [Key("level")]
            public int Level { get; set; }

            [Key("angle")]
            public int Angle { get; set; }

            /// <summary>
            /// Kept as text and converted by MetaData.ConvertStringToPintDirection during
            /// conversion.
            /// </summary>
            [Key("dir")]
            public string Dir { get; set; }
        }

        [MessagePackObject]
        public class Disp
        {
            [Key("frame")]
            public bool Frame { get; set; }

            [Key("arrow")]
            public bool Arrow { get; set; }
        }
    }
}
