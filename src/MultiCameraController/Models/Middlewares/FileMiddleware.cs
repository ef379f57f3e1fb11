/*
 * Saves and restores the application's camera list, application settings and user input settings
 * as a Redux middleware that sits between dispatch and the reducers. FileIOMiddleware catches a
 * few action types. On main window load it reads the three saved files through IFileIO and
 * dispatches restored actions. On window closing it rebuilds the three file models from the
 * current store state and writes them. For export and import it moves configuration between the
 * store, the saved files and a file the user picks. Apart from the closing save, which only logs
 * failures, results are reported by dispatching new actions to the next dispatcher, so state
 * changes happen in the reducers. Import runs in two steps: a selected file is first read and
 * dispatched as LoadConfigSuccessAction, and a later ImportConfigReadyAction writes what
 * ApplicationState.ImportConfig.Entity holds into the saved files and then reloads the chosen
 * sections from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using NLog;
using Prism.DryIoc;
using Prism.Ioc;
using Redux;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// ファイルに関するミドルウエア
    /// </summary>
    public class FileMiddleware
    {
        /// <summary>
        /// ロガー
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// PrismのContainerRegistry
        /// </summary>
        private readonly IContainerRegistry _containerRegistry;

        /// <summary>
        /// ファイルIOサービス
		/// </summary>
		private readonly IFileIO _fileIO;

		/// <summary>
		/// カメラプロトコルファクトリ
		/// </summary>
		private ICameraProtocolFactory _cameraProtocolFactory;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="containerRegistry">PrismのContainerRegistry</param>
		public FileMiddleware(IContainerRegistry containerRegistry, IFileIO fileIO, ICameraProtocolFactory cameraProtocolFactory)
        {
            // The three dependencies are kept for the life of the middleware; _fileIO does all
            // reading and writing, and _cameraProtocolFactory is used only when the saved camera
            // list is loaded.
            _containerRegistry = containerRegistry;
            _fileIO = fileIO;
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        /// <summary>
        /// Containerを取得
        /// </summary>
        private DryIoc.IContainer Container => _containerRegistry.GetContainer();

        /// <summary>
        /// ファイルに関するミドルウエアを作成
        /// </summary>
        /// <param name="store">ReduxのStore</param>
        /// <returns>ファイルに関するミドルウエア</returns>
        public Func<Dispatcher, Dispatcher> FileIOMiddleware(IStore<State> store) => next => new Dispatcher(action =>
        {
            var state = store.GetState();
            // Each case decides whether the incoming action goes further down the chain. Load and
            // close pass it on with next(action) after their file work. Export and import return
            // it without calling next, so later middleware and reducers see only the success or
            // failure actions dispatched by the helpers.
            switch (action)
            {
                case MainWindowLoadedAction _:
                    // The restored actions are dispatched before MainWindowLoadedAction itself is
                    // passed on, so the camera list, groups, application settings and user
                    // settings from disk have already been dispatched when the load action reaches
                    // the reducers; the order of the three calls only sets the order of the
                    // restored actions.
                    LoadCameraList(next);
                    LoadApplicationConfig(next);
                    LoadUserConfig(next);
                    return next(action);
				case IWindowClosingAction _:
                    // The three files are written from the state as it stands before the closing
                    // action reaches the reducers. Each save catches and logs its own IOException,
                    // so one failed write does not stop the others or hold back the closing
                    // action.
                    SaveCameraList(store);
                    SaveApplicationConfig(store);
                    SaveUserConfig(store);
                    return next(action);
				case ExportButtonClickedAction exportAction:
                    // The export result is reported through ExportFileSuccessAction or
                    // OnFailureAction; the button action itself goes back to the caller without
                    // going further down the chain.
                    ExportConfig(store, exportAction, next);
                    return action;
                case ImportFileSelectedAction importFileSelectedAction:
                    // Reading the chosen file only stages its content through
                    // LoadConfigSuccessAction; nothing is written to the saved files at this step.
                    LoadSelectedConfigFile(importFileSelectedAction, next);
                    return action;
                case ImportConfigReadyAction importConfigReadyAction:
                    // Writes the staged import over the saved files and then reloads the sections
                    // the action selects.
                    ImportConfig(store, importConfigReadyAction, next);
                    return action;
                default:
                    return next(action);
            }
        });

        /// <summary>
        /// Reads the saved camera list, hands each saved camera to the protocol factory, and
        /// dispatches UserProfileRestoredAction with the rebuilt cameras and groups. When IFileIO
        /// returns null the action is still dispatched, with no cameras and one default group, so
        /// the empty profile still has a selected group.
        /// </summary>
        public void LoadCameraList(Dispatcher next)
        {
            //Camera Listファイルから読込
            var loadedCameraList = _fileIO.LoadCameraListFromJson();

            // On success the cameras pass through RestoreRegisteredCameraList, which cuts camera
            // name, password, host and user name to Camera's maximum lengths and casts the stored
            // PtSpeedControlMode number back to the enum. The groups pass through
            // RestoreRegisteredGroupList, which sets each member's DoesControl to false because
            // the file holds only MAC address and order for each member.
            if (loadedCameraList != null)
            {
				//全カメラプロトコルを作成して追加
				loadedCameraList.Cameras.ForEach(c =>
				{
					// The factory gets the raw saved connection values (host, credentials, SSL
					// flag, port, protocol, MAC address, guest flag), not the length-trimmed ones
					// that RestoreRegisteredCameraList builds for state, and it is called before
					// the restored action is dispatched.
					_cameraProtocolFactory.CreateCameraProtocol(c.IpV4, c.UserName, c.Password, c.IsSsl, c.Port,
						c.Protocol, c.MacAddress, c.IsGuest);
				});

                //読込成功したのでAction呼出
                next(new UserProfileRestoredAction
                {
                    CameraList = RestoreRegisteredCameraList(loadedCameraList),
                    GroupList = RestoreRegisteredGroupList(loadedCameraList)
                });
            }
            else
            {
                //読込失敗したのでAction呼出
                next(new UserProfileRestoredAction
                {
                    CameraList = new List<Camera>(),
                    GroupList = new List<Group>
                    {
                        new Group
                        {
                            // Group 0 serves as the fallback group for an empty profile and is
                            // marked selected.
                            GroupId = 0,
                            IsSelected = true
                        },
                    }
                });
            }
        }

        /// <summary>
        /// Reads the saved application settings and dispatches them field by field as
        /// ApplicationConfigRestoredAction. When IFileIO returns null no action is dispatched at
        /// all, so state is left as it was.
        /// </summary>
        public void LoadApplicationConfig(Dispatcher next)
        {
            //Application Configファイルから読込
            var loadedConfig = _fileIO.LoadApplicationConfigFromJson();

            // The file's PowerStatusIconVisibility and AudioLevelMeterVisibility feed the state's
            // IsVisiblePowerCondition and IsVisibleAudioLevelCondition, the reverse of the mapping
            // used when CreateApplicationConfigFromStore builds the file.
            if (loadedConfig != null)
            {
                //読込成功したのでAction呼出
                next(new ApplicationConfigRestoredAction
                {
                    DisplayType = loadedConfig.DisplayType,
                    IsFullScreen = loadedConfig.IsFullScreen,
                    GroupId = loadedConfig.GroupId,
                    UserConfigId = loadedConfig.UserConfigId,
                    CameraManagementListSort = loadedConfig.CameraManagementListSort,
                    CameraOperationVisivility = loadedConfig.CameraOperationVisivility,
                    CameraOperationAreaVisibility = loadedConfig.CameraOperationAreaVisibility,
                    CameraListAreaVisibility = loadedConfig.CameraListAreaVisibility,
                    PtSpeed = loadedConfig.PtSpeed,
                    ZSpeedPercentage = loadedConfig.ZSpeedPercentage,
                    ShotMode = loadedConfig.ShotMode,
                    ShotTime = loadedConfig.ShotTime,
                    ShotSpeed = loadedConfig.ShotSpeed,
                    SpeedMode = loadedConfig.SpeedMode,
                    IsUpdateThumbnailImage = loadedConfig.IsUpdateThumbnailImage,
                    IsVisiblePowerCondition = loadedConfig.PowerStatusIconVisibility,
                    IsVisibleAudioLevelCondition = loadedConfig.AudioLevelMeterVisibility,
                }); ;
            }
        }

        /// <summary>
        /// Reads the user settings file and dispatches a single UserConfigRestoredAction holding
        /// the pan, tilt, zoom and speed direction flags, the keyboard assignments and the joystick
        /// assignments. The locals start at the values used when there is no file: every direction
        /// forward, device type AutoDetection and custom buttons off.
        /// </summary>
        public void LoadUserConfig(Dispatcher next)
        {
			//User Configファイルから読込
			var loadedUserConfig = _fileIO.LoadUserConfigFromJson();

            var isButtonPanDirectionForward = true;
            var isButtonTiltDirectionForward = true;
            var isJoystickPanDirectionForward = true;
            var isJoystickTiltDirectionForward = true;
            var isJoystickZoomDirectionForward = true;
			var isJoystickPtzSpeedDirectionForward = true;
			// keys and the custom list are replaced in both branches below, while joysticKeys is
			// replaced only when there is no file and is filled in place otherwise.
			List<FunctionKeyAssignment> keys = new List<FunctionKeyAssignment>();
			List<FunctionJoystickKeyAssignment> joysticKeys = new List<FunctionJoystickKeyAssignment>();
			List<FunctionJoystickKeyAssignmentCustom> joystickKeyCustomList = new List<FunctionJoystickKeyAssignmentCustom>();
			var joystickKeyAssignmentSelectedDeviceType = JoystickKeyAssignmentDeviceType.AutoDetection;
			var isJoystickKeyAssignmentIsButtonCustom = false;
			if (loadedUserConfig != null)
			{
				isButtonPanDirectionForward = loadedUserConfig.IsButtonPanDirectionForward;
                isButtonTiltDirectionForward = loadedUserConfig.IsButtonTiltDirectionForward;
                isJoystickPanDirectionForward = loadedUserConfig.IsJoystickPanDirectionForward;
                isJoystickTiltDirectionForward = loadedUserConfig.IsJoystickTiltDirectionForward;
                isJoystickZoomDirectionForward = loadedUserConfig.IsJoystickZoomDirectionForward;
                isJoystickPtzSpeedDirectionForward = loadedUserConfig.IsJoystickPtzSpeedDirectionForward;
				// Keyboard assignments are mapped one for one from the file, and the plain
				// joystick list is copied exactly as saved. The per-device custom list is filled
				// out by AddDefaultJoystickKeyAssignmentCustomList, so each custom device type
				// gets an entry.
				keys = AddDefaultKeyAssignment(loadedUserConfig.KeyAssignment);
				loadedUserConfig.JoystickKeyAssignment.ForEach(j =>
				{
					joysticKeys.Add(new FunctionJoystickKeyAssignment(j.Function, j.Key));
				});
				joystickKeyCustomList = AddDefaultJoystickKeyAssignmentCustomList(loadedUserConfig.JoystickKeyAssignmentCustomList);
				joystickKeyAssignmentSelectedDeviceType = loadedUserConfig.JoystickKeyAssignmentSelectedDeviceType;
				isJoystickKeyAssignmentIsButtonCustom = loadedUserConfig.JoystickKeyAssignmentIsButtonCustom;
			}
			else
			{
				// With no file, every list comes from the built-in defaults: the joystick defaults
				// are those for AutoDetection, and the custom list gets one default entry per
				// device type in CustomDeviceTypeList, in that list's order.
				keys = FunctionKeyAssignment.CreateDefalutAssignments().ToList();
				joysticKeys = FunctionJoystickKeyAssignment.CreateDefalutAssignments(joystickKeyAssignmentSelectedDeviceType).ToList();
				joystickKeyCustomList = JoystickKeyAssignmentDeviceTypeSetting.CustomDeviceTypeList.Select(deviceType => new FunctionJoystickKeyAssignmentCustom
				{
					DeviceType = deviceType,
					JoystickKeyAssignmentList = FunctionJoystickKeyAssignment.CreateDefalutAssignments(deviceType).ToList(),
				}).ToList();
			}

			//読込成功したのでAction呼出
			next(new UserConfigRestoredAction()
            {
                IsButtonPanDirectionForward = isButtonPanDirectionForward,
                IsButtonTiltDirectionForward = isButtonTiltDirectionForward,
                IsJoystickPanDirectionForward = isJoystickPanDirectionForward,
                IsJoystickTiltDirectionForward = isJoystickTiltDirectionForward,
                IsJoystickZoomDirectionForward = isJoystickZoomDirectionForward,
                IsJoystickPtzSpeedDirectionForward = isJoystickPtzSpeedDirectionForward,
                KeyAssignmentList = keys,
				JoystickKeyAssignmentList = joysticKeys,
				JoystickKeyAssignmentCustomList = joystickKeyCustomList,
				JoystickKeyAssignmentSelectedDeviceType = joystickKeyAssignmentSelectedDeviceType,
				JoystickKeyAssignmentIsButtonCustom = isJoystickKeyAssignmentIsButtonCustom,
			});
        }

        /// <summary>
        /// Re-reads the user settings file and dispatches only the keyboard assignments;
        /// ImportConfig calls it to refresh that one section after the import has been written. An
        /// empty saved list gives an empty assignment list, while a missing file gives the
        /// defaults.
        /// </summary>
        public void LoadKeyAssignmentConfig(Dispatcher next)
        {
            //User Configファイルから読込
            var loadedUserConfig = _fileIO.LoadUserConfigFromJson();

            var keys = new List<FunctionKeyAssignment>();
            if (loadedUserConfig != null)
            {
                keys = AddDefaultKeyAssignment(loadedUserConfig.KeyAssignment);
            }
            else
            {
                keys = FunctionKeyAssignment.CreateDefalutAssignments().ToList();
            }

            //読込成功したのでAction呼出
            next(new KeyAssignmentRestoredAction()
            {
                KeyAssignmentList = keys,
            });
        }

		/// <summary>
		/// Re-reads the user settings file and dispatches only the joystick part: the plain
		/// assignment list, the per-device custom lists, the selected device type and the
		/// custom-button flag. The values used without a file match LoadUserConfig's: AutoDetection
		/// assignments and one default custom entry per custom device type.
		/// </summary>
		public void LoadJoystickKeyAssignmentConfig(Dispatcher next)
		{
			//User Configファイルから読込
			var loadedUserConfig = _fileIO.LoadUserConfigFromJson();

			var keys = new List<FunctionJoystickKeyAssignment>();
			var keyCustomList = new List<FunctionJoystickKeyAssignmentCustom>();
			var keyAssignmentSelectedDeviceType = JoystickKeyAssignmentDeviceType.AutoDetection;
			var isJoystickKeyAssignmentIsButtonCustom = false;
			if (loadedUserConfig != null)
			{
				loadedUserConfig.JoystickKeyAssignment.ForEach(j =>
				{
					keys.Add(new FunctionJoystickKeyAssignment(j.Function, j.Key));
				});
				keyCustomList = AddDefaultJoystickKeyAssignmentCustomList(loadedUserConfig.JoystickKeyAssignmentCustomList);
				keyAssignmentSelectedDeviceType = loadedUserConfig.JoystickKeyAssignmentSelectedDeviceType;
				isJoystickKeyAssignmentIsButtonCustom = loadedUserConfig.JoystickKeyAssignmentIsButtonCustom;
			}
			else
			{
				keys = FunctionJoystickKeyAssignment.CreateDefalutAssignments(keyAssignmentSelectedDeviceType).ToList();
				keyCustomList = JoystickKeyAssignmentDeviceTypeSetting.CustomDeviceTypeList.Select(deviceType => new FunctionJoystickKeyAssignmentCustom
				{
					DeviceType = deviceType,
					JoystickKeyAssignmentList = FunctionJoystickKeyAssignment.CreateDefalutAssignments(deviceType).ToList(),
				}).ToList();
			}

			//読込成功したのでAction呼出
			next(new JoystickKeyAssignmentRestoredAction()
			{
				JoystickKeyAssignmentList = keys,
				JoystickKeyAssignmentCustomList = keyCustomList,
				JoystickKeyAssignmentSelectedDeviceType = keyAssignmentSelectedDeviceType,
				JoystickKeyAssignmentIsButtonCustom = isJoystickKeyAssignmentIsButtonCustom,
			});
		}

		/// <summary>
		/// Re-reads the user settings file and dispatches only the six direction flags; each flag
		/// is true when there is no file.
		/// </summary>
		public void LoadPTDirectionConfig(Dispatcher next)
		{
			//User Configファイルから読込
			var loadedUserConfig = _fileIO.LoadUserConfigFromJson();

			var isButtonPanDirectionForward = true;
			var isButtonTiltDirectionForward = true;
			var isJoystickPanDirectionForward = true;
			var isJoystickTiltDirectionForward = true;
			var isJoystickZoomDirectionForward = true;
			var isJoystickPtzSpeedDirectionForward = true;
			if (loadedUserConfig != null)
			{
				isButtonPanDirectionForward = loadedUserConfig.IsButtonPanDirectionForward;
				isButtonTiltDirectionForward = loadedUserConfig.IsButtonTiltDirectionForward;
				isJoystickPanDirectionForward = loadedUserConfig.IsJoystickPanDirectionForward;
				isJoystickTiltDirectionForward = loadedUserConfig.IsJoystickTiltDirectionForward;
				isJoystickZoomDirectionForward = loadedUserConfig.IsJoystickZoomDirectionForward;
				isJoystickPtzSpeedDirectionForward = loadedUserConfig.IsJoystickPtzSpeedDirectionForward;
			}

			//読込成功したのでAction呼出
			next(new PTDirectionRestoredAction()
			{
				IsButtonPanDirectionForward = isButtonPanDirectionForward,
				IsButtonTiltDirectionForward = isButtonTiltDirectionForward,
				IsJoystickPanDirectionForward = isJoystickPanDirectionForward,
				IsJoystickTiltDirectionForward = isJoystickTiltDirectionForward,
				IsJoystickZoomDirectionForward = isJoystickZoomDirectionForward,
				IsJoystickPtzSpeedDirectionForward = isJoystickPtzSpeedDirectionForward,
			});
		}

		/// <summary>
		/// Converts each saved keyboard entry (function, key, modifier keys) into a
		/// FunctionKeyAssignment, keeping count and order. An empty saved list gives an empty
		/// result, and this code adds no entries of its own.
		/// </summary>
		private List<FunctionKeyAssignment> AddDefaultKeyAssignment(List<FunctionKeyAssignmentInfomation> userConfigKeyAssignment)
		{
			return userConfigKeyAssignment.Select(k => new FunctionKeyAssignment(k.Function, k.Key, k.ModifierKeys)).ToList();
		}

        /// <summary>
        /// <see cref="FunctionJoystickKeyAssignmentCustom"/> のリストを作成します。
        /// </summary>
        /// <param name="userConfigCustomList">ユーザコンフィグのリスト</param>
        /// <returns>指定したユーザコンフィグを補足したリスト</returns>
        private List<FunctionJoystickKeyAssignmentCustom> AddDefaultJoystickKeyAssignmentCustomList(List<FunctionJoystickKeyAssignmentCustomInfomation> userConfigCustomList)
        {
            // Builds one entry per device type in CustomDeviceTypeList, in that order, so the
            // result length always equals that list's length whatever was saved. For example, with
            // custom types A and B and a file holding only B plus some type C, the result is A
            // with its defaults, then B with its saved assignments, and C is dropped.
            var ret = new List<FunctionJoystickKeyAssignmentCustom>();
            foreach (var customDeviceType in JoystickKeyAssignmentDeviceTypeSetting.CustomDeviceTypeList)
            {
                // If the file lists a device type twice, only its first entry is used.
                var keyConfig = userConfigCustomList.FirstOrDefault(uc => uc.DeviceType == customDeviceType);
                if (keyConfig != null)
                {
                    ret.Add(new FunctionJoystickKeyAssignmentCustom()
                    {
                        DeviceType = keyConfig.DeviceType,
                        JoystickKeyAssignmentList = keyConfig.JoystickKeyAssignment.Select(assign => new FunctionJoystickKeyAssignment(assign.Function, assign.Key)).ToList(),
                    });
                    // Skips the default entry so that a device type found in the file is not added
                    // a second time.
                    continue;
                }
                ret.Add(new FunctionJoystickKeyAssignmentCustom()
                {
                    DeviceType = customDeviceType,
                    JoystickKeyAssignmentList = FunctionJoystickKeyAssignment.CreateDefalutAssignments(customDeviceType).ToList(),
                });
            }

            return ret;
        }

        /// <summary>
        /// カメラ登録リストを復元する
        /// </summary>
        private List<Camera> RestoreRegisteredCameraList(CameraList loadedCameraList) =>
			loadedCameraList.Cameras
                .Select(c => new Camera
				{
					CameraName = DeleteExceededStringLimit(c.CameraName, Camera.MaxCameraNameLength),
					ModelName = c.ModelName,
					PortNo = c.Port,
					IsSsl = c.IsSsl,
					Password = DeleteExceededStringLimit(c.Password, Camera.MaxUserPasswordLength),
					HostName = DeleteExceededStringLimit(c.IpV4, Camera.MaxHostNameLength),
					MacAddress = c.MacAddress,
					UserName = DeleteExceededStringLimit(c.UserName, Camera.MaxUserNameLength),
					FirmVersion = c.FirmVersion,
					IPv6Address = c.IpV6,
					IsGuest = c.IsGuest,
                    PtSpeedControlMode = (PtSpeedControlMode)c.PtSpeedControlMode,
                    CanUseBaseIso = c.CanUseBaseIso,
                    Silhouette = c.Silhouette,
				})
                .ToList();

        /// <summary>
        /// グループ登録リストを復元する
        /// </summary>
        private List<Group> RestoreRegisteredGroupList(CameraList loadedCameraList) =>
			loadedCameraList.Groups
                .Select(g => new Group
				{
					GroupId = g.GroupId,
					GroupName = g.GroupName,
					IsSelected = g.IsSelected,
					GroupCameraList = g.GroupCameras.Select(gc => new GroupCamera
					{
						MacAddress = gc.MacAddress,
						Order = gc.Order,
						DoesControl = false
					}).ToList()
				})
                .ToList();

        #region 待機時に保存するメソッド群

        /// <summary>
        /// Camera Listをstoreから作成して保存
        /// </summary>
        /// <param name="store">Store</param>
        private void SaveCameraList(IStore<State> store)
        {
            //Store情報をCameraListに変換してから保存
            try
            {
                // An IOException from the write is logged and swallowed; other exceptions
                // propagate to whatever dispatched the closing action.
                _fileIO.SaveCameraListToJson(CreateCameraListFromStore(store));
            }
            catch (IOException e)
            {
                Logger.Error(e, "SaveCameraListToJson() failed.");
            }
        }

        /// <summary>
        /// Application Configをstoreから作成して保存
        /// </summary>
        /// <param name="store">Store</param>
        private void SaveApplicationConfig(IStore<State> store)
        {
            //Store情報をApplicationConfigに変換してから保存
            try
            {
                // CreateApplicationConfigFromStore copies each application setting from state into
                // the file model, writing IsVisiblePowerCondition and IsVisibleAudioLevelCondition
                // as PowerStatusIconVisibility and AudioLevelMeterVisibility.
                _fileIO.SaveApplicationConfigToJson(CreateApplicationConfigFromStore(store));
            }
            catch (IOException e)
            {
                Logger.Error(e, "SaveApplicationConfigToJson() failed.");
            }
        }

        /// <summary>
        /// User Configをstoreから作成して保存
        /// </summary>
        /// <param name="store">Store</param>
        private void SaveUserConfig(IStore<State> store)
        {
            try
            {
				// A synthetic export action with both assignment flags set makes
				// CreateUserConfigFromStore include the keyboard and joystick assignments. The
				// direction flags and device settings are copied regardless of the flags, so the
				// saved file is the full user configuration.
				var action = new ExportButtonClickedAction()
				{
					DoesSaveKeyAssignment = true,
					DoesSaveJoystickKeyAssignment = true,
				};
				_fileIO.SaveUserConfigToJson(CreateUserConfigFromStore(store, action));
			}
            catch (IOException e)
            {
                Logger.Error(e, "SaveUserConfigToJson() failed.");
            }
        }

        #endregion

        /// <summary>
        /// エクスポートを行います
        /// </summary>
        /// <param name="store">Store</param>
        /// <param name="action">アクション</param>
        /// <param name="next">次のDispatcher</param>
        private void ExportConfig(IStore<State> store, ExportButtonClickedAction action, Dispatcher next)
		{
			// Each section is built from the store only when its flag is set; unselected sections
			// are written as freshly constructed empty objects. The Exist flags record which
			// sections the file really carries, and LoadSelectedConfigFile reads them on import.
			// The user config is built when any of its three parts is selected, and key lists
			// whose flags are off stay empty in it.
			try
			{
                // エクスポート
                var configFile = new ImportExportConfig()
                {
                    ExistCameraList = action.DoesSaveCameraList,
                    ExistKeyAssignment = action.DoesSaveKeyAssignment,
                    ExistJoystickKeyAssignment = action.DoesSaveJoystickKeyAssignment,
                    ExistPTDirection = action.DoesSavePTDirection,
                    ExistApplicationConfig = action.DoesSaveApplicationConfig,
                    
                    CameraList = action.DoesSaveCameraList ? CreateCameraListFromStore(store) : new(),
                    UserConfig = (action.DoesSaveKeyAssignment || action.DoesSaveJoystickKeyAssignment || action.DoesSavePTDirection) ? CreateUserConfigFromStore(store,action) : new(),
                    ApplicationConfig = action.DoesSaveApplicationConfig ? CreateApplicationConfigFromStore(store) : new(),
                };
				// Success is dispatched only after the write returns. A failed write or denied
				// access is logged with the path and turned into a save-failure message instead.
				_fileIO.ExportConfigToJson(action.FilePath, configFile);
                next(new ExportFileSuccessAction());
			}
			catch (IOException e)
			{
				Logger.Error(e, $"ExportConfigToJson() failed.({action.FilePath})");
				DispatchOnFailureActionForSaveFileFailed(next);
			}
			catch (UnauthorizedAccessException e)
			{
				Logger.Error(e, $"Unauthorized access : ExportConfigToJson() failed.({action.FilePath})");
				DispatchOnFailureActionForSaveFileFailed(next);
			}
		}

        /// <summary>
        /// インポートを行います
        /// </summary>
        /// <param name="store">Store</param>
        /// <param name="action">アクション</param>
        /// <param name="next">次のDispatcher</param>
        private void ImportConfig(IStore<State> store, ImportConfigReadyAction action, Dispatcher next)
        {
            // The staged import in ApplicationState.ImportConfig.Entity is written over the saved
            // files first, so the Load methods below read the imported values. The user config
            // file is written as a whole when any of the key, joystick or direction imports is
            // selected.
            try
            {
                if (action.DoesImportCameraList)
                {
                    _fileIO.SaveCameraListToJson(store.GetState().ApplicationState.ImportConfig.Entity.CameraList);
                }

                if (action.DoesImportKeyAssignment || action.DoesImportJoystickKeyAssignment || action.DoesImportPTDirection)
                {
                    _fileIO.SaveUserConfigToJson(store.GetState().ApplicationState.ImportConfig.Entity.UserConfig);
                }

                if (action.DoesImportApplicationConfig)
                {
                    _fileIO.SaveApplicationConfigToJson(store.GetState().ApplicationState.ImportConfig.Entity.ApplicationConfig);
                }
            }
            catch (IOException e)
            {
                // An IOException from any of the writes is reported with the load-failure message.
                Logger.Error(e, $"Saving json file process failed.");
                DispatchOnFailureActionForLoadFileFailed(next);
            }

            // 対象のデータを読込
            if (action.DoesImportCameraList)
            {
                LoadCameraList(next);
            }
            if (action.DoesImportKeyAssignment)
            {
                LoadKeyAssignmentConfig(next);
            }
            if (action.DoesImportJoystickKeyAssignment)
            {
                LoadJoystickKeyAssignmentConfig(next);
            }
            if (action.DoesImportPTDirection)
            {
                LoadPTDirectionConfig(next);
            }
            if (action.DoesImportApplicationConfig)
            {
                LoadApplicationConfig(next);
            }

            // ImportConfigSuccessAction is dispatched after all the restored actions.
            next(new ImportConfigSuccessAction());
        }

        /// <summary>
        /// Reads the user-chosen import file and sorts the outcome into three cases. A null from
        /// IFileIO gives the load-failure message. A file with no Exist flag set gives the
        /// invalid-file message. Otherwise every section and flag is dispatched in
        /// LoadConfigSuccessAction.
        /// </summary>
        private void LoadSelectedConfigFile(ImportFileSelectedAction action, Dispatcher next)
        {
            try
            {
                var importConfig = _fileIO.LoadImportFileFromJson(action.SelectedFilePath);

                if (importConfig == null)
                {
                    DispatchOnFailureActionForLoadFileFailed(next);
                    return;
                }

                // ExistUserConfig is checked alongside the finer user-config flags, so a file that
                // marks only the whole user config still counts as importable.
                if (importConfig.ExistCameraList || importConfig.ExistUserConfig || importConfig.ExistKeyAssignment || importConfig.ExistJoystickKeyAssignment || importConfig.ExistPTDirection || importConfig.ExistApplicationConfig)
                {
                    next(new LoadConfigSuccessAction()
                    {
                        DoesLoadCameraList = importConfig.ExistCameraList,
                        DoesLoadUserConfig = importConfig.ExistUserConfig,
                        DoesLoadKeyAssignment = importConfig.ExistKeyAssignment,
                        DoesLoadJoystickKeyAssignment = importConfig.ExistJoystickKeyAssignment,
                        DoesLoadPTDirection = importConfig.ExistPTDirection,
                        DoesLoadApplicationConfig = importConfig.ExistApplicationConfig,
                        
                        LoadedCameraList = importConfig.CameraList,
                        LoadedUserConfig = importConfig.UserConfig,
                        LoadedApplicationConfig = importConfig.ApplicationConfig,
                    });
                }
                else
                {
                    DispatchOnFailureActionForLoadInvalidFile(next);
                }

            }
            catch (IOException e)
            {
                // Only IOException is caught here; it is logged with the chosen path and reported
                // as a load failure.
                Logger.Error(e, $"LoadImportFileFromJson() failed.({action.SelectedFilePath})");
                DispatchOnFailureActionForLoadFileFailed(next);
            }
        }

        /// <summary>
        /// Each failure helper dispatches an error-type OnFailureAction carrying a localized
        /// message from Resources; this one carries the save-failure text and serves export.
        /// </summary>
        private void DispatchOnFailureActionForSaveFileFailed(Dispatcher next)
        {
            next(new OnFailureAction()
            {
                Message = new Message()
                {
                    MessageType = MessageType.Error,
                    Sentence = Resources.err_failedSaveFile,
                }
            });
        }

        /// <summary>
        /// Carries the load-failure text; it is used when the import file gives null or throws
        /// IOException, and when writing an import fails.
        /// </summary>
        private void DispatchOnFailureActionForLoadFileFailed(Dispatcher next)
        {
            next(new OnFailureAction()
            {
                Message = new Message()
                {
                    MessageType = MessageType.Error,
                    Sentence = Resources.err_failedLoadFile,
                }
            });
        }

        /// <summary>
        /// Used when the import file reads successfully but none of its Exist flags is set.
        /// </summary>
        private void DispatchOnFailureActionForLoadInvalidFile(Dispatcher next)
        {
            next(new OnFailureAction()
            {
                Message = new Message()
                {
                    MessageType = MessageType.Error,
                    Sentence = Resources.err_failedLoadFile,
                }
            });
        }

        /// <summary>
        /// Camera ListをStateから作成
        /// </summary>
        /// <param name="store">Store</param>
        private CameraList CreateCameraListFromStore(IStore<State> store)
        {
            // Flattens store state into the file model. Each camera becomes a CameraInfomation,
            // with HostName stored in IpV4 and the PtSpeedControlMode enum stored as a uint, the
            // reverse of RestoreRegisteredCameraList. Groups keep only MAC address and order for
            // each member, so DoesControl is not saved.
            var cameraList = new CameraList();
            store.GetState().ApplicationState.CameraList.Entity.ForEach(l =>
            {
                cameraList.Cameras.Add(new CameraInfomation()
                {
                    CameraName = l.CameraName,
                    MacAddress = l.MacAddress,
                    IpV4 = l.HostName,
                    ModelName = l.ModelName,
                    Port = l.PortNo,
                    IsSsl = l.IsSsl,
                    UserName = l.UserName,
                    Password = l.Password,
                    FirmVersion = l.FirmVersion,
                    IpV6 = l.IPv6Address,
                    IsGuest = l.IsGuest,
                    PtSpeedControlMode = (uint)l.PtSpeedControlMode,
                    CanUseBaseIso = l.CanUseBaseIso,
                    Silhouette = l.Silhouette
                });
            });

            store.GetState().ApplicationState.GroupList.Entity.ForEach(l =>
            {
                cameraList.Groups.Add(new CameraGroup()
                {
                    GroupId = l.GroupId,
                    GroupName = l.GroupName,
                    IsSelected = l.IsSelected,
                    GroupCameras = l.GroupCameraList.Select(gc => new GroupCameraInformation
                    {
                        MacAddress = gc.MacAddress,
                        Order = gc.Order
                    }).ToList()
                });
            });
            return cameraList;
        }

        /// <summary>
        /// User ConfigをStateから作成
        /// </summary>
        /// <param name="store">Store</param>
        private UserConfig CreateUserConfigFromStore(IStore<State> store,ExportButtonClickedAction action)
        {
            // One state snapshot is read up front, so all fields come from the same state.
            // Keyboard entries are copied only when DoesSaveKeyAssignment is set, and both
            // joystick lists only when DoesSaveJoystickKeyAssignment is set; a cleared flag leaves
            // that list empty. The direction flags, selected device type and custom-button flag
            // are always copied.
            var tmpState = store.GetState();
            var keyInfoList = new List<FunctionKeyAssignmentInfomation>();
            var joystickKeyInfoList = new List<FunctionJoystickKeyAssignmentInfomation>();
            var joystickKeyInfoCustomList = new List<FunctionJoystickKeyAssignmentCustomInfomation>();
			if (action.DoesSaveKeyAssignment)
			{
				tmpState.ApplicationState.FunctionKeyAssignmentList.Entity.ForEach(f =>
				{
					keyInfoList.Add(new FunctionKeyAssignmentInfomation()
					{
						Function = f.Function,
						Key = f.Key,
						ModifierKeys = f.ModifierKeys
					});
				});
			}
			if (action.DoesSaveJoystickKeyAssignment)
			{
                tmpState.ApplicationState.FunctionJoystickKeyAssignmentList.Entity.ForEach(f =>
				{
					joystickKeyInfoList.Add(new FunctionJoystickKeyAssignmentInfomation()
					{
						Function = f.Function,
						Key = f.Key,
					});
				});
                // Each custom device type becomes one entry holding its own copy of its
                // assignments, in the order the state holds them.
                foreach (var customeDeviceTypeKeyConfig in tmpState.ApplicationState.FunctionJoystickKeyAssignmentCustomList.Entity)
                {
                    var customInfo = new FunctionJoystickKeyAssignmentCustomInfomation();
                    customInfo.DeviceType = customeDeviceTypeKeyConfig.DeviceType;
                    customeDeviceTypeKeyConfig.JoystickKeyAssignmentList.ForEach(f =>
                    {
                        customInfo.JoystickKeyAssignment.Add(new FunctionJoystickKeyAssignmentInfomation()
                        {
                            Function = f.Function,
                            Key = f.Key,
                        });
                    });
                    joystickKeyInfoCustomList.Add(customInfo);
                }
            }
            return new UserConfig()
            {
                IsButtonPanDirectionForward = tmpState.ApplicationState.IsButtonPanDirectionForward.Entity,
                IsButtonTiltDirectionForward = tmpState.ApplicationState.IsButtonTiltDirectionForward.Entity,
                IsJoystickPanDirectionForward = tmpState.ApplicationState.IsJoystickPanDirectionForward.Entity,
                IsJoystickTiltDirectionForward = tmpState.ApplicationState.IsJoystickTiltDirectionForward.Entity,
                IsJoystickZoomDirectionForward = tmpState.ApplicationState.IsJoystickZoomDirectionForward.Entity,
                IsJoystickPtzSpeedDirectionForward = tmpState.ApplicationState.IsJoystickPtzSpeedDirectionForward.Entity,
                KeyAssignment = keyInfoList,
				JoystickKeyAssignment = joystickKeyInfoList,
				JoystickKeyAssignmentCustomList = joystickKeyInfoCustomList,
				JoystickKeyAssignmentSelectedDeviceType = tmpState.ApplicationState.JoystickKeyAssignmentSelectedDeviceType.Entity,
				JoystickKeyAssignmentIsButtonCustom = tmpState.ApplicationState.JoystickKeyAssignmentIsButtonCustom.Entity,
			};
        }

        /// <summary>
        /// Application ConfigをStateから作成
        /// </summary>
        /// <param name="store">Store</param>
        private ApplicationConfig CreateApplicationConfigFromStore(IStore<State> store) =>
	        new ApplicationConfig
	        {
		        DisplayType = store.GetState().ApplicationState.DisplayType.Entity,
		        IsFullScreen = store.GetState().ApplicationState.IsFullScreen.Entity,
		        GroupId = store.GetState().ApplicationState.GroupId.Entity,
		        UserConfigId = store.GetState().ApplicationState.UserConfigId.Entity,
		        CameraManagementListSort = store.GetState().ApplicationState.CameraManagementListSort.Entity,
		        CameraOperationVisivility = store.GetState().ApplicationState.CameraOperationVisibility.Entity,
		        CameraListAreaVisibility = store.GetState().ApplicationState.CameraListAreaVisibility.Entity,
		        CameraOperationAreaVisibility = store.GetState().ApplicationState.CameraOperationAreaVisibility.Entity,
		        PtSpeed = store.GetState().ApplicationState.PtSpeed.Entity,
		        ZSpeedPercentage = store.GetState().ApplicationState.ZSpeedPercentage.Entity,
		        ShotMode = store.GetState().ApplicationState.ShotMode.Entity,
		        ShotTime = store.GetState().ApplicationState.ShotTime.Entity,
		        ShotSpeed = store.GetState().ApplicationState.ShotSpeed.Entity,
		        SpeedMode = store.GetState().ApplicationState.SpeedMode.Entity,
		        IsUpdateThumbnailImage = store.GetState().ApplicationState.IsUpdateThumbnailImage.Entity,
		        PowerStatusIconVisibility = store.GetState().ApplicationState.IsVisiblePowerCondition.Entity,
		        AudioLevelMeterVisibility = store.GetState().ApplicationState.IsVisibleAudioLevelCondition.Entity,
	        };

		/// <summary>
		/// 文字列の最大文字数を超えた文章を削除します。
		/// </summary>
		/// <param name="input">超える可能性がある文章</param>
		/// <param name="maxLength">最大文字数</param>
		/// <returns>調整した文章</returns>
		private string DeleteExceededStringLimit(string input, int maxLength)
        {
            // Keeps the first maxLength characters of input. With maxLength 4, "abcdef" becomes
            // "abcd"; a string exactly 4 long goes through Substring and comes back with the same
            // text, and a shorter one is returned as is.
            if (input.Length >= maxLength)
            {
                return input.Substring(0, maxLength);
            }
            return input;
        }
    }
}
