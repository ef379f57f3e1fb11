using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;
using static MultiCameraController.Models.States.ImageDetail;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 画質調整の操作パネル(シャープネス、マスターペデスタル・ブラック、ブラックガンマ、ニー)のViewModel
    /// 操作対象のカメラの先頭の値を表示し、変更は操作対象のカメラ全てに送る
    /// </summary>
    public class ImageDetailOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直し、操作中のスライダーを戻さない)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseImageDetail;
        private ImageDetail _detail = new ImageDetail();
        private double _sharpnessLevelValue;
        private double _sharpnessLimitValue;
        private double _blackMasterPedestalValue;
        private double _blackMasterBlackRedValue;
        private double _blackMasterBlackBlueValue;
        private double _blackGammaLebelValue;
        private double _blackGammaRangeValue;
        private double _blackGammaPointValue;
        private double _kneeSlopeValue;
        private double _kneePointValue;
        private double _kneeSaturationValue;
        private bool _isKneeActive;
        private bool _isKneeAutomatic;

        public ImageDetailOperationViewModel(IStore<State> store)
        {
            _store = store;

            OnSharpnessLevelValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailSharpnessLevelChangedAction { SharpnessLevelValue = (int)SharpnessLevelValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnSharpnessLimitValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailSharpnessLimitChangedAction { SharpnessLimitValue = (int)SharpnessLimitValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnBlackMasterPedestalValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailBlackMasterPedestalChangedAction { BlackMasterPedestalValue = (int)BlackMasterPedestalValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnBlackMasterBlackRedValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailBlackMasterBlackRedChangedAction { BlackMasterBlackRedValue = (int)BlackMasterBlackRedValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnBlackMasterBlackBlueValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailBlackMasterBlackBlueChangedAction { BlackMasterBlackBlueValue = (int)BlackMasterBlackBlueValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnBlackGammaLebelValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailBlackGammaLebelChangedAction { BlackGammaLebelValue = (int)BlackGammaLebelValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnBlackGammaRangeValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailBlackGammaRangeChangedAction { BlackGammaRangeValue = (int)BlackGammaRangeValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnBlackGammaPointValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailBlackGammaPointChangedAction { BlackGammaPointValue = (int)BlackGammaPointValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnKneeSlopeValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailKneeSlopeChangedAction { KneeSlopeValue = (int)KneeSlopeValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnKneePointValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailKneePointChangedAction { KneePointValue = (int)KneePointValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);
            OnKneeSaturationValueChanged = new DelegateCommand(
                () => _store.Dispatch(new ImageDetailKneeSaturationChangedAction { KneeSaturationValue = (int)KneeSaturationValue }),
                () => CanUseImageDetail).ObservesProperty(() => CanUseImageDetail);

            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new ImageDetailOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// 画質調整を操作できるか(操作対象のカメラの情報があるか)
        /// </summary>
        public bool CanUseImageDetail
        {
            get => _canUseImageDetail;
            private set => SetProperty(ref _canUseImageDetail, value);
        }

        /// <summary>
        /// 表示しているカメラの画質調整(各値の範囲)
        /// </summary>
        public ImageDetail Detail
        {
            get => _detail;
            private set
            {
                _detail = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// シャープネスのレベルのスライダーの値
        /// </summary>
        public double SharpnessLevelValue
        {
            get => _sharpnessLevelValue;
            set => SetProperty(ref _sharpnessLevelValue, value);
        }

        /// <summary>
        /// シャープネスのレベルのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnSharpnessLevelValueChanged { get; }

        /// <summary>
        /// シャープネスのリミットのスライダーの値
        /// </summary>
        public double SharpnessLimitValue
        {
            get => _sharpnessLimitValue;
            set => SetProperty(ref _sharpnessLimitValue, value);
        }

        /// <summary>
        /// シャープネスのリミットのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnSharpnessLimitValueChanged { get; }

        /// <summary>
        /// マスターペデスタルのスライダーの値
        /// </summary>
        public double BlackMasterPedestalValue
        {
            get => _blackMasterPedestalValue;
            set => SetProperty(ref _blackMasterPedestalValue, value);
        }

        /// <summary>
        /// マスターペデスタルのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnBlackMasterPedestalValueChanged { get; }

        /// <summary>
        /// マスターブラックのRのスライダーの値
        /// </summary>
        public double BlackMasterBlackRedValue
        {
            get => _blackMasterBlackRedValue;
            set => SetProperty(ref _blackMasterBlackRedValue, value);
        }

        /// <summary>
        /// マスターブラックのRのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnBlackMasterBlackRedValueChanged { get; }

        /// <summary>
        /// マスターブラックのBのスライダーの値
        /// </summary>
        public double BlackMasterBlackBlueValue
        {
            get => _blackMasterBlackBlueValue;
            set => SetProperty(ref _blackMasterBlackBlueValue, value);
        }

        /// <summary>
        /// マスターブラックのBのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnBlackMasterBlackBlueValueChanged { get; }

        /// <summary>
        /// ブラックガンマのレベルのスライダーの値
        /// </summary>
        public double BlackGammaLebelValue
        {
            get => _blackGammaLebelValue;
            set => SetProperty(ref _blackGammaLebelValue, value);
        }

        /// <summary>
        /// ブラックガンマのレベルのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnBlackGammaLebelValueChanged { get; }

        /// <summary>
        /// ブラックガンマのレンジのスライダーの値
        /// </summary>
        public double BlackGammaRangeValue
        {
            get => _blackGammaRangeValue;
            set => SetProperty(ref _blackGammaRangeValue, value);
        }

        /// <summary>
        /// ブラックガンマのレンジのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnBlackGammaRangeValueChanged { get; }

        /// <summary>
        /// ブラックガンマのポイントのスライダーの値
        /// </summary>
        public double BlackGammaPointValue
        {
            get => _blackGammaPointValue;
            set => SetProperty(ref _blackGammaPointValue, value);
        }

        /// <summary>
        /// ブラックガンマのポイントのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnBlackGammaPointValueChanged { get; }

        /// <summary>
        /// ニーのスロープのスライダーの値
        /// </summary>
        public double KneeSlopeValue
        {
            get => _kneeSlopeValue;
            set => SetProperty(ref _kneeSlopeValue, value);
        }

        /// <summary>
        /// ニーのスロープのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnKneeSlopeValueChanged { get; }

        /// <summary>
        /// ニーのポイントのスライダーの値
        /// </summary>
        public double KneePointValue
        {
            get => _kneePointValue;
            set => SetProperty(ref _kneePointValue, value);
        }

        /// <summary>
        /// ニーのポイントのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnKneePointValueChanged { get; }

        /// <summary>
        /// ニーのサチュレーションのスライダーの値
        /// </summary>
        public double KneeSaturationValue
        {
            get => _kneeSaturationValue;
            set => SetProperty(ref _kneeSaturationValue, value);
        }

        /// <summary>
        /// ニーのサチュレーションのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnKneeSaturationValueChanged { get; }

        /// <summary>
        /// ニーがオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsKneeActive
        {
            get => _isKneeActive;
            set => _store.Dispatch(new ImageDetailKneeActiveChangedAction { Active = value ? KneeActive.On : KneeActive.Off });
        }

        /// <summary>
        /// ニーのオートがオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsKneeAutomatic
        {
            get => _isKneeAutomatic;
            set => _store.Dispatch(new ImageDetailKneeAutomaticChangedAction { Automatic = value ? KneeAutomatic.On : KneeAutomatic.Off });
        }

        private void StateChanged()
        {
            var state = _store.GetState();
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsImageDetailOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            CanUseImageDetail = info is not null;

            // 表示するカメラ・カメラの値が変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|{info.ImageDetail.Entity.CurrentKneeActive}|{info.ImageDetail.Entity.CurrentKneeAutomatic}|{info.ImageDetail.Entity.CanUseKneeAutomatic}|"
                + string.Join("|", new[] { info.ImageDetail.Entity.SharpnessLevel, info.ImageDetail.Entity.SharpnessLimit, info.ImageDetail.Entity.BlackMasterPedestal,
                    info.ImageDetail.Entity.BlackMasterBlackRed, info.ImageDetail.Entity.BlackMasterBlackBlue, info.ImageDetail.Entity.BlackGammaLebel,
                    info.ImageDetail.Entity.BlackGammaRange, info.ImageDetail.Entity.BlackGammaPoint, info.ImageDetail.Entity.KneeSlope,
                    info.ImageDetail.Entity.KneePoint, info.ImageDetail.Entity.KneeSaturation }.Select(r => $"{r.Min}:{r.Value}:{r.Max}"));
            if (info is null || shownValues == _shownValues)
            {
                _shownValues = shownValues;
                return;
            }

            _shownValues = shownValues;
            Detail = info.ImageDetail.Entity;
            SharpnessLevelValue = Detail.SharpnessLevel.Value;
            SharpnessLimitValue = Detail.SharpnessLimit.Value;
            BlackMasterPedestalValue = Detail.BlackMasterPedestal.Value;
            BlackMasterBlackRedValue = Detail.BlackMasterBlackRed.Value;
            BlackMasterBlackBlueValue = Detail.BlackMasterBlackBlue.Value;
            BlackGammaLebelValue = Detail.BlackGammaLebel.Value;
            BlackGammaRangeValue = Detail.BlackGammaRange.Value;
            BlackGammaPointValue = Detail.BlackGammaPoint.Value;
            KneeSlopeValue = Detail.KneeSlope.Value;
            KneePointValue = Detail.KneePoint.Value;
            KneeSaturationValue = Detail.KneeSaturation.Value;
            SetProperty(ref _isKneeActive, Detail.CurrentKneeActive == KneeActive.On, nameof(IsKneeActive));
            SetProperty(ref _isKneeAutomatic, Detail.CurrentKneeAutomatic == KneeAutomatic.On, nameof(IsKneeAutomatic));
        }
    }
}
