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
    /// ホワイトバランス詳細の操作パネル(R/Bゲイン、カラーマトリクスのWB R/G/Bゲイン)のViewModel
    /// 操作対象のカメラの先頭の値を表示し、変更は操作対象のカメラ全てに送る
    /// </summary>
    public class WhiteBalanceDetailOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直し、操作中のスライダーを戻さない)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseRBGain;
        private bool _canUseColorMatrix;
        private bool _canUseColorMatrixGGain;
        private double _rGainValue;
        private double _bGainValue;
        private double _colorMatrixRGainValue;
        private double _colorMatrixGGainValue;
        private double _colorMatrixBGainValue;
        private WhiteBalance _whiteBalance = new WhiteBalance();
        private WBColorMatrix _colorMatrix = new WBColorMatrix();

        public WhiteBalanceDetailOperationViewModel(IStore<State> store)
        {
            _store = store;

            OnRBGainValueChanged = new DelegateCommand(
                () => _store.Dispatch(new WhiteBalanceRBGainChangedAction { RGainValue = (int)RGainValue, BGainValue = (int)BGainValue }),
                () => CanUseRBGain).ObservesProperty(() => CanUseRBGain);
            OnColorMatrixRGainValueChanged = new DelegateCommand(
                () => _store.Dispatch(new WBColorMatrixWhiteBalanceRGainChangedAction { WhiteBalanceRGainValue = (int)ColorMatrixRGainValue }),
                () => CanUseColorMatrix).ObservesProperty(() => CanUseColorMatrix);
            OnColorMatrixGGainValueChanged = new DelegateCommand(
                () => _store.Dispatch(new WBColorMatrixWhiteBalanceGGainChangedAction { WhiteBalanceGGainValue = (int)ColorMatrixGGainValue }),
                () => CanUseColorMatrixGGain).ObservesProperty(() => CanUseColorMatrixGGain);
            OnColorMatrixBGainValueChanged = new DelegateCommand(
                () => _store.Dispatch(new WBColorMatrixWhiteBalanceBGainChangedAction { WhiteBalanceBGainValue = (int)ColorMatrixBGainValue }),
                () => CanUseColorMatrix).ObservesProperty(() => CanUseColorMatrix);

            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new WhiteBalanceDetailOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// 表示しているカメラのホワイトバランス(R/Bゲインの範囲)
        /// </summary>
        public WhiteBalance WhiteBalance
        {
            get => _whiteBalance;
            private set
            {
                _whiteBalance = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 表示しているカメラのカラーマトリクス(WB R/G/Bゲインの範囲)
        /// </summary>
        public WBColorMatrix ColorMatrix
        {
            get => _colorMatrix;
            private set
            {
                _colorMatrix = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// R/Bゲインを操作できるか
        /// </summary>
        public bool CanUseRBGain
        {
            get => _canUseRBGain;
            private set => SetProperty(ref _canUseRBGain, value);
        }

        /// <summary>
        /// Rゲインのスライダーの値
        /// </summary>
        public double RGainValue
        {
            get => _rGainValue;
            set => SetProperty(ref _rGainValue, value);
        }

        /// <summary>
        /// Bゲインのスライダーの値
        /// </summary>
        public double BGainValue
        {
            get => _bGainValue;
            set => SetProperty(ref _bGainValue, value);
        }

        /// <summary>
        /// R/Bゲインのスライダーの値が決まった時(R/Bを合わせて送る)
        /// </summary>
        public DelegateCommand OnRBGainValueChanged { get; }

        /// <summary>
        /// カラーマトリクスのWB R/Bゲインを操作できるか
        /// </summary>
        public bool CanUseColorMatrix
        {
            get => _canUseColorMatrix;
            private set => SetProperty(ref _canUseColorMatrix, value);
        }

        /// <summary>
        /// カラーマトリクスのWB Gゲインを操作できるか
        /// </summary>
        public bool CanUseColorMatrixGGain
        {
            get => _canUseColorMatrixGGain;
            private set => SetProperty(ref _canUseColorMatrixGGain, value);
        }

        /// <summary>
        /// カラーマトリクスのWB Rゲインのスライダーの値
        /// </summary>
        public double ColorMatrixRGainValue
        {
            get => _colorMatrixRGainValue;
            set => SetProperty(ref _colorMatrixRGainValue, value);
        }

        /// <summary>
        /// カラーマトリクスのWB Gゲインのスライダーの値
        /// </summary>
        public double ColorMatrixGGainValue
        {
            get => _colorMatrixGGainValue;
            set => SetProperty(ref _colorMatrixGGainValue, value);
        }

        /// <summary>
        /// カラーマトリクスのWB Bゲインのスライダーの値
        /// </summary>
        public double ColorMatrixBGainValue
        {
            get => _colorMatrixBGainValue;
            set => SetProperty(ref _colorMatrixBGainValue, value);
        }

        /// <summary>
        /// カラーマトリクスのWB Rゲインのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnColorMatrixRGainValueChanged { get; }

        /// <summary>
        /// カラーマトリクスのWB Gゲインのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnColorMatrixGGainValueChanged { get; }

        /// <summary>
        /// カラーマトリクスのWB Bゲインのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnColorMatrixBGainValueChanged { get; }

        private void StateChanged()
        {
            var state = _store.GetState();
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsWhiteBalanceDetailOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            CanUseColorMatrix = info is not null && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.WhiteBalance) == CanUseStatus.Enable;
            CanUseRBGain = CanUseColorMatrix && info!.WhiteBalance.Entity.CanUseRBGain;
            CanUseColorMatrixGGain = CanUseColorMatrix && info!.WBColorMatrix.Entity.CanUseGGain;

            // 表示するカメラ・カメラの値が変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|" + string.Join("|", new[] { info.WhiteBalance.Entity.RGain, info.WhiteBalance.Entity.BGain, info.WBColorMatrix.Entity.WhiteBalanceRGain,
                info.WBColorMatrix.Entity.WhiteBalanceGGain, info.WBColorMatrix.Entity.WhiteBalanceBGain }.Select(r => $"{r.Min}:{r.Value}:{r.Max}"));
            if (info is null || shownValues == _shownValues)
            {
                _shownValues = shownValues;
                return;
            }

            _shownValues = shownValues;
            WhiteBalance = info.WhiteBalance.Entity;
            ColorMatrix = info.WBColorMatrix.Entity;
            RGainValue = WhiteBalance.RGain.Value;
            BGainValue = WhiteBalance.BGain.Value;
            ColorMatrixRGainValue = ColorMatrix.WhiteBalanceRGain.Value;
            ColorMatrixGGainValue = ColorMatrix.WhiteBalanceGGain.Value;
            ColorMatrixBGainValue = ColorMatrix.WhiteBalanceBGain.Value;
        }
    }
}
