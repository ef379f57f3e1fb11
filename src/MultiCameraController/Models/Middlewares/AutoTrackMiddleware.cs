/*
 * Polls a camera's auto-tracking endpoints in the background and turns each response into store
 * actions, acting as Redux middleware. FetchAutoTrack watches incoming actions: a thumbnail update
 * starts polling for that camera's MAC address, and a stop-information action cancels it.
 * FetchAutoTrackAsync runs three loops that share one cancellation token, kept in _tokenTable
 * under _tokenLock. One loop fetches Config, ValidateConfig and SettingSet about once a second,
 * one fetches Info every 100 ms, and one fetches Limitation every 3 s. Responses reach the Extract
 * methods through _context.Post. FetchAutoTrackCapabilityAsync refreshes capability data while
 * tracking is idle or when the limitation timestamp changes.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.Camera;
using static MultiCameraController.Models.States.MetaData;
using MultiCameraController.Models.APIs.v1;
using MultiCameraController.ViewModels;
using NLog;
using Redux;
using System.Net;

namespace MultiCameraController.Models.Middlewares;

/// <summary>
/// One instance holds the polling sessions for all cameras, each keyed by MAC address.
/// </summary>
public class AutoTrackMiddleware
{
	private readonly ICameraProtocolFactory _cameraProtocolFactory;
	/// <summary>
	/// Captured from the thread that constructs the middleware; every dispatch from the polling
	/// loops is posted here, so actions reach the store on that context rather than on thread-pool
	/// threads.
	/// </summary>
	private readonly SynchronizationContext _context = SynchronizationContext.Current;
	/// <summary>
	/// Holds one entry per camera MAC address currently being polled; the presence of a key is what
	/// stops later thumbnail updates from starting duplicate loops.
	/// </summary>
	private readonly Dictionary<string, CancellationTokenSource> _tokenTable = new();
	/// <summary>
	/// Guards _tokenTable, which is touched by the middleware call, the polling loops, DeleteToken
	/// and the finally block.
	/// </summary>
	private readonly object _tokenLock = new();
	/// <summary>
	/// These keys are looked up in the capability response's Config, SettingSet and UiControl
	/// option lists; a key's presence marks that setting as limited by the camera.
	/// </summary>
	private readonly string _zoomControlEnableKeyName = "zoomControlEnable";
	private readonly string _targetSizeLevelKeyName = "targetSizeLevel";
	private readonly string _targetPositionKeyName = "targetPosition";
	private readonly string _autoZoomEnableKeyName = "autoZoomEnable";
	private readonly string _sensitivityKeyName = "sensitivity";
	private readonly string _setNoKeyName = "setNo";
	private readonly string _silhouetteDisplayKeyName = "silhouetteDisplay";
	private readonly string _clickControlModeTargetSelectKeyName = "clickControlModeTargetSelect";
	private readonly string _clickControlModeSilhouetteMoveKeyName = "clickControlModeSilhouetteMove";

	private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

	public AutoTrackMiddleware(ICameraProtocolFactory cameraProtocolFactory)
	{
		_cameraProtocolFactory = cameraProtocolFactory;
	}

	/// <summary>
	/// Returns the middleware in the curried next =&gt; action form, closing over the store so the
	/// polling loops can read state later.
	/// </summary>
	public Func<Redux.Dispatcher, Dispatcher> FetchAutoTrack(IStore<State> store)
	{
		return next => action =>
		{
			switch (action)
			{
				// Thumbnail updates are not passed to next, so later middleware and reducers never
				// see them; they only start polling, which does nothing while a session for that
				// MAC already exists.
				case ThumbnailUpdatedAction a:
					FetchAutoTrackAsync(store, next, a.MacAddress);
					return action;
				// Cancels the camera's polling before forwarding the action, so the loops stop at
				// their next condition check.
				case IStopInformationRequestAction a:
					DeleteToken(a.MacAddress);
					return next(action);
				default:
					return next(action);
			}
		};
	}

	/// <summary>
	/// Dispatches one update action per config field that the camera returned; null fields are
	/// skipped and leave the stored value unchanged.
	/// </summary>
	public void ExtractConfigValues(CameraProtocol p, AutoTrackConfigRawValue values, Dispatcher next)
	{
		if (values.TargetPosition is not null)
		{
			// A position such as "120:80" yields X 120 and Y 80; a string without exactly one
			// colon dispatches nothing, and non-numeric parts make int.Parse throw.
			var tmp = values.TargetPosition.Split(':');
			if (tmp.Length == 2)
			{
				next(new TargetPositionUpdatedAction
				{
					MacAddress = p.MacAddress,
					TargetPosition = new AutoTrackTargetPosition
					{
						XPosition = int.Parse(tmp[0]),
						YPosition = int.Parse(tmp[1])
					}
				});
			}
		}

		if (values.ZoomControlEnable is not null)
		{
			// Flags arrive as strings: only "1" counts as true, and any other value dispatches
			// false.
			next(new ZoomControlEnableUpdatedAction
			{
				MacAddress = p.MacAddress,
				ZoomControlEnable = values.ZoomControlEnable == "1"
			});
		}

		// TargetSizeLevel and Sensitivity are parsed with int.Parse, which throws on a non-numeric
		// string.
		if (values.TargetSizeLevel is not null)
		{
			next(new TargetSizeLevelUpdatedAction
			{
				MacAddress = p.MacAddress,
				TargetSizeLevel = int.Parse(values.TargetSizeLevel)
			});
		}

		if (values.AutoZoomEnable is not null)
		{
			next(new AutoZoomEnableUpdatedAction
			{
				MacAddress = p.MacAddress,
				AutoZoomEnable = values.AutoZoomEnable == "1"
			});
		}

		if (values.Sensitivity is not null)
		{
			next(new SensivityUpdatedAction
			{
				MacAddress = p.MacAddress,
				Sensitivity = int.Parse(values.Sensitivity)
			});
		}

		if (values.TrackingEnable is not null)
		{
			next(new TrackingEnableUpdatedAction
			{
				MacAddress = p.MacAddress,
				TrackingEnable = values.TrackingEnable == "1"
			});
		}
	}

	/// <summary>
	/// Dispatches the current tracking target, track status and detection list, each only when its
	/// section is present in the response.
	/// </summary>
	public void ExtractInfoValues(CameraProtocol p, AutoTrackInfoRawValue values, Dispatcher next)
	{
		if (values.TrackingInfo is not null)
		{
			if (values.TrackingInfo.TargetInfo is not null)
			{
				next(new TargetIdUpdatedAction
				{
					MacAddress = p.MacAddress,
					TargetId = int.Parse(values.TrackingInfo.TargetInfo.Id)
				});
				// Each position field is a string parsed to int, and the rectangle is built from
				// X, Y, Width and Height in that order.
				next(new TrackingRectUpdatedAction
				{
					MacAddress = p.MacAddress,
					TrackingRect = new RectanglCoordinate(
						int.Parse(values.TrackingInfo.TargetInfo.Pos.X),
						int.Parse(values.TrackingInfo.TargetInfo.Pos.Y),
						int.Parse(values.TrackingInfo.TargetInfo.Pos.Width),
						int.Parse(values.TrackingInfo.TargetInfo.Pos.Height)
					)
				});
			}
			else
			{
				// Tracking info without a target sets the target id to -2 and the rectangle to all
				// zeros, replacing any previous target in the store.
				next(new TargetIdUpdatedAction
				{
					MacAddress = p.MacAddress,
					TargetId = -2
				});
				next(new TrackingRectUpdatedAction
				{
					MacAddress = p.MacAddress,
					TrackingRect = new RectanglCoordinate(0, 0, 0, 0)
				});
			}

			if (values.TrackingInfo.TrackStatus is not null)
			{
				next(new TrackStatusUpdatedAction
				{
					MacAddress = p.MacAddress,
					TrackStatus = ConvertStringToTrackStatus(values.TrackingInfo.TrackStatus)
				});
			}
		}

		// Every detection result is parsed into a TrackDetect; an empty result still dispatches an
		// empty list, replacing earlier detections.
		if (values.DetectionInfo is not null)
		{
			var rectanglList = new List<TrackDetect>();
			foreach (var item in values.DetectionInfo.Result)
			{
				var rectangl = new TrackDetect();
				rectangl.Id = int.Parse(item.Id);
				rectangl.TrackingRect = new RectanglCoordinate(
						int.Parse(item.Pos.X),
						int.Parse(item.Pos.Y),
						int.Parse(item.Pos.Width),
						int.Parse(item.Pos.Height)
				);

				rectanglList.Add(rectangl);
			}

			var data = new TrackDetectionInfo
			{
				DetectList = rectanglList
			};

			next(new TrackDetectionUpdatedAction
			{
				MacAddress = p.MacAddress,
				TrackDetection = data
			});
		}
	}

	public void ExtractValidateConfigValues(CameraProtocol p, AutoTrackValidateConfigRawValue values, Dispatcher next)
	{
		// An ErrorNum of -1 dispatches nothing, while 0 and above, including zero errors, are
		// dispatched.
		if (values.ErrorNum > -1) //Assert sentinel
		{
			next(new ValidateErrorCountUpdatedAction
			{
				MacAddress = p.MacAddress,
				ValidateErrorCount = values.ErrorNum
			});
		}
	}

	/// <summary>
	/// Turns the capability response into per-setting flags: a known key present in an option list
	/// dispatches true for its limit flag, and an absent key dispatches false. Nothing is
	/// dispatched when ApiInfo or Options is null, and Config, SettingSet and UiControl are each
	/// handled only when present.
	/// </summary>
	public void ExtractGetCapabilityValues(CameraProtocol p, AutoTrackGetCapabilityRawValue values, Dispatcher next)
	{
		if (values.ApiInfo is not null)
		{
			if (values.ApiInfo.Options is not null)
			{
				if (values.ApiInfo.Options.Config is not null)
				{
					var zoomControlEnableOption = values.ApiInfo.Options.Config.Any(c => c.Key == _zoomControlEnableKeyName);
					if (zoomControlEnableOption)
					{
						next(new IsLimitZoomControlEnableUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = true
						});
					}
					else
					{
						next(new IsLimitZoomControlEnableUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});
					}

					var targetSizeLevelOption = values.ApiInfo.Options.Config.Any(c => c.Key == _targetSizeLevelKeyName);
					if (targetSizeLevelOption)
					{
						next(new IsLimitTargetSizeLevelUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = true
						});

						// A limited setting with one allowed value is fixed and one with several
						// is selectable; an empty value list dispatches no fixed-value action, and
						// Single throws if the key appears twice.
						if (values.ApiInfo.Options.Config.Single(c => c.Key == _targetSizeLevelKeyName).Value.Count() == 1)
						{
							next(new IsFixedValueTargetSizeLevelUpdatedAction
							{
								MacAddress = p.MacAddress,
								Value = true
							});

						}
						else if (values.ApiInfo.Options.Config.Single(c => c.Key == _targetSizeLevelKeyName).Value.Count() > 1)
						{
							next(new IsFixedValueTargetSizeLevelUpdatedAction
							{
								MacAddress = p.MacAddress,
								Value = false
							});
						}
					}
					else
					{
						next(new IsLimitTargetSizeLevelUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});

						next(new IsFixedValueTargetSizeLevelUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});
					}

					var autoZoomEnableOption = values.ApiInfo.Options.Config.Any(c => c.Key == _autoZoomEnableKeyName);
					if (autoZoomEnableOption)
					{
						next(new IsLimitAutoZoomEnableUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = true
						});
					}
					else
					{
						next(new IsLimitAutoZoomEnableUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});
					}

					var sensitivityOption = values.ApiInfo.Options.Config.Any(c => c.Key == _sensitivityKeyName);
					if (sensitivityOption)
					{
						next(new IsLimitSensitivityUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = true
						});

						if (values.ApiInfo.Options.Config.Single(c => c.Key == _sensitivityKeyName).Value.Count() == 1)
						{
							next(new IsFixedValueSensitivityUpdatedAction
							{
								MacAddress = p.MacAddress,
								Value = true
							});
						}
						else if (values.ApiInfo.Options.Config.Single(c => c.Key == _sensitivityKeyName).Value.Count() > 1)
						{
							next(new IsFixedValueSensitivityUpdatedAction
							{
								MacAddress = p.MacAddress,
								Value = false
							});
						}
					}
					else
					{
						next(new IsLimitSensitivityUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});

						next(new IsFixedValueSensitivityUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});
					}

					var targetPositionOption = values.ApiInfo.Options.Config.Any(c => c.Key == _targetPositionKeyName);
					if (targetPositionOption)
					{
						next(new IsLimitTargetPositionUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = true
						});
					}
					else
					{
						next(new IsLimitTargetPositionUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});
					}
				}

				// SettingSet options supply the selectable set numbers alongside the limit flag.
				if (values.ApiInfo.Options.SettingSet is not null)
				{
					var setNoOption = values.ApiInfo.Options.SettingSet.Any(c => c.Key == _setNoKeyName);
					if (setNoOption)
					{
						next(new IsLimitSettingSetUpdatedAction
						{
							MacAddress = p.MacAddress,
							IsLimitValue = true,
							Value = values.ApiInfo.Options.SettingSet.Single(c => c.Key == _setNoKeyName).Value
						});
					}
					else
					{
						// Without a setNo option, the full list of set numbers "1" to "5" is
						// dispatched as unlimited.
						next(new IsLimitSettingSetUpdatedAction
						{
							MacAddress = p.MacAddress,
							IsLimitValue = false,
							Value = ["1", "2", "3", "4", "5"]
						});
					}
				}

				if (values.ApiInfo.Options.UiControl is not null)
				{
					var SilhouetteDisplayOption = values.ApiInfo.Options.UiControl.Any(c => c.Key == _silhouetteDisplayKeyName);
					if (SilhouetteDisplayOption)
					{
						// A null value list means limited and Off; both "0" and "1" mean free
						// choice and On; only "0" means limited and Off; only "1" means limited
						// and On; a non-null list with neither dispatches nothing.
						var isOff = values.ApiInfo.Options.UiControl.First(c => c.Key == _silhouetteDisplayKeyName).Value == null;
						if (isOff)
						{
							next(new IsLimitSilhouetteDisplayUpdatedAction
							{
								MacAddress = p.MacAddress,
								Value = true
							});

							next(new SilhouetteDisplayChangedAction
							{
								MacAddress = p.MacAddress,
								SilhouetteDisplay = SilhouetteDisplay.Off
							});
						}
						else if (values.ApiInfo.Options.UiControl.First(c => c.Key == _silhouetteDisplayKeyName).Value.Contains("0") && values.ApiInfo.Options.UiControl.First(c => c.Key == _silhouetteDisplayKeyName).Value.Contains("1"))
						{
							next(new IsLimitSilhouetteDisplayUpdatedAction
							{
								MacAddress = p.MacAddress,
								Value = false
							});

							next(new SilhouetteDisplayChangedAction
							{
								MacAddress = p.MacAddress,
								SilhouetteDisplay = SilhouetteDisplay.On
							});
						}
						else if (values.ApiInfo.Options.UiControl.First(c => c.Key == _silhouetteDisplayKeyName).Value.Contains("0"))
						{
							next(new IsLimitSilhouetteDisplayUpdatedAction
							{
								MacAddress = p.MacAddress,
								Value = true
							});

							next(new SilhouetteDisplayChangedAction
							{
								MacAddress = p.MacAddress,
								SilhouetteDisplay = SilhouetteDisplay.Off
							});
						}
						else if (values.ApiInfo.Options.UiControl.First(c => c.Key == _silhouetteDisplayKeyName).Value.Contains("1"))
						{
							next(new IsLimitSilhouetteDisplayUpdatedAction
							{
								MacAddress = p.MacAddress,
								Value = true
							});

							next(new SilhouetteDisplayChangedAction
							{
								MacAddress = p.MacAddress,
								SilhouetteDisplay = SilhouetteDisplay.On
							});
						}
					}
					else
					{
						// An absent silhouetteDisplay key clears the limit but leaves the current
						// display setting unchanged.
						next(new IsLimitSilhouetteDisplayUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});
					}

					// The click-control keys only toggle limit flags; their values are never read.
					var clickControlModeTargetSelectOption = values.ApiInfo.Options.UiControl.Any(c => c.Key == _clickControlModeTargetSelectKeyName);
					if (clickControlModeTargetSelectOption)
					{
						next(new IsLimitSelectAutoTrackingUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = true
						});
					}
					else
					{
						next(new IsLimitSelectAutoTrackingUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});
					}

					var clickControlModeSilhouetteMoveOption = values.ApiInfo.Options.UiControl.Any(c => c.Key == _clickControlModeSilhouetteMoveKeyName);
					if (clickControlModeSilhouetteMoveOption)
					{
						next(new IsLimitControlSilhouetteUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = true
						});
					}
					else
					{
						next(new IsLimitControlSilhouetteUpdatedAction
						{
							MacAddress = p.MacAddress,
							Value = false
						});
					}
				}
			}
		}
	}

	/// <summary>
	/// Dispatches the current set number, parsed with int.Parse, and the names of the setting sets.
	/// </summary>
	private void ExtractSettingSetValues(CameraProtocol p, AutoTrackSettingSetRawValue values, Dispatcher next)
	{
		if (values.CurrentSetNo is not null)
		{
			next(new CurrentSettingSetNoUpdatedAction
			{
				MacAddress = p.MacAddress,
				CurrentNo = int.Parse(values.CurrentSetNo),
			});
		}

		// Set numbers 1 to 5 map to list indexes 0 to 4, so the list must hold at least five
		// entries, and any further entries are ignored.
		if (values.SettingSetList is not null)
		{
			next(new SettingSetListUpdatedAction
			{
				MacAddress = p.MacAddress,
				SettingSetList = new Dictionary<int, string>
				{
					{ 1, values.SettingSetList[0].SetName },
					{ 2, values.SettingSetList[1].SetName },
					{ 3, values.SettingSetList[2].SetName },
					{ 4, values.SettingSetList[3].SetName },
					{ 5, values.SettingSetList[4].SetName }
				}
			});
		}
	}
	/// <summary>
	/// Only forwards the limitation timestamp; the Limitation loop compares it with the stored one
	/// to decide whether to refresh capabilities.
	/// </summary>
	private void ExtractLimitationValues(CameraProtocol p, AutoTrackLimitationRawValue values, Redux.Dispatcher next)
	{
		if (values.LastUpdateTime != null)
		{
			next(new LastUpdateTimeOfLimitUpdatedAction
			{
				MacAddress = p.MacAddress,
				Value = values.LastUpdateTime
			});
		}
	}

	/// <summary>
	/// 以下の5つの情報を定期的に取得する
	/// - Config情報 (ここでエラーくると同期を停止する)
	/// - ValidateConfig情報 (ここでエラーくると同期を停止する)
	/// - Info情報 (ここでエラーくると同期を停止する)
	/// - SettingSet情報 (終了条件が存在しない)
	/// - Limitation情報
	/// </summary>
	/// <param name="store"></param>
	/// <param name="next"></param>
	/// <param name="macAddress"></param>
	private async void FetchAutoTrackAsync(IStore<State> store, Redux.Dispatcher next, string macAddress)
	{
		// The source is created before the lock; if another session already owns this MAC, the
		// method returns without registering it.
		var tokenSource = new CancellationTokenSource();
		var token = tokenSource.Token;

		// Check and insert happen under one lock, so two thumbnail updates arriving together start
		// only one session.
		lock (_tokenLock)
		{
			if (_tokenTable.ContainsKey(macAddress))
			{
				return;
			}

			_tokenTable[macAddress] = tokenSource;
		}

		Logger.Info($"{_cameraProtocolFactory.GetCameraProtocol(macAddress)?.Host}, Start auto track polling.");

		// The first two loops are started without being awaited, so only the Limitation loop keeps
		// this method inside the try block. When that loop ends, the finally block cancels the
		// shared token and the other two loops stop at their next check.
		try
		{
			// Config & ValidateConfig情報の同期
			_ = Task.Run(async () =>
			{
				// Cancellation is checked only here; the delays and camera requests are not given
				// the token, so a stop takes effect after the current request and delay finish.
				while (!token.IsCancellationRequested &&
										_cameraProtocolFactory.ExistsCameraProtocol(macAddress))
				{
					var p = _cameraProtocolFactory.GetCameraProtocol(macAddress);

					if (p is null)
					{
						lock (_tokenLock)
						{
							_tokenTable.Remove(macAddress);
						}
						_context.Post(_ =>
						{
							next(new FailedFetchAutoTrackAction { MacAddress = macAddress });
						}, null);
						return;
					}

					// Config
					var configResult = await p.GetAutoTrackConfig();
					if (configResult.IsSuccess)
					{
						// Reads the store from this background thread; while the stored config
						// says auto-tracking is not running, capabilities are refetched on every
						// pass, about once a second.
						store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(p.MacAddress, out var autoTrackConfig);
						if (autoTrackConfig != null && !autoTrackConfig.IsExecuteAutoTrack.Entity)
						{
							FetchAutoTrackCapabilityAsync(next, macAddress);
						}

						_context.Post(_ =>
						{
							next(new SuccessedFetchAutoTrackAction { MacAddress = macAddress });
						}, null);
						// Values are parsed inside the posted callback, so a parse exception is
						// raised on the context's thread rather than in this loop.
						_context.Post(_ =>
						{
							ExtractConfigValues(p, configResult.Values!, next);
						}, null);
					}
					else if (configResult.StatusCode == HttpStatusCode.NotFound)
					{
						// A 404 on Config reports failure and waits a second but does not leave
						// the loop; control still falls through to the ValidateConfig request.
						_context.Post(_ =>
						{
							next(new FailedFetchAutoTrackAction { MacAddress = macAddress });
						}, null);
						await Task.Delay(1000);
					}
					else
					{
						// Any other Config failure ends this loop and frees the MAC so a later
						// thumbnail update can start a new session; the Info and Limitation loops
						// keep running until their own exit conditions.
						lock (_tokenLock)
						{
							_tokenTable.Remove(macAddress);
						}
						_context.Post(_ =>
						{
							next(new FailedFetchAutoTrackAction { MacAddress = macAddress });
						}, null);
						return;
					}

					// ValidateConfig
					var validateConfigResult = await p.GetAutoTrackValidateConfig();
					if (validateConfigResult.IsSuccess)
					{
						_context.Post(_ =>
						{
							ExtractValidateConfigValues(p, validateConfigResult.Values!, next);
						}, null);
					}
					else if (validateConfigResult.StatusCode == HttpStatusCode.NotFound)
					{
						// For ValidateConfig, only a 404 ends the loop; other failures are ignored
						// and the loop moves on to SettingSet.
						lock (_tokenLock)
						{
							_tokenTable.Remove(macAddress);
						}
						_context.Post(_ =>
						{
							next(new FailedFetchAutoTrackAction { MacAddress = macAddress });
						}, null);
						return;
					}

					// SettingSet
					var settingSetResult = await p.GetAutoTrackSettingSet();
					// SettingSet failures are ignored, so this step never ends the loop.
					if (settingSetResult.IsSuccess)
					{
						_context.Post(_ =>
						{
							ExtractSettingSetValues(p, settingSetResult.Values!, next);
						}, null);
					}

					await Task.Delay(1000);
				}
			}, token);

			// Info情報の同期
			_ = Task.Run(async () =>
			{
				// Requests Info every 100 ms while tracking runs; while the stored config says it
				// is not running, the loop waits 100 ms per pass without making a request.
				while (!token.IsCancellationRequested &&
										_cameraProtocolFactory.ExistsCameraProtocol(macAddress))
				{
					var p = _cameraProtocolFactory.GetCameraProtocol(macAddress);

					// A missing protocol here reports failure and ends only this loop.
					if (p is null)
					{
						_context.Post(_ =>
						{
							next(new FailedFetchAutoTrackAction() { MacAddress = macAddress });
						}, null);
						return;
					}

					store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(p.MacAddress, out var autoTrackConfig);
					if (autoTrackConfig != null && !autoTrackConfig.IsExecuteAutoTrack.Entity)
					{
						await Task.Delay(100);
						continue;
					}

					var infoResult = await p.GetAutoTrackInfo();
					if (infoResult.IsSuccess)
					{
						_context.Post(_ =>
						{
							ExtractInfoValues(p, infoResult.Values!, next);
						}, null);
					}
					else if (infoResult.StatusCode == HttpStatusCode.NotFound)
					{
						lock (_tokenLock)
						{
							_tokenTable.Remove(macAddress);
						}
						_context.Post(_ =>
						{
							next(new FailedFetchAutoTrackAction { MacAddress = macAddress });
						}, null);
						return;
					}
					else
					{
						// Errors other than 404 are reported with the separate info-failure action
						// and retried after a second.
						_context.Post(_ =>
						{
							next(new FailedFetchAutoTrackInfoAction
							{
								MacAddress = macAddress,
							});
						}, null);
						await Task.Delay(1000);
						continue;
					}

					await Task.Delay(100);
				}
			}, token);

			// Limitation情報の取得
			await Task.Run(async () =>
			{
				// This is the awaited loop; its exit by break, cancellation or camera removal ends
				// the whole session through the finally block.
				while (!token.IsCancellationRequested &&
										_cameraProtocolFactory.ExistsCameraProtocol(macAddress))
				{
					var p = _cameraProtocolFactory.GetCameraProtocol(macAddress);

					if (p is null)
					{
						break;
					}

					store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(p.MacAddress, out var autoTrackConfig);
					// While auto-tracking is not running, the limitation request is skipped and
					// the loop just waits three seconds.
					if (autoTrackConfig != null && !autoTrackConfig.IsExecuteAutoTrack.Entity)
					{
						await Task.Delay(3000);
					}
					else
					{
						var limitationResult = await p.GetAutoTrackLimitation();
						if (limitationResult.IsSuccess)
						{
							// A capability refresh happens only when the stored timestamp is not
							// string.Empty and differs from the fetched one, for example stored
							// "A" and fetched "B"; otherwise the fetched timestamp is only
							// recorded.
							if (autoTrackConfig != null && autoTrackConfig.LastUpdateTimeOfLimit.Entity != string.Empty && limitationResult.Values != null && limitationResult.Values.LastUpdateTime != null)
							{
								if (autoTrackConfig != null && autoTrackConfig.LastUpdateTimeOfLimit.Entity != limitationResult.Values.LastUpdateTime)
								{
									FetchAutoTrackCapabilityAsync(next, macAddress);
								}
							}

							_context.Post(_ =>
							{
								ExtractLimitationValues(p, limitationResult.Values!, next);
							}, null);

							await Task.Delay(3000);
						}
						else if (limitationResult.StatusCode == HttpStatusCode.NotFound)
						{
							// A 404 ends this loop and, through the finally block, the other two
							// loops as well.
							break;
						}
						else
						{
							// Other errors are retried after three seconds.
							await Task.Delay(3000);
						}
					}
				}
			}, token);
		}
		catch (OperationCanceledException e)
		{
			// Only the awaited Limitation task can surface an exception here, for example when the
			// token is already cancelled before Task.Run starts it.
			Console.WriteLine("OperationCanceledException thrown with message: " + e.Message);
		}
		finally
		{
			lock (_tokenLock)
			{
				// The entry is removed only if it still holds this session's source, so a newer
				// session registered after DeleteToken or a loop's removal is not dropped.
				if (_tokenTable.TryGetValue(macAddress, out var current) && current == tokenSource)
				{
					_tokenTable.Remove(macAddress);
				}
			}
			// Cancelling the shared token stops the two unawaited loops at their next condition
			// check.
			tokenSource.Cancel();
			tokenSource.Dispose();
		}
	}

	/// <summary>
	/// Fetches capabilities once: success marks the camera as supporting the endpoint and then
	/// applies the parsed options, a 404 marks it unsupported, and any other failure dispatches
	/// nothing.
	/// </summary>
	private async void FetchAutoTrackCapabilityAsync(Redux.Dispatcher next, string macAddress)
	{
		if (!_cameraProtocolFactory.ExistsCameraProtocol(macAddress)) { return; }

		var p = _cameraProtocolFactory.GetCameraProtocol(macAddress);
		if (p is null) { return; }

		var getCapabilityResult = await p.GetAutoTrackGetCapability();

		if (getCapabilityResult.IsSuccess)
		{
			_context.Post(_ =>
			{
				next(new IsGetCapabilitySupportCameraUpdatedAction
				{
					MacAddress = macAddress,
					Value = true
				});
			}, null);

			_context.Post(_ =>
			{
				ExtractGetCapabilityValues(p, getCapabilityResult.Values!, next);
			}, null);
		}
		else if (getCapabilityResult.StatusCode == HttpStatusCode.NotFound)
		{
			_context.Post(_ =>
			{
				next(new IsGetCapabilitySupportCameraUpdatedAction
				{
					MacAddress = macAddress,
					Value = false
				});
			}, null);
		}
	}

	/// <summary>
	/// Cancels and forgets a camera's session; the running loops see the cancelled token at their
	/// next check, and the session's finally block then finds the entry already gone.
	/// </summary>
	private void DeleteToken(string mac)
	{
		lock (_tokenLock)
		{
			if (_tokenTable.ContainsKey(mac))
			{
				Logger.Info("Stop fetch metadata, " + mac);
				_tokenTable[mac].Cancel();
				_tokenTable.Remove(mac);
			}
		}
	}

	/// <summary>
	/// Maps the camera's numeric status string to TrackStatus, for example "3" to Tracking; null or
	/// any unlisted value becomes Off.
	/// </summary>
	private TrackStatus ConvertStringToTrackStatus(string input)
	{
		return input?.ToLower() switch
		{
			"0" => TrackStatus.Off,
			"1" => TrackStatus.Initializing,
			"2" => TrackStatus.Exploring,
			"3" => TrackStatus.Tracking,
			"4" => TrackStatus.Lost,
			"5" => TrackStatus.FixedAngle,
			"6" => TrackStatus.Standby,
			_ => TrackStatus.Off
		};
	}
}
