using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カラーマッチング画面の状態
    /// </summary>
    public class ColorMatchingState
    {
        /// <summary>
        /// 読み込んだ画像(ファイル、カメラ)のリスト
        /// </summary>
        public DetectChanged<List<ColorMatchingCamera>> CameraList { get; set; } = new DetectChanged<List<ColorMatchingCamera>>() { Entity = new List<ColorMatchingCamera>() };

        /// <summary>
        /// ログの出力先
        /// </summary>
        public DetectChanged<string> LogDirectory { get; set; } = new DetectChanged<string>();

        /// <summary>
        /// 画像の表示モード
        /// </summary>
        public DetectChanged<DispImageMode> DispMode { get; set; } = new DetectChanged<DispImageMode>();

        /// <summary>
        /// リファレンス画像とターゲット画像
        /// </summary>
        public DetectChanged<ColorMatchingData> ColorMatchingData { get; set; } = new DetectChanged<ColorMatchingData>() { Entity = new ColorMatchingData() };

        /// <summary>
        /// 波形モニターの画像
        /// </summary>
        public DetectChanged<InformationData> WaveMonitorData { get; set; } = new DetectChanged<InformationData>() { Entity = new InformationData() };

        /// <summary>
        /// ベクトルスコープの画像
        /// </summary>
        public DetectChanged<InformationData> VecScopeData { get; set; } = new DetectChanged<InformationData>() { Entity = new InformationData() };

        /// <summary>
        /// 微調整後のベクトルスコープの画像
        /// </summary>
        public DetectChanged<InformationData> VecScopeDataEdited { get; set; } = new DetectChanged<InformationData>() { Entity = new InformationData() };

        /// <summary>
        /// 表示用のリファレンス画像とターゲット画像
        /// </summary>
        public DetectChanged<DispImageData> DispImageData { get; set; } = new DetectChanged<DispImageData>() { Entity = new DispImageData() };

        /// <summary>
        /// 自動チャート取得で求めたチャートの四隅
        /// </summary>
        public DetectChanged<CornerPositionData> CornerPositionData { get; set; } = new DetectChanged<CornerPositionData>() { Entity = new CornerPositionData() };

        /// <summary>
        /// メッセージ
        /// </summary>
        public DetectChanged<Message> Message { get; set; } = new DetectChanged<Message>() { Entity = new Message() };

        /// <summary>
        /// 色パッチ毎のRGB平均値のリスト
        /// </summary>
        public DetectChanged<RGBList> RGBList { get; set; } = new DetectChanged<RGBList>()
        {
            Entity = new RGBList { Reference = new(), BeforeTarget = new(), AfterTarget = new(), EditedTarget = new() }
        };

        /// <summary>
        /// 色差(適用前、LUT適用後、微調整後)
        /// </summary>
        public DetectChanged<DeltaEData> DeltaEData { get; set; } = new DetectChanged<DeltaEData>()
        {
            Entity = new DeltaEData
            {
                Before = new DeltaEInfo { MaxDeltaE = "---", AverageDeltaE = "---" },
                After = new DeltaEInfo { MaxDeltaE = "---", AverageDeltaE = "---" },
                Edited = new DeltaEInfo { MaxDeltaE = "---", AverageDeltaE = "---" },
            }
        };

        /// <summary>
        /// 色パッチの数(引き継いだ数、現在の画像の数)
        /// </summary>
        public DetectChanged<RectanglesCount> RectanglesCount { get; set; } = new DetectChanged<RectanglesCount>() { Entity = new RectanglesCount() };

        /// <summary>
        /// 色差が大きすぎる色パッチ
        /// </summary>
        public DetectChanged<ErrorRectanglesData> ErrorRectanglesData { get; set; } = new DetectChanged<ErrorRectanglesData>()
        {
            Entity = new ErrorRectanglesData { SourceErrorRectanglesInfo = new Dictionary<int, Color>(), TargetErrorRectanglesInfo = new Dictionary<int, Color>() }
        };

        /// <summary>
        /// チャートの色パッチの数(横、縦)
        /// </summary>
        public DetectChanged<System.Drawing.Size> ColorCheckerSize { get; set; } = new DetectChanged<System.Drawing.Size>();

        /// <summary>
        /// リファレンス画像の矩形の幅(表示上の画素数)
        /// </summary>
        public DetectChanged<int> ReferenceRectangleWidth { get; set; } = new DetectChanged<int>();

        /// <summary>
        /// ターゲット画像の矩形の幅(表示上の画素数)
        /// </summary>
        public DetectChanged<int> TargetRectangleWidth { get; set; } = new DetectChanged<int>();

        /// <summary>
        /// 自動チャート取得で求めたリファレンス画像の矩形の幅(画像の画素数)
        /// </summary>
        public DetectChanged<int> CalculatedReferenceRectangleWidth { get; set; } = new DetectChanged<int>();

        /// <summary>
        /// 自動チャート取得で求めたターゲット画像の矩形の幅(画像の画素数)
        /// </summary>
        public DetectChanged<int> CalculatedTargetRectangleWidth { get; set; } = new DetectChanged<int>();

        /// <summary>
        /// リファレンス画像の色パッチの矩形
        /// </summary>
        public DetectChanged<RectanglesData> SourceRectanglesData { get; set; } = new DetectChanged<RectanglesData>() { Entity = new RectanglesData() };

        /// <summary>
        /// ターゲット画像の色パッチの矩形
        /// </summary>
        public DetectChanged<RectanglesData> TargetRectanglesData { get; set; } = new DetectChanged<RectanglesData>() { Entity = new RectanglesData() };

        /// <summary>
        /// 選択した画素に最も近いLUT格子点
        /// </summary>
        public DetectChanged<NearestGridInfo> GridInfo { get; set; } = new DetectChanged<NearestGridInfo>() { Entity = new NearestGridInfo() };

        /// <summary>
        /// LUTファイルのデータ
        /// </summary>
        public DetectChanged<LUTFileData> ReadLUTFileData { get; set; } = new DetectChanged<LUTFileData>() { Entity = new LUTFileData() };

        /// <summary>
        /// 測色ボタンのチェック状態
        /// </summary>
        public DetectChanged<CheckedMeasureColorButton> IsCheckedMeasureColorButton { get; set; } = new DetectChanged<CheckedMeasureColorButton>() { Entity = new CheckedMeasureColorButton() };

        /// <summary>
        /// 測色した色
        /// </summary>
        public DetectChanged<MeasureColorData> MeasureColorData { get; set; } = new DetectChanged<MeasureColorData>()
        {
            Entity = new MeasureColorData { LUTSimulated = new MeasureColor(), LUTEdited = new MeasureColor() }
        };

        /// <summary>
        /// 測色した2か所の色差
        /// </summary>
        public DetectChanged<MeasureColorDeltaEData> MeasureColorDeltaEData { get; set; } = new DetectChanged<MeasureColorDeltaEData>()
        {
            Entity = new MeasureColorDeltaEData { LUTSimulated = new MeasureColorDeltaE(), LUTEdited = new MeasureColorDeltaE() }
        };

        /// <summary>
        /// サンプル点の微調整前後の色
        /// </summary>
        public DetectChanged<EditedColorData> EditedColor { get; set; } = new DetectChanged<EditedColorData>() { Entity = new EditedColorData() };

        /// <summary>
        /// 微調整の影響範囲
        /// </summary>
        public DetectChanged<EditedLUTVariationData> EditedLUTVariationData { get; set; } = new DetectChanged<EditedLUTVariationData>() { Entity = new EditedLUTVariationData() };

        /// <summary>
        /// L*a*b*の色相環
        /// </summary>
        public DetectChanged<BitmapSource> LabColorCircle { get; set; } = new DetectChanged<BitmapSource>();

        /// <summary>
        /// 重点色
        /// </summary>
        public DetectChanged<ImportantColorData> ImportantColorData { get; set; } = new DetectChanged<ImportantColorData>() { Entity = new ImportantColorData { ColorIndex = new List<int>() } };

        /// <summary>
        /// SSL警告の表示設定
        /// </summary>
        public DetectChanged<DispSSLWarning> DispSSL { get; set; } = new DetectChanged<DispSSLWarning>();

        /// <summary>
        /// チャートの矩形が画像の外に出ているか
        /// </summary>
        public DetectChanged<RectangleOutOfImage> IsRectOutOfImage { get; set; } = new DetectChanged<RectangleOutOfImage>() { Entity = new RectangleOutOfImage() };

        /// <summary>
        /// 重点色の矩形があるか
        /// </summary>
        public DetectChanged<bool> SelectedPointExists { get; set; } = new DetectChanged<bool>();

        /// <summary>
        /// 自動チャート取得を実行したか
        /// </summary>
        public DetectChanged<bool> IsAutoChartTakingExecuted { get; set; } = new DetectChanged<bool>();
    }
}
