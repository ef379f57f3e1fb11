/*
 * Menu-area view model that turns the Redux store's state into menu check marks, enable flags and
 * commands. The constructor subscribes to two store streams. One is filtered on ApplicationState
 * and runs StateChanged; the other is filtered on InformationState and runs InfoStateChanged. Each
 * handler re-reads the whole current state and recomputes only the parts whose IsChanged flags are
 * set. Commands are built lazily and do one of three things: open a Prism dialog by its registered
 * name, show a file picker, or dispatch an action to the store. Their effects come back to this
 * class only through the two subscriptions.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Interactions;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;

namespace MultiCameraController.ViewModels;

using MultiCameraController.Models.States;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Prism.Commands;

public class UserAreaViewModel : BindableBase
{
    /// <summary>
    /// Shared by every handler: state is read with GetState and changed only through Dispatch,
    /// never written directly.
    /// </summary>
    private readonly IStore<State> _store;
    private readonly IDialogService _dialogService;
    /// <summary>
    /// Used only by ShowOpenFileDialog, which passes a settings object in and reads the chosen path
    /// back from that same object.
    /// </summary>
    private readonly ICommonFileDialogService _commonFileDialogService;

    public UserAreaViewModel(IStore<State> store, IDialogService dialogService, ICommonFileDialogService commonFileDialogService)
    {
        _store = store;
        _dialogService = dialogService;
        _commonFileDialogService = commonFileDialogService;
        
        // Wrapping the slice in an anonymous object makes DistinctUntilChanged compare it by the
        // slice's own Equals. StateChanged then runs only when ApplicationState differs from the
        // previous emission, not on changes to other parts of the state.
        _store
            .DistinctUntilChanged(state => new { state.ApplicationState })
            .Subscribe(_ => StateChanged());

        // Same filtering as above, applied to InformationState, so InfoStateChanged ignores
        // changes that touch only ApplicationState.
        _store
            .DistinctUntilChanged(state => new { state.InformationState })
            .Subscribe(_ => InfoStateChanged());
        
        // Sets the layout check marks from the state as it is at construction, so they are correct
        // before any store emission arrives.
        ConfirmDisplayType();
    }

    /// <summary>
    /// Set only in StateChanged when CameraList is flagged as changed, so it stays false until the
    /// first such change is seen.
    /// </summary>
    public bool IsExistRegisteredCamera { get; set; }

    /// <summary>
    /// Mirrors ApplicationState.IsFullScreen. It selects both FullScreenModeText and the height
    /// that SetMenuHeight uses.
    /// </summary>
    public bool IsFullScreenMode { get; set; }

    public string FullScreenModeText
    {
        get
        {
            // The text names the action the item will perform: entering full screen while
            // windowed, or ending it while in full screen.
            return IsFullScreenMode == false ? Properties.Resources.fullScreenMode : Properties.Resources.endFullScreenMode;
        }
    }

    /// <summary>
    /// After ConfirmDisplayType at most one of the four layout flags is true. All four are false if
    /// the display type matches none of them.
    /// </summary>
    public bool IsCheckedOfD1x1 { get; set; }

    public bool IsCheckedOfD2x2 { get; set; }

    public bool IsCheckedOfD3x3 { get; set; }

    public bool IsCheckedOfL1S5 { get; set; }

    /// <summary>
    /// Recomputed each time the user-area menu is clicked, so it follows the window's current
    /// ActualHeight.
    /// </summary>
    public double MenuHeight { get; set; }
    
    /// <summary>
    /// Starts true, so the item stays enabled until UpdateCameraPower first runs.
    /// </summary>
    private bool _canClickAllPowerOn = true;

    public bool CanClickAllPowerOn
    {
        get => _canClickAllPowerOn;
        set
        {
            SetProperty(ref _canClickAllPowerOn, value);
        }
    }

    private bool _canClickAllStandby = true;

    public bool CanClickAllStandby
    {
        get => _canClickAllStandby;
        set
        {
            SetProperty(ref _canClickAllStandby, value);
        }
    }
    
    /// <summary>
    /// Starts false. It only becomes true once UpdateMediaRecordingCanControl finds a qualifying
    /// camera.
    /// </summary>
    private bool _canRecordStart;

    public bool CanRecordStart
    {
        get => _canRecordStart;
        set
        {
            SetProperty(ref _canRecordStart, value);
        }
    }

    private bool _canRecordStop;
    
    public bool CanRecordStop
    {
        get => _canRecordStop;
        set
        {
            SetProperty(ref _canRecordStop, value);
        }
    }

    /// <summary>
    /// Follows the system menu drop alignment: Left when SystemParameters.MenuDropAlignment is set,
    /// Relative otherwise.
    /// </summary>
    public PlacementMode ContextMenuPlacement
    {
        get
        {
            return SystemParameters.MenuDropAlignment ? PlacementMode.Left : PlacementMode.Relative;
        }
    }

    /// <summary>
    /// Same alignment check as ContextMenuPlacement, but submenus open to the Right in the default
    /// case.
    /// </summary>
    public PlacementMode SubMenuPlacement
    {
        get
        {
            return SystemParameters.MenuDropAlignment ? PlacementMode.Left : PlacementMode.Right;
        }
    }

    /// <summary>
    /// Each command below is created on first get and cached in its field, so every binding
    /// receives the same DelegateCommand instance.
    /// </summary>
    private DelegateCommand? _onMenuCkicked;

    /// <summary>
    ///     メニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnMenuClicked
    {
        get
        {
            return _onMenuCkicked ?? (_onMenuCkicked = new DelegateCommand(UserAreaMenuClicked));
        }
    }
    
    private DelegateCommand? _onChangeKeyAssignmentMenuClicked;

    /// <summary>
    ///     キー割当変更メニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnChangeKeyAssignmentMenuClicked
    {
        get
        {
            return _onChangeKeyAssignmentMenuClicked ?? (_onChangeKeyAssignmentMenuClicked = new DelegateCommand(OpenChangeKeyAssignmentWindow));
        }
    }

    private DelegateCommand? _onVersionDialogMenuClicked;

    /// <summary>
    ///     バージョン情報メニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnVersionDialogMenuClicked
    {
        get
        {
            return _onVersionDialogMenuClicked ?? (_onVersionDialogMenuClicked = new DelegateCommand(OpenVersionDialogWindow));
        }
    }
    
    private DelegateCommand? _onCameraManagementMenuClicked;

    /// <summary>
    ///     カメラ管理メニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnCameraManagementMenuClicked
    {
        get
        {
            return _onCameraManagementMenuClicked ?? (_onCameraManagementMenuClicked = new DelegateCommand(OpenCameraManagementDialog));
        }
    }

    private DelegateCommand? _onAllPowerOnClicked;

    /// <summary>
    ///     全体操作の電源ONがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnAllPowerOnClicked
    {
        get
        {
            return _onAllPowerOnClicked ?? (_onAllPowerOnClicked = new DelegateCommand(DispatchAllPowerOnClickedAction));
        }
    }

    private DelegateCommand? _onAllStandbyClicked;

    /// <summary>
    ///     全体操作の電源OFFがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnAllStandbyClicked
    {
        get
        {
            return _onAllStandbyClicked ?? (_onAllStandbyClicked = new DelegateCommand(DispatchAllStandbyClickedAction));
        }
    }

    /// <summary>
    /// The parameter type is nullable, so a binding without a CommandParameter reaches ChangeLayout
    /// as null and is ignored there.
    /// </summary>
    private DelegateCommand<ImageDisplayType?>? _onLayoutChangeMenuClicked;

    /// <summary>
    ///     レイアウト変更がクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand<ImageDisplayType?> OnLayoutChangeMenuClicked
    {
        get
        {
            return _onLayoutChangeMenuClicked ?? (_onLayoutChangeMenuClicked = new DelegateCommand<ImageDisplayType?>(ChangeLayout));
        }
    }

    private DelegateCommand? _onTraceSettingMenuClicked;

    /// <summary>
    ///     トレース設定メニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnTraceSettingMenuClicked
    {
        get
        {
            return _onTraceSettingMenuClicked ?? (_onTraceSettingMenuClicked = new DelegateCommand(OpenTraceSettingWindow));
        }
    }
    
    private DelegateCommand? _onFullScreenModeClicked;

    /// <summary>
    ///     フルスクリーンメニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnFullScreenModeClicked
    {
        get
        {
            return _onFullScreenModeClicked ?? (_onFullScreenModeClicked = new DelegateCommand(DispatchFullScreenModeClickedAction));
        }
    }
    
    private DelegateCommand? _onImportDialogMenuClicked;

    /// <summary>
    ///     インポートメニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnImportDialogMenuClicked
    {
        get
        {
            return _onImportDialogMenuClicked ?? (_onImportDialogMenuClicked = new DelegateCommand(ShowOpenFileDialog));
        }
    }

    private DelegateCommand? _onExportDialogMenuClicked;

    /// <summary>
    ///     エクスポートメニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnExportDialogMenuClicked
    {
        get
        {
            return _onExportDialogMenuClicked ?? (_onExportDialogMenuClicked = new DelegateCommand(OpenExportDialog));
        }
    }
    
    private DelegateCommand? _onApplicationCloseButtonClicked;

    /// <summary>
    ///     閉じるメニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnApplicationCloseButtonClicked
    {
        get
        {
            return _onApplicationCloseButtonClicked ?? (_onApplicationCloseButtonClicked = new DelegateCommand(CloseApplication));
        }
    }
    
    private DelegateCommand? _onStartRecordAllClicked;

    /// <summary>
    ///     メディアレコーディング開始メニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnStartRecordAllClicked
    {
        get
        {
            return _onStartRecordAllClicked ?? (_onStartRecordAllClicked = new DelegateCommand(DispatchStartRecordAllAction));
        }
    }
    
    private DelegateCommand? _onStopRecordAllClicked;

    /// <summary>
    ///     メディアレコーディング停止メニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnStopRecordAllClicked
    {
        get
        {
            return _onStopRecordAllClicked ?? (_onStopRecordAllClicked = new DelegateCommand(DispatchStopRecordAllAction));
        }
    }

    private DelegateCommand? _onSaveSettingMenuClicked;

    /// <summary>
    ///     保存設定メニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnSaveSettingMenuClicked
    {
        get
        {
            return _onSaveSettingMenuClicked ?? (_onSaveSettingMenuClicked = new DelegateCommand(OpenSaveSettingWindow));
        }
    }
    
    private DelegateCommand? _onLutFileSendMenuClicked;

    /// <summary>
    ///     LUTファイル送信メニューがクリックされた際に発火するイベント
    /// </summary>
    public DelegateCommand OnLutFileSendMenuClicked
    {
        get
        {
            return _onLutFileSendMenuClicked ?? (_onLutFileSendMenuClicked = new DelegateCommand(OpenLutFileSendDialogWindow));
        }
    }

    private void ConfirmDisplayType()
    {
        // All four flags are cleared first so an earlier layout never stays checked next to the
        // new one. The checks below then set at most one flag, because the display type can equal
        // only one enum value.
        IsCheckedOfD3x3 = IsCheckedOfL1S5 = IsCheckedOfD2x2 = IsCheckedOfD1x1 = false;

        var appState = _store.GetState().ApplicationState;

        if (appState.DisplayType.Entity == ImageDisplayType.D1x1)
        {
            IsCheckedOfD1x1 = true;
        }

        if (appState.DisplayType.Entity == ImageDisplayType.D2x2)
        {
            IsCheckedOfD2x2 = true;
        }

        if (appState.DisplayType.Entity == ImageDisplayType.D3x3)
        {
            IsCheckedOfD3x3 = true;
        }
        if (appState.DisplayType.Entity == ImageDisplayType.L1S5)
        {
            IsCheckedOfL1S5 = true;
        }
    }

    /// <summary>
    /// The menu height is recalculated on every click, because the window may have been resized or
    /// switched to full screen since the last opening.
    /// </summary>
    private void UserAreaMenuClicked()
    {
        SetMenuHeight();
    }

    private void SetMenuHeight()
    {
        // In full screen the menu uses the whole window height. Otherwise it is 39 pixels shorter,
        // for example an ActualHeight of 800 gives a MenuHeight of 761.
        if (IsFullScreenMode)
        {
            MenuHeight = Application.Current.MainWindow.ActualHeight;
        }
        else
        {
            // 40pixel分小さいと、マウスダウン出来る箇所が出来、ウインドウが動かせる、ウインドウサイズ変更が出来る
            // 場所と、共用領域が無くなるので利用している、サイズの計算に無駄な計算をするとき不都合が複数起きるため、
            // ここに高さを計算した引き算を入れるのがベスト
            MenuHeight = Application.Current.MainWindow.ActualHeight - 39;
        }
    }
    
    private void OpenChangeKeyAssignmentWindow()
    {
        // Opens the dialog registered under this name with no parameters; the close callback
        // ignores the result.
        _dialogService.ShowDialog("ControlSettingWindow", null, _ => {});
    }

    /// <summary>
    ///     バージョン情報ダイアログを表示する
    /// </summary>
    private void OpenVersionDialogWindow()
    {
        _dialogService.ShowDialog("VersionDialog", null, _ => {});
    }
    
    /// <summary>
    /// カメラ登録
    /// </summary>
    private void OpenLutFileSendDialogWindow()
    {
        // Reuses the CameraLogin dialog and passes NeedLutFile as true under that key for the
        // dialog to read.
        _dialogService.ShowDialog("CameraLogin", new DialogParameters
        {
            {"NeedLutFile", true}
        }, _ => {});
    }

    /// <summary>
    ///     カメラ管理ダイアログを表示する
    /// </summary>
    private void OpenCameraManagementDialog()
    {
        _dialogService.ShowDialog("CameraManagementDialog", null, _ => {});
    }

    /// <summary>
    ///     エクスポートダイアログを表示する
    /// </summary>
    private void OpenExportDialog()
    {
        // Passes all three export flags as true under their keys; the close result is ignored.
        _dialogService.ShowDialog("ExportDialog", new DialogParameters()
        {
            { "DoesExportCameraList", true},
            { "DoesExportUserConfig", true},
            { "DoesExportApplicationConfig", true},
        }, _ => {});
    }

    private void ShowOpenFileDialog()
    {
        // The same settings instance carries the picked path back: after ShowDialog returns true,
        // FileName is read from it.
        var openFileDialogSettings = new OpenFileDialogSettings
        {
            Filter = Properties.Resources.fileFileterJson,
            Title = Properties.Resources.openFile
        };

        var result = _commonFileDialogService.ShowDialog(openFileDialogSettings);

        // On cancel nothing is dispatched. After a dispatch, the import dialog is opened by
        // StateChanged once ImportConfig reports the Loaded status.
        if (result)
        {
            _store.Dispatch(new ImportFileSelectedAction
            {
                SelectedFilePath = openFileDialogSettings.FileName!
            });
        }
    }

    /// <summary>
    ///     インポートダイアログを表示する
    /// </summary>
    private void OpenImportDialog()
    {
        _dialogService.ShowDialog("ImportDialog", null, _ => {});
    }

    /// <summary>
    ///     全体操作の電源ONアクションをDispatchする
    /// </summary>
    private void DispatchAllPowerOnClickedAction()
    {
        var action = new AllPowerOnClickedAction();
        _store.Dispatch(action);
    }

    /// <summary>
    ///     全体操作のスタンバイアクションをDispatchする
    /// </summary>
    private void DispatchAllStandbyClickedAction()
    {
        var action = new AllStandbyClickedAction();
        _store.Dispatch(action);
    }

    /// <summary>
    ///     レイアウトを変更する
    /// </summary>
    /// <param name="parameter">レイアウト</param>
    private void ChangeLayout(ImageDisplayType? parameter)
    {
        // A null layout returns without dispatching, so the store and the check marks are left
        // unchanged.
        if (parameter is null)
        {
            return;
        }

        var action = new LayoutChangedAction
        {
            DisplayType = (ImageDisplayType)parameter
        };

        _store.Dispatch(action);
    }

    /// <summary>
    ///     トレース設定ダイアログを表示する
    /// </summary>
    private void OpenTraceSettingWindow()
    {
        _dialogService.ShowDialog("TraceConfigDialog", null, _ => {});
    }

    /// <summary>
    ///     フルスクリーン切り替えメニュー押下で実行するアクションをDispatchする
    /// </summary>
    private void DispatchFullScreenModeClickedAction()
    {
        // Dispatches the opposite of the store's current IsFullScreen value. IsFullScreenMode and
        // the menu text change only when StateChanged later sees IsFullScreen flagged as changed.
        if (_store.GetState().ApplicationState.IsFullScreen.Entity)
        {
            var fullScreenAction = new FullScreenModeClickedAction
            {
                IsFullScreen = false
            };
            _store.Dispatch(fullScreenAction);
        }
        else
        {
            var fullScreenAction = new FullScreenModeClickedAction
            {
                IsFullScreen = true
            };
            _store.Dispatch(fullScreenAction);
        }
    }

    /// <summary>
    ///     全カメラ対象のメディアレコーディング開始
    /// </summary>
    private void DispatchStartRecordAllAction()
    {
        var action = new StartRecordAllAction();
        _store.Dispatch(action);
    }
    
    /// <summary>
    ///     全カメラ対象のメディアレコーディング停止
    /// </summary>
    private void DispatchStopRecordAllAction()
    {
        var action = new StopRecordAllAction();
        _store.Dispatch(action);
    }
    
    private void OpenSaveSettingWindow()
    {
        _dialogService.ShowDialog("SaveSettingDialog", null, _ => {});
    }

    /// <summary>
    ///     アプリケーションを終了する
    /// </summary>
    private void CloseApplication()
    {
        // Shuts down the WPF application from the menu, not from the window's close button.
        Application.Current.Shutdown();
    }
    
    /// <summary>
    ///     状態が変化した際に呼び出されるメソッド
    /// </summary>
    private void StateChanged()
    {
        // Both slices are read once at the start. Each block below is gated by its own IsChanged
        // flag, so unchanged parts of the state are skipped.
        var appState = _store.GetState().ApplicationState;
        var informationState = _store.GetState().InformationState;

        // 既に登録されているカメラが存在するかどうか
        if (appState.CameraList.IsChanged)
        {
            // For example, an empty camera list gives false and a list with one camera gives true.
            if (appState.CameraList.Entity.Count == 0)
            {
                IsExistRegisteredCamera = false;
            }
            else
            {
                IsExistRegisteredCamera = true;
            }
        }

        // カメラリストとグループリストが変更されたら全体操作の電源ONできるか確認する
        if (appState.CameraList.IsChanged || appState.GroupList.IsChanged)
        {
            // Both recomputations run here because power and recording enablement each depend on
            // the camera list and on the selected group.
            UpdateCameraPower(appState, informationState);
            UpdateMediaRecordingCanControl();
        }

        // Only a change of display type re-evaluates the layout check marks.
        if (appState.DisplayType.IsChanged)
        {
            ConfirmDisplayType();
        }
        
        if (appState.IsFullScreen.IsChanged)
        {
            IsFullScreenMode = appState.IsFullScreen.Entity;
        }
        
        if (appState.ImportConfig.IsChanged)
        {
            // Only the Loaded status opens the import dialog; any other status of a changed
            // ImportConfig is ignored.
            if (appState.ImportConfig.Entity.Status == ImportStatus.Loaded)
            {
                OpenImportDialog();
            }
        }
    }
    
    private void InfoStateChanged()
    {
        // State is read once here and the same snapshot feeds both checks below. With an empty
        // camera information table both Any calls return false, so nothing is recomputed.
        var state = _store.GetState();
        var infoState = _store.GetState().InformationState;
        
        // 全体操作の録画に必要な値が変化したら処理を起動する
        var informationStateTable = infoState.CameraInformationTable;
        if (informationStateTable.Any(s => s.Value.CanUseMediaRecording.IsChanged || s.Value.MediaRecording.IsChanged))
        {
            // Recording enablement is recalculated if any camera's recording capability or
            // recording state is flagged as changed.
            UpdateMediaRecordingCanControl();
        }
        
        // 全体操作のスタンバイに必要な値が変化したら処理を起動する
        var cameraInformationTable = state.InformationState.CameraInformationTable;
        if (cameraInformationTable.Any(s => s.Value.CanUseStandby.IsChanged))
        {
            // Standby enablement depends on CanUseStandby, so UpdateCameraPower reruns when any
            // camera's flag changes.
            UpdateCameraPower(state.ApplicationState, state.InformationState);
        }
    }
    
    /// <summary>
    ///     全体操作の録画開始を行えるか確認する
    /// </summary>
    private void UpdateMediaRecordingCanControl()
    {
        // Reads the store itself rather than taking parameters. The selected group is found with
        // SingleOrDefault, which throws if more than one group has IsSelected set.
        var state = _store.GetState();
        
        // Both flags start false and the loop only switches them on. One qualifying camera in the
        // selected group, among entries whose Order is not -1, is enough to enable the global
        // item.
        var recordStart = false;
        var recordStop = false;
        
        // 選択中のグループを取得する
        var selectedGroup = state.ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected);
        
        // Without a selected group both recording items are disabled.
        if (selectedGroup == null)
        {
            CanRecordStart = recordStart;
            CanRecordStop = recordStop;
            return;
        }
        
        // 設定されているカメラを回す
        selectedGroup.GroupCameraList.Where(c => c.Order is not -1).Select(c => c.MacAddress).ToList().ForEach(p =>
        {
            // カメラが見つかって、録画について制御が可能であるカメラのみ操作可能として扱う
            // 前提条件:Connectable、IsControlEnable、CurrentStateをMediaRecordingから変換したRecStateListに含まれる
            //        :EnableEntityをCurrentStateListにしてここで操作可能かどうか判定で操作可能だと判定する
            if (state.ApplicationState.CameraList.Entity
                    .Where(c => c.State == CameraState.Connectable && c.IsControlEnabled)
                    .Any(c => c.MacAddress == p) &&
                state.InformationState.CameraInformationTable.TryGetValue(p, out var info) &&
                info.CanUseMediaRecording.Entity 
                )
            {
                // 取得できるものはOff、On、Preの3種類なので、Preはこのままでは有効化されない
                if (info.MediaRecording.Entity.RecStateList.Any(m=>m == RecState.Off))
                {
                    // Prerollが無効化されている場合はここで停止できるが、有効化されている場合はプッシュされていないと停止できない
                    // Preか判定するのは面倒なので、現在のRecStateはOffで、操作可能なものは録画していると判定する
                    if (info.MediaRecording.Entity.RecStateList.Any(m=>m == RecState.On))
                    {
                        // また、OffかPreのみの場合は録画ができない
                        if (info.MediaRecording.Entity.CurrentRecState == RecState.On && info.RecordingMode.Entity != MediaRecordingMode.Frame)
                        {
                            // Stopping needs the camera to be currently recording (On) and not in
                            // Frame mode. A camera counts only if it is Connectable,
                            // control-enabled, present in the information table, able to record,
                            // and its RecStateList holds both Off and On.
                            recordStop = true;
                        }

                        // Example: with RecStateList {Off, On} and CurrentRecState On in a mode
                        // other than Frame, only stop is enabled. With CurrentRecState Off, or in
                        // Frame mode, start is enabled.
                        if (info.MediaRecording.Entity.CurrentRecState == RecState.Off || info.RecordingMode.Entity == MediaRecordingMode.Frame)
                        {
                            recordStart = true;
                        }
                    }
                }
            }
        });

        // The flags are assigned after the loop, so each property is set once per call.
        CanRecordStart = recordStart;
        CanRecordStop = recordStop;
    }
    
    /// <summary>
    ///     全体操作の電源ONを行えるかを確認する
    /// </summary>
    private void UpdateCameraPower(ApplicationState appState, InformationState infoState)
    {
        // Reset first, then set true if any of the group's cameras (Order not -1) is listed in
        // CameraList as Standby and control-enabled. SetProperty notifies only when the value
        // actually changes.
        CanClickAllPowerOn = false;

        // SingleOrDefault throws if more than one group is selected, so at most one group may
        // carry IsSelected.
        var selectedGroup = appState.GroupList.Entity.SingleOrDefault(g => g.IsSelected);
        
        if (selectedGroup == null)
        {
            // Without a selected group both power items are disabled before returning.
            CanClickAllStandby = false;
            return;
        }
        
        selectedGroup.GroupCameraList.Where(c => c.Order is not -1).Select(c => c.MacAddress).ToList().ForEach(p =>
        {
            // Cameras are matched by MacAddress. A group entry with no matching camera in
            // CameraList contributes nothing.
            if (appState.CameraList.Entity
                .Where(c => c.State == CameraState.Standby
                            && c.IsControlEnabled)
                .Any(c => c.MacAddress == p))
            {
                CanClickAllPowerOn = true;
            }
        });
        
        // Standby is evaluated separately and starts false. It becomes true only for a camera that
        // is Connectable, control-enabled, has an information entry, and whose Standby dependency
        // check returns Enable.
        CanClickAllStandby = false;

        var group = appState.GroupList.Entity.SingleOrDefault(g => g.IsSelected);
        
        if (group == null)
        {
            return;
        }
        
        group.GroupCameraList.Where(c => c.Order is not -1).Select(c => c.MacAddress).ToList().ForEach(p =>
        {
            // A camera missing from CameraInformationTable fails TryGetValue and does not count
            // toward enabling standby.
            if (appState.CameraList.Entity
                .Where(c => c.State == CameraState.Connectable
                            && c.IsControlEnabled
                            && infoState.CameraInformationTable.TryGetValue(c.MacAddress, out var info) 
                            && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Standby) == CanUseStatus.Enable )
                .Any(c => c.MacAddress == p))
            {
                CanClickAllStandby = true;
            }
        });
    }

    /// <summary>
    /// PTZF操作の停止ボタン
    /// </summary>
    private void StopPTZF()
    {
        // Dispatches three stop actions in order, pan/tilt, then zoom, then focus, each with its
        // None parameter.
        _store.Dispatch(new PTStopAction()
        {
            Parameters = new PtParameters()
            {
                PanParameter = PanParameter.None,
                TiltParameter = TiltParameter.None
            },
        });
        
        _store.Dispatch(new ZoomStopAction
        {
            Parameter = ZoomParameter.None,
        });
        
        _store.Dispatch(new FocusNearFarStopAction
        {
            Parameter = FocusSpeedParameter.None,
        });
    }
}
