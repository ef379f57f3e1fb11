/*
 * Shows shooting mode, exposure compensation, iris, shutter speed, gain and ISO of the first
 * controlled camera in the selected group that has information, and sends the user's changes to
 * the store. Each change of ApplicationState or InformationState runs StateChanged. StateChanged
 * compares a key string of the shown camera and its values with the last one, refreshes fields and
 * slider lists only when it differs, then recomputes the CanUse flags. Mode pickers dispatch from
 * their setters; slider positions and the compensation value are kept locally and dispatched only
 * by the matching command. The gain slider steps through either the camera's own list or values
 * generated in 0.5 dB steps between its minimum and maximum.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;
using static MultiCameraController.Models.States.Exposure;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 露出の操作パネル(撮影モード、露出補正、アイリス、シャッタースピード、ゲイン、ISO)のViewModel
    /// 操作対象のカメラの先頭の値を表示し、変更は操作対象のカメラ全てに送る
    /// </summary>
    public class ExposureOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直し、操作中のスライダーを戻さない)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseExposure;
        private ShootingMode _shootingMode;
        private bool _canUseExposureCompensation;
        private double _exposureCompensationValue;
        private double _exposureCompensationMinValue;
        private double _exposureCompensationMaxValue;
        private bool _canUseIrisMode;
        private IrisMode _irisMode;
        private bool _canUseIris;
        /// <summary>
        /// Iris values the slider steps through; IrisMaxIndex and IrisDisplayValue are derived from
        /// it, and StateChanged replaces it.
        /// </summary>
        private List<double> _irisList = new List<double>();
        /// <summary>
        /// Slider positions are doubles and are truncated with (int) at each lookup, e.g. 3.9 reads
        /// position 3.
        /// </summary>
        private double _irisIndex;
        private ShutterSpeedMode _shutterSpeedMode;
        private bool _canUseShutterSpeed;
        private List<int> _shutterSpeedList = new List<int>();
        private double _shutterSpeedIndex;
        private GainMode _gainMode;
        private bool _canUseGain;
        /// <summary>
        /// Either a copy of the camera's gain list or generated 0.5 dB steps, so its length can
        /// differ from the camera's GainList.
        /// </summary>
        private List<double> _gainList = new List<double>();
        private double _gainIndex;
        private IsoMode _isoMode;
        private bool _canUseIso;
        private List<int> _isoList = new List<int>();
        private double _isoIndex;

        public ExposureOperationViewModel(IStore<State> store)
        {
            _store = store;

            // Exposure compensation is continuous, so the slider value itself is sent; the command
            // is re-queried whenever CanUseExposureCompensation is raised.
            OnExposureCompensationValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ExposureCompensationChangedAction { ExposureCompensationValue = ExposureCompensationValue }),
                () => CanUseExposureCompensation).ObservesProperty(() => CanUseExposureCompensation);
            // Sends the iris value at the truncated slider position, e.g. list [2.8, 4, 5.6] with
            // IrisIndex 1 sends 4. It is enabled only while CanUseIris, which needs a non-empty
            // camera iris list.
            OnIrisValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ExposureIrisChangedAction { IrisValue = _irisList[(int)IrisIndex] }),
                () => CanUseIris).ObservesProperty(() => CanUseIris);
            // Shutter speeds are ints; the truncated ShutterSpeedIndex picks one, enabled only
            // while CanUseShutterSpeed is true.
            OnShutterSpeedValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ExposureShutterSpeedChangedAction { ShutterSpeedValue = _shutterSpeedList[(int)ShutterSpeedIndex] }),
                () => CanUseShutterSpeed).ObservesProperty(() => CanUseShutterSpeed);
            // Indexes _gainList, the list actually shown; CanUseGain checks that same list for
            // items.
            OnGainValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ExposureGainChangedAction { GainValue = _gainList[(int)GainIndex] }),
                () => CanUseGain).ObservesProperty(() => CanUseGain);
            // ISO uses the same lookup, e.g. list [100, 200, 400] with IsoIndex 2.5 sends 400.
            OnIsoValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ExposureIsoChangedAction { IsoValue = _isoList[(int)IsoIndex] }),
                () => CanUseIso).ObservesProperty(() => CanUseIso);

            // StateChanged runs only when ApplicationState or InformationState compares unequal to
            // the previous value.
            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            // The setter only dispatches; IsVisible changes when StateChanged reads the new state.
            set => _store.Dispatch(new ExposureOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// 露出を操作できるか(操作対象のカメラの情報があるか)
        /// </summary>
        public bool CanUseExposure
        {
            get => _canUseExposure;
            private set => SetProperty(ref _canUseExposure, value);
        }

        /// <summary>
        /// 撮影モード(選ぶとカメラに送る)
        /// </summary>
        public ShootingMode ShootingMode
        {
            get => _shootingMode;
            set => _store.Dispatch(new ShootingModeChangedAction { Mode = value });
        }

        /// <summary>
        /// 露出補正を操作できるか
        /// </summary>
        public bool CanUseExposureCompensation
        {
            get => _canUseExposureCompensation;
            private set => SetProperty(ref _canUseExposureCompensation, value);
        }

        /// <summary>
        /// 露出補正のスライダーの値
        /// </summary>
        public double ExposureCompensationValue
        {
            get => _exposureCompensationValue;
            // Holds the dragged value for the binding; it is sent only when
            // OnExposureCompensationValueChanged runs.
            set => SetProperty(ref _exposureCompensationValue, value);
        }

        /// <summary>
        /// 露出補正の最小値
        /// </summary>
        public double ExposureCompensationMinValue
        {
            get => _exposureCompensationMinValue;
            private set => SetProperty(ref _exposureCompensationMinValue, value);
        }

        /// <summary>
        /// 露出補正の最大値
        /// </summary>
        public double ExposureCompensationMaxValue
        {
            get => _exposureCompensationMaxValue;
            private set => SetProperty(ref _exposureCompensationMaxValue, value);
        }

        /// <summary>
        /// 露出補正のスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnExposureCompensationValueChanged { get; }

        /// <summary>
        /// アイリスモードを操作できるか
        /// </summary>
        public bool CanUseIrisMode
        {
            get => _canUseIrisMode;
            private set => SetProperty(ref _canUseIrisMode, value);
        }

        /// <summary>
        /// アイリスモード(選ぶとカメラに送る)
        /// </summary>
        public IrisMode IrisMode
        {
            get => _irisMode;
            // Dispatches only; the getter returns the old mode until the store's new state reaches
            // StateChanged.
            set => _store.Dispatch(new ExposureIrisModeChangedAction { Mode = value });
        }

        /// <summary>
        /// アイリス値を操作できるか
        /// </summary>
        public bool CanUseIris
        {
            get => _canUseIris;
            private set => SetProperty(ref _canUseIris, value);
        }

        /// <summary>
        /// アイリスのスライダーの位置(アイリス値のリストの番号)
        /// </summary>
        public double IrisIndex
        {
            get => _irisIndex;
            set
            {
                SetProperty(ref _irisIndex, value);
                // Raised by hand because IrisDisplayValue is computed from IrisIndex, and
                // SetProperty notifies only IrisIndex.
                RaisePropertyChanged(nameof(IrisDisplayValue));
            }
        }

        /// <summary>
        /// アイリスのスライダーの最大位置
        /// </summary>
        public int IrisMaxIndex => _irisList.Count - 1;

        /// <summary>
        /// 表示するアイリス値
        /// </summary>
        public string IrisDisplayValue => (int)IrisIndex < _irisList.Count ? _irisList[(int)IrisIndex].ToString() : string.Empty;

        /// <summary>
        /// アイリスのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnIrisValueChanged { get; }

        /// <summary>
        /// シャッタースピードのモード(選ぶとカメラに送る)
        /// </summary>
        public ShutterSpeedMode ShutterSpeedMode
        {
            get => _shutterSpeedMode;
            set => _store.Dispatch(new ExposureShutterSpeedModeChangedAction { Mode = value });
        }

        /// <summary>
        /// シャッタースピードを操作できるか
        /// </summary>
        public bool CanUseShutterSpeed
        {
            get => _canUseShutterSpeed;
            private set => SetProperty(ref _canUseShutterSpeed, value);
        }

        /// <summary>
        /// シャッタースピードのスライダーの位置(シャッタースピードのリストの番号)
        /// </summary>
        public double ShutterSpeedIndex
        {
            get => _shutterSpeedIndex;
            set
            {
                SetProperty(ref _shutterSpeedIndex, value);
                // Keeps ShutterSpeedDisplayValue in step with the slider while it is dragged,
                // before any command sends it.
                RaisePropertyChanged(nameof(ShutterSpeedDisplayValue));
            }
        }

        /// <summary>
        /// シャッタースピードのスライダーの最大位置
        /// </summary>
        public int ShutterSpeedMaxIndex => _shutterSpeedList.Count - 1;

        /// <summary>
        /// 表示するシャッタースピード
        /// </summary>
        public string ShutterSpeedDisplayValue => (int)ShutterSpeedIndex < _shutterSpeedList.Count ? _shutterSpeedList[(int)ShutterSpeedIndex].ToString() : string.Empty;

        /// <summary>
        /// シャッタースピードのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnShutterSpeedValueChanged { get; }

        /// <summary>
        /// ゲインのモード(選ぶとカメラに送る)
        /// </summary>
        public GainMode GainMode
        {
            get => _gainMode;
            set => _store.Dispatch(new ExposureGainModeChangedAction { Mode = value });
        }

        /// <summary>
        /// ゲインを操作できるか
        /// </summary>
        public bool CanUseGain
        {
            get => _canUseGain;
            private set => SetProperty(ref _canUseGain, value);
        }

        /// <summary>
        /// ゲインのスライダーの位置(ゲインのリストの番号)
        /// </summary>
        public double GainIndex
        {
            get => _gainIndex;
            set
            {
                SetProperty(ref _gainIndex, value);
                RaisePropertyChanged(nameof(GainDisplayValue));
            }
        }

        /// <summary>
        /// ゲインのスライダーの最大位置
        /// </summary>
        public int GainMaxIndex => _gainList.Count - 1;

        /// <summary>
        /// 表示するゲイン
        /// </summary>
        public string GainDisplayValue => (int)GainIndex < _gainList.Count ? _gainList[(int)GainIndex].ToString() : string.Empty;

        /// <summary>
        /// ゲインのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnGainValueChanged { get; }

        /// <summary>
        /// ISOのモード(選ぶとカメラに送る)
        /// </summary>
        public IsoMode IsoMode
        {
            get => _isoMode;
            set => _store.Dispatch(new ExposureIsoModeChangedAction { Mode = value });
        }

        /// <summary>
        /// ISOを操作できるか
        /// </summary>
        public bool CanUseIso
        {
            get => _canUseIso;
            private set => SetProperty(ref _canUseIso, value);
        }

        /// <summary>
        /// ISOのスライダーの位置(ISOのリストの番号)
        /// </summary>
        public double IsoIndex
        {
            get => _isoIndex;
            set
            {
                SetProperty(ref _isoIndex, value);
                RaisePropertyChanged(nameof(IsoDisplayValue));
            }
        }

        /// <summary>
        /// ISOのスライダーの最大位置
        /// </summary>
        public int IsoMaxIndex => _isoList.Count - 1;

        /// <summary>
        /// 表示するISO
        /// </summary>
        public string IsoDisplayValue => (int)IsoIndex < _isoList.Count ? _isoList[(int)IsoIndex].ToString() : string.Empty;

        /// <summary>
        /// ISOのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnIsoValueChanged { get; }

        private void StateChanged()
        {
            var state = _store.GetState();
            // Field write plus manual notification, so showing the stored visibility sends no
            // action.
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsExposureOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            // The ContainsKey filter in the query above means this lookup finds the key.
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            // 表示するカメラ・カメラの値が変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|{info.Exposure.Entity.CurrentShootingMode}|{info.Exposure.Entity.ExposureCompensationMinValue}|{info.Exposure.Entity.ExposureCompensationCurrentValue}|{info.Exposure.Entity.ExposureCompensationMaxValue}"
                + $"|{info.Exposure.Entity.CurrentIrisMode}|{info.Exposure.Entity.IrisValue}|{string.Join(",", info.Exposure.Entity.IrisList)}"
                + $"|{info.Exposure.Entity.CurrentShutterSpeedMode}|{info.Exposure.Entity.ShutterSpeedValue}|{string.Join(",", info.Exposure.Entity.ShutterSpeedList)}"
                + $"|{info.Exposure.Entity.CurrentGainMode}|{info.Exposure.Entity.GainMinValue}|{info.Exposure.Entity.GainValue}|{info.Exposure.Entity.GainMaxValue}"
                + $"|{info.Exposure.Entity.CanUseGainIncrement}|{info.Exposure.Entity.CurrentGainIncrement}|{info.Exposure.Entity.CanUseGainList}|{string.Join(",", info.Exposure.Entity.GainList)}"
                + $"|{info.Exposure.Entity.CurrentIsoMode}|{info.Exposure.Entity.IsoValue}|{string.Join(",", info.Exposure.Entity.IsoList)}";
            // The key also holds gain min, max, increment and list flags, so a change to any input
            // of the gain list rebuilds it.
            if (info is not null && shownValues != _shownValues)
            {
                var exposure = info.Exposure.Entity;
                // The mode fields are written directly, so showing the camera's mode dispatches
                // nothing.
                SetProperty(ref _shootingMode, exposure.CurrentShootingMode, nameof(ShootingMode));
                // Range first, then the value, so the new value falls inside the slider's range
                // when it is assigned.
                ExposureCompensationMinValue = exposure.ExposureCompensationMinValue;
                ExposureCompensationMaxValue = exposure.ExposureCompensationMaxValue;
                ExposureCompensationValue = exposure.ExposureCompensationCurrentValue;
                SetProperty(ref _irisMode, exposure.CurrentIrisMode, nameof(IrisMode));
                _irisList = exposure.IrisList.ToList();
                // Raised after the list is replaced and before the position is set, so the
                // slider's maximum fits the new list first.
                RaisePropertyChanged(nameof(IrisMaxIndex));
                // A missing iris value gives IndexOf -1, clamped to position 0; an empty list also
                // leaves position 0 and an empty display text.
                IrisIndex = Math.Max(0, _irisList.IndexOf(exposure.IrisValue));
                SetProperty(ref _shutterSpeedMode, exposure.CurrentShutterSpeedMode, nameof(ShutterSpeedMode));
                _shutterSpeedList = exposure.ShutterSpeedList.ToList();
                RaisePropertyChanged(nameof(ShutterSpeedMaxIndex));
                ShutterSpeedIndex = Math.Max(0, _shutterSpeedList.IndexOf(exposure.ShutterSpeedValue));
                SetProperty(ref _gainMode, exposure.CurrentGainMode, nameof(GainMode));
                // ゲインのリストを選べる場合はカメラのリスト、それ以外は最小値から最大値までの0.5dB刻みの値
                _gainList = exposure.CanUseGainIncrement && exposure.CurrentGainIncrement == GainIncrement.Normal && exposure.CanUseGainList
                    ? exposure.GainList.ToList()
                    : Enumerable.Range(0, (int)((exposure.GainMaxValue - exposure.GainMinValue) / 0.5) + 1).Select(i => exposure.GainMinValue + 0.5 * i).ToList();
                // Example of the generated list: min -3 and max 6 give (6 - (-3)) / 0.5 + 1 = 19
                // values -3, -2.5, ..., 6. A span of 2.7 gives 5.4, truncated to 5, so 6 values up
                // to min + 2.5. A negative span makes the count negative, and Enumerable.Range
                // throws.
                RaisePropertyChanged(nameof(GainMaxIndex));
                // IndexOf compares doubles exactly, so with the generated list above a gain of 1.5
                // is at position 9, while 1.2 is missing and falls back to position 0.
                GainIndex = Math.Max(0, _gainList.IndexOf(exposure.GainValue));
                SetProperty(ref _isoMode, exposure.CurrentIsoMode, nameof(IsoMode));
                _isoList = exposure.IsoList.ToList();
                RaisePropertyChanged(nameof(IsoMaxIndex));
                IsoIndex = Math.Max(0, _isoList.IndexOf(exposure.IsoValue));
            }

            // Remembered even when empty, so a camera that appears after none was shown is drawn
            // in full.
            _shownValues = shownValues;

            // 値を表示してから、操作できるかを変える
            CanUseExposure = info is not null;
            // Each control needs its function to be Enable in the dependency list; iris, shutter
            // speed and ISO also need a non-empty camera list so their commands have something to
            // index.
            CanUseExposureCompensation = info is not null && CanUse(info, ViewDependencyFunction.ExposureCompensation);
            CanUseIrisMode = info is not null && CanUse(info, ViewDependencyFunction.IrisMode);
            CanUseIris = info is not null && CanUse(info, ViewDependencyFunction.Iris) && info.Exposure.Entity.IrisList.Count > 0;
            CanUseShutterSpeed = info is not null && CanUse(info, ViewDependencyFunction.ShutterSpeed) && info.Exposure.Entity.ShutterSpeedList.Count > 0;
            // Checks _gainList rather than the camera's GainList, since generated steps can fill
            // it while GainList is empty.
            CanUseGain = info is not null && CanUse(info, ViewDependencyFunction.Gain) && _gainList.Count > 0;
            CanUseIso = info is not null && CanUse(info, ViewDependencyFunction.Iso) && info.Exposure.Entity.IsoList.Count > 0;
        }

        /// <summary>
        /// Only CanUseStatus.Enable counts; any other status disables the control.
        /// </summary>
        private static bool CanUse(CameraInformation info, ViewDependencyFunction function)
        {
            return InformationViewDependencyList.Instance.CheckDependency(info, function) == CanUseStatus.Enable;
        }
    }
}
