/*
 * Carries detection metadata: detected faces, eyes or objects with their boxes and display
 * settings, and focus-guide entries with focus level, angle and arrow direction. Each nested type
 * overrides Equals and GetHashCode to compare by value. MetaData compares its two lists item by
 * item, so two instances with the same content compare equal. Static helpers map text or numeric
 * inputs into the enums and fall back to a default for anything unrecognized.
 */
using System.Windows.Controls;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// メタ情報
    /// </summary>
    public class MetaData
    {
        /// <summary>
        /// 検出物
        /// </summary>
        public List<Detect> DetectObjects { get; set; } = new ();

        /// <summary>
        /// フォーカスガイド
        /// </summary>
        public List<FGuide> FGuideObjects { get; set; } = new ();

        /// <summary>
        /// 検出物
        /// </summary>
        public class Detect
        {
            /// <summary>
            /// 検出タイプ [FACE,EYE,OBJECT]
            /// </summary>
            public DetectionType Type { get; set; }

            /// <summary>
            /// 検出枠座標
            /// </summary>
            public RectanglCoordinate RectanglCoordinate { get; set; }

            /// <summary>
            /// メインターゲットかどうか
            /// </summary>
            public bool IsMainTarget { get; set; }

            /// <summary>
            /// 追尾対象かどうか
            /// </summary>
            public bool IsTracking { get; set; }

            /// <summary>
            /// 検出物表示設定
            /// </summary>
            public MetaDetectDisp Disp { get; set; }

            /// <summary>
            /// Compares type and flags directly, and compares the box and display settings through
            /// the static object.Equals. That call treats two nulls as equal and otherwise uses the
            /// nested types' value Equals. Any argument that is not a Detect gives false.
            /// </summary>
            public override bool Equals(object? obj)
            {
                var info = obj as Detect;

                return info != null && Type == info.Type
                                    && Equals(RectanglCoordinate, info.RectanglCoordinate)
                                    && IsMainTarget == info.IsMainTarget
                                    && IsTracking == info.IsTracking
                                    && Equals(Disp, info.Disp);
            }

            /// <summary>
            /// Disp is left out of the hash. Objects equal under Equals still hash alike, because
            /// every hashed field is also compared.
            /// </summary>
            public override int GetHashCode()
            {
                return HashCode.Combine(Type, RectanglCoordinate, IsMainTarget, IsTracking);
            }
        }

        /// <summary>
        /// FGuide
        /// </summary>
        public class FGuide
        {
            /// <summary>
            /// FGの検出状態
            /// </summary>
            public bool Status { get; set; }

            /// <summary>
            /// FGの検出枠座標
            /// </summary>
            public RectanglCoordinate RectanglCoordinate { get; set; }

            /// <summary>
            /// ボケ具合
            /// </summary>
            public DirectionLevel Level { get; set; } = DirectionLevel.Unknown;

            /// <summary>
            /// 角度
            /// </summary>
            public int Angle { get; set; }

            /// <summary>
            /// ピントの合う位置を示す、検出オブジェクト位置と比較し、矢印表示を決める
            /// </summary>
            public PintDirection Dir { get; set; } = PintDirection.Front;

            /// <summary>
            /// Two guides are equal only when status, box, focus level, angle and arrow direction
            /// all match, with the box compared by value.
            /// </summary>
            public override bool Equals(object? obj)
            {
                var info = obj as FGuide;

                return info != null && Status == info.Status
                                    && Equals(RectanglCoordinate, info.RectanglCoordinate)
                                    && Level == info.Level
                                    && Angle == info.Angle
                                    && Dir == info.Dir;
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(Status, RectanglCoordinate, Level, Angle, Dir);
            }
        }

        /// <summary>
        /// 検出物の検出枠座標類
        /// </summary>
        public class RectanglCoordinate
        {
            public int XPosition { get; set; }
            public int YPosition { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }

            /// <summary>
            /// This is the only constructor, so every box is created with all four values.
            /// </summary>
            public RectanglCoordinate(int x, int y, int w, int h)
            {
                this.XPosition = x;
                this.YPosition = y;
                this.Width = w;
                this.Height = h;
            }

            /// <summary>
            /// Compares position and size by value. For example, (10, 20, 100, 50) equals a
            /// separate instance holding (10, 20, 100, 50).
            /// </summary>
            public override bool Equals(object? obj)
            {
                var info = obj as RectanglCoordinate;

                return info != null && XPosition == info.XPosition
                                    && YPosition == info.YPosition
                                    && Width == info.Width
                                    && Height == info.Height;
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(XPosition, YPosition, Width, Height);
            }
        }

        /// <summary>
        /// 表示設定
        /// </summary>
        public class MetaDetectDisp
        {
            /// <summary>
            /// The only constructor takes both display flags, so a display setting always starts
            /// with both set explicitly.
            /// </summary>
            public MetaDetectDisp(bool isFrame, bool isArrow)
            {
                this.IsFrame = isFrame;
                this.IsArrow = isArrow;
            }

            /// <summary>
            /// 枠表示設定
            /// </summary>
            public bool IsFrame { get; set; }

            /// <summary>
            /// 矢印表示設定
            /// </summary>
            public bool IsArrow { get; set; }

            public override bool Equals(object? obj)
            {
                var info = obj as MetaDetectDisp;

                return info != null && IsFrame == info.IsFrame
                                    && IsArrow == info.IsArrow;
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(IsFrame, IsArrow);
            }
        }

        /// <summary>
        /// 検出タイプ
        /// </summary>
        public enum DetectionType
        {
            Face,
            Eye,
            Object,
        }

        /// <summary>
        /// Matching ignores case, so "FACE" and "face" both give Face, and any other text also
        /// gives Face. The input must not be null, since ToLower is called on it.
        /// </summary>
        public static DetectionType ConvertStringToDetectionType(string input)
        {
            return input.ToLower() switch
            {
                "face" => DetectionType.Face,
                "eye" => DetectionType.Eye,
                "object" => DetectionType.Object,
                _ => DetectionType.Face
            };
        }

        /// <summary>
        /// ボケ具合
        /// </summary>
        public enum DirectionLevel
        {
            /// <summary>
            /// Unknown is the default level of a new FGuide.
            /// </summary>
            Unknown,
            OutFocus,
            Focus,
        }

        /// <summary>
        /// Takes an int despite its name: 0 gives Unknown, 1 gives OutFocus and 2 gives Focus. Any
        /// other number, such as 3 or -1, also gives Focus.
        /// </summary>
        public static DirectionLevel ConvertStringToDirectionLevel(int input)
        {
            return input switch
            {
                0 => DirectionLevel.Unknown,
                1 => DirectionLevel.OutFocus,
                2 => DirectionLevel.Focus,
                _ => DirectionLevel.Focus
            };
        }

        /// <summary>
        /// ピントの合う位置を示す、検出オブジェクト位置と比較し、矢印表示を決める
        ///   Front は、検出位置よりピントが手前にある
        ///   Behind は、検出位置よりピントが奥にある
        /// </summary>
        public enum PintDirection
        {
            Front,
            Behind,
        }

        /// <summary>
        /// Case-insensitive, like the detection converter: only "behind" gives Behind, and every
        /// other text gives Front. The input must not be null.
        /// </summary>
        public static PintDirection ConvertStringToPintDirection(string input)
        {
            return input.ToLower() switch
            {
                "behind" => PintDirection.Behind,
                "front" => PintDirection.Front,
                _ => PintDirection.Front
            };
        }

        /// <summary>
        /// Compares both lists in order with SequenceEqual, using the nested types' Equals. The
        /// same items in a different order make the objects unequal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj is MetaData data &&
                   DetectObjects.SequenceEqual(data.DetectObjects) &&
                   FGuideObjects.SequenceEqual(data.FGuideObjects);
        }

        /// <summary>
        /// Hashes only the two list counts, which equal objects always share. Objects that differ
        /// only in item content hash alike and are told apart by Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(DetectObjects.Count, FGuideObjects.Count);
        }
    }
}
