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
    /// 露出詳細の操作パネル(NDフィルタ、拡張ND、シャッターの角度・クリアスキャン、ベースISO、赤外撮影)のViewModel
    /// 操作対象のカメラの先頭の値を表示し、変更は操作対象のカメラ全てに送る
    /// </summary>
    public class ExposureDetailOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直し、操作中のスライダーを戻さない)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseExposure;
        private NdFilterMode _ndFilterMode;
        private bool _canUseNdFilter;
        private List<int> _ndFilterList = new List<int>();
        private double _ndFilterIndex;
        private bool _canUseEnhancedNdFilter;
        private int _enhancedNdFilter;
        private bool _canUseAngle;
        private List<double> _angleList = new List<double>();
        private double _angleIndex;
        private bool _canUseClearScan;
        private double _clearScanValue;
        private double _clearScanMinValue;
        private double _clearScanMaxValue;
        private bool _canUseBaseIso;
        private List<string> _baseIsoList = new List<string>();
        private string _baseIso = string.Empty;
        private bool _canUseInfrared;
        private bool _isInfraredOn;

        public ExposureDetailOperationViewModel(IStore<State> store)
        {
            _store = store;

            OnNdFilterValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ExposureNdFilterChangedAction { NdFilter = _ndFilterList[(int)NdFilterIndex] }),
                () => CanUseNdFilter).ObservesProperty(() => CanUseNdFilter);
            OnAngleValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ExposureAngleChangedAction { AngleValue = _angleList[(int)AngleIndex] }),
                () => CanUseAngle).ObservesProperty(() => CanUseAngle);
            OnClearScanValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ExposureClearScanChangedAction { ClearScanValue = ClearScanValue }),
                () => CanUseClearScan).ObservesProperty(() => CanUseClearScan);

            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new ExposureDetailOperationVisibilityChangedAction { IsVisible = value });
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
        /// NDフィルタのモード(選ぶとカメラに送る)
        /// </summary>
        public NdFilterMode NdFilterMode
        {
            get => _ndFilterMode;
            set => _store.Dispatch(new ExposureNdFilterModeChangedAction { Mode = value });
        }

        /// <summary>
        /// NDフィルタを操作できるか
        /// </summary>
        public bool CanUseNdFilter
        {
            get => _canUseNdFilter;
            private set => SetProperty(ref _canUseNdFilter, value);
        }

        /// <summary>
        /// NDフィルタのスライダーの位置(NDフィルタのリストの番号)
        /// </summary>
        public double NdFilterIndex
        {
            get => _ndFilterIndex;
            set
            {
                SetProperty(ref _ndFilterIndex, value);
                RaisePropertyChanged(nameof(NdFilterDisplayValue));
            }
        }

        /// <summary>
        /// NDフィルタのスライダーの最大位置
        /// </summary>
        public int NdFilterMaxIndex => _ndFilterList.Count - 1;

        /// <summary>
        /// 表示するNDフィルタ
        /// </summary>
        public string NdFilterDisplayValue => (int)NdFilterIndex < _ndFilterList.Count ? _ndFilterList[(int)NdFilterIndex].ToString() : string.Empty;

        /// <summary>
        /// NDフィルタのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnNdFilterValueChanged { get; }

        /// <summary>
        /// 拡張NDを使えるか
        /// </summary>
        public bool CanUseEnhancedNdFilter
        {
            get => _canUseEnhancedNdFilter;
            private set => SetProperty(ref _canUseEnhancedNdFilter, value);
        }

        /// <summary>
        /// 拡張NDの値(入力するとカメラに送る)
        /// </summary>
        public int EnhancedNdFilter
        {
            get => _enhancedNdFilter;
            set => _store.Dispatch(new ExposureEnhancedNdFilterChangedAction { Value = value });
        }

        /// <summary>
        /// シャッターの角度を操作できるか(シャッターのモードが角度の時)
        /// </summary>
        public bool CanUseAngle
        {
            get => _canUseAngle;
            private set => SetProperty(ref _canUseAngle, value);
        }

        /// <summary>
        /// シャッターの角度のスライダーの位置(角度のリストの番号)
        /// </summary>
        public double AngleIndex
        {
            get => _angleIndex;
            set
            {
                SetProperty(ref _angleIndex, value);
                RaisePropertyChanged(nameof(AngleDisplayValue));
            }
        }

        /// <summary>
        /// シャッターの角度のスライダーの最大位置
        /// </summary>
        public int AngleMaxIndex => _angleList.Count - 1;

        /// <summary>
        /// 表示するシャッターの角度
        /// </summary>
        public string AngleDisplayValue => (int)AngleIndex < _angleList.Count ? _angleList[(int)AngleIndex].ToString() : string.Empty;

        /// <summary>
        /// シャッターの角度のスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnAngleValueChanged { get; }

        /// <summary>
        /// クリアスキャンを操作できるか(シャッターのモードがクリアスキャンの時)
        /// </summary>
        public bool CanUseClearScan
        {
            get => _canUseClearScan;
            private set => SetProperty(ref _canUseClearScan, value);
        }

        /// <summary>
        /// クリアスキャンのスライダーの値
        /// </summary>
        public double ClearScanValue
        {
            get => _clearScanValue;
            set => SetProperty(ref _clearScanValue, value);
        }

        /// <summary>
        /// クリアスキャンの最小値
        /// </summary>
        public double ClearScanMinValue
        {
            get => _clearScanMinValue;
            private set => SetProperty(ref _clearScanMinValue, value);
        }

        /// <summary>
        /// クリアスキャンの最大値
        /// </summary>
        public double ClearScanMaxValue
        {
            get => _clearScanMaxValue;
            private set => SetProperty(ref _clearScanMaxValue, value);
        }

        /// <summary>
        /// クリアスキャンのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnClearScanValueChanged { get; }

        /// <summary>
        /// ベースISOを使えるか
        /// </summary>
        public bool CanUseBaseIso
        {
            get => _canUseBaseIso;
            private set => SetProperty(ref _canUseBaseIso, value);
        }

        /// <summary>
        /// ベースISOのリスト
        /// </summary>
        public List<string> BaseIsoList
        {
            get => _baseIsoList;
            private set => SetProperty(ref _baseIsoList, value);
        }

        /// <summary>
        /// ベースISO(選ぶとカメラに送る)
        /// </summary>
        public string BaseIso
        {
            get => _baseIso;
            set
            {
                if (value is not null)
                {
                    _store.Dispatch(new ExposureBaseIsoChangedAction { BaseIsoValue = value });
                }
            }
        }

        /// <summary>
        /// 赤外撮影を使えるか
        /// </summary>
        public bool CanUseInfrared
        {
            get => _canUseInfrared;
            private set => SetProperty(ref _canUseInfrared, value);
        }

        /// <summary>
        /// 赤外撮影がオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsInfraredOn
        {
            get => _isInfraredOn;
            set => _store.Dispatch(new ExposureInfraredModeChangedAction { Mode = value ? InfraredState.On : InfraredState.Off });
        }

        private void StateChanged()
        {
            var state = _store.GetState();
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsExposureDetailOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            CanUseExposure = info is not null;
            CanUseNdFilter = info is not null && CanUse(info, ViewDependencyFunction.NDFilter) && info.Exposure.Entity.NdFilterList.Count > 0;
            CanUseEnhancedNdFilter = info is not null && info.CanUseEnhancedNdFilter.Entity;
            CanUseAngle = info is not null && CanUse(info, ViewDependencyFunction.ShutterSpeed)
                && info.Exposure.Entity.CurrentShutterSpeedMode == ShutterSpeedMode.Angle && info.Exposure.Entity.AngleList.Count > 0;
            CanUseClearScan = info is not null && CanUse(info, ViewDependencyFunction.ShutterSpeed)
                && info.Exposure.Entity.CurrentShutterSpeedMode == ShutterSpeedMode.ClearScan;
            CanUseBaseIso = info is not null && state.ApplicationState.CameraList.Entity.Any(c => c.MacAddress == macAddress && c.CanUseBaseIso);
            CanUseInfrared = info is not null && info.CanUseInfrared.Entity;

            // 表示するカメラ・カメラの値が変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|{info.Exposure.Entity.CurrentNdFilterMode}|{info.Exposure.Entity.NdFilterValue}|{string.Join(",", info.Exposure.Entity.NdFilterList)}|{info.EnhancedNdFilterValue.Entity}"
                + $"|{info.Exposure.Entity.AngleValue}|{string.Join(",", info.Exposure.Entity.AngleList)}"
                + $"|{info.Exposure.Entity.ClearScanMinValue}|{info.Exposure.Entity.ClearScanValue}|{info.Exposure.Entity.ClearScanMaxValue}"
                + $"|{info.BaseIsoValue.Entity}|{string.Join(",", info.BaseIsoList.Entity ?? new List<string>())}|{info.InfraredMode.Entity}";
            if (info is null || shownValues == _shownValues)
            {
                _shownValues = shownValues;
                return;
            }

            _shownValues = shownValues;
            var exposure = info.Exposure.Entity;
            SetProperty(ref _ndFilterMode, exposure.CurrentNdFilterMode, nameof(NdFilterMode));
            _ndFilterList = exposure.NdFilterList.ToList();
            RaisePropertyChanged(nameof(NdFilterMaxIndex));
            NdFilterIndex = Math.Max(0, _ndFilterList.IndexOf(exposure.NdFilterValue));
            SetProperty(ref _enhancedNdFilter, info.EnhancedNdFilterValue.Entity, nameof(EnhancedNdFilter));
            _angleList = exposure.AngleList.ToList();
            RaisePropertyChanged(nameof(AngleMaxIndex));
            AngleIndex = Math.Max(0, _angleList.IndexOf(exposure.AngleValue));
            ClearScanMinValue = exposure.ClearScanMinValue;
            ClearScanMaxValue = exposure.ClearScanMaxValue;
            ClearScanValue = exposure.ClearScanValue;
            BaseIsoList = info.BaseIsoList.Entity?.ToList() ?? new List<string>();
            SetProperty(ref _baseIso, info.BaseIsoValue.Entity, nameof(BaseIso));
            SetProperty(ref _isInfraredOn, info.InfraredMode.Entity == InfraredState.On, nameof(IsInfraredOn));
        }

        private static bool CanUse(CameraInformation info, ViewDependencyFunction function)
        {
            return InformationViewDependencyList.Instance.CheckDependency(info, function) == CanUseStatus.Enable;
        }
    }
}
