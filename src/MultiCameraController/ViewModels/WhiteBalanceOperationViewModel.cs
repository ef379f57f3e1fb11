using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// ホワイトバランスの操作パネル(モード、ワンショット、色温度、CC、AWBロック)のViewModel
    /// 操作対象のカメラの先頭の値を表示し、変更は操作対象のカメラ全てに送る
    /// </summary>
    public class WhiteBalanceOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直し、操作中のスライダーを戻さない)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseWhiteBalance;
        private WhiteBalanceMode _whiteBalanceMode;
        private bool _canUseColorTemperature;
        private List<int> _colorTemperatureList = new List<int>();
        private double _colorTemperatureIndex;
        private bool _canUseWhiteBalanceCC;
        private double _whiteBalanceCCValue;
        private double _whiteBalanceCCMinValue;
        private double _whiteBalanceCCMaxValue;
        private bool _canUseAWBLock;
        private bool _isAWBLockOn;

        public WhiteBalanceOperationViewModel(IStore<State> store)
        {
            _store = store;

            OnOneshotWhiteBalanceClicked = new DelegateCommand(
                () => _store.Dispatch(new OneshotWhiteBalanceButtonClickedAction { Mode = WhiteBalanceMode }),
                () => CanUseWhiteBalance).ObservesProperty(() => CanUseWhiteBalance);
            OnColorTemperatureValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ColorTemperatureChangedAction { Value = _colorTemperatureList[(int)ColorTemperatureIndex] }),
                () => CanUseColorTemperature).ObservesProperty(() => CanUseColorTemperature);
            OnWhiteBalanceCCValueChanged = new DelegateCommand(
                () => _store.Dispatch(new WhiteBalanceCCChangedAction { Value = (int)WhiteBalanceCCValue }),
                () => CanUseWhiteBalanceCC).ObservesProperty(() => CanUseWhiteBalanceCC);

            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new WhiteBalanceOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// ホワイトバランスを操作できるか
        /// </summary>
        public bool CanUseWhiteBalance
        {
            get => _canUseWhiteBalance;
            private set => SetProperty(ref _canUseWhiteBalance, value);
        }

        /// <summary>
        /// ホワイトバランスのモード(選ぶとカメラに送る)
        /// </summary>
        public WhiteBalanceMode WhiteBalanceMode
        {
            get => _whiteBalanceMode;
            set => _store.Dispatch(new WhiteBalanceModeChangedAction { Mode = value });
        }

        /// <summary>
        /// ワンショットホワイトバランスのボタンを押した時(現在のモードで実行する)
        /// </summary>
        public DelegateCommand OnOneshotWhiteBalanceClicked { get; }

        /// <summary>
        /// 色温度を操作できるか
        /// </summary>
        public bool CanUseColorTemperature
        {
            get => _canUseColorTemperature;
            private set => SetProperty(ref _canUseColorTemperature, value);
        }

        /// <summary>
        /// 色温度のスライダーの位置(色温度のリストの番号)
        /// </summary>
        public double ColorTemperatureIndex
        {
            get => _colorTemperatureIndex;
            set
            {
                SetProperty(ref _colorTemperatureIndex, value);
                RaisePropertyChanged(nameof(ColorTemperatureDisplayValue));
            }
        }

        /// <summary>
        /// 色温度のスライダーの最大位置
        /// </summary>
        public int ColorTemperatureMaxIndex => _colorTemperatureList.Count - 1;

        /// <summary>
        /// 表示する色温度
        /// </summary>
        public string ColorTemperatureDisplayValue => (int)ColorTemperatureIndex < _colorTemperatureList.Count ? _colorTemperatureList[(int)ColorTemperatureIndex].ToString() : string.Empty;

        /// <summary>
        /// 色温度のスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnColorTemperatureValueChanged { get; }

        /// <summary>
        /// 色温度のCCを操作できるか
        /// </summary>
        public bool CanUseWhiteBalanceCC
        {
            get => _canUseWhiteBalanceCC;
            private set => SetProperty(ref _canUseWhiteBalanceCC, value);
        }

        /// <summary>
        /// 色温度のCCのスライダーの値
        /// </summary>
        public double WhiteBalanceCCValue
        {
            get => _whiteBalanceCCValue;
            set => SetProperty(ref _whiteBalanceCCValue, value);
        }

        /// <summary>
        /// 色温度のCCの最小値
        /// </summary>
        public double WhiteBalanceCCMinValue
        {
            get => _whiteBalanceCCMinValue;
            private set => SetProperty(ref _whiteBalanceCCMinValue, value);
        }

        /// <summary>
        /// 色温度のCCの最大値
        /// </summary>
        public double WhiteBalanceCCMaxValue
        {
            get => _whiteBalanceCCMaxValue;
            private set => SetProperty(ref _whiteBalanceCCMaxValue, value);
        }

        /// <summary>
        /// 色温度のCCのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnWhiteBalanceCCValueChanged { get; }

        /// <summary>
        /// AWBロックを使えるか
        /// </summary>
        public bool CanUseAWBLock
        {
            get => _canUseAWBLock;
            private set => SetProperty(ref _canUseAWBLock, value);
        }

        /// <summary>
        /// AWBロックがオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsAWBLockOn
        {
            get => _isAWBLockOn;
            set => _store.Dispatch(new AWBLockChangedAction { Value = value ? WhiteBalance.AWBLock.On : WhiteBalance.AWBLock.Off });
        }

        private void StateChanged()
        {
            var state = _store.GetState();
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsWhiteBalanceOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            CanUseWhiteBalance = info is not null && CanUse(info, ViewDependencyFunction.WhiteBalance);
            CanUseColorTemperature = CanUseWhiteBalance && CanUse(info!, ViewDependencyFunction.ColorTemperature) && info!.WhiteBalance.Entity.ColorTemperatureValueList.Count > 0;
            CanUseWhiteBalanceCC = CanUseWhiteBalance && CanUse(info!, ViewDependencyFunction.WhiteBalanceCC) && CanUse(info!, ViewDependencyFunction.ColorTemperature_CC);
            CanUseAWBLock = CanUseWhiteBalance && info!.CanUseAWBLock.Entity;

            // 表示するカメラ・カメラの値が変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|{info.WhiteBalance.Entity.WhiteBalanceMode}|{info.WhiteBalance.Entity.ColorTemperatureValue}|{string.Join(",", info.WhiteBalance.Entity.ColorTemperatureValueList)}"
                + $"|{info.WhiteBalance.Entity.KelvinCCValue.Min}|{info.WhiteBalance.Entity.KelvinCCValue.Value}|{info.WhiteBalance.Entity.KelvinCCValue.Max}|{info.WhiteBalance.Entity.AWBLockValue}";
            if (info is null || shownValues == _shownValues)
            {
                _shownValues = shownValues;
                return;
            }

            _shownValues = shownValues;
            var whiteBalance = info.WhiteBalance.Entity;
            SetProperty(ref _whiteBalanceMode, whiteBalance.WhiteBalanceMode, nameof(WhiteBalanceMode));
            _colorTemperatureList = whiteBalance.ColorTemperatureValueList.ToList();
            RaisePropertyChanged(nameof(ColorTemperatureMaxIndex));
            ColorTemperatureIndex = Math.Max(0, _colorTemperatureList.IndexOf(whiteBalance.ColorTemperatureValue));
            WhiteBalanceCCMinValue = whiteBalance.KelvinCCValue.Min;
            WhiteBalanceCCMaxValue = whiteBalance.KelvinCCValue.Max;
            WhiteBalanceCCValue = whiteBalance.KelvinCCValue.Value;
            SetProperty(ref _isAWBLockOn, whiteBalance.AWBLockValue == WhiteBalance.AWBLock.On, nameof(IsAWBLockOn));
        }

        private static bool CanUse(CameraInformation info, ViewDependencyFunction function)
        {
            return InformationViewDependencyList.Instance.CheckDependency(info, function) == CanUseStatus.Enable;
        }
    }
}
