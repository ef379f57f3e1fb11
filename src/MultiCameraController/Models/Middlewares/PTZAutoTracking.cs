/*
 * Holds the data shapes for auto tracking. AIOutputData copies the raw outputs of an ONNX Runtime
 * model run into flat arrays. PredictedResult keeps one detection box with its score, its label
 * and a center worked out in advance. The DataContract classes map a pixel-to-pan/tilt/zoom
 * conversion request and its per-pixel results onto JSON member names.
 */
using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using MultiCameraController.Models.States;
using Prism.Events;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace MultiCameraController.Models.Middlewares
{
    // AIの判定結果
    public class AIOutputData
    {
        /// <summary>
        /// スパパラメータでフィルター化された検出ボックス
        /// 形状(prediction_num, 4). dtype:float32
        /// </summary>
        public float[] Boxes { get; set; }
        /// <summary>
        /// スパパラメータでフィルター化された信頼度Score
        /// 形状(prediction_num). dtype:float32
        /// </summary>
        public float[] Scores { get; set; }
        /// <summary>
        /// スパパラメータでフィルター化されたID
        /// 形状(prediction_num). dtype:int64
        /// </summary>
        public long[] Labels { get; set; }
        /// <summary>
        /// 設定情報(config.json)に応じて新しく提案されたボックスインデックスの数
        /// （num_renewals * filling_stategy のフィルター前）
        /// </summary>
        public int PredictionNum { get; set; }

        /// <summary>
        /// 配列からOutputDataに格納する
        /// </summary>
        /// <param name="predictionResult">OutputData配列</param>
        public void SetOutputData(DisposableNamedOnnxValue[] predictionResult)
        {
            // Outputs are read by position, so the model must return at least four of them in the
            // order boxes, scores, labels, count. Boxes come out flattened, four floats per
            // prediction, so two predictions give an eight-element array.
            Boxes = predictionResult[0].AsEnumerable<float>().ToArray();
            Scores = predictionResult[1].AsEnumerable<float>().ToArray();
            Labels = predictionResult[2].AsEnumerable<long>().ToArray();
            // Only the first element of the fourth output is kept as the count.
            PredictionNum = predictionResult[3].AsEnumerable<int>().ToArray()[0];
        }
    }

    public class PredictedResult
    {
        public PredictedResult (System.Drawing.Rectangle rectangle, float score, PredictionLabel label)
        {
            Box = rectangle;
            Score = score;
            Label = label;
            // The center is computed once here, and Box has a private setter, so the two cannot
            // drift apart. Integer division rounds down: a box at X 10, width 7, Y 20, height 5
            // gives the center (13, 22).
            Center = CalculateCenterPosition();
        }
        public System.Drawing.Rectangle Box { get; private set; }
        public float Score { get; private set; }
        public PredictionLabel Label { get; private set; }
        public System.Drawing.Point Center { get; private set; }
        private System.Drawing.Point CalculateCenterPosition()
        {
            int Width = Box.Right - Box.Left;
            int Heigth = Box.Bottom - Box.Top;
            int X = Box.Left + (Width / 2);
            int Y = Box.Top + (Heigth / 2);
            return new System.Drawing.Point(X, Y);
        }
    }
    /// <summary>
    /// JSON keys come from the DataMember names, so renaming a property does not change them, and
    /// every value is carried as a string. Pixels maps a key of the caller's choosing to one
    /// PixelInput.
    /// </summary>
    [DataContract]
    public class ConvertPixelToPTZRequest
    {
        [DataMember(Name = "target")]
        public string Target { get; set; } = string.Empty;
        [DataMember(Name = "size")]
        public string Size { get; set; } = string.Empty;
        [DataMember(Name = "pixels")]
        public Dictionary<string, PixelInput> Pixels { get; set; } = new Dictionary<string, PixelInput>();
    }

    [DataContract]
    public class PixelInput
    {
        [DataMember(Name = "x_src")]
        public string XSource { get; set; } = string.Empty;
        [DataMember(Name = "y_src")]
        public string YSource { get; set; } = string.Empty;
        [DataMember(Name = "pan_base")]
        public string PanBase { get; set; } = string.Empty;
        [DataMember(Name = "tilt_base")]
        public string TiltBase { get; set; } = string.Empty;
        [DataMember(Name = "zoom_base")]
        public string ZoomBase { get; set; } = string.Empty;
    }
    /// <summary>
    /// Extends the input fields, so one object holds the input values together with the pan and
    /// tilt destinations and an error value.
    /// </summary>
    [DataContract]
    public class PixelOutput : PixelInput
    {
        [DataMember(Name = "pan_dst")]
        public string PanDestination { get; set; } = string.Empty;
        [DataMember(Name = "tilt_dst")]
        public string TiltDistination { get; set; } = string.Empty;
        [DataMember(Name = "error")]
        public string ErrorCode { get; set; } = string.Empty;
    }
}
