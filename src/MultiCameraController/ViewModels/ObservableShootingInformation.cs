/*
 * Holds the text of the shooting information overlay and turns raw camera values into display
 * strings. Each Update method takes one piece of camera state and sets one or two change-notifying
 * properties. Numbers are formatted with the invariant culture, so decimals always use a dot.
 * Output text works differently: names, formats, LUT flags and view assist flags arrive
 * separately, are kept in four dictionaries keyed by output number, and UpdateOutputTexts rebuilds
 * the whole list whenever any of them changes. ClearShootingInformation resets everything.
 */
using System.Globalization;
using MultiCameraController.Models.States;
using Prism.Mvvm;
using static MultiCameraController.Models.States.Exposure;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 映像の上に表示する撮影情報(ホワイトバランス、ND、アイリス、ISO/ゲイン、シャッター、出力、メディア、カスタムピクチャー)
    /// </summary>
    public class ObservableShootingInformation : BindableBase
    {
        private bool _isVisibleShootingInformation;
        private bool _isVisibleWhiteBalance;
        private string _whiteBalanceText = string.Empty;
        private string _colorTemperatureText = string.Empty;
        private bool _isVisibleNd;
        private string _ndFilterModeText = string.Empty;
        private string _ndFilterText = string.Empty;
        private string _irisModeText = string.Empty;
        private string _irisText = string.Empty;
        private bool _isIsoGainAuto;
        private IsoGainMode _isoGainMode;
        private string _isoGainText = string.Empty;
        private string _shutterModeText = string.Empty;
        private string _shutterSpeedText = string.Empty;
        /// <summary>
        /// The lists are replaced rather than changed in place, so SetProperty sees a new reference
        /// and notifies even when the content is the same.
        /// </summary>
        private List<string> _outputTexts = new List<string>();
        private List<MediaRecordInformation> _mediaStatusList = new List<MediaRecordInformation>();
        private bool _canUseCustomPicture;
        private string _customPictureText = string.Empty;
        private string _gammaText = string.Empty;
        private string _colorSpaceText = string.Empty;
        private bool _isUsingLookFile;

        /// <summary>
        /// Latest data for each output number, combined by UpdateOutputTexts; if an output is
        /// missing from one of these dictionaries, that part of its text is left out.
        /// </summary>
        private Dictionary<int, OutputDestination> _outputNames = new Dictionary<int, OutputDestination>();
        private Dictionary<int, OutputInformation> _outputList = new Dictionary<int, OutputInformation>();
        private Dictionary<int, bool> _isUsingLut = new Dictionary<int, bool>();
        private Dictionary<int, bool> _isUsingViewAssist = new Dictionary<int, bool>();

        /// <summary>
        /// 撮影情報を表示するか(映像が来ている時)
        /// </summary>
        public bool IsVisibleShootingInformation
        {
            get => _isVisibleShootingInformation;
            // Public setter, which callers use to show the overlay; ClearShootingInformation hides
            // it again.
            set => SetProperty(ref _isVisibleShootingInformation, value);
        }

        /// <summary>
        /// ホワイトバランスを表示するか(赤外撮影中は表示しない)
        /// </summary>
        public bool IsVisibleWhiteBalance
        {
            get => _isVisibleWhiteBalance;
            private set => SetProperty(ref _isVisibleWhiteBalance, value);
        }

        /// <summary>
        /// ホワイトバランスのモード
        /// </summary>
        public string WhiteBalanceText
        {
            get => _whiteBalanceText;
            private set => SetProperty(ref _whiteBalanceText, value);
        }

        /// <summary>
        /// 色温度(CC値があれば付ける)
        /// </summary>
        public string ColorTemperatureText
        {
            get => _colorTemperatureText;
            private set => SetProperty(ref _colorTemperatureText, value);
        }

        /// <summary>
        /// NDを表示するか(赤外撮影中は表示しない)
        /// </summary>
        public bool IsVisibleNd
        {
            get => _isVisibleNd;
            private set => SetProperty(ref _isVisibleNd, value);
        }

        /// <summary>
        /// NDフィルターのモード
        /// </summary>
        public string NdFilterModeText
        {
            get => _ndFilterModeText;
            private set => SetProperty(ref _ndFilterModeText, value);
        }

        /// <summary>
        /// NDフィルターの値(拡張NDがあれば付ける)
        /// </summary>
        public string NdFilterText
        {
            get => _ndFilterText;
            private set => SetProperty(ref _ndFilterText, value);
        }

        /// <summary>
        /// アイリスのモード
        /// </summary>
        public string IrisModeText
        {
            get => _irisModeText;
            private set => SetProperty(ref _irisModeText, value);
        }

        /// <summary>
        /// アイリスの値(F値またはT値)
        /// </summary>
        public string IrisText
        {
            get => _irisText;
            private set => SetProperty(ref _irisText, value);
        }

        /// <summary>
        /// ISO/ゲインがオートか
        /// </summary>
        public bool IsIsoGainAuto
        {
            get => _isIsoGainAuto;
            private set => SetProperty(ref _isIsoGainAuto, value);
        }

        /// <summary>
        /// ISOとゲインのどちらで表示するか
        /// </summary>
        public IsoGainMode IsoGainMode
        {
            get => _isoGainMode;
            private set => SetProperty(ref _isoGainMode, value);
        }

        /// <summary>
        /// ISO感度またはゲインの値
        /// </summary>
        public string IsoGainText
        {
            get => _isoGainText;
            private set => SetProperty(ref _isoGainText, value);
        }

        /// <summary>
        /// シャッターのモード
        /// </summary>
        public string ShutterModeText
        {
            get => _shutterModeText;
            private set => SetProperty(ref _shutterModeText, value);
        }

        /// <summary>
        /// シャッタースピード(速度、角度、クリアスキャンのいずれか)
        /// </summary>
        public string ShutterSpeedText
        {
            get => _shutterSpeedText;
            private set => SetProperty(ref _shutterSpeedText, value);
        }

        /// <summary>
        /// 出力端子ごとの表示(端子名、解像度、フレームレート、LUT、ビューアシスト)
        /// </summary>
        public List<string> OutputTexts
        {
            get => _outputTexts;
            private set => SetProperty(ref _outputTexts, value);
        }

        /// <summary>
        /// メディアスロットごとの記録情報(スロット番号順)
        /// </summary>
        public List<MediaRecordInformation> MediaStatusList
        {
            get => _mediaStatusList;
            private set => SetProperty(ref _mediaStatusList, value);
        }

        /// <summary>
        /// カスタムピクチャーを使えるか
        /// </summary>
        public bool CanUseCustomPicture
        {
            get => _canUseCustomPicture;
            private set => SetProperty(ref _canUseCustomPicture, value);
        }

        /// <summary>
        /// カスタムピクチャーの番号
        /// </summary>
        public string CustomPictureText
        {
            get => _customPictureText;
            private set => SetProperty(ref _customPictureText, value);
        }

        /// <summary>
        /// ガンマ
        /// </summary>
        public string GammaText
        {
            get => _gammaText;
            private set => SetProperty(ref _gammaText, value);
        }

        /// <summary>
        /// 色空間
        /// </summary>
        public string ColorSpaceText
        {
            get => _colorSpaceText;
            private set => SetProperty(ref _colorSpaceText, value);
        }

        /// <summary>
        /// Lookファイルを使っているか
        /// </summary>
        public bool IsUsingLookFile
        {
            get => _isUsingLookFile;
            private set => SetProperty(ref _isUsingLookFile, value);
        }

        public void UpdateIsVisibleWhiteBalance(bool isVisible) => IsVisibleWhiteBalance = isVisible;

        /// <summary>
        /// The mode text is the enum member name as written.
        /// </summary>
        public void UpdateWhiteBalanceMode(WhiteBalanceMode mode) => WhiteBalanceText = mode.ToString();

        public void UpdateColorTemparetureCc(int colorTemperature, int? cc)
        {
            // CC is appended with an explicit sign. For example, 5600 with 3 gives "5600K CC+3",
            // -2 gives "CC-2" and 0 gives "CC0". A null CC gives just "5600K".
            ColorTemperatureText = cc is int value
                ? $"{colorTemperature}K CC{value.ToString("+0;-0;0", CultureInfo.InvariantCulture)}"
                : $"{colorTemperature}K";
        }

        public void UpdateIsVisibleNd(bool isVisible) => IsVisibleNd = isVisible;

        public void UpdateNdFilterMode(NdFilterMode mode) => NdFilterModeText = mode.ToString();

        public void UpdateNdFilter(int ndFilter, int enhancedNdFilter)
        {
            // An enhanced value of zero is omitted: (4, 0) gives "ND4" and (4, 2) gives "ND4+2".
            NdFilterText = enhancedNdFilter == 0 ? $"ND{ndFilter}" : $"ND{ndFilter}+{enhancedNdFilter}";
        }

        public void UpdateIrisMode(IrisMode mode) => IrisModeText = mode.ToString();

        /// <summary>
        /// アイリスの表示を更新する
        /// NDがオートの時は絞りの値に組み合わされたF値を表示する
        /// </summary>
        public void UpdateIris(double irisValue, double irisTValue, Dictionary<int, FnoNdPair> diaphragmToFnoNdCombinationList, NdFilterMode ndFilterMode, IrisFTMode irisFTMode)
        {
            // T-stop mode shows the T value with one decimal and ignores the F-number table and
            // the ND mode.
            if (irisFTMode == IrisFTMode.TValue)
            {
                IrisText = $"T{irisTValue.ToString("0.0", CultureInfo.InvariantCulture)}";
                return;
            }

            // With auto ND, the F-number comes from the table under the iris value times 100,
            // rounded, so iris 5.6 looks up key 560 and shows that pair's Fno. If the key is
            // missing or ND is not auto, the iris value itself is shown.
            var fno = ndFilterMode == NdFilterMode.Auto && diaphragmToFnoNdCombinationList.TryGetValue((int)Math.Round(irisValue * 100), out var pair)
                ? pair.Fno
                : irisValue;
            // One decimal place is always shown, so 4 gives "F4.0".
            IrisText = $"F{fno.ToString("0.0", CultureInfo.InvariantCulture)}";
        }

        public void UpdateIsoGainAuto(GainMode gainMode, IsoMode isoMode, IsoGainMode isoGainMode)
        {
            // Whichever of ISO or gain is being displayed decides which auto mode counts.
            IsIsoGainAuto = isoGainMode == IsoGainMode.Iso ? isoMode == IsoMode.Auto : gainMode == GainMode.Auto;
        }

        public void UpdateIsoGainMode(IsoGainMode isoGainMode) => IsoGainMode = isoGainMode;

        public void UpdateIsoGain(double gainValue, int isoValue, IsoGainMode isoGainMode)
        {
            // ISO is shown as an integer, such as "ISO800", and gain with one decimal, so 3 gives
            // "3.0dB".
            IsoGainText = isoGainMode == IsoGainMode.Iso
                ? $"ISO{isoValue}"
                : $"{gainValue.ToString("0.0", CultureInfo.InvariantCulture)}dB";
        }

        public void UpdateShutterMode(ShutterSpeedMode mode) => ShutterModeText = mode.ToString();

        public void UpdateShutterSpeed(ShutterSpeedMode mode, int shutterSpeedValue, double angleValue, double clearScanValue)
        {
            // Angle and clear scan drop trailing zeros, so 180 gives "180°" and 59.94 gives
            // "59.94Hz". Off shows nothing. Every other mode shows a fraction, so 100 gives
            // "1/100".
            ShutterSpeedText = mode switch
            {
                ShutterSpeedMode.Angle => $"{angleValue.ToString("0.##", CultureInfo.InvariantCulture)}°",
                ShutterSpeedMode.ClearScan => $"{clearScanValue.ToString("0.##", CultureInfo.InvariantCulture)}Hz",
                ShutterSpeedMode.Off => string.Empty,
                _ => $"1/{shutterSpeedValue}",
            };
        }

        public void UpdateOutputNames(Dictionary<int, OutputDestination> outputNames)
        {
            // Each of these four methods replaces one source dictionary and then rebuilds all
            // output texts from the four together.
            _outputNames = outputNames;
            UpdateOutputTexts();
        }

        public void UpdateOutputList(Dictionary<int, OutputInformation> outputList)
        {
            _outputList = outputList;
            UpdateOutputTexts();
        }

        public void UpdateIsUsingLut(Dictionary<int, bool> isUsingLut)
        {
            _isUsingLut = isUsingLut;
            UpdateOutputTexts();
        }

        public void UpdateIsUsingViewAssist(Dictionary<int, bool> isUsingViewAssist)
        {
            _isUsingViewAssist = isUsingViewAssist;
            UpdateOutputTexts();
        }

        public void UpdateMediaStatusList(Dictionary<int, MediaRecordInformation> mediaRecordInformationList)
        {
            // Sorted by slot number so the order does not depend on dictionary order; the keys
            // themselves are dropped.
            MediaStatusList = mediaRecordInformationList.OrderBy(m => m.Key).Select(m => m.Value).ToList();
        }

        public void UpdateCanUseCustomPicture(bool canUse) => CanUseCustomPicture = canUse;

        /// <summary>
        /// Prefixed number, so 2 gives "CP2".
        /// </summary>
        public void UpdateCustomPicture(int customPictureValue) => CustomPictureText = $"CP{customPictureValue}";

        /// <summary>
        /// None shows as an empty string rather than the word None; the same rule applies to the
        /// color space below.
        /// </summary>
        public void UpdateGamma(Gamma gamma) => GammaText = gamma == Gamma.None ? string.Empty : gamma.ToString();

        public void UpdateColorSpace(ColorSpace colorSpace) => ColorSpaceText = colorSpace == ColorSpace.None ? string.Empty : colorSpace.ToString();

        public void UpdateIsUsingLookFile(bool isUsingLookFile) => IsUsingLookFile = isUsingLookFile;

        /// <summary>
        /// 撮影情報を消す(映像が来ていない時)
        /// </summary>
        public void ClearShootingInformation()
        {
            IsVisibleShootingInformation = false;
            IsVisibleWhiteBalance = false;
            IsVisibleNd = false;
            // The chained assignment sets each of these texts to the empty string, and each raises
            // its own notification.
            WhiteBalanceText = ColorTemperatureText = NdFilterModeText = NdFilterText = IrisModeText = IrisText = string.Empty;
            IsoGainText = ShutterModeText = ShutterSpeedText = CustomPictureText = GammaText = ColorSpaceText = string.Empty;
            IsIsoGainAuto = CanUseCustomPicture = IsUsingLookFile = false;
            // The source dictionaries are emptied before the rebuild, which leaves OutputTexts as
            // an empty list.
            _outputNames = new Dictionary<int, OutputDestination>();
            _outputList = new Dictionary<int, OutputInformation>();
            _isUsingLut = new Dictionary<int, bool>();
            _isUsingViewAssist = new Dictionary<int, bool>();
            UpdateOutputTexts();
            MediaStatusList = new List<MediaRecordInformation>();
        }

        /// <summary>
        /// 出力端子ごとの表示を作り直す
        /// </summary>
        private void UpdateOutputTexts()
        {
            // Outputs whose destination is None are skipped, and the rest are sorted by output
            // number. For example, an output sending 1920x1080 progressive at 59.94 with LUT on
            // gives its destination name followed by " 1920x1080P 59.94 LUT".
            OutputTexts = _outputNames
                .Where(o => o.Value != OutputDestination.None)
                .OrderBy(o => o.Key)
                .Select(o =>
                {
                    var text = o.Value.ToString();
                    if (_outputList.TryGetValue(o.Key, out var output))
                    {
                        // The scan letter is P for progressive and i for anything else. The frame
                        // rate drops trailing zeros, so 25.0 shows as "25".
                        text += $" {output.Resolution.Width}x{output.Resolution.Height}{(output.ScanningMethod == ScanningMethod.Progressive ? "P" : "i")} {output.FrameRate.ToString("0.##", CultureInfo.InvariantCulture)}";
                    }
                    // The LUT and VA tags appear only when their flag exists for that output and
                    // is true.
                    if (_isUsingLut.TryGetValue(o.Key, out var lut) && lut)
                    {
                        text += " LUT";
                    }
                    if (_isUsingViewAssist.TryGetValue(o.Key, out var viewAssist) && viewAssist)
                    {
                        text += " VA";
                    }
                    return text;
                })
                .ToList();
        }
    }
}
