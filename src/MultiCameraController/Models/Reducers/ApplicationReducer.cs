/*
 * Reduces the whole application state for each dispatched action: ReduceApplicationState builds a
 * new ApplicationState by passing the previous value of each property and the action to that
 * property's own sub-reducer. Each sub-reducer pattern-matches the action type and returns its
 * slice in a DetectChanged wrapper, through Changed with a ChangeType or through Unchanged. The
 * camera list and the group list are linked: the group sub-reducer also reads the pre-action
 * camera list and display type. Many helpers build new lists and objects, but several change
 * existing list, group, crop or status objects in place and return them, so the previous state can
 * see those edits. The reducer is used through the static Instance, and the slot-count table
 * drives how display numbers are given out and trimmed.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.ViewModels;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MultiCameraController.Models.Reducers
{
    /// <summary>
    /// Reducer for the whole ApplicationState, reachable only through the static Instance because
    /// the constructor is private. The layout-to-image-count table is read by GetMinimumBlankOrder
    /// and ShrinkMonitoredSelectionCamera. Looking up a layout that is missing from that table
    /// throws KeyNotFoundException, so any new ImageDisplayType needs an entry there.
    /// </summary>
    public class ApplicationReducer
    {
        /// <summary>
        /// 表示タイプ別最大画像数
        /// </summary>
        private readonly Dictionary<ImageDisplayType, int> _displayTypeMaxImage = new()
        {
            { ImageDisplayType.D1x1, 1 },
            { ImageDisplayType.D2x2, 4 },
            { ImageDisplayType.D3x3, 9 },
            { ImageDisplayType.L1S5, 6 },
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ApplicationReducer()
        {
        }

        /// <summary>
        /// ApplicationStateを返します
        /// </summary>
        /// <returns>ApplicationState</returns>
        public ApplicationState ReduceApplicationState(ApplicationState state, IAction action)
        {
            // Closing the main window skips every other sub-reducer. The result carries only an
            // emptied camera list marked Initial. Every other property of the new ApplicationState
            // stays at whatever its initializer gives it.
            if (action is MainWindowClosingAction)
            {
                return new ApplicationState
                {
                    CameraList = state.CameraList.Changed(new List<Camera>(), ChangeType.Initial),
                };
            }

            // For any other action the full state is rebuilt from one sub-reducer per property, so
            // a single action can touch several slices. For example, CameraConnectedAction updates
            // CameraList, GroupList and CropOperationList. GroupList gets the pre-action
            // CameraList and DisplayType, not the values built in this same initializer. A
            // LayoutChangedAction's new type therefore reaches GroupList only through the action
            // itself.
            return new ApplicationState
            {
                CameraList = ReduceCameraList(state, action),
                GroupList = ReduceGroupList(
                    state.GroupList,
                    state.CameraList,
                    state.DisplayType.Entity,
                    action),
                CameraManagementListSort = ReduceCameraManagementListSort(state.CameraManagementListSort, action),
                PtSpeed = ReducePtSpeed(state.PtSpeed, action),
                ZSpeedPercentage = ReduceZSpeedPercentage(state, action),
                ShotMode = ReduceShotMode(state.ShotMode, action),
                ShotTime = ReduceShotTime(state.ShotTime, action),
                ShotSpeed = ReduceShotSpeed(state.ShotSpeed, action),
                SpeedMode = ReduceSpeedMode(state.SpeedMode, action),
                IsButtonPanDirectionForward = ReduceIsButtonPanDirectionForward(state.IsButtonPanDirectionForward, action),
                IsButtonTiltDirectionForward = ReduceIsButtonTiltDirectionForward(state.IsButtonTiltDirectionForward, action),
                IsJoystickPanDirectionForward = ReduceIsJoystickPanDirectionForward(
                    state.IsJoystickPanDirectionForward,
                    action),
                IsJoystickTiltDirectionForward =
                    ReduceIsJoystickTiltDirectionForward(state.IsJoystickTiltDirectionForward, action),
                IsJoystickZoomDirectionForward = ReduceIsJoystickZoomDirectionForward(
                    state.IsJoystickZoomDirectionForward,
                    action),
                IsJoystickPtzSpeedDirectionForward =
                    ReduceIsJoystickPtzSpeedDirectionForward(state.IsJoystickPtzSpeedDirectionForward, action),
                IsUserProfileRestored = ReduceUserProfileRestored(state.IsUserProfileRestored, action),
                DisplayType = ReduceDisplayType(state.DisplayType, action),
                IsFullScreen = ReduceIsFullScreen(state.IsFullScreen, action),
                GroupId = ReduceGroupId(state.GroupId, action),
                UserConfigId = ReduceUserConfigId(state.UserConfigId, action),
                PresetPageNumber = ReducePresetPageNumber(state.PresetPageNumber, action),
                Message = ReduceMessage(state.Message, action),
                FunctionKeyAssignmentList = ReduceFunctionKeyAssignmentList(state.FunctionKeyAssignmentList, action),
                FunctionJoystickKeyAssignmentList =
                    ReduceFunctionJoystickKeyAssignmentList(state.FunctionJoystickKeyAssignmentList, action),
                FunctionJoystickKeyAssignmentCustomList = ReduceFunctionJoystickKeyAssignmentCustomList(
                    state.FunctionJoystickKeyAssignmentCustomList,
                    action),
                CameraOperationVisibility =
                    ReduceCameraOperationVisibility(state.CameraOperationVisibility, action),
                CameraOperationTabSelected =
                    ReduceCameraOperationTabSelected(state.CameraOperationTabSelected, action),
                DoesExportSuccess = ReduceDoesExportSuccess(state.DoesExportSuccess, action),
                ImportConfig = ReduceImportConfig(state.ImportConfig, action),
                CameraListAreaVisibility = ReduceCameraListAreaVisibility(state.CameraListAreaVisibility, action),
                CameraOperationAreaVisibility =
                    ReduceCameraOperationAreaVisibility(state.CameraOperationAreaVisibility, action),
                PtzControlStatus = ReducePtzControlStatus(state.PtzControlStatus, action),
                IsTraceConfigDialogOpening = ReduceIsTraceConfigDialogOpening(state.IsTraceConfigDialogOpening, action),
                TraceConfigClickMode = ReduceTraceConfigClickMode(state.TraceConfigClickMode, action),
                IsControlSettingWindowOpening =
                    ReduceIsControlSettingWindowOpening(state.IsControlSettingWindowOpening, action),
                JoystickKeyAssignmentIsButtonCameraControl = ReduceJoystickKeyAssignmentIsButtonCameraControl(
                    state.JoystickKeyAssignmentIsButtonCameraControl,
                    action),
                JoystickKeyAssignmentSelectedDeviceType = ReduceJoystickKeyAssignmentDeviceType(
                    state.JoystickKeyAssignmentSelectedDeviceType,
                    action),
                JoystickKeyAssignmentIsButtonCustom =
                    ReduceJoystickKeyAssignmentIsButtonCustom(state.JoystickKeyAssignmentIsButtonCustom, action),
                RawJoystickControllerState = ReduceJoystickControllerState(state.RawJoystickControllerState, action),
                CropOperationList = ReduceCropOperationList(state.CropOperationList, action),
                CurrentCropSliderOperation = ReduceCropSliderOperation(state.CurrentCropSliderOperation, action),
                CurrentCropSizeChangeOperation = ReduceCropSizeChangeOperation(
                    state.CurrentCropSizeChangeOperation,
                    action),
                IsUpdateThumbnailImage =
                    ReduceIsUpdateThumbnailImage(state.IsUpdateThumbnailImage, action),
                IsVisiblePowerCondition = ReduceIsButtonPowerCondition(state.IsVisiblePowerCondition, action),
                IsVisibleAudioLevelCondition = ReduceIsButtonAudioLevel(state.IsVisibleAudioLevelCondition, action),
            };
        }

        /// <summary>
        /// カメラリスト
        /// </summary>
        /// <param name="currentState">ステート</param>
        /// <param name="action">アクション</param>
        /// <returns>カメラリスト</returns>
        internal DetectChanged<List<Camera>> ReduceCameraList(ApplicationState currentState, IAction action)
        {
            // Each recognised action passes its rebuilt list to Changed with a ChangeType that
            // names the kind of change: Restored, Increased, ValueChanged or Decreased. Any other
            // action returns the wrapper through Unchanged.
            var current = currentState.CameraList;

            // ImportButtonClickedAction is the only arm here that can still give Unchanged for an
            // action it recognises, because the result depends on the action's
            // DoesImportCameraList flag.
            return action switch
            {
                UserProfileRestoredAction ua => current.Changed(RestoreCameraList(ua), ChangeType.Restored),
                CameraConnectedAction ca => current.Changed(AddCamera(current.Entity, ca), ChangeType.Increased),
                EditedCameraInfomationAction ea => current.Changed(UpdateCamera(current.Entity, ea), ChangeType.ValueChanged),
                DeleteCameraButtonClickedAction da => current.Changed(DeleteCameraByMacAddress(
                            current.Entity,
                            da.MacAddress),
                        ChangeType.Decreased),
                CameraStateConfirmedAction sa => current.Changed(UpdateCameraState(current.Entity, sa), ChangeType.ValueChanged),
                ImportButtonClickedAction ia => InitializeCameraListBeforeImportNewCameraList(current, ia),
                IsControlEnabledConfirmedAction eca => current.Changed(UpdateIsControlEnabled(current.Entity, eca), ChangeType.ValueChanged),
                ChangeCanUseSettingWebAppAction aa => current.Changed(UpdateCanUseSettingWebAppAction(
                        current.Entity,
                        aa),
                    ChangeType.ValueChanged),
                PtSpeedControlModeComboBoxSelectedChangedAction pa => current.Changed(UpdateCurrentPtSpeedControlMode(
                        current.Entity,
                        pa),
                    ChangeType.ValueChanged),
                ExposureBaseIsoListUpdatedAction bl => current.Changed(UpdateIsBaseISOEnabled(current.Entity, bl),
                    ChangeType.ValueChanged),
                FocusSubPeopleCatchClickAction fc => current.Changed(UpdateFocusSubModeSelected(current.Entity, fc.MacAddress, FocusDetectState.PeopleCatch),
                    ChangeType.ValueChanged),
                FocusSubAnimalsCatchClickAction fc => current.Changed(UpdateFocusSubModeSelected(current.Entity, fc.MacAddress, FocusDetectState.AnimalsCatch),
                    ChangeType.ValueChanged),
                SilhouetteDisplayChangedAction sa => current.Changed(UpdateSilhouette(current.Entity, sa),
                    ChangeType.ValueChanged),
                _ => current.Unchanged(),
            };
        }

        /// <summary>
        /// インポートする前にカメラリストを更新する
        /// </summary>
        /// <param name="current">現在のカメラリスト</param>
        /// <param name="action">アクション</param>
        /// <returns>初期化したカメラリスト</returns>
        private DetectChanged<List<Camera>> InitializeCameraListBeforeImportNewCameraList(
            DetectChanged<List<Camera>> current,
            ImportButtonClickedAction action)
        {
            // If the import does not include a camera list, the current cameras are kept.
            // Otherwise the list is emptied ahead of the import, and ReduceGroupList resets the
            // groups under the same condition.
            if (!action.DoesImportCameraList)
            {
                return current.Unchanged();
            }

            // A fresh wrapper is built instead of calling Changed. IsChanged and ChangeType are
            // set directly so the emptied list is marked Initial.
            return new DetectChanged<List<Camera>>
            {
                Entity = new(),
                IsChanged = true,
                ChangeType = ChangeType.Initial,
            };
        }

        /// <summary>
        /// アクション情報からのカメラリスト取得
        /// </summary>
        /// <param name="action">アクション</param>
        /// <returns>カメラリスト</returns>
        private List<Camera> RestoreCameraList(UserProfileRestoredAction action) => action.CameraList;

        /// <summary>
        /// アクション情報からのカメラリスト追加
        /// </summary>
        /// <param name="current">ステート</param>
        /// <param name="action">アクション</param>
        /// <returns>カメラリスト</returns>
        private List<Camera> AddCamera(List<Camera> current, CameraConnectedAction action)
        {
            // The new entry starts as Connectable and copies only connection and identity fields
            // from the action. Members such as PtSpeedControlMode, CanUseBaseIso,
            // CanUseSettingWebApp and FocusSubModeSelected are not set, so they take Camera's
            // defaults.
            var target = new Camera
            {
                MacAddress = action.MacAddress,
                State = CameraState.Connectable,
                HostName = action.HostName,
                ModelName = action.ModelName,
                CameraName = action.CameraName,
                FirmVersion = action.FirmVersion,
                IsSsl = action.IsSsl,
                IsIPv6 = action.IsIPv6,
                IPv6Address = action.IPv6Address,
                PortNo = action.PortNo,
                UserName = action.UserName,
                Password = action.Password,
                IsGuest = action.IsGuest,
            };

            // Cameras are matched by HostName here, not by MAC address. Reconnecting a host that
            // is already listed replaces that entry with the freshly built one, and any per-camera
            // settings it held are lost.
            if (current.Any(c => c.HostName == action.HostName))
            {
                // This path returns a new list and leaves the previous list instance as it was.
                // Every entry with the same HostName is replaced by the same target object.
                return current.Select(c => c.HostName == action.HostName ? target : c).ToList();
            }

            // A new host is appended to the existing list object in place, and that same instance
            // is returned, so the previous state's list also gains the camera. Example: list [A,
            // B] plus an unseen host C gives the same list object, now [A, B, C].
            current.Add(target);
            return current;
        }

        /// <summary>
        /// アクション情報からのカメラリスト更新
        /// </summary>
        /// <param name="current">ステート</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のカメラリスト</returns>
        private List<Camera> UpdateCamera(List<Camera> current, EditedCameraInfomationAction action)
        {
            // The entry whose MacAddress equals EditedMacAddress is replaced by a new Camera built
            // from the edit. Its MacAddress comes from the action, so an edit can change a
            // camera's MAC. Only IsControlEnabled, CanUseBaseIso and FocusSubModeSelected are
            // carried over from the old entry. Members not listed, such as CanUseSettingWebApp,
            // take Camera's defaults, and State is reset to Connectable. Other entries keep their
            // references.
            return current.Select(c => c.MacAddress != action.EditedMacAddress ? c : new Camera
            {
                CameraName = action.CameraName,
                FirmVersion = action.FirmVersion,
                HostName = action.HostName,
                IPv6Address = action.IPv6Address,
                IsSsl = action.IsSsl,
                IsIPv6 = action.IsIPv6,
                IsControlEnabled = c.IsControlEnabled,
                MacAddress = action.MacAddress,
                ModelName = action.ModelName,
                Password = action.Password,
                PortNo = action.PortNo,
                UserName = action.UserName,
                State = CameraState.Connectable,
                IsGuest = action.IsGuest,
                PtSpeedControlMode = action.PtSpeedMode,
                CanUseBaseIso = c.CanUseBaseIso,
                FocusSubModeSelected = c.FocusSubModeSelected,
            }).ToList();
        }

        /// <summary>
        /// アクション情報からのカメラリストの速度制御情報更新
        /// </summary>
        /// <param name="current">現在のカメラリスト</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のカメラリスト</returns>
        private List<Camera> UpdateCurrentPtSpeedControlMode(List<Camera> current, PtSpeedControlModeComboBoxSelectedChangedAction action)
        {
            // Rebuilds the camera with the action's MacAddress from its own listed fields, taking
            // only PtSpeedControlMode from the action. State is reset to Connectable, and members
            // not listed here take Camera's defaults. Cameras with other MAC addresses are passed
            // through as the same objects.
            return current.Select(c => c.MacAddress != action.MacAddress ? c : new Camera
            {
                CameraName = c.CameraName,
                FirmVersion = c.FirmVersion,
                HostName = c.HostName,
                IPv6Address = c.IPv6Address,
                IsSsl = c.IsSsl,
                MacAddress = c.MacAddress,
                ModelName = c.ModelName,
                Password = c.Password,
                PortNo = c.PortNo,
                UserName = c.UserName,
                State = CameraState.Connectable,
                IsGuest = c.IsGuest,
                IsControlEnabled = c.IsControlEnabled,
                CanUseSettingWebApp = c.CanUseSettingWebApp,
                PtSpeedControlMode = action.PtSpeedMode,
                CanUseBaseIso = c.CanUseBaseIso,
                FocusSubModeSelected = c.FocusSubModeSelected,
            }).ToList();
        }

        /// <summary>
        /// アクション情報からのカメラリストの焦点表示サブモード更新
        /// </summary>
        /// <param name="current">現在のカメラリスト</param>
        /// <param name="macAddress">カメラのMACアドレス</param>
        /// <param name="selectedFocusSubMode">選択されたサブモード</param>
        /// <returns>アクション反映後のカメラリスト</returns>
        private List<Camera> UpdateFocusSubModeSelected(List<Camera> current, string macAddress, FocusDetectState selectedFocusSubMode)
        {
            // Uses the same field-by-field copy as the speed mode update, but only
            // FocusSubModeSelected changes. ReduceCameraList passes either PeopleCatch or
            // AnimalsCatch as the new value. State is reset to Connectable for the matched camera,
            // and unmatched cameras keep their objects.
            return current.Select(c => c.MacAddress != macAddress ? c : new Camera
            {
                CameraName = c.CameraName,
                FirmVersion = c.FirmVersion,
                HostName = c.HostName,
                IPv6Address = c.IPv6Address,
                IsSsl = c.IsSsl,
                MacAddress = c.MacAddress,
                ModelName = c.ModelName,
                Password = c.Password,
                PortNo = c.PortNo,
                UserName = c.UserName,
                State = CameraState.Connectable,
                IsGuest = c.IsGuest,
                IsControlEnabled = c.IsControlEnabled,
                CanUseSettingWebApp = c.CanUseSettingWebApp,
                PtSpeedControlMode = c.PtSpeedControlMode,
                CanUseBaseIso = c.CanUseBaseIso,
                FocusSubModeSelected = selectedFocusSubMode,
            }).ToList();
        }

        /// <summary>
        /// シルエット表示切り換え更新
        /// </summary>
        /// <param name="current">現在のカメラリスト</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のカメラリスト</returns>
        private List<Camera> UpdateSilhouette(List<Camera> current, IAction action)
        {
            // This type check repeats the one in ReduceCameraList, so when called from there the
            // list is rebuilt. Any other action returns the input list as is.
            if (action is SilhouetteDisplayChangedAction sdc)
            {
                // Unlike the field-by-field updates, this goes through CloneWithSilhouette. Only
                // the matching camera is cloned and only its Silhouette changes; State and every
                // other member come from the clone.
                return current.Select(c => CloneWithSilhouette(c.MacAddress == sdc.MacAddress, c, sdc.SilhouetteDisplay)).ToList();
            }

            return current;
        }

        /// <summary>
        /// アクション情報からのカメラリストのベースISO使用可否更新
        /// </summary>
        /// <param name="current">現在のカメラリスト</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のカメラリスト</returns>
        private List<Camera> UpdateIsBaseISOEnabled(List<Camera> current, ExposureBaseIsoListUpdatedAction action)
        {
            // The matched camera is rebuilt with CanUseBaseIso forced to true, and only the
            // action's MacAddress is read. State is reset to Connectable, and members not listed
            // take Camera's defaults.
            return current.Select(c => c.MacAddress != action.MacAddress ? c : new Camera
            {
                CameraName = c.CameraName,
                FirmVersion = c.FirmVersion,
                HostName = c.HostName,
                IPv6Address = c.IPv6Address,
                IsSsl = c.IsSsl,
                MacAddress = c.MacAddress,
                ModelName = c.ModelName,
                Password = c.Password,
                PortNo = c.PortNo,
                UserName = c.UserName,
                State = CameraState.Connectable,
                IsGuest = c.IsGuest,
                IsControlEnabled = c.IsControlEnabled,
                CanUseSettingWebApp = c.CanUseSettingWebApp,
                PtSpeedControlMode = c.PtSpeedControlMode,
                CanUseBaseIso = true,
                FocusSubModeSelected = c.FocusSubModeSelected,
            }).ToList();
        }

        /// <summary>
        /// アクション情報からのカメラリスト削除
        /// </summary>
        /// <param name="current">ステート</param>
        /// <param name="macAddress">カメラのMACアドレス</param>
        /// <returns>アクション反映後のカメラリスト</returns>
        private List<Camera> DeleteCameraByMacAddress(List<Camera> current, string macAddress)
        {
            // Removes every camera with this MAC address into a new list; an unknown MAC gives a
            // copy with the same entries. The same action also removes the camera from every group
            // in ReduceGroupList.
            return current.Where(c => c.MacAddress != macAddress).ToList();
        }

        /// <summary>
        /// アクション情報に基づいたカメラリスト再生ステータス更新
        /// </summary>
        /// <param name="current">ステート</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のカメラリスト</returns>
        private List<Camera> UpdateCameraState(List<Camera> current, CameraStateConfirmedAction action)
        {
            // Only the camera whose MAC matches gets a clone with the confirmed State; all others
            // keep their existing objects. ReduceGroupList handles the same action by clearing
            // DoesControl when the new state is not Connectable.
            return current.Select(c => CloneWithState(c.MacAddress == action.MacAddress, c, action.State)).ToList();
        }

        /// <summary>
        /// アクション情報に基づいたカメラリスト制御可否更新
        /// </summary>
        /// <param name="current">ステート</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のカメラリスト</returns>
        private List<Camera> UpdateIsControlEnabled(List<Camera> current, IsControlEnabledConfirmedAction action)
        {
            // Applies the confirmed IsControlEnabled to a clone of the matching camera only.
            // ReduceGroupList handles the same action by clearing DoesControl when control becomes
            // disabled.
            return current.Select(c =>
                CloneWithIsControlEnabled(c.MacAddress == action.MacAddress, c, action.IsControlEnabled)).ToList();
        }

        /// <summary>
        /// カメラに設定用WebAPPが存在するかを設定
        /// </summary>
        /// <param name="current">ステート</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のカメラリスト</returns>
        private List<Camera> UpdateCanUseSettingWebAppAction(List<Camera> current, ChangeCanUseSettingWebAppAction action)
        {
            // Sets CanUseSettingWebApp from the action's IsSupport on a clone of the matching
            // camera; all other entries are reused as they are.
            return current.Select(c =>
                CloneWithCanUseSettingWebApp(c.MacAddress == action.MacAddress, c, action.IsSupport)).ToList();
        }

        /// <summary>
        /// グループリスト
        /// </summary>
        /// <param name="current">現在の情報</param>
        /// <param name="cameras">カメラリスト</param>
        /// <param name="type">映像表示モード</param>
        /// <param name="action">アクション</param>
        /// <returns>グループリスト</returns>
        private DetectChanged<List<Group>> ReduceGroupList(
            DetectChanged<List<Group>> current,
            DetectChanged<List<Camera>> cameras,
            ImageDisplayType type,
            IAction action)
        {
            // Each arm hands back a DetectChanged for the group list. Most arms work only on the
            // group marked IsSelected, and helpers that find it with Single throw if no group or
            // more than one is selected. The cameras parameter is the camera list from before this
            // action, so checks against it see the previous values. Those checks are the
            // Connectable state and IsControlEnabled.
            var result =
                action switch
                {
                    UserProfileRestoredAction ua => current.Changed(RestoreGroupList(ua), ChangeType.Restored),
                    CameraConnectedAction ca => current.Changed(AddCameraToAllGroupCamera(current.Entity, ca.MacAddress), ChangeType.Increased),
                    SelectionMonitoredListChangedAction sa => current.Changed(ApplyChangeSelectionCameraList(current.Entity, type, sa.SelectedMacAddresses), ChangeType.ValueChanged),
                    SelectedCameraControlChangedAction ca => current.Changed(ApplyChangeControl(current.Entity, ca.MacAddress), ChangeType.ValueChanged),
                    ControlCameraSelectionChangedAction cc => ChangeCameraSelection(
                        current,
                        cameras.Entity,
                        cc),
                    IControlCameraSelectionClearedAction => current.Changed(
                        ClearCameraSelection(current.Entity), ChangeType.ValueChanged),
                    IAllControlCameraSelectionSelectedAction => current.Changed(
                        SelectAllCameraSelection(current.Entity, cameras.Entity), ChangeType.ValueChanged),
                    ImageListItemDroppedAction ia => current.Changed(ChangeOrder(current.Entity, ia.From, ia.To), ChangeType.OrderChanged),
                    DeleteCameraButtonClickedAction da => current.Changed(DeleteGroupCameraByMacAddress(
                            current.Entity,
                            da.MacAddress),
                        ChangeType.Decreased),
                    TraceConfigDialogLoadedAction => current.Changed(ChangeDoesControlForTraceConfigLoaded(current.Entity), ChangeType.ValueChanged),
                    TraceConfigDialogClosingAction ca => current.Changed(ChangeDoesControlForTraceConfigClosing(current.Entity, ca.MacAddressList), ChangeType.ValueChanged),
                    TargetCameraChangedAction ca => current.Changed(ChangeTraceConfigTargetCamera(current.Entity, ca.MacAddress), ChangeType.ValueChanged),
                    ImportButtonClickedAction ica => InitializeGroupListBeforeImportNewGroupList(current, ica),
                    LayoutChangedAction la => ApplyDisplayTypeGroupList(current, la),
                    CameraStateConfirmedAction sa => UpdateControlStateByCameraStateChanged(current, sa),
                    IsControlEnabledConfirmedAction eca => UpdateControlStateByIsControlEnabledChanged(current, eca),
                    _ => current.Unchanged(),
                };

            return result;
        }

        /// <summary>
        /// インポートする前にグループリストを更新する
        /// </summary>
        /// <param name="current">現在のグループリスト</param>
        /// <param name="action">アクション</param>
        /// <returns>初期化したグループリスト</returns>
        private DetectChanged<List<Group>> InitializeGroupListBeforeImportNewGroupList(DetectChanged<List<Group>> current, ImportButtonClickedAction action)
        {
            // Mirrors the camera-list reset: the group list is replaced only when the import
            // includes the camera list; otherwise it is returned through Unchanged.
            if (!action.DoesImportCameraList)
            {
                return current.Unchanged();
            }

            // The reset list has a single group, with GroupId 0 and IsSelected true, and no
            // GroupCameraList is given here. ChangeType is not set, so it keeps DetectChanged's
            // default.
            return new DetectChanged<List<Group>>
            {
                Entity = new()
                {
                    new()
                    {
                        GroupId = 0,
                        IsSelected = true,
                    },
                },
                IsChanged = true,
            };
        }

        /// <summary>
        /// アクションからグループリストを復元する。
        /// </summary>
        /// <param name="action">アクション</param>
        /// <returns>アクション情報で更新された情報</returns>
        private List<Group> RestoreGroupList(UserProfileRestoredAction action) => action.GroupList;

        /// <summary>
        /// カメラ情報をAllGroupCameraへ追加する。
        /// </summary>
        /// <param name="current">現在のグループリスト</param>
        /// <param name="macAddress">接続したカメラのMACアドレス</param>
        /// <returns>アクション情報で更新された情報</returns>
        private List<Group> AddCameraToAllGroupCamera(List<Group> current, string macAddress)
        {
            // The group whose GroupId is Group.AllGroupId must exist, because First throws
            // InvalidOperationException otherwise. A MAC already in that group leaves the list as
            // it was, so reconnecting a camera adds no duplicate entry.
            if (current.First(c => c.GroupId == Group.AllGroupId).GroupCameraList.Any(g => g.MacAddress == macAddress))
            {
                return current;
            }

            // The new entry has Order -1, meaning it holds no display slot, and DoesControl false.
            // It is added to the existing group object in place and the same list is returned, so
            // the previous state sees the addition too.
            current.First(c => c.GroupId == Group.AllGroupId).GroupCameraList.Add(new()
            {
                MacAddress = macAddress,
                Order = -1,
                DoesControl = false,
            });
            return current;
        }

        /// <summary>
        /// 選択状況が変更されたカメラリスト
        /// </summary>
        /// <param name="current">現在のグループリスト</param>
        /// <param name="type">映像表示モード</param>
        /// <param name="macAddresses">カメラリスト</param>
        /// <returns>選択状況が反映されたグループリスト</returns>
        private List<Group> ApplyChangeSelectionCameraList(
            List<Group> current,
            ImageDisplayType type,
            IEnumerable<string> macAddresses)
        {
            // Both target and the group rebuilt below come from the one group marked IsSelected.
            // Single throws if none or several are selected.
            var target = current.Single(c => c.IsSelected).GroupCameraList;
            // Collects the display numbers already in use, meaning Order 0 or above. This list
            // grows as the loop below assigns numbers, which keeps two cameras from getting the
            // same slot in one pass.
            var currentOrder = target.Where(gc => gc.Order >= 0).Select(s => s.Order).ToList();
            var updated = current.Single(c => c.IsSelected).GroupCameraList.Select(gc =>
            {
                // A camera stays on screen when its MAC is in the chosen set; macAddresses is
                // searched with Contains once per camera.
                var isMatch = macAddresses.Contains(gc.MacAddress);
                // Matched cameras keep their Order or get the smallest free slot, and unmatched
                // ones drop to -1. Example in D2x2 (4 slots) with orders [0, 2, -1], where the
                // third camera is newly chosen: the used slots are {0, 2} and the free ones {1,
                // 3}, so it gets 1. A camera being deselected leaves its old number in the used
                // list, so later cameras in the same pass do not take that slot.
                var nextOrder = isMatch ? GetMinimumBlankOrder(currentOrder, type, gc.Order) : -1;
                // The number is added even when it is -1, which lies outside 0 to max-1 and so
                // never blocks a slot.
                currentOrder.Add(nextOrder);

                // A new GroupCamera is built for each entry. DoesControl survives only for cameras
                // that stay chosen, so taking a camera off screen also stops controlling it.
                return new GroupCamera
                {
                    Order = nextOrder,
                    DoesControl = isMatch && gc.DoesControl,
                    MacAddress = gc.MacAddress,
                };
            }).ToList();

            // Only the selected group is replaced with a new Group; other groups keep their
            // references.
            return current.Select(c => c.IsSelected
                ? new Group
                {
                    GroupCameraList = updated,
                    GroupId = c.GroupId,
                    GroupName = c.GroupName,
                    IsSelected = c.IsSelected,
                }
                : c).ToList();
        }

        /// <summary>
        /// 空いている連番から小さい順で取得
        /// </summary>
        /// <param name="current">現在の表示中番号</param>
        /// <param name="type">現在の映像表示モード</param>
        /// <param name="currentOrder">現在の番号</param>
        /// <returns>空いている最も小さい番号</returns>
        private int GetMinimumBlankOrder(IEnumerable<int> current, ImageDisplayType type, int currentOrder)
        {
            // Candidate slots run from 0 to the layout's image count minus one, leaving out those
            // in current. The query is lazy, so it is evaluated when Any and Min run. By then
            // current includes numbers the caller's loop added earlier.
            var displayNumbers = Enumerable.Range(0, _displayTypeMaxImage[type])
                .Where(r => !current.Any(o => o == r));

            // A camera that already has a slot keeps it, even if that number lies beyond the
            // current layout's count.
            if (currentOrder != -1)
            {
                return currentOrder;
            }

            // Returns -1 when every slot is taken. Example: in D1x1 (1 slot) with slot 0 already
            // used there are no candidates, so a second chosen camera gets no slot.
            return displayNumbers.Any() ? displayNumbers.Min() : -1;
        }

        /// <summary>
        /// アクティブ状況が更新されたカメラリスト
        /// </summary>
        /// <param name="current">現在のグループリスト</param>
        /// <param name="changedMacAddress">追加・削除するカメラ</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private List<Group> ApplyChangeControl(
            List<Group> current,
            string changedMacAddress)
        {
            // Toggles DoesControl for the camera with the given MAC inside the selected group. The
            // GroupCamera objects are changed in place and reused in the new Group, so the
            // previous state's entries change as well.
            return current.Select(c => c.IsSelected
                ? new Group
                {
                    GroupId = c.GroupId,
                    GroupName = c.GroupName,
                    IsSelected = c.IsSelected,
                    GroupCameraList = c.GroupCameraList.Select(g =>
                        {
                            // True becomes false and false becomes true, while other cameras keep
                            // their flag. Unlike ChangeCameraSelection, no camera state or control
                            // permission is checked here.
                            g.DoesControl = g.MacAddress == changedMacAddress ?
                                !g.DoesControl : g.DoesControl;
                            return g;
                        })
                        .ToList(),
                }
                : c).ToList();
        }

        /// <summary>
        /// 制御カメラの選択状態が変わったグループリスト
        /// </summary>
        /// <param name="current">現在のグループリスト</param>
        /// <param name="cameras">現在のカメラリスト</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private DetectChanged<List<Group>> ChangeCameraSelection(
            DetectChanged<List<Group>> current,
            List<Camera> cameras,
            ControlCameraSelectionChangedAction action)
        {
            // The action names a display slot, not a camera. The camera is found by Order ==
            // ChangeControlNumber within the selected group.
            var currentGroupList = current.Entity;
            // SingleOrDefault gives null when no camera holds that slot and throws if two cameras
            // share it.
            var target = currentGroupList.Single(e => e.IsSelected).GroupCameraList
                .SingleOrDefault(c => c.Order == action.ChangeControlNumber)?.MacAddress;

            // The selection changes only when the camera is in the pre-action camera list, is
            // Connectable and has IsControlEnabled. The second Find runs only after the first
            // found a Connectable camera, so it does not return null there.
            if (cameras.Find(c => c.MacAddress == target)?.State == CameraState.Connectable &&
                cameras.Find(c => c.MacAddress == target).IsControlEnabled)
            {
                // Single selection makes the slot's camera the only controlled one. Otherwise the
                // slot's camera is toggled and the rest keep their flags.
                if (action.IsSingleSelectionChanged)
                {
                    return current.Changed(
                        currentGroupList.Select(c => c.IsSelected
                            ? new Group
                            {
                                GroupId = c.GroupId,
                                GroupName = c.GroupName,
                                IsSelected = c.IsSelected,
                                GroupCameraList = c.GroupCameraList.Select(g =>
                                    {
                                        // DoesControl becomes true only for the camera on this
                                        // slot and false for every other camera in the selected
                                        // group. The objects are changed in place, so the previous
                                        // state's entries change too.
                                        g.DoesControl = action.ChangeControlNumber == g.Order;
                                        return g;
                                    })
                                    .ToList(),
                            }
                            : c).ToList(), ChangeType.ValueChanged);
                }

                return current.Changed(
                    currentGroupList.Select(c => c.IsSelected
                        ? new Group
                        {
                            GroupId = c.GroupId,
                            GroupName = c.GroupName,
                            IsSelected = c.IsSelected,
                            GroupCameraList = c.GroupCameraList.Select(g =>
                                {
                                    // Multi-selection flips only the camera on this slot. Example:
                                    // with slots 0 and 1 controlled, a click on slot 1 leaves only
                                    // slot 0 controlled.
                                    g.DoesControl = action.ChangeControlNumber == g.Order
                                        ? !g.DoesControl
                                        : g.DoesControl;
                                    return g;
                                })
                                .ToList(),
                        }
                        : c).ToList(), ChangeType.ValueChanged);
            }

            // Reached for an empty slot, a camera missing from the list, a camera that is not
            // Connectable, or one whose control is disabled.
            return current.Unchanged();
        }

        /// <summary>
        /// 制御カメラの選択状態がクリアされたグループリスト
        /// </summary>
        /// <param name="current">現在のグループリスト</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private List<Group> ClearCameraSelection(List<Group> current)
        {
            // Turns off control for every camera in the selected group, on screen or not. The
            // existing GroupCamera objects are changed and wrapped in a new Group.
            return current.Select(c => c.IsSelected
                ? new Group
                {
                    GroupId = c.GroupId,
                    GroupName = c.GroupName,
                    IsSelected = c.IsSelected,
                    GroupCameraList = c.GroupCameraList.Select(g =>
                        {
                            g.DoesControl = false;
                            return g;
                        })
                        .ToList(),
                }
                : c).ToList();
        }

        /// <summary>
        /// 制御カメラ全選択したグループリスト
        /// </summary>
        /// <param name="current">現在のグループリスト</param>
        /// <param name="cameras">カメラリスト</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private List<Group> SelectAllCameraSelection(List<Group> current, List<Camera> cameras)
        {
            // Selects every camera in the selected group that can actually be controlled, judged
            // against the pre-action camera list.
            return current.Select(c => c.IsSelected
                ? new Group
                {
                    GroupId = c.GroupId,
                    GroupName = c.GroupName,
                    IsSelected = c.IsSelected,
                    GroupCameraList = c.GroupCameraList.Select(g =>
                    {
                        // DoesControl becomes false for cameras with no slot (Order below 0),
                        // cameras missing from the camera list, and cameras that are not
                        // Connectable. Otherwise it takes the camera's IsControlEnabled. The
                        // second FirstOrDefault is reached only after the first found a
                        // Connectable camera. Example: on slot 2, Connectable, IsControlEnabled
                        // false gives false.
                        g.DoesControl = g.Order < 0 || cameras.FirstOrDefault(d => d.MacAddress == g.MacAddress)?.State !=
                            CameraState.Connectable
                            ? false
                            : cameras.FirstOrDefault(e => e.MacAddress == g.MacAddress).IsControlEnabled;

                        return g;
                    }).ToList(),
                }
                : c).ToList();
        }

        /// <summary>
        /// グループ内の表示順番の入れ替え
        /// </summary>
        /// <param name="current">現在のグループリスト</param>
        /// <param name="from">入れ替え先</param>
        /// <param name="to">入れ替え元</param>
        /// <returns>入れ替え後のグループリスト</returns>
        private List<Group> ChangeOrder(List<Group> current, int from, int to)
        {
            // Swaps the display slots from and to within the selected group, changing the
            // GroupCamera objects in place.
            return current.Select(c => c.IsSelected
                ? new Group
                {
                    GroupId = c.GroupId,
                    GroupName = c.GroupName,
                    IsSelected = c.IsSelected,
                    GroupCameraList = c.GroupCameraList.Select(g =>
                        {
                            // Example with from 0 and to 2: the camera on 0 moves to 2 and the one
                            // on 2 moves to 0. If no camera holds to, the camera on from just
                            // moves there. If none holds from, the camera on to moves to from.
                            if (g.Order == from)
                            {
                                g.Order = to;
                            }
                            else if (g.Order == to)
                            {
                                g.Order = from;
                            }

                            return g;
                        })
                        .ToList(),
                }
                : c).ToList();
        }

        /// <summary>
        /// アクションに基づいた全グループからカメラリスト削除
        /// </summary>
        /// <param name="current">ステート</param>
        /// <param name="macAddress">カメラのMACアドレス</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private List<Group> DeleteGroupCameraByMacAddress(List<Group> current, string macAddress)
        {
            // Unlike most group helpers this touches every group, not just the selected one. Each
            // Group is rebuilt with a filtered copy of its camera list.
            return current.Select(c => new Group
            {
                GroupId = c.GroupId,
                GroupName = c.GroupName,
                IsSelected = c.IsSelected,
                GroupCameraList = c.GroupCameraList.Where(g => g.MacAddress != macAddress).ToList(),
            }).ToList();
        }

        /// <summary>
        /// TraceConfigDialogLoadedに応じた表示色情報の更新
        /// </summary>
        /// <param name="current">アクション反映前のグループリスト</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private List<Group> ChangeDoesControlForTraceConfigLoaded(List<Group> current)
        {
            // The head camera is the first entry in list order, not the one with the lowest Order.
            // First throws if the selected group has no cameras.
            var headMac = current.Single(c => c.IsSelected).GroupCameraList.First().MacAddress;

            // Makes the head camera the only controlled one in the selected group, changing the
            // existing GroupCamera objects in place.
            return current.Select(c => c.IsSelected
                    ? new Group
                    {
                        GroupId = c.GroupId,
                        GroupName = c.GroupName,
                        IsSelected = c.IsSelected,
                        GroupCameraList = c.GroupCameraList.Select(g =>
                        {
                            // Matching is by MAC, so if the same MAC appears in more than one
                            // entry, every such entry is set to true.
                            if (g.MacAddress == headMac)
                            {
                                g.DoesControl = true;
                                return g;
                            }

                            g.DoesControl = false;
                            return g;
                        }).ToList(),
                    }
                    : c)
                .ToList();
        }

        /// <summary>
        /// TraceConfigDialogClosingに応じた表示色情報の更新
        /// </summary>
        /// <param name="current">アクション反映前のグループリスト</param>
        /// <param name="macAddressList">MACアドレスリスト</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private List<Group> ChangeDoesControlForTraceConfigClosing(List<Group> current, List<string> macAddressList)
        {
            // On closing, control goes to exactly the cameras whose MAC is in the action's list,
            // and all others in the selected group lose it. Example: a list of [A, C] over cameras
            // A, B and C leaves A and C controlled and B not.
            return current.Select(c => c.IsSelected
                    ? new Group
                    {
                        GroupId = c.GroupId,
                        GroupName = c.GroupName,
                        IsSelected = c.IsSelected,
                        GroupCameraList = c.GroupCameraList.Select(g =>
                        {
                            if (macAddressList.Any(m => m == g.MacAddress))
                            {
                                g.DoesControl = true;
                                return g;
                            }

                            g.DoesControl = false;
                            return g;
                        }).ToList(),
                    }
                    : c)
                .ToList();
        }

        /// <summary>
        /// TraceConfigDialogのTargetCameraChangedに応じた表示色情報の更新
        /// </summary>
        /// <param name="current">アクション反映前のグループリスト</param>
        /// <param name="macAddress">変更先MACアドレス</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private List<Group> ChangeTraceConfigTargetCamera(List<Group> current, string macAddress)
        {
            // Moves control to the camera with the new target MAC alone. A MAC not in the selected
            // group leaves no camera there controlled.
            return current.Select(c => c.IsSelected
                    ? new Group
                    {
                        GroupId = c.GroupId,
                        GroupName = c.GroupName,
                        IsSelected = c.IsSelected,
                        GroupCameraList = c.GroupCameraList.Select(g =>
                        {
                            if (g.MacAddress == macAddress)
                            {
                                g.DoesControl = true;
                                return g;
                            }

                            g.DoesControl = false;
                            return g;
                        }).ToList(),
                    }
                    : c)
                .ToList();
        }

        /// <summary>
        /// 表示数変更によるグループリストの変更
        /// </summary>
        /// <param name="current">アクション反映前のステート</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のステート</returns>
        private DetectChanged<List<Group>> ApplyDisplayTypeGroupList(DetectChanged<List<Group>> current, IAction action)
        {
            // When reached from ReduceGroupList the type test succeeds, so the list is shrunk for
            // la.DisplayType rather than for the pre-action type passed into ReduceGroupList.
            return action is LayoutChangedAction la
                ? current.Changed(
                    ShrinkMonitoredSelectionCamera(current.Entity, la.DisplayType), ChangeType.ValueChanged)
                : current.Unchanged();
        }

        /// <summary>
        /// 表示数が減少したことによりリストを縮小させる
        /// </summary>
        /// <param name="current">現在のステート</param>
        /// <param name="type">表示モード</param>
        /// <returns>縮小したステート</returns>
        private List<Group> ShrinkMonitoredSelectionCamera(List<Group> current, ImageDisplayType type)
        {
            // Cameras whose slot number lies outside the new layout are taken off screen. Example,
            // D3x3 to D2x2 (4 slots): orders 0 to 3 stay, and orders 4 to 8 become -1 with
            // DoesControl false. Entries already at -1 pass the test and are kept as they are.
            return current.Select(c => c.IsSelected
                    ? new Group
                    {
                        GroupId = c.GroupId,
                        GroupName = c.GroupName,
                        IsSelected = c.IsSelected,
                        GroupCameraList = c.GroupCameraList.Select(g =>
                            {
                                // Growing the layout changes nothing here, since orders within the
                                // previous layout are all below the larger count.
                                if (g.Order < _displayTypeMaxImage[type])
                                {
                                    return g;
                                }

                                g.DoesControl = false;
                                g.Order = -1;
                                return g;
                            })
                            .ToList(),
                    }
                    : c)
                .ToList();
        }

        /// <summary>
        /// CameraStateConfirmedAction による制御対象状況の変更
        /// </summary>
        /// <param name="current">アクション反映前のグループリスト</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private DetectChanged<List<Group>> UpdateControlStateByCameraStateChanged(DetectChanged<List<Group>> current, CameraStateConfirmedAction action)
        {
            // Looks up the changed camera in the selected group. If no group is selected or the
            // camera is not in it, the wrapper is returned as it came in, without calling
            // Unchanged. SingleOrDefault throws if the MAC appears twice in that group.
            var target = current.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList
                .SingleOrDefault(c => c.MacAddress == action.MacAddress);
            if (target != null)
            {
                // The built group list is not kept. Its effect comes from the lambda, which sets
                // DoesControl on the shared GroupCamera objects while ToList runs. A camera whose
                // new state is not Connectable loses control, and other cameras keep theirs.
                current.Entity.Select(c => c.IsSelected
                    ? new Group
                    {
                        GroupId = c.GroupId,
                        GroupName = c.GroupName,
                        IsSelected = c.IsSelected,
                        GroupCameraList = c.GroupCameraList.Select(g =>
                        {
                            g.DoesControl =
                                (g.MacAddress == action.MacAddress && action.State != CameraState.Connectable)
                                    ? false
                                    : g.DoesControl;
                            return g;
                        }).ToList(),
                    }
                    : c).ToList();

                // The existing entity, now carrying the updated flags, is returned marked as
                // changed.
                return current.Changed(current.Entity, ChangeType.ValueChanged);
            }

            return current;
        }

        /// <summary>
        /// IsControlEnabledConfirmedAction による制御対象状況の変更
        /// </summary>
        /// <param name="current">アクション反映前のグループリスト</param>
        /// <param name="action">アクション</param>
        /// <returns>アクション反映後のグループリスト</returns>
        private DetectChanged<List<Group>> UpdateControlStateByIsControlEnabledChanged(DetectChanged<List<Group>> current, IsControlEnabledConfirmedAction action)
        {
            // Follows the same pattern as the camera-state version, keyed on IsControlEnabled. A
            // camera whose control becomes disabled loses DoesControl, and enabling control does
            // not turn DoesControl back on.
            var target = current.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList
                .SingleOrDefault(c => c.MacAddress == action.MacAddress);
            if (target != null)
            {
                // As in the camera-state version, the rebuilt list is discarded. The change
                // reaches the state through the GroupCamera objects modified while ToList runs.
                current.Entity.Select(c => c.IsSelected
                    ? new Group
                    {
                        GroupId = c.GroupId,
                        GroupName = c.GroupName,
                        IsSelected = c.IsSelected,
                        GroupCameraList = c.GroupCameraList.Select(g =>
                        {
                            g.DoesControl =
                                (g.MacAddress == action.MacAddress && action.IsControlEnabled == false)
                                    ? false
                                    : g.DoesControl;
                            return g;
                        }).ToList(),
                    }
                    : c).ToList();

                return current.Changed(current.Entity, ChangeType.ValueChanged);
            }

            return current;
        }

        /// <summary>
        /// カメラ管理画面の並び順の変更
        /// </summary>
        /// <param name="state">現在のカメラ管理画面での並び順</param>
        /// <param name="action">アクション</param>
        /// <returns>更新後の並び順</returns>
        private DetectChanged<ListSortInfomation> ReduceCameraManagementListSort(DetectChanged<ListSortInfomation> state, IAction action)
        {
            // A user sort change and a restored application config both replace the sort info
            // outright, with no equality check, so both are reported as changed even when the
            // value is the same.
            return action switch
            {
                CameraManagementListSortChangedAction ca => state.Changed(ca.ListSortInfomation, ChangeType.ValueChanged),
                ApplicationConfigRestoredAction ra => state.Changed(ra.CameraManagementListSort, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// カメラの首振り速度の変更
        /// </summary>
        /// <param name="state">現在のカメラの首振り速度</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のカメラの首振り速度</returns>
        private DetectChanged<int> ReducePtSpeed(DetectChanged<int> state, IAction action)
        {
            // Unlike most reducers here, both arms compare with the stored value first and give
            // Unchanged when they are equal. The slider's Ticks is compared as it is but stored
            // after an int cast, so any fractional part is dropped when stored.
            return action switch
            {
                ApplicationConfigRestoredAction ra => ra.PtSpeed == state.Entity ? state.Unchanged() : state.Changed(ra.PtSpeed, ChangeType.ValueChanged),
                PtSliderValueChangedAction ca => ca.Ticks == state.Entity ? state.Unchanged() : state.Changed((int)ca.Ticks, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// カメラのズーム速度の変更
        /// </summary>
        /// <param name="state">現在のカメラのズーム速度</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のカメラのズーム速度</returns>
        private DetectChanged<double> ReduceZSpeedPercentage(ApplicationState state, IAction action)
        {
            // Takes the whole ApplicationState but reads only ZSpeedPercentage. A restore or
            // slider value equal to the stored one gives Unchanged.
            return action switch
            {
                ApplicationConfigRestoredAction ra => ra.ZSpeedPercentage == state.ZSpeedPercentage.Entity ? state.ZSpeedPercentage.Unchanged() : state.ZSpeedPercentage.Changed(ra.ZSpeedPercentage, ChangeType.ValueChanged),
                ZSliderValueChangedAction ca => ca.TicksPercentage == state.ZSpeedPercentage.Entity ? state.ZSpeedPercentage.Unchanged() : state.ZSpeedPercentage.Changed(ca.TicksPercentage, ChangeType.ValueChanged),
                _ => state.ZSpeedPercentage.Unchanged(),
            };
        }

        /// <summary>
        /// プリセットのショットモードの変更
        /// ショットモード・時間・スピードのまとめ変更
        /// </summary>
        /// <param name="state">現在のプリセットのショットモード</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のプリセットのショットモード</returns>
        private DetectChanged<PresetShotMode> ReduceShotMode(DetectChanged<PresetShotMode> state, IAction action)
        {
            // One PresetShotChangedAction carries mode, time and speed together. This reducer and
            // the next two each pick their own field and compare it on its own, so one action can
            // change some of the three and leave the others unchanged.
            return action switch
            {
                ApplicationConfigRestoredAction ra => ra.ShotMode == state.Entity ? state.Unchanged() : state.Changed(ra.ShotMode, ChangeType.ValueChanged),
                PresetShotChangedAction pa => pa.ShotMode == state.Entity ? state.Unchanged() : state.Changed(pa.ShotMode, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// プリセットのショットの時間設定の変更
        /// ショットモード・時間・スピードのまとめ変更
        /// </summary>
        /// <param name="state">現在のプリセットのショットの時間設定</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のプリセットのショットの時間設定</returns>
        private DetectChanged<int> ReduceShotTime(DetectChanged<int> state, IAction action)
        {
            // Handles the time part of the combined shot change; a value equal to the stored one
            // gives Unchanged.
            return action switch
            {
                ApplicationConfigRestoredAction ra => ra.ShotTime == state.Entity ? state.Unchanged() : state.Changed(ra.ShotTime, ChangeType.ValueChanged),
                PresetShotChangedAction pa => pa.Time == state.Entity ? state.Unchanged() : state.Changed(pa.Time, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// プリセットのショットのスピード設定の変更
        /// ショットモード・時間・スピードのまとめ変更
        /// </summary>
        /// <param name="state">現在のプリセットのショットのスピード設定</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のプリセットのショットのスピード設定</returns>
        private DetectChanged<int> ReduceShotSpeed(DetectChanged<int> state, IAction action)
        {
            // Handles the speed part of the combined shot change; a value equal to the stored one
            // gives Unchanged.
            return action switch
            {
                ApplicationConfigRestoredAction ra => ra.ShotSpeed == state.Entity ? state.Unchanged() : state.Changed(ra.ShotSpeed, ChangeType.ValueChanged),
                PresetShotChangedAction pa => pa.Speed == state.Entity ? state.Unchanged() : state.Changed(pa.Speed, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// プリセットのスピードモード切り替え
        /// </summary>
        /// <param name="state">現在のプリセットのスピードモード</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のプリセットのスピードモード</returns>
        private DetectChanged<PresetActive> ReduceSpeedMode(DetectChanged<PresetActive> state, IAction action)
        {
            // A restored or selected speed mode replaces the stored one only when it differs.
            return action switch
            {
                ApplicationConfigRestoredAction ra => ra.SpeedMode == state.Entity ? state.Unchanged() : state.Changed(ra.SpeedMode, ChangeType.ValueChanged),
                PresetSpeedModeChangedAction pa => pa.SpeedMode == state.Entity ? state.Unchanged() : state.Changed(pa.SpeedMode, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// PTボタン操作時の首振り方向の切り替え結果
        /// </summary>
        /// <param name="state">現在のパン方向</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のパン方向</returns>
        private DetectChanged<bool> ReduceIsButtonPanDirectionForward(DetectChanged<bool> state, IAction action)
        {
            // Three sources set the button pan direction: the user toggle, a restored user config
            // and a restored PT direction setting. None of them compares with the current value,
            // so each is reported as a change.
            return action switch
            {
                ButtonPanDirectionChangedAction la => state.Changed(la.IsDirectionForward, ChangeType.ValueChanged),
                UserConfigRestoredAction ra => state.Changed(ra.IsButtonPanDirectionForward, ChangeType.ValueChanged),
                PTDirectionRestoredAction ca => state.Changed(ca.IsButtonPanDirectionForward, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// PTボタン操作時の首振り方向のチルトの切り替え結果
        /// </summary>
        /// <param name="state">現在のチルト方向</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のチルト方向</returns>
        private DetectChanged<bool> ReduceIsButtonTiltDirectionForward(DetectChanged<bool> state, IAction action)
        {
            // Takes the same three sources as the pan direction, applied to the button tilt
            // direction.
            return action switch
            {
                ButtonTiltDirectionChangedAction la => state.Changed(la.IsDirectionForward, ChangeType.ValueChanged),
                UserConfigRestoredAction ra => state.Changed(ra.IsButtonTiltDirectionForward, ChangeType.ValueChanged),
                PTDirectionRestoredAction ca => state.Changed(ca.IsButtonTiltDirectionForward, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// PTジョイスティック操作時の首振り方向の切り替え結果
        /// </summary>
        /// <param name="state">現在のパン方向</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のパン方向</returns>
        private DetectChanged<bool> ReduceIsJoystickPanDirectionForward(DetectChanged<bool> state, IAction action)
        {
            // Joystick pan counterpart of the button direction reducers. The same two restore
            // actions feed all six direction flags.
            return action switch
            {
                JoystickPanDirectionChangedAction la => state.Changed(la.IsDirectionForward, ChangeType.ValueChanged),
                UserConfigRestoredAction ra => state.Changed(ra.IsJoystickPanDirectionForward, ChangeType.ValueChanged),
                PTDirectionRestoredAction ca => state.Changed(ca.IsJoystickPanDirectionForward, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// PTジョイスティック操作時の首振り方向のチルトの切り替え結果
        /// </summary>
        /// <param name="state">現在のチルト方向</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のチルト方向</returns>
        private DetectChanged<bool> ReduceIsJoystickTiltDirectionForward(DetectChanged<bool> state, IAction action)
        {
            // Joystick tilt direction, taken from its toggle or from either restore action.
            return action switch
            {
                JoystickTiltDirectionChangedAction la => state.Changed(la.IsDirectionForward, ChangeType.ValueChanged),
                UserConfigRestoredAction ra => state.Changed(ra.IsJoystickTiltDirectionForward, ChangeType.ValueChanged),
                PTDirectionRestoredAction ca => state.Changed(ca.IsJoystickTiltDirectionForward, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// ZOOMジョイスティック操作時の首振り方向の切り替え結果
        /// </summary>
        /// <param name="state">現在のZOOM方向</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のZOOM方向</returns>
        private DetectChanged<bool> ReduceIsJoystickZoomDirectionForward(DetectChanged<bool> state, IAction action)
        {
            // Joystick zoom direction, set from its toggle or either restore action in the same
            // way.
            return action switch
            {
                JoystickZoomDirectionChangedAction la => state.Changed(la.IsDirectionForward, ChangeType.ValueChanged),
                UserConfigRestoredAction ra => state.Changed(ra.IsJoystickZoomDirectionForward, ChangeType.ValueChanged),
                PTDirectionRestoredAction ca => state.Changed(ca.IsJoystickZoomDirectionForward, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// ジョイスティック操作時の首振り方向切り替え
        /// </summary>
        /// <param name="state">現在の情報</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の情報</returns>
        private DetectChanged<bool> ReduceIsJoystickPtzSpeedDirectionForward(DetectChanged<bool> state, IAction action)
        {
            // Joystick PTZ speed direction, set from its toggle or either restore action in the
            // same way.
            return action switch
            {
                JoystickPtzSpeedDirectionChangedAction la => state.Changed(la.IsDirectionForward, ChangeType.ValueChanged),
                UserConfigRestoredAction ra => state.Changed(ra.IsJoystickPtzSpeedDirectionForward, ChangeType.ValueChanged),
                PTDirectionRestoredAction ca => state.Changed(ca.IsJoystickPtzSpeedDirectionForward, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// ユーザープロファイルが復元されたかどうかを返す
        /// </summary>
        /// <param name="state">現在の状態</param>
        /// <param name="action">アクション</param>
        /// <returns>ユーザープロファイルが復元されたかどうか</returns>
        private DetectChanged<bool> ReduceUserProfileRestored(DetectChanged<bool> state, IAction action)
        {
            // Set to true by a profile restore; no action in this reducer sets it back to false.
            return action is UserProfileRestoredAction
                ? state.Changed(true, ChangeType.ValueChanged)
                : state.Unchanged();
        }

        /// <summary>
        /// 映像表示モードの切り替え
        /// </summary>
        /// <param name="state">現在の映像表示モード</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の映像表示モード</returns>
        private DetectChanged<ImageDisplayType> ReduceDisplayType(DetectChanged<ImageDisplayType> state, IAction action)
        {
            // Changing the layout or restoring config replaces the display type. ReduceGroupList
            // trims slots for LayoutChangedAction in the same dispatch.
            // ApplicationConfigRestoredAction changes the type without any group slot trimming,
            // because ReduceGroupList has no arm for it.
            return action switch
            {
                LayoutChangedAction la => state.Changed(la.DisplayType, ChangeType.ValueChanged),
                ApplicationConfigRestoredAction ra => state.Changed(ra.DisplayType, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// 画面全体表示モードの変更
        /// </summary>
        /// <param name="state">現在の値</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の値</returns>
        private DetectChanged<bool> ReduceIsFullScreen(DetectChanged<bool> state, IAction action)
        {
            // Full-screen flag, taken from the toggle action or a restored config and stored
            // without comparison.
            return action switch
            {
                FullScreenModeClickedAction la => state.Changed(la.IsFullScreen, ChangeType.ValueChanged),
                ApplicationConfigRestoredAction ra => state.Changed(ra.IsFullScreen, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// グループの連番の復元
        /// </summary>
        /// <param name="state">現在の値</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の値</returns>
        private DetectChanged<int> ReduceGroupId(DetectChanged<int> state, IAction action)
        {
            // GroupId is only restored from config; no other action changes it here.
            return action switch
            {
                ApplicationConfigRestoredAction ra => state.Changed(ra.GroupId, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// ユーザー設定の連番の復元
        /// </summary>
        /// <param name="state">現在の値</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の値</returns>
        private DetectChanged<int> ReduceUserConfigId(DetectChanged<int> state, IAction action)
        {
            // UserConfigId is likewise only restored from config.
            return action switch
            {
                ApplicationConfigRestoredAction ra => state.Changed(ra.UserConfigId, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// プリセットのページ番号
        /// </summary>
        /// <param name="current">現在のステート</param>
        /// <param name="action">アクション</param>
        /// <returns>計算結果で出力されたステート</returns>
        private DetectChanged<int> ReducePresetPageNumber(DetectChanged<int> current, IAction action)
        {
            // The page number moves by one on each next or previous click, or jumps to the pager's
            // Number. No bounds are applied here, so a previous click on page 0 gives -1.
            return action switch
            {
                PresetPageNextButtonClickedAction _ => current.Changed(current.Entity + 1, ChangeType.ValueChanged),
                PresetPagePreviousButtonClickedAction _ => current.Changed(current.Entity - 1, ChangeType.ValueChanged),
                PresetPagerButtonClickedAction a => current.Changed(a.Number, ChangeType.ValueChanged),
                _ => current.Unchanged(),
            };
        }

        /// <summary>
        /// 全体メッセージを更新
        /// </summary>
        /// <param name="state">更新前</param>
        /// <param name="action">アクション</param>
        /// <returns>更新後</returns>
        private DetectChanged<Message> ReduceMessage(DetectChanged<Message> state, IAction action)
        {
            // Failures and confirmed results both replace the single global message, so a later
            // one overwrites an earlier one.
            return action switch
            {
                OnFailureAction oa => state.Changed(oa.Message, ChangeType.ValueChanged),
                OnConfirmedResultAction ra => state.Changed(ra.Message, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// キーアサインを更新
        /// </summary>
        /// <param name="state">現在のキーアサイン</param>
        /// <param name="action">アクション</param>
        /// <returns>キーアサインリスト</returns>
        private DetectChanged<List<FunctionKeyAssignment>> ReduceFunctionKeyAssignmentList(DetectChanged<List<FunctionKeyAssignment>> state, IAction action)
        {
            // A single reassignment replaces the entry with the same Function by a new
            // FunctionKeyAssignment holding the new key and modifiers; other entries keep their
            // objects. UserConfigRestoredAction merges the loaded entries onto the current list.
            // KeyAssignmentRestoredAction merges them onto CreateInitialAssignments, so functions
            // missing from the loaded list fall back to their initial keys.
            return action switch
            {
                KeyAssignmentChangedAction ka => state.Changed(
                    state.Entity.Select(a => a.Function == ka.Assignment.Function
                        ? new FunctionKeyAssignment(a.Function, ka.Assignment.Key, ka.Assignment.ModifierKeys)
                        : a).ToList(),
                    ChangeType.ValueChanged),
                UserConfigRestoredAction a => state.Changed(
                    ApplyLoadedKeyAssignmentList(state.Entity, a.KeyAssignmentList),
                    ChangeType.ValueChanged),
                KeyAssignmentRestoredAction a => state.Changed(
                    ApplyLoadedKeyAssignmentList(FunctionKeyAssignment.CreateInitialAssignments().ToList(), a.KeyAssignmentList),
                    ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// キーアサインを更新
        /// </summary>
        /// <param name="state">現在のキーアサイン</param>
        /// <param name="action">アクション</param>
        /// <returns>キーアサインリスト</returns>
        private DetectChanged<List<FunctionJoystickKeyAssignment>> ReduceFunctionJoystickKeyAssignmentList(DetectChanged<List<FunctionJoystickKeyAssignment>> state, IAction action)
        {
            // A single change rebuilds only the matching function's entry. Device-type, custom and
            // initialize actions and a user config restore merge their lists onto the current
            // assignments. A key assignment restore merges onto the initial assignments instead.
            // These actions also reach ReduceFunctionJoystickKeyAssignmentCustomList in the same
            // dispatch.
            return action switch
            {
                JoystickKeyAssignmentChangedAction ka => state.Changed(
                    state.Entity.Select(a => a.Function == ka.Assignment.Function
                        ? new FunctionJoystickKeyAssignment(a.Function, ka.Assignment.Key)
                        : a).ToList(),
                    ChangeType.ValueChanged),
                JoystickKeyAssignmentDeviceTypeChangedAction ka => state.Changed(
                    ApplyLoadedJoystickKeyAssignmentList(state.Entity, ka.JoystickKeyAssignmentList),
                    ChangeType.ValueChanged),
                JoystickKeyAssignmentCustomChangedAction ka => state.Changed(
                    ApplyLoadedJoystickKeyAssignmentList(state.Entity, ka.JoystickKeyAssignmentList),
                    ChangeType.ValueChanged),
                JoystickKeyAssignmentInitializeAction a => state.Changed(
                    ApplyLoadedJoystickKeyAssignmentList(state.Entity, a.JoystickKeyAssignmentList),
                    ChangeType.ValueChanged),
                UserConfigRestoredAction a => state.Changed(
                    ApplyLoadedJoystickKeyAssignmentList(state.Entity, a.JoystickKeyAssignmentList),
                    ChangeType.ValueChanged),
                JoystickKeyAssignmentRestoredAction a => state.Changed(
                    ApplyLoadedJoystickKeyAssignmentList(FunctionJoystickKeyAssignment.CreateInitialAssignments().ToList(), a.JoystickKeyAssignmentList),
                    ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// 既存のキーアサインリストを読み込んだリストで更新
        /// </summary>
        /// <param name="old">現在のキーアサインリスト</param>
        /// <param name="loaded">読み込んだキーアサインリスト</param>
        /// <returns>更新後のキーアサインリスト</returns>
        private List<FunctionKeyAssignment> ApplyLoadedKeyAssignmentList(List<FunctionKeyAssignment> old, List<FunctionKeyAssignment> loaded)
        {
            // Keeps exactly the functions of old, in old's order. Each entry takes the first
            // loaded entry with the same Function, or stays as it was. Loaded entries whose
            // Function is not in old are dropped. Example: old [F1:a, F2:b] and loaded [F2:x,
            // F3:y] give [F1:a, F2:x].
            return old.Select(a => loaded.Any(f => f.Function == a.Function) ? loaded.Find(f => f.Function == a.Function) : a)
                .ToList();
        }

        /// <summary>
        /// 既存のキーアサインリストを読み込んだリストで更新
        /// </summary>
        /// <param name="old">現在のキーアサインリスト</param>
        /// <param name="loaded">読み込んだキーアサインリスト</param>
        /// <returns>更新後のキーアサインリスト</returns>
        private List<FunctionJoystickKeyAssignment> ApplyLoadedJoystickKeyAssignmentList(List<FunctionJoystickKeyAssignment> old, List<FunctionJoystickKeyAssignment> loaded)
        {
            // Applies the same merge rule to joystick assignments: old decides which functions
            // exist and their order, and loaded only supplies replacements.
            return old.Select(a => loaded.Any(f => f.Function == a.Function) ? loaded.Find(f => f.Function == a.Function) : a)
                .ToList();
        }

        /// <summary>
        /// ジョイスティックキーアサインを更新
        /// </summary>
        /// <param name="state">現在のキーアサイン</param>
        /// <param name="action">アクション</param>
        /// <returns>キーアサインリスト</returns>
        private DetectChanged<List<FunctionJoystickKeyAssignmentCustom>> ReduceFunctionJoystickKeyAssignmentCustomList(DetectChanged<List<FunctionJoystickKeyAssignmentCustom>> state, IAction action)
        {
            // Per-device actions go through ApplyLoadedJoystickKeyAssignmentCustom with their
            // device type and custom flag; a single change is wrapped in a one-item list. The two
            // restore actions apply their whole per-device list through
            // ApplyLoadedJoystickKeyAssignmentCustomList.
            return action switch
            {
                JoystickKeyAssignmentChangedAction ka => ApplyLoadedJoystickKeyAssignmentCustom(
                    state,
                    ka.SelectedDeviceType,
                    ka.IsCustom,
                    new()
                    {
                        ka.Assignment,
                    }),
                JoystickKeyAssignmentDeviceTypeChangedAction ka => ApplyLoadedJoystickKeyAssignmentCustom(
                    state,
                    ka.SelectedDeviceType,
                    ka.IsCustom,
                    ka.JoystickKeyAssignmentList),
                JoystickKeyAssignmentCustomChangedAction ka => ApplyLoadedJoystickKeyAssignmentCustom(
                    state,
                    ka.SelectedDeviceType,
                    ka.IsCustom,
                    ka.JoystickKeyAssignmentList),
                JoystickKeyAssignmentInitializeAction a => ApplyLoadedJoystickKeyAssignmentCustom(
                    state,
                    a.SelectedDeviceType,
                    a.IsCustom,
                    a.JoystickKeyAssignmentList),
                UserConfigRestoredAction a => ApplyLoadedJoystickKeyAssignmentCustomList(state, a.JoystickKeyAssignmentCustomList),
                JoystickKeyAssignmentRestoredAction a => ApplyLoadedJoystickKeyAssignmentCustomList(state, a.JoystickKeyAssignmentCustomList),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// カスタムモードが true の場合だけ更新
        /// </summary>
        private DetectChanged<List<FunctionJoystickKeyAssignmentCustom>> ApplyLoadedJoystickKeyAssignmentCustom(DetectChanged<List<FunctionJoystickKeyAssignmentCustom>> state, JoystickKeyAssignmentDeviceType deviceType, bool isCustom, List<FunctionJoystickKeyAssignment> loaded)
        {
            // Custom assignments are stored only when the action's custom flag is on. With it off,
            // only the regular joystick list changes for these actions.
            if (!isCustom)
            {
                return state.Unchanged();
            }

            // Device types outside CustomDeviceTypeList have no custom set, so nothing is stored
            // for them.
            if (!JoystickKeyAssignmentDeviceTypeSetting.CustomDeviceTypeList.Contains(deviceType))
            {
                return state.Unchanged();
            }

            var old = state.Entity.FirstOrDefault(c => c.DeviceType == deviceType);
            // A device type with no entry in the list is not added, and the state stays unchanged.
            if (old == null)
            {
                return state.Unchanged();
            }

            // Keys are copied onto the existing assignment objects in place. Functions not in
            // loaded keep their keys, and loaded entries for functions the device lacks are
            // ignored. The same list instance is then returned marked as changed.
            foreach (var oldAssignment in old.JoystickKeyAssignmentList)
            {
                if (loaded.Any(f => f.Function == oldAssignment.Function))
                {
                    var f = loaded.Find(f => f.Function == oldAssignment.Function);
                    oldAssignment.Key = f.Key;
                }
            }

            return state.Changed(state.Entity, ChangeType.ValueChanged);
        }

        /// <summary>
        /// デバイス種別ごとのキーアサインリストを受け取って更新
        /// </summary>
        private DetectChanged<List<FunctionJoystickKeyAssignmentCustom>> ApplyLoadedJoystickKeyAssignmentCustomList(DetectChanged<List<FunctionJoystickKeyAssignmentCustom>> state, List<FunctionJoystickKeyAssignmentCustom> loadedCustomList)
        {
            // Applies each loaded device entry to the stored entry with the same DeviceType.
            // Loaded devices with no stored entry are skipped, and no custom-mode check is made on
            // this path.
            foreach (var loadedCustom in loadedCustomList)
            {
                var old = state.Entity.FirstOrDefault(c => c.DeviceType == loadedCustom.DeviceType);
                if (old == null)
                {
                    continue;
                }

                // For a matched device, each stored assignment takes the key of the first loaded
                // assignment with the same Function, changed in place.
                foreach (var oldAssignment in old.JoystickKeyAssignmentList)
                {
                    if (loadedCustom.JoystickKeyAssignmentList.Any(f => f.Function == oldAssignment.Function))
                    {
                        var f = loadedCustom.JoystickKeyAssignmentList.Find(f => f.Function == oldAssignment.Function);
                        oldAssignment.Key = f.Key;
                    }
                }
            }

            // Reported as changed even if no device or function matched.
            return state.Changed(state.Entity, ChangeType.ValueChanged);
        }

        /// <summary>
        /// カメラ操作欄の表示・非表示
        /// </summary>
        /// <param name="state">現在の表示・非表示</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の表示・非表示</returns>
        private DetectChanged<CameraOperationVisibility> ReduceCameraOperationVisibility(DetectChanged<CameraOperationVisibility> state, IAction action)
        {
            // A visibility change updates one flag on the existing object. A restore replaces the
            // whole object with the saved one, or with a new default object when the saved value
            // is null.
            return action switch
            {
                ICameraOperationVisibilityChangedAction a => state.Changed(ApplyCameraOperationVisibilities(state.Entity, a), ChangeType.ValueChanged),
                ApplicationConfigRestoredAction a => state.Changed(ApplyRestoredCameraOperationVisibility(a.CameraOperationVisivility), ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// カメラ操作欄の選択タブ
        /// </summary>
        /// <param name="state">現在の選択タブ</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の選択タブ</returns>
        private DetectChanged<CameraOperationTab> ReduceCameraOperationTabSelected(DetectChanged<CameraOperationTab> state, IAction action)
        {
            // Selecting the tab that is already selected gives Unchanged.
            return action switch
            {
                CameraOperationTabSelectChangedAction a => state.Entity == a.SelectedTab
                    ? state.Unchanged()
                    : state.Changed(a.SelectedTab, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// DoesExportSuccessの初期化
        /// </summary>
        /// <param name="state">現在の状態</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の状態</returns>
        private DetectChanged<bool> ReduceDoesExportSuccess(DetectChanged<bool> state, IAction action)
        {
            // On a successful export the stored flag is passed back as it was. Only the change
            // flag and ChangeType are set; the bool itself is not altered here.
            return action switch
            {
                ExportFileSuccessAction _ => state.Changed(state.Entity, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// インポート時のリストの合否情報とリストを更新
        /// </summary>
        /// <param name="state">現在の状態</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の状態</returns>
        private DetectChanged<ImportConfig> ReduceImportConfig(DetectChanged<ImportConfig> state, IAction action)
        {
            // Tracks an import through three statuses: Loaded after the file is read, holding what
            // it contained; Ready when the import button is clicked; and Done after success. Ready
            // copies every loaded field forward. Done builds a fresh ImportConfig with only Status
            // set, so the loaded lists and flags are dropped.
            return action switch
            {
                LoadConfigSuccessAction a => state.Changed(
                    new ImportConfig
                    {
                        Status = ImportStatus.Loaded,
                        ExistCameraList = a.DoesLoadCameraList,
                        ExistUserConfig = a.DoesLoadUserConfig,
                        ExistKeyAssignment = a.DoesLoadKeyAssignment,
                        ExistJoystickKeyAssignment = a.DoesLoadJoystickKeyAssignment,
                        ExistPTDirection = a.DoesLoadPTDirection,
                        ExistApplicationConfig = a.DoesLoadApplicationConfig,
                        CameraList = a.LoadedCameraList,
                        UserConfig = a.LoadedUserConfig,
                        ApplicationConfig = a.LoadedApplicationConfig,
                    },
                    ChangeType.ValueChanged),
                ImportButtonClickedAction => state.Changed(
                    new ImportConfig
                    {
                        Status = ImportStatus.Ready,
                        ExistCameraList = state.Entity.ExistCameraList,
                        ExistUserConfig = state.Entity.ExistUserConfig,
                        ExistKeyAssignment = state.Entity.ExistKeyAssignment,
                        ExistJoystickKeyAssignment = state.Entity.ExistJoystickKeyAssignment,
                        ExistPTDirection = state.Entity.ExistPTDirection,
                        ExistApplicationConfig = state.Entity.ExistApplicationConfig,
                        CameraList = state.Entity.CameraList,
                        UserConfig = state.Entity.UserConfig,
                        ApplicationConfig = state.Entity.ApplicationConfig,
                    },
                    ChangeType.ValueChanged),
                ImportConfigSuccessAction _ => state.Changed(
                    new ImportConfig
                    {
                        Status = ImportStatus.Done,
                    },
                    ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// カメラリスト欄の表示状態
        /// </summary>
        /// <param name="state">現在の状態</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の状態</returns>
        private DetectChanged<bool> ReduceCameraListAreaVisibility(DetectChanged<bool> state, IAction action)
        {
            // The toggle action flips the current value. A restored config applies its value only
            // when it differs from the stored one.
            return action switch
            {
                ChangeCameraListAreaVisibilityAction _ => state.Changed(!state.Entity, ChangeType.ValueChanged),
                ApplicationConfigRestoredAction a => a.CameraListAreaVisibility == state.Entity
                    ? state.Unchanged()
                    : state.Changed(a.CameraListAreaVisibility, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// カメラ操作欄の表示状態
        /// </summary>
        /// <param name="state">現在の状態</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の状態</returns>
        private DetectChanged<bool> ReduceCameraOperationAreaVisibility(DetectChanged<bool> state, IAction action)
        {
            // The camera operation area follows the same toggle-and-restore rule.
            return action switch
            {
                ChangeCameraOperationAreaVisibilityAction _ => state.Changed(!state.Entity, ChangeType.ValueChanged),
                ApplicationConfigRestoredAction a => a.CameraOperationAreaVisibility == state.Entity
                    ? state.Unchanged()
                    : state.Changed(a.CameraOperationAreaVisibility, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// カメラ操作欄の表示・非表示をコピー
        /// </summary>
        /// <param name="visibility">コピー前</param>
        /// <param name="action">コピー先情報を含むアクション</param>
        /// <returns>コピー先に変更された表示状態</returns>
        private CameraOperationVisibility ApplyCameraOperationVisibilities(
            CameraOperationVisibility visibility,
            ICameraOperationVisibilityChangedAction action)
        {
            // Each action type sets one flag on the passed object, and that same object is
            // returned, so the previous state's visibility object changes too. An action type not
            // listed here leaves every flag as it was, while the caller still reports a change.
            switch (action)
            {
                case PtzfOperationVisibilityChangedAction a:
                    visibility.IsPtzfOperationVisible = a.IsVisible;
                    break;

                case PresetOperationVisibilityChangedAction a:
                    visibility.IsPresetOperationVisible = a.IsVisible;
                    break;

                case TraceOperationVisibilityChangedAction a:
                    visibility.IsTraceOperationVisible = a.IsVisible;
                    break;

                case WhiteBalanceOperationVisibilityChangedAction a:
                    visibility.IsWhiteBalanceOperationVisible = a.IsVisible;
                    break;

                case ExposureOperationVisibilityChangedAction a:
                    visibility.IsExposureOperationVisible = a.IsVisible;
                    break;

                case CustomPictureVisibilityChangedAction a:
                    visibility.IsCustomPictureOperationVisible = a.IsVisible;
                    break;

                case WhiteBalanceDetailOperationVisibilityChangedAction a:
                    visibility.IsWhiteBalanceDetailOperationVisible = a.IsVisible;
                    break;

                case ImageDetailOperationVisibilityChangedAction a:
                    visibility.IsImageDetailOperationVisible = a.IsVisible;
                    break;

                case ExposureDetailOperationVisibilityChangedAction a:
                    visibility.IsExposureDetailOperationVisible = a.IsVisible;
                    break;

                case OtherFunctionOperationVisibilityChangedAction a:
                    visibility.IsOtherFunctionOperationVisible = a.IsVisible;
                    break;

                case OSDMenuOperationVisibilityChangedAction a:
                    visibility.IsOSDMenuOperationVisible = a.IsVisible;
                    break;

                case MediaRecordingOperationVisibilityChangedAction a:
                    visibility.IsMediaRecordingOperationVisible = a.IsVisible;
                    break;

                case AssignButtonOperationVisibilityChangedAction a:
                    visibility.IsAssignButtonOperationVisible = a.IsVisible;
                    break;

                case FocusOperationVisibilityChangedAction a:
                    visibility.IsFocusOperationVisible = a.IsVisible;
                    break;

                case CropOperationVisibilityChangedAction a:
                    visibility.IsCropOperationVisible = a.IsVisible;
                    break;

                case PtzfAddOnOperationVisibilityChangedAction a:
                    visibility.IsAddonPtzfOperationVisible = a.IsVisible;
                    break;

                case AutoTrackingOperationVisibilityChangedAction a:
                    visibility.IsAutoTrackingAppOperationVisible = a.IsVisible;
                    break;

                case CropAddOnOperationVisibilityChangedAction a:
                    visibility.IsAddonCropOperationVisible = a.IsVisible;
                    break;

                case AutoLoopOperationVisibilityChangedAction a:
                    visibility.IsAutoLoopAppOperationVisible = a.IsVisible;
                    break;
            }

            return visibility;
        }

        /// <summary>
        /// ユーザーのカメラ操作パネルの表示情報をアプリケーションに反映
        /// </summary>
        /// <param name="visibility">ユーザーのカメラ操作パネルの表示情報</param>
        /// <returns>復元した表示情報</returns>
        private CameraOperationVisibility ApplyRestoredCameraOperationVisibility(CameraOperationVisibility visibility)
        {
            // A missing saved visibility falls back to a new default object.
            return visibility ?? new();
        }

        /// <summary>
        /// PTZFView の制御状態
        /// </summary>
        /// <param name="state">現在の状態</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の状態</returns>
        private DetectChanged<PtzControlStatus> ReducePtzControlStatus(DetectChanged<PtzControlStatus> state, IAction action)
        {
            // Button and stop actions record direction flags plus the PT or zoom parameters.
            // Joystick actions set only the joystick flags and reset the stored parameters to
            // None, and focus actions set only IsFocusControl. A sent stop request replaces the
            // whole status with a new default object. In every other case the existing status
            // object is changed in place.
            return action switch
            {
                PtButtonUpDownAction a => state.Changed(UpdatePtControlStatus(state.Entity, a.Parameters.PanParameter, a.Parameters.TiltParameter), ChangeType.ValueChanged),
                PTStopAction a => state.Changed(UpdatePtControlStatus(state.Entity, a.Parameters.PanParameter, a.Parameters.TiltParameter), ChangeType.ValueChanged),
                ZoomButtonUpDownAction a => state.Changed(UpdateZoomControlStatus(state.Entity, a.Parameter),
                    ChangeType.ValueChanged),
                ZoomStopAction a => state.Changed(UpdateZoomControlStatus(state.Entity, a.Parameter),
                    ChangeType.ValueChanged),
                FocusNearButtonDownAction a => state.Changed(UpdateFocusControlStatus(state.Entity, a.Parameter),
                    ChangeType.ValueChanged),
                FocusFarButtonDownAction a => state.Changed(UpdateFocusControlStatus(state.Entity, a.Parameter),
                    ChangeType.ValueChanged),
                FocusNearFarButtonUpAction a => state.Changed(UpdateFocusControlStatus(state.Entity, a.Parameter),
                    ChangeType.ValueChanged),
                FocusNearFarStopAction a => state.Changed(UpdateFocusControlStatus(state.Entity, a.Parameter),
                    ChangeType.ValueChanged),
                JoystickPtOperationAction a => state.Changed(
                    UpdateJoystickPtControlStatus(state.Entity, a.PtParameters.PanParameter, a.PtParameters.TiltParameter),
                    ChangeType.ValueChanged),
                JoystickZoomOperationAction a => state.Changed(
                    UpdateJoystickZoomControlStatus(state.Entity, a.ZoomParameter),
                    ChangeType.ValueChanged),
                PtzStopRequestSentAction _ => state.Changed(new(), ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// PanやTiltの制御状態を反映
        /// </summary>
        /// <param name="entity">現在の状態</param>
        /// <param name="pan">PAN方向</param>
        /// <param name="tilt">TILT方向</param>
        /// <returns>カメラ制御状態</returns>
        private PtzControlStatus UpdatePtControlStatus(
            PtzControlStatus entity,
            PanParameter pan,
            TiltParameter tilt)
        {
            // IsPanControl is true when pan is None or Right and false for any other value, and
            // the button's pan parameter is stored alongside it.
            entity.IsPanControl = pan == PanParameter.None || pan == PanParameter.Right;
            entity.PtParameters.PanParameter = pan;
            // Tilt follows the same rule: true for None or Down, false otherwise.
            entity.IsTiltControl = tilt == TiltParameter.None || tilt == TiltParameter.Down;
            entity.PtParameters.TiltParameter = tilt;
            return entity;
        }

        /// <summary>
        /// PanやTiltのジョイスティック制御状態を反映
        /// </summary>
        /// <param name="entity">現在の状態</param>
        /// <param name="pan">PAN方向</param>
        /// <param name="tilt">TILT方向</param>
        /// <returns>カメラ制御状態</returns>
        private PtzControlStatus UpdateJoystickPtControlStatus(
            PtzControlStatus entity,
            PanParameter pan,
            TiltParameter tilt)
        {
            // Joystick flags follow the same None-or-Right and None-or-Down rule. The stored pan
            // and tilt parameters are reset to None instead of holding the joystick value.
            entity.IsJoystickPanControl = pan == PanParameter.None || pan == PanParameter.Right;
            entity.PtParameters.PanParameter = PanParameter.None;
            entity.IsJoystickTiltControl = tilt == TiltParameter.None || tilt == TiltParameter.Down;
            entity.PtParameters.TiltParameter = TiltParameter.None;
            return entity;
        }

        /// <summary>
        /// Zoomの制御状態を反映
        /// </summary>
        /// <param name="entity">現在の状態</param>
        /// <param name="zoom">ZOOM方向</param>
        /// <returns>カメラ制御状態</returns>
        private PtzControlStatus UpdateZoomControlStatus(
            PtzControlStatus entity,
            ZoomParameter zoom)
        {
            // IsZoomControl is true for None or Wide, and the zoom parameter is stored.
            entity.IsZoomControl = zoom == ZoomParameter.None || zoom == ZoomParameter.Wide;
            entity.ZoomParameter = zoom;
            return entity;
        }

        /// <summary>
        /// Zoomのジョイスティック制御状態を反映
        /// </summary>
        /// <param name="entity">現在の状態</param>
        /// <param name="zoom">ZOOM方向</param>
        /// <returns>カメラ制御状態</returns>
        private PtzControlStatus UpdateJoystickZoomControlStatus(
            PtzControlStatus entity,
            ZoomParameter zoom)
        {
            // The joystick zoom flag uses the same rule, and the stored zoom parameter goes back
            // to None.
            entity.IsJoystickZoomControl = zoom == ZoomParameter.None || zoom == ZoomParameter.Wide;
            entity.ZoomParameter = ZoomParameter.None;
            return entity;
        }

        /// <summary>
        /// Focusの制御状態を反映
        /// </summary>
        /// <param name="entity">現在の状態</param>
        /// <param name="focus">FOCUS方向</param>
        /// <returns>カメラ制御状態</returns>
        private PtzControlStatus UpdateFocusControlStatus(PtzControlStatus entity, FocusSpeedParameter focus)
        {
            // Focus counts as active for any speed parameter other than None, and a parameter of
            // None clears it.
            entity.IsFocusControl = focus != FocusSpeedParameter.None;
            return entity;
        }

        /// <summary>
        /// トレース設定ダイアログの表示状態
        /// </summary>
        /// <param name="state">現在の表示状態</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の表示状態</returns>
        private DetectChanged<bool> ReduceIsTraceConfigDialogOpening(DetectChanged<bool> state, IAction action)
        {
            // The dialog flag is set true on the loaded action and false on the closing action.
            // ReduceGroupList handles the same two actions to set which cameras are controlled.
            return action switch
            {
                TraceConfigDialogLoadedAction a => state.Changed(true, ChangeType.ValueChanged),
                TraceConfigDialogClosingAction a => state.Changed(false, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// トレース設定の映像クリックモード
        /// </summary>
        /// <param name="state">現在のクリックモード</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のクリックモード</returns>
        private DetectChanged<ClickImageMode> ReduceTraceConfigClickMode(DetectChanged<ClickImageMode> state, IAction action)
        {
            // The click mode is replaced on every change action, with no comparison.
            return action switch
            {
                TraceConfigClickModeChangedAction a => state.Changed(a.ClickImageMode, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// コントロール設定ウィンドウの表示・非表示
        /// </summary>
        /// <param name="state">現在の表示・非表示</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の表示・非表示</returns>
        private DetectChanged<bool> ReduceIsControlSettingWindowOpening(DetectChanged<bool> state, IAction action)
        {
            // The window flag is set true on the opening action and false on the closing action.
            return action switch
            {
                ControlSettingWindowOpeningAction a => state.Changed(true, ChangeType.ValueChanged),
                ControlSettingWindowClosingAction a => state.Changed(false, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// キーアサインを変更
        /// </summary>
        /// <param name="state">現在の状態</param>
        /// <param name="action">アクション</param>
        /// <returns>キーアサインリスト</returns>
        private DetectChanged<bool> ReduceJoystickKeyAssignmentIsButtonCameraControl(DetectChanged<bool> state, IAction action)
        {
            // Stores the camera-control flag chosen on the joystick assignment screen.
            return action switch
            {
                JoystickKeyAssignmentCameraControlChangedAction a => state.Changed(a.IsCameraControl, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// ジョイスティックキーアサインのデバイス種別を変更
        /// </summary>
        /// <param name="state">現在のデバイス種別</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のデバイス種別</returns>
        private DetectChanged<JoystickKeyAssignmentDeviceType> ReduceJoystickKeyAssignmentDeviceType(DetectChanged<JoystickKeyAssignmentDeviceType> state, IAction action)
        {
            // The device type comes from the explicit change action or from either restore action.
            return action switch
            {
                JoystickKeyAssignmentDeviceTypeChangedAction a => state.Changed(a.SelectedDeviceType, ChangeType.ValueChanged),
                UserConfigRestoredAction a => state.Changed(a.JoystickKeyAssignmentSelectedDeviceType, ChangeType.ValueChanged),
                JoystickKeyAssignmentRestoredAction a => state.Changed(a.JoystickKeyAssignmentSelectedDeviceType, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// キーアサインを変更
        /// </summary>
        /// <param name="state">現在の状態</param>
        /// <param name="action">アクション</param>
        /// <returns>キーアサインリスト</returns>
        private DetectChanged<bool> ReduceJoystickKeyAssignmentIsButtonCustom(DetectChanged<bool> state, IAction action)
        {
            // The custom flag comes from the custom toggle, a device type change or either
            // restore. For the toggle and device type change, the action's own IsCustom is what
            // gates ApplyLoadedJoystickKeyAssignmentCustom, not this stored value.
            return action switch
            {
                JoystickKeyAssignmentCustomChangedAction a => state.Changed(a.IsCustom, ChangeType.ValueChanged),
                JoystickKeyAssignmentDeviceTypeChangedAction a => state.Changed(a.IsCustom, ChangeType.ValueChanged),
                UserConfigRestoredAction a => state.Changed(a.JoystickKeyAssignmentIsButtonCustom, ChangeType.ValueChanged),
                JoystickKeyAssignmentRestoredAction a => state.Changed(a.JoystickKeyAssignmentIsButtonCustom, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// ジョイスティック・ゲームパッドの入力状態を更新
        /// </summary>
        /// <param name="state">現在の状態</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後の状態</returns>
        private DetectChanged<JoystickControllerState> ReduceJoystickControllerState(DetectChanged<JoystickControllerState> state, IAction action)
        {
            // The raw controller reading is replaced on every controller state action.
            return action switch
            {
                JoystickKeyAssignmentJoystickControllerStateAction a => state.Changed(a.Value, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// トリミング・対象設定の表示リスト
        /// </summary>
        /// <param name="state">表示状況</param>
        /// <param name="action">アクション</param>
        /// <returns>表示状況</returns>
        private DetectChanged<List<CropOperation>> ReduceCropOperationList(DetectChanged<List<CropOperation>> state, IAction action)
        {
            // Per-camera crop entries are created or reset on profile restore and on connection,
            // then updated by capability, target and visibility actions. The helpers change the
            // existing list and its entries in place and return the same list.
            return action switch
            {
                UserProfileRestoredAction ra => state.Changed(InitializeCropOperation(state.Entity, ra), ChangeType.ValueChanged),
                CameraConnectedAction ca => state.Changed(InitializeCropOperation(state.Entity, ca), ChangeType.ValueChanged),
                CropOperationCanUseCropUpdatedAction ua => state.Changed(ChangeCanUseCrop(state.Entity, ua), ChangeType.ValueChanged),
                TargetCropButtonClickedAction ca => state.Changed(ChangeTargetCrop(state.Entity, ca), ChangeType.ValueChanged),
                VisibleCropButtonClickedAction ca => state.Changed(ChangeVisibleCrop(state.Entity, ca), ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// 現在の設定を元に状態を更新。
        /// </summary>
        private List<CropOperation> InitializeCropOperation(List<CropOperation> current, UserProfileRestoredAction action)
        {
            // Resets the entry of every camera in the restored profile; entries for cameras not in
            // the profile stay as they were.
            foreach (var camera in action.CameraList)
            {
                SetDefaultCropOperation(current, camera.MacAddress);
            }
            return current;
        }

        /// <summary>
        /// カメラを追加
        /// </summary>
        private List<CropOperation> InitializeCropOperation(List<CropOperation> current, CameraConnectedAction action)
        {
            // A connecting camera starts from the default crop state, even if it already had an
            // entry.
            SetDefaultCropOperation(current, action.MacAddress);

            return current;
        }

        /// <summary>
        /// 初期状態
        /// </summary>
        private void SetDefaultCropOperation(List<CropOperation> current, string macAddress)
        {
            // A missing entry is created and added to the list in place. The entry is then reset
            // so that no crop is selected and both crops are hidden and unusable.
            var target = current.FirstOrDefault(c => c.MacAddress == macAddress);
            if (target == null)
            {
                target = new()
                {
                    MacAddress = macAddress,
                };

                current.Add(target);
            }

            target.SelectedTargetCrop = TargetCrop.None;
            target.IsVisibleCrop1 = false;
            target.IsVisibleCrop2 = false;
            target.CanUseCrop1 = false;
            target.CanUseCrop2 = false;
        }

        /// <summary>
        /// 使用可否の更新
        /// </summary>
        private List<CropOperation> ChangeCanUseCrop(List<CropOperation> current, CropOperationCanUseCropUpdatedAction action)
        {
            // Capability updates only ever turn crops on, so a false in the action never disables
            // a crop already marked usable. A missing entry is created first.
            var target = current.FirstOrDefault(c => c.MacAddress == action.MacAddress);
            if (target == null)
            {
                target = new()
                {
                    MacAddress = action.MacAddress,
                };

                current.Add(target);
            }

            // When both crops are usable and neither was before, both become usable and visible,
            // and Crop1 is selected. Example: an entry with all flags false and an action of
            // true/true ends with Crop1 selected and both visible.
            if (action.CanUseCrop1 && action.CanUseCrop2)
            {
                if (!target.CanUseCrop1 && !target.CanUseCrop2)
                {
                    target.SelectedTargetCrop = TargetCrop.Crop1;
                    target.IsVisibleCrop1 = true;
                    target.IsVisibleCrop2 = true;
                    target.CanUseCrop1 = true;
                    target.CanUseCrop2 = true;
                }
                else if(!target.CanUseCrop1)
                {
                    // When Crop1 becomes usable while Crop2 already was, Crop1 is shown and is
                    // selected only if nothing was selected yet.
                    target.IsVisibleCrop1 = true;
                    target.CanUseCrop1 = true;
                    if (target.SelectedTargetCrop == TargetCrop.None)
                    {
                        target.SelectedTargetCrop = TargetCrop.Crop1;
                    }
                }
                else if (!target.CanUseCrop2)
                {
                    // When Crop2 becomes usable while Crop1 already was, the same rule applies,
                    // selecting Crop2 only when nothing is selected. If both were already usable,
                    // nothing changes.
                    target.IsVisibleCrop2 = true;
                    target.CanUseCrop2 = true;
                    if (target.SelectedTargetCrop == TargetCrop.None)
                    {
                        target.SelectedTargetCrop = TargetCrop.Crop2;
                    }
                }
            }
            else if (action.CanUseCrop1)
            {
                // When only Crop1 is reported usable, it is enabled and shown once, and selected
                // if no crop was selected.
                if (!target.CanUseCrop1)
                {
                    target.IsVisibleCrop1 = true;
                    target.CanUseCrop1 = true;
                    if (target.SelectedTargetCrop == TargetCrop.None)
                    {
                        target.SelectedTargetCrop = TargetCrop.Crop1;
                    }
                }
            }
            else if (action.CanUseCrop2)
            {
                // When only Crop2 is reported usable, it is handled the same way.
                if (!target.CanUseCrop2)
                {
                    target.IsVisibleCrop2 = true;
                    target.CanUseCrop2 = true;
                    if (target.SelectedTargetCrop == TargetCrop.None)
                    {
                        target.SelectedTargetCrop = TargetCrop.Crop2;
                    }
                }
            }

            // When the action reports neither crop usable, the entry is left as it was, apart from
            // being created if missing.
            return current;
        }

        /// <summary>
        /// 制御対象の更新
        /// </summary>
        private List<CropOperation> ChangeTargetCrop(List<CropOperation> current, TargetCropButtonClickedAction action)
        {
            // Changes the selected crop for a known camera; an unknown MAC is ignored without
            // adding an entry. The chosen crop is not checked against CanUse or visibility here.
            var target = current.FirstOrDefault(c => c.MacAddress == action.MacAddress);
            if (target != null)
            {
                target.SelectedTargetCrop = action.SelectedTargetCrop;
            }
            return current;
        }

        /// <summary>
        /// 表示状態の更新
        /// </summary>
        private List<CropOperation> ChangeVisibleCrop(List<CropOperation> current, VisibleCropButtonClickedAction action)
        {
            // Unknown cameras are ignored.
            var target = current.FirstOrDefault(c => c.MacAddress == action.MacAddress);
            if (target == null)
            {
                return current;
            }

            // After the clicked crop's visibility is set, the selection is moved so that, where
            // possible, it points at a visible crop.
            if (action.SelectedTargetCrop == TargetCrop.Crop1)
            {
                target.IsVisibleCrop1 = action.IsVisible;
                if (target.SelectedTargetCrop == TargetCrop.Crop1)
                {
                    // Example: with Crop1 selected and both visible, hiding Crop1 selects Crop2.
                    // If Crop2 is hidden as well, the selection stays on Crop1.
                    if (!target.IsVisibleCrop1 && target.IsVisibleCrop2)
                    {
                        target.SelectedTargetCrop = TargetCrop.Crop2;
                    }
                }
                else if (target.SelectedTargetCrop == TargetCrop.Crop2)
                {
                    // With Crop2 selected but hidden, showing Crop1 moves the selection to Crop1.
                    if (target.IsVisibleCrop1 && !target.IsVisibleCrop2)
                    {
                        target.SelectedTargetCrop = TargetCrop.Crop1;
                    }
                }
            }
            else if (action.SelectedTargetCrop == TargetCrop.Crop2)
            {
                // Mirrors the Crop1 branch for Crop2.
                target.IsVisibleCrop2 = action.IsVisible;
                if (target.SelectedTargetCrop == TargetCrop.Crop2)
                {
                    if (!target.IsVisibleCrop2 && target.IsVisibleCrop1)
                    {
                        target.SelectedTargetCrop = TargetCrop.Crop1;
                    }
                }
                else if (target.SelectedTargetCrop == TargetCrop.Crop1)
                {
                    // With Crop1 selected but hidden, showing Crop2 moves the selection to Crop2.
                    if (target.IsVisibleCrop2 && !target.IsVisibleCrop1)
                    {
                        target.SelectedTargetCrop = TargetCrop.Crop2;
                    }
                }
            }

            // An action whose SelectedTargetCrop is neither Crop1 nor Crop2 changes nothing but is
            // still reported as a change by the caller.
            return current;
        }

        /// <summary>
        /// スライダー動作情報を更新
        /// </summary>
        private DetectChanged<CropSliderOperation> ReduceCropSliderOperation(DetectChanged<CropSliderOperation> state, IAction action)
        {
            // Final and in-progress slider moves both replace the whole slider operation.
            // IsChanging tells them apart: false for the changed action and true for the changing
            // action.
            return action switch
            {
                CropSliderValueChangedAction a => state.Changed(new CropSliderOperation()
                {
                    SelectedTargetCrop = a.SelectedTargetCrop,
                    IsChanging = false,
                    Scale = a.Scale,
                }, ChangeType.ValueChanged),
                CropSliderValueChangingAction a => state.Changed(new CropSliderOperation()
                {
                    SelectedTargetCrop = a.SelectedTargetCrop,
                    IsChanging = true,
                    Scale = a.Scale,
                }, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// 倍率変更操作情報を更新
        /// </summary>
        private DetectChanged<double> ReduceCropSizeChangeOperation(DetectChanged<double> state, IAction action)
        {
            // Stores the scale from the latest size change action.
            return action switch
            {
                CropSizeChangeOperationAction a => state.Changed(a.Scale, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// サムネイル画像の更新状態を更新
        /// </summary>
        private DetectChanged<bool> ReduceIsUpdateThumbnailImage(DetectChanged<bool> state, IAction action)
        {
            // The thumbnail update flag comes from a restored config or from the check box action.
            return action switch
            {
                ApplicationConfigRestoredAction ra => state.Changed(ra.IsUpdateThumbnailImage, ChangeType.ValueChanged),
                UpdateThumbnailCheckBoxClicked ca => state.Changed(ca.IsUpdateThumbnailImage, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// 電源条件の表示を更新
        /// </summary>
        private DetectChanged<bool> ReduceIsButtonPowerCondition(DetectChanged<bool> state, IAction action)
        {
            // Power condition visibility comes from a restored config or from its change action.
            return action switch
            {
                ApplicationConfigRestoredAction ra => state.Changed(ra.IsVisiblePowerCondition, ChangeType.ValueChanged),
                VisiblePowerConditionChangedAction ca => state.Changed(ca.IsVisiblePowerCondition, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// 音声レベル条件の表示を更新
        /// </summary>
        private DetectChanged<bool> ReduceIsButtonAudioLevel(DetectChanged<bool> state, IAction action)
        {
            // Audio level condition visibility is set the same way.
            return action switch
            {
                ApplicationConfigRestoredAction ra => state.Changed(ra.IsVisibleAudioLevelCondition, ChangeType.ValueChanged),
                VisibleAudioLevelConditionChangedAction ca => state.Changed(ca.IsVisibleAudioLevelCondition, ChangeType.ValueChanged),
                _ => state.Unchanged(),
            };
        }

        /// <summary>
        /// 静的なインスタンス
        /// </summary>
        public static ApplicationReducer Instance { get; } = new ApplicationReducer();

        /// <summary>
        /// 対象カメラのみシルエット表示を変更した複製を返す
        /// </summary>
        internal static Camera CloneWithSilhouette(bool isMatch, Camera src, SilhouetteDisplay silhouette)
        {
            // Only a matching camera is cloned and changed. A non-matching camera is returned as
            // the same instance, so the rebuilt camera list reuses unchanged entries.
            if (isMatch)
            {
                var camera = src.Clone();
                camera.Silhouette = silhouette;
                return camera;
            }

            return src;
        }

        /// <summary>
        /// 対象カメラのみ状態を変更した複製を返す
        /// </summary>
        internal static Camera CloneWithState(bool isMatch, Camera src, CameraState state)
        {
            // Follows the same clone-if-matching rule, setting State on the clone.
            if (isMatch)
            {
                var camera = src.Clone();
                camera.State = state;
                return camera;
            }

            return src;
        }

        /// <summary>
        /// 対象カメラのみ制御可否を変更した複製を返す
        /// </summary>
        internal static Camera CloneWithIsControlEnabled(bool isMatch, Camera src, bool isControlEnabled)
        {
            // Follows the same clone-if-matching rule for IsControlEnabled.
            if (isMatch)
            {
                var camera = src.Clone();
                camera.IsControlEnabled = isControlEnabled;
                return camera;
            }

            return src;
        }

        /// <summary>
        /// 対象カメラのみ設定用WebAPP使用可否を変更した複製を返す
        /// </summary>
        internal static Camera CloneWithCanUseSettingWebApp(bool isMatch, Camera src, bool isSupport)
        {
            // Follows the same clone-if-matching rule for CanUseSettingWebApp.
            if (isMatch)
            {
                var camera = src.Clone();
                camera.CanUseSettingWebApp = isSupport;
                return camera;
            }

            return src;
        }
    }
}
