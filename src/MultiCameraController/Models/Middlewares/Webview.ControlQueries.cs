/*
 * Builds the `Query` objects (a command path plus a parameter dictionary) that the Webview camera
 * protocol sends to the camera for recording, pan/tilt/zoom, focus, trace, preset, OSD, image,
 * crop, system and auto-track operations. Most builders only fill in fixed key/value pairs from
 * their arguments and instance lookup tables, and leave sending to the caller. Every control,
 * trace, preset and menu query adds the shared `_session` token under the key "s"; the convert.cgi
 * query and the .cgi queries in the APIver2 region carry no session. `CreateClickCenteringQuery`,
 * `CreateTouchFocusQuery`, `CreateTouchFocusQueryWithStopTracking` and
 * `CreateChangeFocusOffModeQuery` talk to the camera before they return, so the commands they send
 * go out ahead of the query they hand back. `FetchImage` performs its HTTP fetch directly rather
 * than returning a query.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.OSD;
using static MultiCameraController.Models.Middlewares.HttpCommunication;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// Webview 向けのカメラプロトコルです。
    /// </summary>
    public partial class Webview : CameraProtocol
    {
        #region Public Methods
        /// <summary>
        /// 録画、待機関連の操作クエリ情報を作成します
        /// </summary>
        /// <returns>録画、待機関連の操作クエリ情報</returns>
        public override Query CreateChangeRecordingCommandQuery(MediaRecordingCommand mode)
        {
            // The recording key comes from `RecordingCommandKey`, and
            // `ConvertRecordingCommandToString` turns the mode into the camera's word, so this
            // method only chooses the "control" command and adds the session.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    [RecordingCommandKey] = ConvertRecordingCommandToString(mode),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// 指定の座標へ再度移動するための操作クエリ情報を作成します。
        /// </summary>
        /// <param name="position">表示画像内の座標を指定します。</param>
        /// <param name="imageSize">表示画像のサイズを指定します。</param>
        /// <param name="imageAreaSize">表示画像所在領域のサイズを指定します。</param>
        /// <param name="panBase">再移動する先のパン基準値を指定します。</param>
        /// <param name="tiltBase">再移動する先のチルト基準値を指定します。</param>
        /// <param name="zoomBase">再移動する先のズーム基準値を指定します。</param>
        /// <returns>指定の座標へ再度移動するための操作クエリ情報を返します。</returns>
        public override async Task<Query> CreateClickCenteringQuery(Point position, Size imageSize, Size imageAreaSize, string panBase, string tiltBase, string zoomBase)
        {
            // One pixel key names both the entry sent to convert.cgi and the entry read back from
            // the result, so the two lookups below must use this same key.
            var pixelKeys = new string[] { "point1" };
            // The three base strings are passed through unparsed; they form the reference PTZ
            // position for converting the clicked pixel.
            var basePosition = new PtzPositionBase(panBase, tiltBase, zoomBase);
            // The conversion request is keyed by pixel name, so more points could be converted in
            // one call, but only "point1" is used here.
            var convertPixelList = new Dictionary<string, PtzPositionBase>
            {
                [pixelKeys[0]] = basePosition
            };

            // `CreateConvertQuery` supplies the convert.cgi command, and `CreateConvertContent`
            // packs the click position, image size, area size and base list into the request body;
            // the camera's reply is awaited before any control query exists.
            var convertResult = await GetConvertResult(CreateConvertQuery(), CreateConvertContent(position, imageSize, imageAreaSize, convertPixelList));

            // Both the overall success flag and non-empty pan and tilt destination strings are
            // required; a successful reply that lacks either destination falls to the throw below.
            if (convertResult.IsSuccess && !string.IsNullOrEmpty(convertResult.PixelList[pixelKeys[0]].PanDistnation) &&
                 !string.IsNullOrEmpty(convertResult.PixelList[pixelKeys[0]].TiltDistnation))
            {
                // The converted destination values become absolute "pan" and "tilt" settings in a
                // single control query, so the camera moves both axes together to centre the
                // clicked point.
                return new Query()
                {
                    Command = "control",
                    Parameters = new Dictionary<string, string>
                    {
                        ["pan"] = convertResult.PixelList[pixelKeys[0]].PanDistnation,
                        ["tilt"] = convertResult.PixelList[pixelKeys[0]].TiltDistnation,
                        ["s"] = _session
                    }
                };
            }
            else
            {
                // Any failed conversion surfaces as an exception instead of a query, so callers
                // must catch it to avoid losing the click.
                throw new Exception("convert.cgi is failed.");
            }
        }

        /// <summary>
        /// ズーム操作のクエリ情報を作成します。
        /// </summary>
        /// <param name="zoomParameter">ズームの動作方向を指定します。</param>
        /// <param name="zoomSliderValue">ズーム速度のスライダー値を指定します。</param>
        /// <returns>ズーム操作のクエリ情報を返します。</returns>
        public override Query CreateControlZoomQuery(ZoomParameter zoomParameter, int zoomSliderValue)
        {
            // Only Tele and Wide add a speed. Stop sends the direction alone, and any other
            // `ZoomParameter` value yields a query holding just the session. For example, Tele
            // with slider 5 gives zoom=tele, zoom.speed=5.
            var parameters = new Dictionary<string, string>();
            // The slider value is sent unchanged as the speed, unlike the joystick variant, which
            // derives the speed through `GetAnalogInputPtzSpeedValue`.
            var zoomSliderValueStrings = zoomSliderValue.ToString();

            if (zoomParameter == ZoomParameter.Tele)
            {
                parameters.Add("zoom", "tele");
                parameters.Add("zoom.speed", zoomSliderValueStrings);
            }
            else if (zoomParameter == ZoomParameter.Wide)
            {
                parameters.Add("zoom", "wide");
                parameters.Add("zoom.speed", zoomSliderValueStrings);
            }
            else if (zoomParameter == ZoomParameter.Stop)
            {
                parameters.Add("zoom", "stop");
            }

            // The session is appended after the direction keys in every branch, including when no
            // direction matched.
            parameters.Add("s", _session);

            return new Query { Command = "control", Parameters = parameters };
        }

        /// <summary>
        /// ジョイスティック操作からPTの操作クエリ情報を作成します
        /// </summary>
        /// <param name="ptParameters">パン、チルトの動作方向を指定します。</param>
        /// <param name="panValue">パンの速度値を指定します。</param>
        /// <param name="tiltValue">チルトの速度値を指定します。</param>
        /// <param name="sliderValue">PTの速度のスライダー値を指定します。</param>
        /// <returns>PTの操作クエリ情報を返します。</returns>
        public override Query CreateControlPtQueryFromJoystick(PtParameters ptParameters, int panValue, int tiltValue, int sliderValue, PtSpeedControlMode mode)
        {
            // Pan and tilt are filled in independently, so one query can carry both axes. For
            // example, Left plus Up yields pan=left and tilt=up, each with its own speed and
            // speed-mode keys.
            var parameters = new Dictionary<string, string>();
            // The speed-control mode string is computed once and reused for whichever axes are
            // moving.
            var ptSpeedControlValueString = ConvertPtSpeedControlModeToString(mode);

            if (ptParameters.PanParameter == PanParameter.Left)
            {
                parameters.Add("pan", "left");
                // The pan speed is derived from the stick deflection and the slider, with the pan
                // maximum and minimum speeds passed as bounds, and sent as a string.
                parameters.Add("pan.speed.dir", GetAnalogInputPtzSpeedValue(panValue, sliderValue, MaximumPanSpeed, MinimumPanSpeed));
                parameters.Add("pan.speed.mode.dir", ptSpeedControlValueString);
            }
            else if (ptParameters.PanParameter == PanParameter.Right)
            {
                parameters.Add("pan", "right");
                parameters.Add("pan.speed.dir", GetAnalogInputPtzSpeedValue(panValue, sliderValue, MaximumPanSpeed, MinimumPanSpeed));
                parameters.Add("pan.speed.mode.dir", ptSpeedControlValueString);
            }
            else if (ptParameters.PanParameter == PanParameter.Stop)
            {
                // A stopping axis gets no speed or speed-mode keys.
                parameters.Add("pan", "stop");
            }

            // Tilt is checked separately from pan, so an unmatched tilt value simply adds no tilt
            // keys while pan keys stay.
            if (ptParameters.TiltParameter == TiltParameter.Up)
            {
                parameters.Add("tilt", "up");
                // Tilt uses its own maximum and minimum speeds, so equal stick values on both axes
                // can produce different pan and tilt speed strings.
                parameters.Add("tilt.speed.dir", GetAnalogInputPtzSpeedValue(tiltValue, sliderValue, MaximumTiltSpeed, MinimumTiltSpeed));
                parameters.Add("tilt.speed.mode.dir", ptSpeedControlValueString);
            }
            else if (ptParameters.TiltParameter == TiltParameter.Down)
            {
                parameters.Add("tilt", "down");
                parameters.Add("tilt.speed.dir", GetAnalogInputPtzSpeedValue(tiltValue, sliderValue, MaximumTiltSpeed, MinimumTiltSpeed));
                parameters.Add("tilt.speed.mode.dir", ptSpeedControlValueString);
            }
            else if (ptParameters.TiltParameter == TiltParameter.Stop)
            {
                parameters.Add("tilt", "stop");
            }

            // The session is added once at the end, after both axes have contributed their keys.
            parameters.Add("s", _session);

            return new Query { Command = "control", Parameters = parameters };
        }

        /// <summary>
        /// ジョイスティック操作からズームの操作クエリ情報を作成します。
        /// </summary>
        /// <param name="zoomParameter">ズームの動作方向を指定します。</param>
        /// <param name="zoomValue">ズームの速度値を指定します。</param>
        /// <param name="sliderValue">ズーム速度のスライダー値を指定します。</param>
        /// <returns>ズームの操作クエリ情報を返します。</returns>
        public override Query CreateControlZoomQueryFromJoystick(ZoomParameter zoomParameter, int zoomValue, int sliderValue)
        {
            // This mirrors `CreateControlZoomQuery`, except that the speed comes from the stick
            // value and slider through `GetAnalogInputPtzSpeedValue` with the zoom speed bounds,
            // not from the raw slider.
            var parameters = new Dictionary<string, string>();

            if (zoomParameter == ZoomParameter.Tele)
            {
                parameters.Add("zoom", "tele");
                parameters.Add("zoom.speed", GetAnalogInputPtzSpeedValue(zoomValue, sliderValue, MaximumZoomSpeed, MinimumZoomSpeed));
            }
            else if (zoomParameter == ZoomParameter.Wide)
            {
                parameters.Add("zoom", "wide");
                parameters.Add("zoom.speed", GetAnalogInputPtzSpeedValue(zoomValue, sliderValue, MaximumZoomSpeed, MinimumZoomSpeed));
            }
            else if (zoomParameter == ZoomParameter.Stop)
            {
                // Stop carries no speed key, and an unmatched direction leaves only the session in
                // the query.
                parameters.Add("zoom", "stop");
            }

            parameters.Add("s", _session);

            return new Query { Command = "control", Parameters = parameters };
        }

        /// <summary>
        /// 新規トレース記録の準備の操作クエリ情報を作成します。
        /// </summary>
        /// <param name="number">記録するトレースの番号を指定します。</param>
        /// <returns>トレース記録準備の操作クエリ情報を返します。</returns>
        public override Query CreatePrepareTraceQuery(string number)
        {
            // Preparing a trace goes to trace/control with cmd=prepare for the given number; the
            // number string is sent as given.
            return new Query
            {
                Command = "trace/control",
                Parameters = new Dictionary<string, string>
                {
                    ["t"] = number,
                    ["cmd"] = "prepare",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス前への移動開始操作のクエリ情報を作成します
        /// </summary>
        /// <returns>フォーカス前への移動開始操作のクエリ情報を返します。</returns>
        public override Query CreateControlFocusNearQuery()
        {
            // This query carries no focus.speed key, unlike
            // `CreateControlFocusNearQueryWithSpeed`.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.action"] = "near",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス前への移動開始操作のクエリ情報を作成します
        /// </summary>
        /// <param name="parameter">フォーカスのスライダーの値を指定します。</param>
        /// <returns>フォーカス前への移動開始操作のクエリ情報を返します。</returns>
        public override Query CreateControlFocusNearQueryWithSpeed(FocusSpeedParameter parameter)
        {
            // `ConvertParameterToFocusSpeedValue` turns the slider parameter into an integer,
            // given the focus speed maximum and minimum.
            int value = ConvertParameterToFocusSpeedValue(parameter, MaximumFocusSpeed, MinimumFocusSpeed);

            // The same near action as `CreateControlFocusNearQuery`, with the derived speed added
            // as focus.speed.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.action"] = "near",
                    ["focus.speed"] = value.ToString(),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス奥への移動開始操作のクエリ情報を作成します
        /// </summary>
        /// <returns>フォーカス奥への移動開始操作のクエリ情報を返します。</returns>
        public override Query CreateControlFocusFarQuery()
        {
            // The far action without a speed key; the far counterpart of
            // `CreateControlFocusNearQuery`.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.action"] = "far",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス奥への移動開始操作のクエリ情報を作成します
        /// </summary>
        /// <param name="parameter">フォーカスのスライダーの値を指定します。</param>
        /// <returns>フォーカス奥への移動開始操作のクエリ情報を返します。</returns>
        public override Query CreateControlFocusFarQueryWithSpeed(FocusSpeedParameter parameter)
        {
            // Speed is derived exactly as in the near variant, so near and far at the same slider
            // position send the same focus.speed.
            int value = ConvertParameterToFocusSpeedValue(parameter, MaximumFocusSpeed, MinimumFocusSpeed);

            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.action"] = "far",
                    ["focus.speed"] = value.ToString(),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス位置の移動停止操作のクエリ情報を作成します
        /// </summary>
        /// <returns>フォーカス位置移動停止操作のクエリ情報を返します。</returns>
        public override Query CreateControlFocusStopQuery()
        {
            // The stop action ends a near or far focus move started by the queries above.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.action"] = "stop",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカスのモードを切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="mode">フォーカスのモードを指定します。</param>
        /// <returns>フォーカスのモードを切り替える操作のクエリ情報を返します。</returns>
        public override Query CreateChangeFocusModeQuery(Focus.Mode mode)
        {
            // The camera's word for the mode is looked up in the `_focusMode` table, so a mode
            // added to `Focus.Mode` also needs an entry there.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus"] = _focusMode[mode],
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// トレース再生操作クエリ情報を作成します。
        /// </summary>
        /// <param name="number">再生するトレースの番号を指定します。</param>
        /// <returns>トレース再生操作クエリ情報を返します。</returns>
        public override Query CreatePlayTraceQuery(string number)
        {
            // Playback uses cmd=start on trace/control, while recording start uses the same cmd on
            // trace/set; the command path alone tells the two apart.
            return new Query
            {
                Command = "trace/control",
                Parameters = new Dictionary<string, string>
                {
                    ["t"] = number,
                    ["cmd"] = "start",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// トレース記録開始クエリ情報を作成します。
        /// </summary>
        /// <param name="number">記録するトレースの番号を指定します。</param>
        /// <param name="isRecordCameraSetting">カメラ側で記録するかどうかを指定します。<c>true</c>ならカメラ側で記録を行います。それ以外はPTZF値で記録を行います。</param>
        /// <param name="name"> 記録するトレースの名前を指定します。</param>
        /// <param name="isUpdateThumbnailImage"> サムネイルを更新するかどうかの操作フラグを指定します。<c>true</c>ならサムネイルが更新されるようにクエリ情報を作ります。</param>
        /// <param name="canUseTraceThumbnail"> サムネイル取得可能フラグ。 <c>true</c>なら取得可能。</param>
        /// <returns>トレース記録開始クエリ情報を返します。</returns>
        public override Query CreateStartTraceRecordQuery(string number, bool isRecordCameraSetting, string name, bool isUpdateThumbnailImage, bool canUseTraceThumbnail)
        {
            // The trace name is percent-encoded with `Uri.EscapeDataString`, so for example "A B"
            // is sent as "A%20B".
            var parameters = new Dictionary<string, string>
            {
                ["t"] = number,
                ["cmd"] = "start",
                ["name"] = Uri.EscapeDataString(name),
                ["s"] = _session
            };

            // Recording camera settings sends the single key "all". Otherwise only ptz and focus
            // are enabled, and the other keys are left out rather than set to disabled.
            if (isRecordCameraSetting)
            {
                parameters.Add("all", "enabled");
            }
            else
            {
                parameters.Add("ptz", "enabled");
                parameters.Add("focus", "enabled");
            }

            // A thumbnail is requested only when the camera can use trace thumbnails and the
            // caller asked for an update; otherwise the key is absent.
            if (canUseTraceThumbnail && isUpdateThumbnailImage)
            {
                parameters.Add("thumbnail", "enabled");
            }

            return new Query
            {
                Command = "trace/set",
                Parameters = parameters,
            };
        }

        /// <summary>
        /// トレース記録停止クエリ情報を作成します。
        /// </summary>
        /// <returns>トレース記録停止クエリ情報を返します。</returns>
        public override Query CreateStopTraceRecordQuery()
        {
            // Stopping a recording uses cmd=stop on trace/set. The same cmd on trace/control stops
            // playback instead.
            return new Query
            {
                Command = "trace/set",
                Parameters = new Dictionary<string, string>
                {
                    ["cmd"] = "stop",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// トレース再生中止クエリ情報を作成します。
        /// </summary>
        /// <returns>トレース再生中止クエリ情報を返します。</returns>
        public override Query CreateCancelTracePlayQuery()
        {
            // Cancelling playback sends cmd=stop on trace/control without a trace number, so it
            // acts on whatever trace is playing.
            return new Query
            {
                Command = "trace/control",
                Parameters = new Dictionary<string, string>
                {
                    ["cmd"] = "stop",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// トレース記録中止クエリ情報を作成します。
        /// </summary>
        /// <returns>トレース記録中止クエリ情報を返します。</returns>
        public override Query CreateCancelTraceRecordQuery()
        {
            // Cancel, unlike the stop on trace/set above, is a separate command word for the same
            // recording path.
            return new Query
            {
                Command = "trace/set",
                Parameters = new Dictionary<string, string>
                {
                    ["cmd"] = "cancel",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// トレース削除クエリ情報を作成します。
        /// </summary>
        /// <param name="number">削除するトレースの番号を指定します。</param>
        /// <returns>トレース削除クエリ情報を返します。</returns>
        public override Query CreateDeleteTraceQuery(string number)
        {
            // Deleting a trace is a trace/set command with cmd=delete and the target number.
            return new Query
            {
                Command = "trace/set",
                Parameters = new Dictionary<string, string>
                {
                    ["t"] = number,
                    ["cmd"] = "delete",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// トレース名前変更クエリ情報を作成します。
        /// </summary>
        /// <param name="number">登録するトレースの番号を指定します。</param>
        /// <param name="name">登録するトレースの名前を指定します。</param>
        /// <returns>トレース名前変更クエリ情報を返します。</returns>
        public override Query CreateChangeTraceNameQuery(string number, string name)
        {
            // Renaming sends t and an encoded name to trace/set with no cmd key; the missing cmd
            // is what sets it apart from the other trace/set queries.
            return new Query
            {
                Command = "trace/set",
                Parameters = new Dictionary<string, string>
                {
                    ["t"] = number,
                    ["name"] = Uri.EscapeDataString(name),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// 座標変換のクエリ情報を作成します。
        /// </summary>
        /// <returns>座標変換のクエリ情報を返します。</returns>
        public override Query CreateConvertQuery()
        {
            // This query carries no session and no parameters; the data for the conversion travels
            // in the content that `CreateConvertContent` builds.
            return new Query
            {
                Command = "convert.cgi",
                Parameters = null,
            };
        }

        /// <summary>
        /// PresetNumberを呼び出す操作クエリ情報を作成します。
        /// </summary>
        /// <param name="number">プリセット番号を指定します。</param>
        /// <returns>PresetNumberを呼び出す操作クエリ情報を返します。</returns>
        public override Query CreateCallPresetQuery(string number)
        {
            // Calling a preset sends only its number, leaving movement time or speed to the
            // camera.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["p"] = number,
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// PresetNumberを呼び出す操作クエリ情報を作成します。
        /// </summary>
        /// <param name="number">プリセット番号を指定します。</param>
        /// <param name="time">移動の時間をミリ秒で指定します。</param>
        /// <param name="state">フリーズの状態を指定します。</param>
        /// <returns>PresetNumberを呼び出す操作クエリ情報を返します。</returns>
        public override Query CreateCallPresetQueryWithTime(string number, string time, PresetFreezeStatus state)
        {
            // The time string is sent unchanged as p.ptztime; it is expected in milliseconds.
            var parameters = new Dictionary<string, string>
            {
                ["p"] = number,
                ["p.ptztime"] = time,
                ["s"] = _session
            };
            // The freeze key is left out when the state is UnSupport; any other state is converted
            // by `ConvertPresetFreezeStatusToString`.
            if (state != PresetFreezeStatus.UnSupport)
            {
                parameters.Add("p.freeze", ConvertPresetFreezeStatusToString(state));
            }

            return new Query
            {
                Command = "control",
                Parameters = parameters,
            };
        }

        /// <summary>
        /// PresetNumberを呼び出す操作クエリ情報を作成します。
        /// </summary>
        /// <param name="number">プリセット番号を指定します。</param>
        /// <param name="speed">移動の速度を指定します。</param>
        /// <param name="state">フリーズの状態を指定します。</param>
        /// <returns>PresetNumberを呼び出す操作クエリ情報を返します。</returns>
        public override Query CreateCallPresetQueryWithSpeed(string number, string speed, PresetFreezeStatus state)
        {
            // The same as the time variant, but with p.ptzspeed in place of p.ptztime; the speed
            // string is passed unchanged.
            var parameters = new Dictionary<string, string>
            {
                ["p"] = number,
                ["p.ptzspeed"] = speed,
                ["s"] = _session
            };

            // Freeze handling matches the other preset-call variants, omitting the key for
            // UnSupport.
            if (state != PresetFreezeStatus.UnSupport)
            {
                parameters.Add("p.freeze", ConvertPresetFreezeStatusToString(state));
            }

            return new Query
            {
                Command = "control",
                Parameters = parameters,
            };
        }

        /// <summary>
        /// PresetNumberを呼び出す操作クエリ情報を作成します。
        /// </summary>
        /// <param name="number">プリセット番号を指定します。</param>
        /// <param name="state">フリーズの状態を指定します。</param>
        /// <returns>PresetNumberを呼び出す操作クエリ情報を返します。</returns>
        public override Query CreateCallPresetQueryWithSpeedSaved(string number, PresetFreezeStatus state)
        {
            // p.ptzspeed.saved=on is sent in place of an explicit p.ptzspeed value.
            var parameters = new Dictionary<string, string>
            {
                ["p"] = number,
                ["p.ptzspeed.saved"] = "on",
                ["s"] = _session
            };

            // Freeze handling is identical to the time and speed variants.
            if (state != PresetFreezeStatus.UnSupport)
            {
                parameters.Add("p.freeze", ConvertPresetFreezeStatusToString(state));
            }

            return new Query
            {
                Command = "control",
                Parameters = parameters,
            };
        }


        /// <summary>
        /// カメラ動作の現在のプリセットの移動の停止を指示する操作クエリ情報を作成します。
        /// </summary>
        /// <returns>プリセット移動停止操作のクエリ情報を返します。</returns>
        public override Query CreateCallPresetStopQuery()
        {
            // p.action=stop asks the camera to stop the preset move currently in progress.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["p.action"] = "stop",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカスポイントへの移動操作のクエリ情報を作成します。
        /// </summary>
        /// <param name="xPosition">フォーカスポイントに設定する横位置</param>
        /// <param name="yPosition">フォーカスポイントに設定する縦位置</param>
        /// <returns>Task 戻り値：移動操作のクエリ情報 </returns>
        public override async Task<Query> CreateTouchFocusQuery(int xPosition, int yPosition)
        {
            // The focus frame position is set first, as its own command, before the one-shot query
            // is built.
            var onAndOffQuery = new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.frame.1.x"] = xPosition.ToString(),
                    ["focus.frame.1.y"] = yPosition.ToString(),
                    ["s"] = _session
                },
            };

            // Awaiting the command means the frame position has been sent before the pause and the
            // one-shot query that follow.
            await ExecuteCommand(onAndOffQuery);

            // This is a synchronous sleep that blocks the current thread for 100 ms, so the
            // one-shot query the caller sends next follows the frame update by at least that gap.
            System.Threading.Thread.Sleep(100);

            // The returned one-shot query is not sent here; the caller must execute it to trigger
            // focusing at the new frame.
            return CreateOneShotQuery();
        }

        /// <summary>
        /// OneShot操作クエリを作成します。
        /// </summary>
        /// <returns>移動操作のクエリ情報</returns>
        public override Query CreateOneShotQuery()
        {
            // focus.action=one_shot triggers a single focusing pass.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.action"] = "one_shot",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// カメラの顔追尾機能をOffにした上でフォーカスポイントへの移動操作のクエリ情報を作成します。
        /// </summary>
        /// <param name="xPosition">フォーカスポイントに設定する横位置</param>
        /// <param name="yPosition">フォーカスポイントに設定する縦位置</param>
        /// <returns>Task 戻り値：移動操作のクエリ情報 </returns>
        public override async Task<Query> CreateTouchFocusQueryWithStopTracking(int xPosition, int yPosition)
        {
            // Face tracking is turned off through the c.1-prefixed key before touch focus, so that
            // the new focus point is applied with tracking off.
            var backQuery = new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["c.1.focus.auto.track"] = "off",
                    ["s"] = _session
                },
            };

            // The stop-tracking query is logged at Info level before it is sent.
            NLog.LogManager.GetCurrentClassLogger().Info("Stop Tracking:" + backQuery.ToString());
            // The tracking-off command is awaited first. `CreateTouchFocusQuery` then sends the
            // frame position and sleeps, so this method issues two commands before returning the
            // one-shot query.
            await ExecuteCommand(backQuery);

            // The one-shot query comes back unsent, as in `CreateTouchFocusQuery`.
            return await CreateTouchFocusQuery(xPosition, yPosition);
        }

        /// <summary>
        /// フォーカスガイド指定クエリを作成します。
        /// </summary>
        /// <param name="xPosition">X座標を指定します。</param>
        /// <param name="yPosition">Y座標を指定します。</param>
        /// <returns>フォーカスガイド指定クエリ</returns>
        public override Query CreateFocusGuideQuery(int xPosition, int yPosition)
        {
            // The keys are the same as in the first step of touch focus, but this query is
            // returned rather than executed and no one-shot follows.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.frame.1.x"] = xPosition.ToString(),
                    ["focus.frame.1.y"] = yPosition.ToString(),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス対象の追従のクエリ情報を作成します。
        /// </summary>
        /// <param name="xPosition">フォーカスポイントに設定する横位置</param>
        /// <param name="yPosition">フォーカスポイントに設定する縦位置</param>
        /// <param name="focusDetectMode">追従で捕らえるターゲットのモードを指定します。</param>
        /// <returns>追従操作のクエリ情報を返します。</returns>
        public override Query CreateStartFocusTrackingQuery(int xPosition, int yPosition, FocusDetectState focusDetectMode)
        {
            // The detect-mode string is chosen from the target kind. People and animals have their
            // own strings, and every other state falls back to "facecatch".
            string focusDetectModeString;
            if (focusDetectMode == FocusDetectState.PeopleCatch)
            {
                focusDetectModeString = "ppl_catch";
            }
            else if (focusDetectMode == FocusDetectState.AnimalsCatch)
            {
                focusDetectModeString = "anml_catch";
            }
            else
            {
                focusDetectModeString = "facecatch";
            }

            // Tracking on, the track frame position, mode2 and the detect target all go in one
            // request, so the camera receives the start position and target kind together.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.auto.track.frame.x"] = xPosition.ToString(),
                    ["focus.auto.track.frame.y"] = yPosition.ToString(),
                    ["focus.auto.track"] = "on",
                    ["focus.auto.track.mode"] = "mode2",
                    ["focus.detect"] = focusDetectModeString,
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス対象の追従のモードへの切り替えクエリ情報を作成します。
        /// </summary>
        /// <returns>追従モード切替操作のクエリ情報を返します。</returns>
        public override Query CreateChangeFocusTrackingModeQuery()
        {
            // This only changes the detect target to facecatch and leaves the tracking on/off
            // state as it is.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.detect"] = "facecatch",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカスのモードのOffへの切り替えクエリ情報を作成します。
        /// </summary>
        /// <returns>切替操作のクエリ情報を返します。</returns>
        public override Query CreateChangeFocusOffModeQuery()
        {
            // When the camera supports focus guide on/off, the focus-guide-on command is issued
            // through `ExecuteCommand` before the detect-off query is built; its task is not
            // awaited here.
            if (_isSupportFocusGuideOnOffMode)
            {
                ExecuteCommand(CreateFocusGuideOnQuery());
            }
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.detect"] = "off",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス対象の追従(人物)のモードへの切り替えクエリ情報を作成します。
        /// </summary>
        /// <returns>追従(人物)モード切替操作のクエリ情報を返します。</returns>
        public override Query CreateChangePeopleCatchModeQuery()
        {
            // This changes only the detect target to people; tracking state and frame position are
            // untouched.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.detect"] = "ppl_catch",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス対象の追従(動物)のモードへの切り替えクエリ情報を作成します。
        /// </summary>
        /// <returns>追従(動物)モード切替操作のクエリ情報を返します。</returns>
        public override Query CreateChangeAnimalsCatchModeQuery()
        {
            // This changes only the detect target to animals, mirroring the people variant.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.detect"] = "anml_catch",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス対象の追従の停止クエリ情報を作成します。
        /// </summary>
        /// <returns>追従停止操作のクエリ情報を返します。</returns>
        public override Query CreateStopFocusTrackingQuery()
        {
            // This turns off auto tracking only; the focus.detect target stays as it was.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["focus.auto.track"] = "off",
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// OSDの開始、終了を切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="value">開始、終了のコマンドを指定します。</param>
        /// <returns>OSDの開始、終了を切り替える操作のクエリ情報を返します。</returns>
        public override Query CreateChangeOSDQuery(OSDCommand value)
        {
            // OSD start/end goes to menu.cgi rather than "control", with the command word from
            // `ConvertOSDCommandToString`.
            return new Query
            {
                Command = "menu.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["cmd"] = ConvertOSDCommandToString(value),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// OSDタイプを切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="type">OSDタイプを指定します。</param>
        /// <returns>OSDタイプを切り替える操作のクエリ情報を返します。</returns>
        public override Query CreateChangeOSDMenuTypeQuery(MenuType type)
        {
            // The menu type is sent as a separate menu.cgi query, independent of the start/end
            // command.
            return new Query
            {
                Command = "menu.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["type"] = ConvertOSDMenuTypeToString(type),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// OSDの表示を変更する操作クエリ情報を作成します。
        /// </summary>
        /// <param name="mode">OSDの表示モードを指定します。</param>
        /// <param name="outputNumber">出力番号を指定します。</param>
        /// <returns>OSDの表示を変更する操作のクエリ情報を返します。</returns>
        public override Query CreateChangeOSDModeQuery(OnScreen mode, int outputNumber)
        {
            // The output key is formed by prefixing the number with "output", so 2 becomes
            // "output2".
            return new Query
            {
                Command = "menu.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["onscreen"] = ConvertOSDToString(mode),
                    ["output"] = $"output{outputNumber}",
                    ["s"] = _session
                }
            };
        }

        /// <summary>
        /// ニーの有効/無効を切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="value">ニーの有効/無効を指定します</param>
        /// <returns>ニーの有効/無効を切り替える操作のクエリ情報を返します。</returns>
        public override Query CreateChangeImageDetailKneeActiveQuery(ImageDetail.KneeActive value)
        {
            // Both the key (`_kneeActiveKey`) and the value (`_kneeActive`) come from instance
            // state, so the query depends on how those were set up.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    [_kneeActiveKey] = _kneeActive[value],
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// オートニーの有効/無効を切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="value">オートニーの有効/無効を指定します</param>
        /// <returns>オートニーの有効/無効を切り替える操作のクエリ情報を返します。</returns>
        public override Query CreateChangeImageDetailKneeAutomaticQuery(ImageDetail.KneeAutomatic value)
        {
            // As with knee active, the key and value both come from instance fields, here
            // `_kneeAutomaticKey` and `_kneeAutomatic`.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    [_kneeAutomaticKey] = _kneeAutomatic[value],
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// カスタムピクチャを切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="value">カスタムピクチャの値を指定します</param>
        /// <returns>カスタムピクチャを変更する操作のクエリ情報を返します。</returns>
        public override Query CreateChangeCustomPictureQuery(int value)
        {
            // The custom picture number is sent as its decimal string under `CustomPictureKey`.
            var parameters = new Dictionary<string, string>
            {
                [CustomPictureKey] = value.ToString(),
                ["s"] = _session
            };

            return new Query
            {
                Command = "control",
                Parameters = parameters,
            };
        }

        /// <summary>
        /// カスタムピクチャプロテクトを変更する操作クエリ情報を作成します。
        /// </summary>
        /// <param name="value">カスタムピクチャ番号の値を指定します</param>
        /// <param name="mode">カスタムピクチャプロテクト設定値を指定します</param>
        /// <returns>カスタムピクチャプロテクトを変更する操作のクエリ情報を返します。</returns>
        public override Query CreateChangeCustomPictureProtectQuery(int value, CustomPictureProtectMode mode)
        {
            // The key embeds the custom picture number, so 3 gives "u.3.protect", with the value
            // from `ConvertCustomPictureProtectModeToString`.
            var parameters = new Dictionary<string, string>
            {
                [$"u.{value}.protect"] = ConvertCustomPictureProtectModeToString(mode),
                ["s"] = _session
            };

            return new Query
            {
                Command = "control",
                Parameters = parameters,
            };
        }

        /// <summary>
        /// プリセット名変更クエリ情報を作成します。
        /// </summary>
        /// <param name="number">プリセット番号を指定します。</param>
        /// <param name="name">プリセット名を指定します。</param>
        /// <returns>プリセット名変更クエリ情報を返します。</returns>
        public override Query CreateChangePresetNameQuery(string number, string name)
        {
            // Renaming a preset uses preset/set with a percent-encoded name, the same encoding as
            // trace names.
            return new Query
            {
                Command = "preset/set",
                Parameters = new Dictionary<string, string>
                {
                    ["p"] = number,
                    ["name"] = Uri.EscapeDataString(name),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// プリセット削除クエリ情報を作成します。
        /// </summary>
        /// <param name="number">プリセット番号を指定します。</param>
        /// <returns>プリセット削除クエリ情報を返します。</returns>
        public override Query CreateDeletePresetQuery(string number, bool canSetPresetName, bool isSupportPresetThumbnail)
        {
            // Deletion is expressed as preset/set with all=disabled. A name clear (empty string)
            // is added when names are supported, and thumbnail=disabled when thumbnails are
            // supported, giving four variants.
            if (canSetPresetName)
            {
                if (isSupportPresetThumbnail)
                {
                    // Both names and thumbnails are supported, so the preset's name and thumbnail
                    // are cleared along with its settings.
                    return new Query
                    {
                        Command = "preset/set",
                        Parameters = new Dictionary<string, string>
                        {
                            ["p"] = number,
                            ["all"] = "disabled",
                            ["name"] = string.Empty,
                            ["thumbnail"] = "disabled",
                            ["s"] = _session,
                        },
                    };
                }

                // Names only: the name is cleared, and no thumbnail key is sent.
                return new Query
                {
                    Command = "preset/set",
                    Parameters = new Dictionary<string, string>
                    {
                        ["p"] = number,
                        ["all"] = "disabled",
                        ["name"] = string.Empty,
                        ["s"] = _session,
                    },
                };
            }

            // No name support, so the name key is omitted; the thumbnail is still disabled if
            // supported.
            if (isSupportPresetThumbnail)
            {
                return new Query
                {
                    Command = "preset/set",
                    Parameters = new Dictionary<string, string>
                    {
                        ["p"] = number,
                        ["all"] = "disabled",
                        ["thumbnail"] = "disabled",
                        ["s"] = _session,
                    },
                };
            }
            // Neither is supported, so only all=disabled clears the preset.
            return new Query
            {
                Command = "preset/set",
                Parameters = new Dictionary<string, string>
                {
                    ["p"] = number,
                    ["all"] = "disabled",
                    ["s"] = _session,
                },
            };
        }

        /// <summary>
        /// プリセット設定クエリ情報を作成します。
        /// </summary>
        /// <param name="number">プリセット番号を指定します。</param>
        /// <param name="name">プリセット名を指定します。</param>
        /// <param name="ptzf">PTZF要素の設定指示の有無を指定します。</param>
        /// <param name="ptzspeed">記録するプリセットのパンチルト速度の値を指定します。</param>
        /// <param name="camerasetting">カメラ設定の設定指示の有無を指定します。</param>
        /// <param name="updateThumbnailImage">サムネイルを更新するかどうかの操作フラグを指定します。<c>true</c>ならサムネイルが更新されるようにクエリ情報を作ります。</param>
        /// <param name="canSetPresetName">プリセット名の設定に対応しているかを指定します</param>
        /// <param name="canUseLensCorrect">レンズ補正値プリセットに対応しているかを指定します</param>
        /// <param name="canUsePTZSpeed">PTZS値プリセットに対応しているかを指定します</param>
        /// <param name="canUsePresetThumbnail">プリセットサムネイルに対応しているかを指定します。</param>
        /// <returns>プリセット設定クエリ情報を返します。</returns>
        public override Query CreateSetPresetQuery(string number, string name, bool ptzf, string ptzspeed, bool camerasetting, bool updateThumbnailImage, bool canSetPresetName, bool canUseLensCorrect, bool canUsePTZSpeed, bool canUsePresetThumbnail)
        {
            // `ToProtocol` turns each flag into "enabled" or "disabled", the words the preset/set
            // keys expect.
            var ToProtocol = new Func<bool, string>(isEnable => isEnable ? "enabled" : "disabled");

            // The two branches build the same keys, except that only this one adds the encoded
            // name.
            if (canSetPresetName)
            {

                // The ptzf flag controls both ptz and focus, and camerasetting controls exp, wb,
                // is and cp together; none of the six can be set individually.
                var parameters = new Dictionary<string, string>
                {
                    ["p"] = number,
                    ["name"] = Uri.EscapeDataString(name),
                    ["ptz"] = ToProtocol(ptzf),
                    ["focus"] = ToProtocol(ptzf),
                    ["exp"] = ToProtocol(camerasetting),
                    ["wb"] = ToProtocol(camerasetting),
                    ["is"] = ToProtocol(camerasetting),
                    ["cp"] = ToProtocol(camerasetting),
                    ["s"] = _session
                };
                // The speed string is added only for cameras with PTZ speed presets, and is sent
                // unchanged.
                if (canUsePTZSpeed)
                {
                    parameters.Add("ptz.speed", ptzspeed);
                }
                // Lens correction follows the camerasetting flag and is included only when
                // supported.
                if (canUseLensCorrect)
                {
                    parameters.Add("lenscorrect", ToProtocol(camerasetting));
                }
                // The thumbnail is only ever set to enabled. When not requested or not supported
                // the key is omitted rather than disabled, unlike in `CreateDeletePresetQuery`.
                if (canUsePresetThumbnail && updateThumbnailImage)
                {
                    parameters.Add("thumbnail", "enabled");
                }

                return new Query
                {
                    Command = "preset/set",
                    Parameters = parameters
                };
            }
            else
            {

                // The same set as above, minus the name key, for cameras that cannot name presets.
                var parameters = new Dictionary<string, string>
                {
                    ["p"] = number,
                    ["ptz"] = ToProtocol(ptzf),
                    ["focus"] = ToProtocol(ptzf),
                    ["exp"] = ToProtocol(camerasetting),
                    ["wb"] = ToProtocol(camerasetting),
                    ["is"] = ToProtocol(camerasetting),
                    ["cp"] = ToProtocol(camerasetting),
                    ["s"] = _session
                };
                // These optional keys follow the same rules as in the named branch.
                if (canUsePTZSpeed)
                {
                    parameters.Add("ptz.speed", ptzspeed);
                }
                if (canUseLensCorrect)
                {
                    parameters.Add("lenscorrect", ToProtocol(camerasetting));
                }
                if (canUsePresetThumbnail && updateThumbnailImage)
                {
                    parameters.Add("thumbnail", "enabled");
                }

                // The command path is preset/set in both branches.
                return new Query
                {
                    Command = "preset/set",
                    Parameters = parameters
                };
            }
        }

        /// <summary>
        /// フォーカス アサイン指示を行う操作クエリ情報を作成します。
        /// </summary>
        /// <param name="number">切替に使用する番号を指定します。</param>
        /// <returns>フォーカス アサイン指示の操作のクエリ情報を返します。</returns>
        public override Query CreateAssignQuery(int number)
        {
            // The assign number is sent as its decimal string under f.assign.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["f.assign"] = number.ToString(),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス検出ターゲットの顔AE対象の切り替えを行う操作クエリ情報を作成します。
        /// </summary>
        /// <param name="mode">モードを指定します。</param>
        /// <returns>モード切替操作のクエリ情報を返します。</returns>
        public override Query CreateChangeFocusDetectFaceaeQuery(FocusDetectFaceaeState mode)
        {
            // The key and value come from `FocusDetectFaceaeKey` and
            // `ConvertFocusDetectFaceaeToString`.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    [FocusDetectFaceaeKey] = ConvertFocusDetectFaceaeToString(mode),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカス検出ターゲットの右左目対象の切り替えを行う操作クエリ情報を作成します。
        /// </summary>
        /// <param name="mode">モードを指定します。</param>
        /// <returns>モード切替操作のクエリ情報を返します。</returns>
        public override Query CreateChangeFocusDetectEyeQuery(FocusDetectEyeState mode)
        {
            // The eye-target key and value come from `FocusDetectEyeKey` and
            // `ConvertFocusDetectEyeToString`.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    [FocusDetectEyeKey] = ConvertFocusDetectEyeToString(mode),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// フォーカスターゲットアクション切り替え指示を行う操作クエリ情報を作成します。
        /// </summary>
        /// <param name="value">フォーカスターゲットアクションの値を指定します。</param>
        /// <returns>フォーカスターゲットアクション切替操作のクエリ情報を返します。</returns>
        public override Query CreateFocusTargetActionQuery(FocusTargetAction value)
        {
            // The action string is looked up in `_focusTargetAction` and sent under the
            // c.1-prefixed key.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["c.1.focus.target.action"] = _focusTargetAction[value],
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// オートフォーカスロック機能の切り替え指示を行う操作クエリ情報を作成します。
        /// </summary>
        /// <param name="mode">オートフォーカスロック機能の値を指定します。</param>
        /// <returns>切替操作のクエリ情報を返します。</returns>
        public override Query CreateChangeAutoFocusLockQuery(AutoFocusLockState mode)
        {
            // The auto-focus lock uses `AutoFocusLockKey`, with the state converted by
            // `ConvertAutoFocusLockToString`.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    [AutoFocusLockKey] = ConvertAutoFocusLockToString(mode),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// 切り出しサイズ切り替え指示を行う操作クエリ情報を作成します。
        /// </summary>
        /// <param name="selectedTargetCrop">切出し中央固定のサイズ種別を指定します。</param>
        /// <param name="x">切出し枠左上X座標を指定します。</param>
        /// <param name="y">切出し枠左上Y座標を指定します。</param>
        /// <param name="width">切出し枠サイズを指定します。</param>
        /// <returns>切出しサイズ切り替え操作のクエリ情報を返します。</returns>
        public override Query CreateChangeCropQuery(TargetCrop selectedTargetCrop, int x, int y, int width)
        {
            // The crop number from `ConvertTargetCropToCropNumber` is embedded in each key; if it
            // yields 2, the keys become k.2.crop.frame.x and so on.
            var crop = ConvertTargetCropToCropNumber(selectedTargetCrop);

            // Only the width is sent as the size, with no height key, alongside the top-left x and
            // y.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    [$"k.{crop}.crop.frame.x"] = x.ToString(),
                    [$"k.{crop}.crop.frame.y"] = y.ToString(),
                    [$"k.{crop}.crop.frame.width"] = width.ToString(),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// 切り出し(左上起点)再設定指示を行う操作クエリ情報を作成します。
        /// </summary>
        /// <param name="selectedTargetCrop">切出し中央固定のサイズ種別を指定します。</param>
        /// <param name="x">切出し枠左上X座標を指定します。</param>
        /// <param name="y">切出し枠左上Y座標を指定します。</param>
        /// <returns>切出し位置再設定操作のクエリ情報を返します。</returns>
        public override Query CreateChangeCropPositionQuery(TargetCrop selectedTargetCrop, int x, int y)
        {
            // The same crop number mapping as `CreateChangeCropQuery`.
            var crop = ConvertTargetCropToCropNumber(selectedTargetCrop);

            // Only x and y are sent, so the frame moves while its width stays as set before.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    [$"k.{crop}.crop.frame.x"] = x.ToString(),
                    [$"k.{crop}.crop.frame.y"] = y.ToString(),
                    ["s"] = _session
                },
            };
        }

        /// <summary>
        /// 出力ソース切り出しを切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="outputNumber">種別番号:出力のチャンネル番号[1~3]を指定します。</param>
        /// <param name="selectedOutputSourceCrop">出力ソースの場合のサイズ種別を指定します。</param>
        /// <returns>出力ソース切り出しサイズ切り替え操作のクエリ情報を返します。</returns>
        public override Query CreateChangeOutputSorceCropQuery(int outputNumber, OutputSourceCrop selectedOutputSourceCrop)
        {
            // The output number is placed in the key, so 1 gives "k.output1.crop"; the number is
            // not range-checked here.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    [$"k.output{outputNumber}.crop"] = ConvertOutputSourceCropToString(selectedOutputSourceCrop),
                    ["s"] = _session
                }
            };
        }

        /// <summary>
        /// オーディオレベルインフォメーションを切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="info">オーディオレベルインフォメーションを指定します。</param>
        /// <returns>オーディオレベルインフォメーションを変更する操作のクエリ情報を返します。</returns>
        public override Query CreateAudioLevelInfoChangeQuery(string info)
        {
            // The info string is sent as given, without encoding.
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["a.level.info"] = info,
                    ["s"] = _session
                }
            };
        }

        /// <summary>
        /// システムアクション操作クエリ情報を作成します。
        /// </summary>
        /// <param name="action">システムアクションタイプを指定します。</param>
        /// <returns>システムアクション操作クエリ情報を返します。</returns>
        public override Query CreateSystemActionQuery(SystemAction action)
        {
            // The system action word comes from `ConvertSystemActionToString` and is sent under
            // s.action, a key separate from the session key "s".
            return new Query
            {
                Command = "control",
                Parameters = new Dictionary<string, string>
                {
                    ["s.action"] = ConvertSystemActionToString(action),
                    ["s"] = _session
                }
            };
        }

        #region APIver2 ここから

        /// <summary>
        /// 被写体表示サイズ操作クエリ情報を作成します。
        /// </summary>
        /// <param name="value">被写体表示サイズ機能の有効、無効を指定します。</param>
        /// <returns>被写体表示サイズ情報を変更する操作のクエリ情報を返します。</returns>
        public override Query CreateChangeAutoTrackDisplaySizeOnOffQuery(bool value)
        {
            // The update_config.cgi queries in this region carry no session token; each sends only
            // the config key it changes.
            var parameters = new Dictionary<string, string>
            {
                ["zoomControlEnable"] = value ? "1" : "0" //  1:有効 0:無効
            };

            return new Query
            {
                Command = "update_config.cgi",
                Parameters = parameters
            };
        }

        /// <summary>
        /// カメラの被写体表示サイズを切り替える操作クエリ情報を作成します
        /// </summary>
        /// <param name="value">被写体表示サイズ情報を指定します。</param>
        /// <param name="sendRoundType">trueの場合roundType=1のパラメータを加えます</param>
        /// <returns>被写体表示サイズ情報を変更する操作のクエリ情報を返します。</returns>
        public override Query CreateChangeAutoTrackDisplaySizeQuery(int value, bool sendRoundType)
        {
            // When `sendRoundType` is true, roundType=1 is added next to targetSizeLevel;
            // otherwise the level goes alone.
            if (sendRoundType)
            {
                var parameters = new Dictionary<string, string>
                {
                    ["targetSizeLevel"] = $"{value}",
                    ["roundType"] = "1"
                };

                return new Query
                {
                    Command = "update_config.cgi",
                    Parameters = parameters
                };
            }
            else
            {
                // Without roundType, only the level is sent.
                var parameters = new Dictionary<string, string>
                {
                    ["targetSizeLevel"] = $"{value}",
                };

                return new Query
                {
                    Command = "update_config.cgi",
                    Parameters = parameters
                };
            }
        }

        /// <summary>
        /// カメラの自動ズーム機能を切り替える操作クエリ情報を作成します
        /// </summary>
        /// <param name="value">自動ズーム情報を指定します。</param>
        /// <returns>自動ズーム情報を変更する操作のクエリ情報を返します。</returns>
        public override Query CreateChangeAutoTrackAutoZoomQuery(bool value)
        {
            // The flag is sent as "1" or "0", like the other enable switches in this region.
            var parameters = new Dictionary<string, string>
            {
                ["autoZoomEnable"] = value ? "1" : "0" //  1:有効 0:無効
            };

            return new Query
            {
                Command = "update_config.cgi",
                Parameters = parameters
            };
        }

        /// <summary>
        /// 反応感度を変更する操作クエリ情報を作成します
        /// </summary>
        /// <param name="value">変更する値を設定します。</param>
        /// <param name="isLimitVersion">trueの場合roundTypeのパラメータを加えません。</param>
        /// <returns>変更する値を指定のオートトラックの反応感度の値へ変更する操作のクエリ情報を返します。</returns>
        public override Query CreateChangeAutoTrackSensitivityQuery(int value, bool isLimitVersion)
        {
            // The sense is the reverse of `CreateChangeAutoTrackDisplaySizeQuery`: here a true
            // flag leaves roundType out. For example, value 3 with true sends sensitivity=3 only.
            if (isLimitVersion)
            {
                var parameters = new Dictionary<string, string>
                {
                    ["sensitivity"] = $"{value}"
                };

                return new Query
                {
                    Command = "update_config.cgi",
                    Parameters = parameters
                };
            }
            else
            {
                // The normal case adds roundType=1 to the sensitivity value.
                var parameters = new Dictionary<string, string>
                {
                    ["sensitivity"] = $"{value}",
                    ["roundType"] = "1"
                };

                return new Query
                {
                    Command = "update_config.cgi",
                    Parameters = parameters
                };
            }
        }

        /// <summary>
        /// オートトラッキング機能を切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="value">オートトラッキング機能の切り替えを指定します</param>
        /// <returns>オートトラッキング機能の切り替える操作のクエリ情報を返します。</returns>
        public override Query CreateChangeAutoTrackingQuery(bool value)
        {
            // Tracking on/off goes to update_config.cgi as "1" or "0", not through the "control"
            // command.
            var parameters = new Dictionary<string, string>
            {
                ["trackingEnable"] = value ? "1" : "0" //  1:有効 0:無効
            };

            return new Query
            {
                Command = "update_config.cgi",
                Parameters = parameters
            };
        }

        /// <summary>
        /// オートトラックターゲットを変更するためのID変更操作クエリ情報を作成します。 
        /// </summary>
        /// <param name="id">ターゲットのIDを指定します。</param>
        /// <returns>ターゲット変更操作のクエリ情報を返します。</returns>
        public override Query CreateAutoTrackTargetChangeIDQuery(int id)
        {
            // A target is picked by its human_id on select_target.cgi, with no session.
            return new Query
            {
                Command = "select_target.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["human_id"] = id.ToString()
                }
            };
        }
        
        /// <summary>
        /// オートトラックターゲットを変更するための位置変更操作クエリ情報を作成します。 
        /// </summary>
        /// <param name="x">X座標を設定します。</param>
        /// <param name="y">Y座標を設定します。</param>
        /// <returns>ターゲット変更操作のクエリ情報を返します。</returns>
        public override Query CreateAutoTrackTargetChangePositionQuery(int x, int y)
        {
            // The target centre is sent as "x:y" with a fixed "1000:1000" rectangle, so only the
            // position varies with the input.
            return new Query
            {
                Command = "select_target.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["target_center_coord"] = $"{x}:{y}",
                    ["target_rect"] = "1000:1000"
                }
            };
        }

        /// <summary>
        /// 静止画タグ表示位置を変更する操作クエリ情報を作成します。 
        /// </summary>
        /// <param name="x">X座標を設定します。</param>
        /// <param name="y">Y座標を設定します。</param>
        /// <returns>静止画タグ表示位置変更操作のクエリ情報を返します。</returns>
        public override Query CreateAutoTrackSilhouettetChangePositionQuery(int x, int y)
        {
            // Each coordinate is clamped separately into the range 1000 to 9000. For example,
            // (500, 9500) is sent as "1000:9000", and (4000, 5000) passes unchanged.
            int setx = x;
            int sety = y;
            if(setx < 1000)
            {
                setx = 1000;
            }
            else if (setx > 9000)
            {
                setx = 9000;
            }
            if (sety < 1000)
            {
                sety = 1000;
            }
            else if (sety > 9000)
            {
                sety = 9000;
            }
            // The clamped position goes to update_config.cgi as targetPosition, one of the keys
            // `CreateAutoTrackSaveConfigQuery` saves.
            return new Query
            {
                Command = "update_config.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["targetPosition"] = $"{setx}:{sety}"
                }
            };
        }

        /// <summary>
        /// オートトラック初期位置移動操作クエリ情報を作成します。 
        /// </summary>
        /// <returns>初期位置移動操作のクエリ情報を返します。</returns>
        public override Query CreateAutoTrackStartPositionQuery()
        {
            // Only the command is set; this query adds no parameter dictionary.
            return new Query
            {
                Command = "move_initial_position.cgi",
            };

        }

        /// <summary>
        /// オートループ再生を開始するための操作クエリ情報を作成します。 
        /// </summary>
        /// <param name="number">開始するループ番号を指定します(0～4)</param>
        /// <returns>オートループ再生開始操作のクエリ情報を返します。</returns>
        public override Query CreateAutoLoopStartQuery(int number)
        {
            // The loop number is sent unchanged, unlike `CreateAutoLoopLastUsedLoopNoChangeQuery`,
            // which subtracts one.
            return new Query
            {
                Command = "start.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["no"] = $"{number}"
                }
            };
            
        }

        /// <summary>
        /// オートループ再生を停止するための操作クエリ情報を作成します。 
        /// </summary>
        /// <returns>オートループ再生停止操作のクエリ情報を返します。</returns>
        public override Query CreateAutoLoopStopQuery()
        {
            // An empty parameter dictionary is supplied rather than none.
            return new Query
            {
                Command = "stop.cgi",
                Parameters = new Dictionary<string, string>
                {
                }
            };
        }


        /// <summary>
        /// オートループ番号を変更するためのLastUsedLoopNo変更操作クエリ情報を作成します。 
        /// </summary>
        /// <param name="number">指定するループ番号を指定します(1～5)</param>
        /// <returns>LastUsedLoopNo変更操作のクエリ情報を返します。</returns>
        public override Query CreateAutoLoopLastUsedLoopNoChangeQuery(int number)
        {
            // The caller's one-based loop number is sent zero-based, so 1 becomes "0" and 5
            // becomes "4".
            return new Query
            {
                Command = "update_config.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["LastUsedLoopNo"] = $"{number - 1}"
                }
            };
        }

        /// <summary>
        /// オートトラックセット番号を切り替える操作クエリ情報を作成します。
        /// </summary>
        /// <param name="num">オートトラックセットの切替に使用する番号を指定します。</param>
        /// <returns>オートトラックセット切替操作のクエリ情報を返します。</returns>
        public override Query CreateAutoTrackSettingSetNumberChangeQuery(int num)
        {
            // The setting-set number goes to update_setting_set.cgi unchanged.
            return new Query
            {
                Command = "update_setting_set.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["setNo"] = $"{num}"
                },
            };
        }

        /// <summary>
        /// オートトラックセットを保存する操作クエリ情報を作成します。
        /// </summary>
        /// <returns>オートトラックセットのみ保存する操作のクエリ情報を返します。</returns>
        public override Query CreateAutoTrackSaveSettingSetQuery()
        {
            // This saves only the setting set; the config keys are saved separately by
            // `CreateAutoTrackSaveConfigQuery`.
            return new Query
            {
                Command = "save_setting_set.cgi"
            };
        }

        /// <summary>
        /// オートトラックコンフィグを保存する操作クエリ情報を作成します。
        /// </summary>
        /// <returns>オートトラックのコンフィグのみ保存する操作のクエリ情報を返します。</returns>
        public override Query CreateAutoTrackSaveConfigQuery()
        {
            // The keys list names the six config values written by the update_config.cgi queries
            // above; roundType is not among them.
            return new Query
            {
                Command = "save_config.cgi",
                Parameters = new Dictionary<string, string>
                {
                    ["keys"] = "zoomControlEnable,targetSizeLevel,autoZoomEnable,sensitivity,trackingEnable,targetPosition"
                }
            };
        }

        #endregion ここまで

        /// <summary>
        /// カメラから画像を取得する場合のHttpの設定を行い、取得処理を行います。
        /// </summary>
        /// <returns>画像が含まれたHttp通信処理の結果を返します。</returns>
        public override async Task<FetchResult> FetchImage()
        {
            // The image query from `CreateImageQuery` is turned into a URL with `WvHttpProtocol`
            // and fetched through `Http.Fetch`, and the fetch result is returned after it
            // completes.
            return await Http.Fetch(ToUrlString(CreateImageQuery(), WvHttpProtocol));
        }

        #endregion
    }
}
