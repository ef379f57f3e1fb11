/*
 * Runs the preset panel. It shows one page of ten presets for the first controlled camera of the
 * selected group that has information, and turns clicks into actions for the controlled cameras.
 * StateChanged re-reads the store on every change of the application or information state and
 * mirrors the visibility and shot settings. It rebuilds the page and the shot ranges only when a
 * string key built from the camera, page, ranges and presets changes. Calling a preset clamps the
 * stored shot value into each controlled camera's range. Register, rename and delete use the
 * number, name and flags typed into the panel, looked up in the camera found by the last
 * StateChanged.
 */
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// プリセットの操作パネル(ページ、プリセットの呼び出し・停止、ショット、登録・名前の変更・削除)のViewModel
    /// 操作対象のカメラの先頭のプリセットを表示し、呼び出しは操作対象のカメラ全てに送る
    /// </summary>
    public class PresetOperationViewModel : BindableBase
    {
        /// <summary>
        /// 1ページのプリセットの数
        /// </summary>
        private const int PresetNumberCount = 10;

        private readonly IStore<State> _store;

        /// <summary>
        /// 値を表示しているカメラ
        /// </summary>
        private string _macAddress = string.Empty;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直す)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUsePreset;
        private int _pageNumber;
        private List<ObservablePreset> _presets = new List<ObservablePreset>();
        private bool _canUseShot;
        private bool _isShotOn;
        private PresetShotMode _shotMode;
        private double _shotTime;
        private double _shotSpeed;
        private PresetShotMinMax _shotMinMax = new PresetShotMinMax();
        /// <summary>
        /// Preset number 1, an empty name and registering pan, tilt, zoom and focus are what the
        /// register, rename and delete commands use until the user edits those fields.
        /// </summary>
        private int _presetNumber = 1;
        private string _presetName = string.Empty;
        private bool _isPtzf = true;
        private bool _isCameraSetting;

        public PresetOperationViewModel(IStore<State> store)
        {
            _store = store;

            // Page changes go through the store. PageNumber changes only when StateChanged sees
            // the new page in PresetPageNumber.
            OnPresetPageClicked = new DelegateCommand<int?>(number => _store.Dispatch(new PresetPagerButtonClickedAction { Number = number.Value }));
            OnPresetClicked = new DelegateCommand<ObservablePreset>(CallPreset, _ => CanUsePreset).ObservesProperty(() => CanUsePreset);
            // Stop goes to every controlled camera of the selected group, read at click time, not
            // just to the camera whose presets are shown.
            OnPresetStopClicked = new DelegateCommand(
                () => _store.Dispatch(new PresetStopClickedAction { TargetList = ControlledMacAddresses() }),
                () => CanUsePreset).ObservesProperty(() => CanUsePreset);
            // Both slider commands send the same action with the current mode, time and speed.
            // They are disabled while the shown camera lacks shot support.
            OnShotTimeValueChanged = new DelegateCommand(DispatchShot, () => CanUseShot).ObservesProperty(() => CanUseShot);
            OnShotSpeedValueChanged = new DelegateCommand(DispatchShot, () => CanUseShot).ObservesProperty(() => CanUseShot);
            OnRegisterPresetClicked = new DelegateCommand(RegisterPreset, () => CanUsePreset).ObservesProperty(() => CanUsePreset);
            OnRenamePresetClicked = new DelegateCommand(
                () => _store.Dispatch(new ChangePresetNameClickedAction { PresetNumber = PresetNumber.ToString(), PresetName = PresetName }),
                () => CanUsePreset).ObservesProperty(() => CanUsePreset);
            // CanSetPresetName comes from the shown camera's entry for PresetNumber. It is false
            // when that camera has no such preset.
            OnDeletePresetClicked = new DelegateCommand(
                () => _store.Dispatch(new DeletePresetAction { PresetNumber = PresetNumber.ToString(), CanSetPresetName = TargetPreset()?.CanSetPresetName ?? false }),
                () => CanUsePreset).ObservesProperty(() => CanUsePreset);

            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());

            // ショットの時間・速度の設定が変わった時にスライダーを動かす
            store.Select(s => (s.ApplicationState.ShotTime.Entity, s.ApplicationState.ShotSpeed.Entity)).DistinctUntilChanged()
                 .Subscribe(shot => (ShotTime, ShotSpeed) = shot);
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new PresetOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// プリセットを使えるか(操作対象のカメラの情報があるか)
        /// </summary>
        public bool CanUsePreset
        {
            get => _canUsePreset;
            private set => SetProperty(ref _canUsePreset, value);
        }

        /// <summary>
        /// ページの番号のリスト
        /// </summary>
        public List<int> PageNumbers { get; } = Enumerable.Range(1, 10).ToList();

        /// <summary>
        /// 表示しているページの番号
        /// </summary>
        public int PageNumber
        {
            get => _pageNumber;
            private set => SetProperty(ref _pageNumber, value);
        }

        /// <summary>
        /// ページの番号のボタンを押した時
        /// </summary>
        public DelegateCommand<int?> OnPresetPageClicked { get; }

        /// <summary>
        /// 表示しているページのプリセット
        /// </summary>
        public List<ObservablePreset> Presets
        {
            get => _presets;
            private set => SetProperty(ref _presets, value);
        }

        /// <summary>
        /// プリセットを押した時(呼び出す)
        /// </summary>
        public DelegateCommand<ObservablePreset> OnPresetClicked { get; }

        /// <summary>
        /// プリセットの停止のボタンを押した時
        /// </summary>
        public DelegateCommand OnPresetStopClicked { get; }

        /// <summary>
        /// ショットを使えるか
        /// </summary>
        public bool CanUseShot
        {
            get => _canUseShot;
            private set => SetProperty(ref _canUseShot, value);
        }

        /// <summary>
        /// ショット(時間・速度を指定した呼び出し)を使うか(切り替えると設定を変える)
        /// </summary>
        public bool IsShotOn
        {
            get => _isShotOn;
            // Maps the checkbox to PresetActive On or Off. _isShotOn follows the stored SpeedMode
            // in StateChanged.
            set => _store.Dispatch(new PresetSpeedModeChangedAction { SpeedMode = value ? PresetActive.On : PresetActive.Off });
        }

        /// <summary>
        /// ショットのモード(選ぶと設定を変える)
        /// </summary>
        public PresetShotMode ShotMode
        {
            get => _shotMode;
            // Choosing a mode also sends the current slider values, so the store receives mode,
            // time and speed together.
            set => _store.Dispatch(new PresetShotChangedAction { ShotMode = value, Time = (int)ShotTime, Speed = (int)ShotSpeed });
        }

        /// <summary>
        /// 表示しているカメラのショットの時間・速度の範囲
        /// </summary>
        public PresetShotMinMax ShotMinMax
        {
            get => _shotMinMax;
            private set => SetProperty(ref _shotMinMax, value);
        }

        /// <summary>
        /// ショットの時間のスライダーの値
        /// </summary>
        public double ShotTime
        {
            get => _shotTime;
            set => SetProperty(ref _shotTime, value);
        }

        /// <summary>
        /// ショットの速度のスライダーの値
        /// </summary>
        public double ShotSpeed
        {
            get => _shotSpeed;
            set => SetProperty(ref _shotSpeed, value);
        }

        /// <summary>
        /// ショットの時間のスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnShotTimeValueChanged { get; }

        /// <summary>
        /// ショットの速度のスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnShotSpeedValueChanged { get; }

        /// <summary>
        /// 登録・名前の変更・削除するプリセットの番号
        /// </summary>
        public int PresetNumber
        {
            get => _presetNumber;
            set => SetProperty(ref _presetNumber, value);
        }

        /// <summary>
        /// 登録・名前の変更するプリセットの名前
        /// </summary>
        public string PresetName
        {
            get => _presetName;
            set => SetProperty(ref _presetName, value);
        }

        /// <summary>
        /// パン・チルト・ズーム・フォーカスを登録するか
        /// </summary>
        public bool IsPtzf
        {
            get => _isPtzf;
            set => SetProperty(ref _isPtzf, value);
        }

        /// <summary>
        /// カメラの設定(露出、ホワイトバランス、手ブレ補正、カスタムピクチャー)を登録するか
        /// </summary>
        public bool IsCameraSetting
        {
            get => _isCameraSetting;
            set => SetProperty(ref _isCameraSetting, value);
        }

        /// <summary>
        /// プリセットの登録のボタンを押した時
        /// </summary>
        public DelegateCommand OnRegisterPresetClicked { get; }

        /// <summary>
        /// プリセットの名前の変更のボタンを押した時
        /// </summary>
        public DelegateCommand OnRenamePresetClicked { get; }

        /// <summary>
        /// プリセットの削除のボタンを押した時
        /// </summary>
        public DelegateCommand OnDeletePresetClicked { get; }

        /// <summary>
        /// 操作対象のカメラに、番号・名前・登録する内容を指定してプリセットを登録する(パン・チルト速度はカメラのそのプリセットの値)
        /// </summary>
        private void RegisterPreset()
        {
            // TargetPreset is null when no camera is shown or the camera has no entry for the
            // number. In that case the speed is empty and both capability flags are false.
            var preset = TargetPreset();
            _store.Dispatch(new CreatePresetSettingClickedAction
            {
                PresetNumber = PresetNumber.ToString(),
                PresetName = PresetName,
                IsPTZF = IsPtzf,
                PtzSpeed = preset?.PtzSpeed ?? string.Empty,
                IsCameraSetting = IsCameraSetting,
                CanSetPresetName = preset?.CanSetPresetName ?? false,
                CanSetLensCorrect = preset?.CanSetLensCorrect ?? false,
            });
        }

        /// <summary>
        /// 表示しているカメラの、登録・名前の変更・削除する番号のプリセット
        /// </summary>
        private Preset? TargetPreset()
        {
            // _macAddress is the camera from the last StateChanged. GetValueOrDefault and the
            // null-conditional make the result null when that camera is no longer in the table.
            return _store.GetState().InformationState.CameraInformationTable.GetValueOrDefault(_macAddress)?.PresetList.Entity.Preset
                .FirstOrDefault(p => p.PresetNumber == PresetNumber);
        }

        private void DispatchShot()
        {
            // The casts truncate toward zero, so a slider at 2.9 sends 2.
            _store.Dispatch(new PresetShotChangedAction { ShotMode = ShotMode, Time = (int)ShotTime, Speed = (int)ShotSpeed });
        }

        /// <summary>
        /// 操作対象のカメラのプリセットを呼び出す(ショットを使う場合は、カメラごとの範囲に収めた時間・速度で)
        /// </summary>
        private void CallPreset(ObservablePreset preset)
        {
            // Only the clicked tile is marked as selected; every other tile on the page is
            // cleared.
            Presets.ForEach(p => p.IsSelected = p == preset);

            var state = _store.GetState();
            var controlled = ControlledMacAddresses();
            // Only controlled cameras that have information take part. A controlled camera missing
            // from the table gets neither a preset list nor a shot entry.
            var informations = state.InformationState.CameraInformationTable.Where(c => controlled.Contains(c.Key)).ToList();
            var shotExecuteList = new Dictionary<string, PresetShotExecute>();
            foreach (var (macAddress, info) in informations)
            {
                var minMax = info.ShotMinMax.Entity;
                var canShotExecute = info.CanUseShot.Entity;
                // The stored value is clamped into the camera's own range. With a speed range of 1
                // to 30, a stored speed of 45 becomes 30 and a stored speed of 0 becomes 1. Time
                // mode clamps the stored time the same way.
                var shotValue = state.ApplicationState.ShotMode.Entity == PresetShotMode.Speed
                    ? Math.Max(Math.Min(minMax.MaximumSpeed, state.ApplicationState.ShotSpeed.Entity), minMax.MinimumSpeed)
                    : Math.Max(Math.Min(minMax.MaximumTime, state.ApplicationState.ShotTime.Entity), minMax.MinimumTime);
                // Cameras without shot support still get an entry, with the value 0.
                shotExecuteList[macAddress] = new PresetShotExecute { CanShotExecute = canShotExecute, ShotValue = canShotExecute ? shotValue : 0 };
            }

            // SpeedMode is read from the same state snapshot as the shot values, so the call and
            // its shot settings agree.
            _store.Dispatch(new PresetClickedAction
            {
                Number = preset.Number,
                PresetInfo = informations.ToDictionary(c => c.Key, c => c.Value.PresetList.Entity.Preset),
                ShotExecuteList = shotExecuteList,
                PresetSpeedMode = state.ApplicationState.SpeedMode.Entity,
            });
        }

        private List<string> ControlledMacAddresses()
        {
            return _store.GetState().ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .Where(c => c.DoesControl).Select(c => c.MacAddress).ToList() ?? new List<string>();
        }

        private void StateChanged()
        {
            var state = _store.GetState();
            var appState = state.ApplicationState;
            // These three go into the backing fields with explicit notifications, because the
            // IsVisible, IsShotOn and ShotMode setters dispatch actions.
            SetProperty(ref _isVisible, appState.CameraOperationVisibility.Entity.IsPresetOperationVisible, nameof(IsVisible));
            SetProperty(ref _isShotOn, appState.SpeedMode.Entity == PresetActive.On, nameof(IsShotOn));
            SetProperty(ref _shotMode, appState.ShotMode.Entity, nameof(ShotMode));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = appState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];
            // Updated on every state change, so register, rename and delete look up the camera
            // currently shown.
            _macAddress = macAddress ?? string.Empty;

            // 表示するカメラ・ページ、カメラのプリセット(サムネイルを含む)が変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|{appState.PresetPageNumber.Entity}|{info.ShotMinMax.Entity.MinimumTime}:{info.ShotMinMax.Entity.MaximumTime}"
                + $"|{info.ShotMinMax.Entity.MinimumSpeed}:{info.ShotMinMax.Entity.MaximumSpeed}|"
                + string.Join("|", info.PresetList.Entity.Preset.Select(p => $"{p.PresetNumber}:{p.PresetName}:{p.DoesRegistered}:{p.ThumbnailStatus}:{RuntimeHelpers.GetHashCode(p.Thumbnail.Entity)}"));
            // RuntimeHelpers.GetHashCode gives the identity hash of the thumbnail object. A
            // thumbnail replaced by a new object therefore rebuilds the tiles even when the other
            // preset fields are equal.
            if (info is not null && shownValues != _shownValues)
            {
                PageNumber = appState.PresetPageNumber.Entity;
                // The shot ranges are refreshed together with the page, so the sliders' limits
                // match the camera shown.
                ShotMinMax = info.ShotMinMax.Entity;
                // Page 3 starts at (3 - 1) * 10 + 1 = 21 and shows presets 21 to 30. A number with
                // no entry in the camera's list becomes an unregistered tile with an empty name
                // and no thumbnail.
                var first = (PageNumber - 1) * PresetNumberCount + 1;
                Presets = Enumerable.Range(first, PresetNumberCount).Select(number =>
                {
                    var preset = info.PresetList.Entity.Preset.FirstOrDefault(p => p.PresetNumber == number);
                    return new ObservablePreset
                    {
                        Number = number,
                        Name = preset?.PresetName ?? string.Empty,
                        DoesRegistered = preset?.DoesRegistered ?? false,
                        Thumbnail = preset?.Thumbnail.Entity,
                    };
                }).ToList();
            }

            _shownValues = shownValues;

            // 値を表示してから、操作できるかを変える
            CanUsePreset = info is not null;
            // Presets need only a shown camera, while shots also need the camera's shot support.
            CanUseShot = info is not null && info.CanUseShot.Entity;
        }
    }
}
