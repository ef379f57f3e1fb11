/*
 * Probes a camera over HTTP to decide whether it can be connected to or what state it is in, and
 * turns the key/value dictionary read from the camera into typed preset, trace, recording and
 * preset-shot data. TryConnect and GetCameraState both follow the same sequence: open a session
 * without saving it, check every livescope-status header, read the info dictionary and confirm the
 * device is a target camera. TryConnect then records the MAC address, firmware and model, which
 * GetCameraState later compares against. Most Extract methods expect their key to be present, so
 * call the matching Contains check first: several use Single or int.Parse and throw when the key
 * is missing.
 */
using ImTools;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace MultiCameraController.Models.Middlewares
{
    public partial class Webview : CameraProtocol
    {
        private const string WvHttpProtocol = "-wvhttp-01-";

        private const string AutoTrackProtocol = "cgi-addon/Auto_Tracking_RA-AT001/app_ctrl";

        private const string AutoLoopProtocol = "cgi-addon/Auto_Loop_RA-AL001/app_ctrl";

        /// <summary> 非雲台制御可能数 </summary>
        public override int MinimumZoomSpeed { get; set; } = 1;

        /// <summary> 非雲台制御可能数 </summary>
        public override int MinimumFocusSpeed { get; set; } = 1;

        private string _session;

        /// <summary>
        /// Map the base class's key-name properties onto this protocol's key fields, so shared code
        /// can look up iris, shutter and gain values without knowing the key names.
        /// </summary>
        public override string IrisOptionsKey => _irisListKey;
        public override string ShutterSpeedKey => _shutterSpeedKey;
        public override string ShutterSpeedOptionsKey => _shutterSpeedListKey;
        public override string GainKey => _gainKey;
        public override string MinimumGainKey => _gainMinKey;
        public override string MaximumGainKey => _gainMaxKey;


        private bool _isSupportFocusGuideOnOffMode = false;

        private ShootingList? _lastShooting;

        private SceneList? _lastScene;

        private ExpList? _lastExp;

        /// <summary>
        /// Builds a new instance, probes the host and returns it inside a successful ConnectResult.
        /// Success requires four things: the session opens, every livescope-status header is
        /// accepted, the info request succeeds, and DoesConnectTargetCamera approves the info. A
        /// failure inside the header block returns early with NetworkError or NotTargetCamera. Any
        /// other failure is classified at the end from the HTTP status and the guest flag.
        /// </summary>
        public static async Task<ConnectResult> TryConnect(string user, string pass, string host, bool isSSL, uint port, bool isGuest)
        {
            // A fresh instance for each attempt, so a failed attempt leaves nothing behind and
            // only a successful one is handed to the caller.
            var protocol = new Webview();

            // 認証情報を登録
            var client = isGuest ? new HttpCommunication() : new HttpCommunication(user, pass);
            // タイムアウトは少し長めに 12秒
            var timeOut = TimeSpan.FromSeconds(12);
            client.Client.Timeout = timeOut;

            // カメラ情報をプロトコルに登録
            protocol.Http = client;
            // Host, SSL, port and guest flag are set on the instance before any request is made
            // with it.
            protocol.Host = host;
            protocol.IsSsl = isSSL;
            protocol.PortNo = port;
            protocol.IsGuest = isGuest;

            // キャンセル用
            var cts = new CancellationTokenSource();
            var token = cts.Token;

            // 接続を確認 本アプリケーションで事前にセッションを取得して保存すると、もしセッションを取得できないとき前のセッションを使いまわすために履歴を残しながら再起動はできなくなるので、保存しない。
            var sessionResult = await protocol.OpenSessionWithoutSavingSession();
            // All() returns true for an empty sequence, so a response with no livescope-status
            // header passes. A value of "0" passes, and so does any value containing 509, 510 or
            // 511. A value such as "1" fails, and because the session itself succeeded the code
            // falls through to the NetworkError result at the end.
            if (sessionResult.FetchResult.IsSuccess)
            {
                // controlEnableが2以上で稼働状態またはstandby状態
                if (sessionResult.FetchResult.GetHeaders("livescope-status").All(s => s == "0" || s.Contains("509") || s.Contains("510") || s.Contains("511")))
                {
                    // Item1 is the success flag and Item2 is the parsed info dictionary, which the
                    // checks below read.
                    var sendInfoResult = await protocol.SendInfoWithoutSessionId();
                    var isInfoSuccess = sendInfoResult.Item1;
                    var info = sendInfoResult.Item2;

                    if (isInfoSuccess && protocol.DoesConnectTargetCamera(info))
                    {
                        // These identity fields are stored on the protocol; GetCameraState later
                        // compares MacAddress to detect that a different device now answers at the
                        // same address.
                        protocol.MacAddress = protocol.ExtractMacAddressFromInfo(info);
                        protocol.FirmwareVersion = protocol.ExtractFirmVersionFromInfo(info);
                        protocol.ModelName = protocol.ExtractModelNameFromInfo(info);

                        // The metadata fetch result is passed on as the lens-correction flag of
                        // the ConnectResult. The token comes from a source created only for this
                        // call.
                        var doesLensCorrect = await protocol.FetchOnceMetaData(protocol.MacAddress, token);

                        return new ConnectResult(true, protocol, ConnectError.None, doesLensCorrect);
                    }
                    else if (!isInfoSuccess)
                    {
                        //　接続に成功したが、カメラ情報を取得できなかったら
                        return new ConnectResult(false, null, ConnectError.NetworkError, false);
                    }
                    else
                    {
                        // カメラ情報を取得に成功したがそのカメラはcameracontrollerと異なるカメラだった
                        return new ConnectResult(false, null, ConnectError.NotTargetCamera, false);
                    }

                }
            }

            // 認証にゲストユーザー、セッションがゲストユーザー未対応
            if (!sessionResult.FetchResult.IsSuccess && sessionResult.FetchResult.StatusCode == System.Net.HttpStatusCode.Unauthorized && isGuest)
            {
                // 401 with guest access: the camera refuses guest sessions.
                return new ConnectResult(false, null, ConnectError.DoNotConnectGuestUser, false);
            }
            else if (!sessionResult.FetchResult.IsSuccess && sessionResult.FetchResult.StatusCode == System.Net.HttpStatusCode.Unauthorized && !isGuest)
            {
                // 401 with a user name and password: the credentials were rejected.
                return new ConnectResult(false, null, ConnectError.AuthenticationError, false);
            }
            else
            {
                // Reached for non-401 failures, and also when the session succeeded but a
                // livescope-status header was not accepted.
                return new ConnectResult(false, null, ConnectError.NetworkError, false);
            }
        }

        /// <summary>
        /// Re-runs the connection probe on an already connected instance and reports one
        /// CameraState together with the control-enabled flag of the most recent session open. The
        /// standby-type headers are checked in a fixed order: standby, then switch standby, then
        /// switch idle. The first match wins, and in each of those cases the session is reopened
        /// with true before the result is returned.
        /// </summary>
        public override async Task<GetCameraStateResult> GetCameraState()
        {
            // controlEnableがいくつだろうと接続の成否を定めるセッション取得には影響がない
            var openResult = await OpenSessionWithoutSavingSession();
            if (openResult.FetchResult.IsSuccess)
            {
                // controlEnableが2以上で稼働状態またはstandby
                if (openResult.FetchResult.GetHeaders("livescope-status").All(s => s == "0" || s.Contains("509") || s.Contains("510") || s.Contains("511")))
                {
                    var sendInfoResult = await SendInfoWithoutSessionId();
                    var isInfoSuccess = sendInfoResult.Item1;
                    var info = sendInfoResult.Item2;

                    if (isInfoSuccess && this.DoesConnectTargetCamera(info))
                    {
                        var macAddr = ExtractMacAddressFromInfo(info);

                        // The info comes from a target camera but not the one recorded at connect
                        // time, so the device is treated as unconnectable.
                        if (this.MacAddress != macAddr)
                        {
                            return new GetCameraStateResult(CameraState.Unconnectable, openResult.IsControlEnabled);
                        }
                        if(ContainStandbyHeader(openResult.FetchResult))
                        {
                            // カメラは遊動状態にして、スタンバイから戻ったときに続けていつも通りの制御ができるようにセッションを再取得
                            openResult = await OpenSessionWithoutSavingSession(true);
                            // IsControlEnabled here comes from the reopened session, not from the
                            // first probe.
                            return new GetCameraStateResult(CameraState.Standby, openResult.IsControlEnabled);
                        }
                        if(ContainSwitchStandbyHeader(openResult.FetchResult))
                        {
                            openResult = await OpenSessionWithoutSavingSession(true);
                            return new GetCameraStateResult(CameraState.SwitchStandby, openResult.IsControlEnabled);
                        }
                        if(ContainSwitchIdleHeader(openResult.FetchResult))
                        {
                            openResult = await OpenSessionWithoutSavingSession(true);
                            return new GetCameraStateResult(CameraState.SwitchIdle, openResult.IsControlEnabled);
                        }
                        // Every check passed and no standby-type header is present.
                        return new GetCameraStateResult(CameraState.Connectable, openResult.IsControlEnabled);
                    }
                }
            }
            // Covers a failed session, a rejected status header, a failed info request and a
            // non-target camera. The flag reported is from the first open.
            return new GetCameraStateResult(CameraState.Unconnectable, openResult.IsControlEnabled);
        }

        public override CameraProtocol.ProtocolType GetProtocolType()
        {
            return CameraProtocol.ProtocolType.WEBVIEW;
        }

        /// <summary>
        /// Uses a regex match rather than key equality, so any key the PresetRegesteredKey pattern
        /// matches anywhere counts; an empty dictionary yields false.
        /// </summary>
        public override bool ContainsPresetKey(Dictionary<string, string> infoValues)
        {
            foreach (var item in infoValues)
            {
                if (Regex.IsMatch(item.Key, PresetRegesteredKey))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool ContainsPresetMoveStatusKey(Dictionary<string, string> infoValues)
        {
            // Exact key comparison, unlike the regex-based preset and trace checks.
            return infoValues.Any(i => i.Key == PresetMoveStatusKey);
        }

        public override bool ExtractPresetMoveStatusFromInfo(Dictionary<string, string> infoValues)
        {
            // Dictionary keys are unique, so SingleOrDefault finds at most one entry. A missing
            // key yields the default pair, and its null Value goes to the converter.
            var value = infoValues.SingleOrDefault(i => i.Key == PresetMoveStatusKey);
            return ConvertStringToPresetMoving(value.Value);
        }

        public override bool ContainsPresetActionListKey(Dictionary<string, string> infoValues)
        {
            return infoValues.Any(i => i.Key == PresetActionListKey);
        }

        public override bool ContainsWiperKey(Dictionary<string, string> infoValues)
        {
            return infoValues.Any(i => i.Key == WiperKey);
        }

        public override bool ContainsRecKey(Dictionary<string, string> infoValues)
        {
            return infoValues.Any(i => i.Key == RecKey);
        }

        public override bool ContainPresetSavedListKey(Dictionary<string, string> infoValues)
        {
            return infoValues.Any(i => i.Key == PresetSavedListKey);
        }

        /// <summary>
        /// Returns true when either the current-value key or the list key is present. current stays
        /// Off when the key is missing or its value does not convert, and values stays null unless
        /// the list key exists.
        /// </summary>
        public override bool TryExtractRec(Dictionary<string, string> infoValues, out RecState current, out List<RecState> values)
        {
            var isExist = false;

            // Recキーを探す
            current = RecState.Off;
            values = null;
            if (infoValues.TryGetValue(RecKey, out var recValue))
            {
                // The converter returns null for strings it does not recognise; it is called again
                // to read the value.
                if (ConvertStringToRecState(recValue) != null)
                {
                    current = ConvertStringToRecState(recValue).Value;
                }
                isExist = true;
            }
            if (infoValues.TryGetValue(RecListKey, out var result))
            {
                // を探してできたら、カンマでリストに変換し、ConvertStringToRecState() List<RecState>に入れる。現在の値もReturn。
                var resultList = new List<RecState>();
                // Entries the converter rejects are skipped. For example, "a,b,c" with b
                // unrecognised gives a two-element list; an unparseable list still yields an
                // empty, non-null list and true.
                result.Split(',').ForEach(m =>
                {
                    if (ConvertStringToRecState(m) != null)
                    {
                        resultList.Add(ConvertStringToRecState(m).Value);
                    }
                });
                values = resultList;
                isExist = true;
            }

            return isExist;
        }

        /// <summary>
        /// 記録命令クエリ
        /// </summary>
        public override bool TryExtractRecordingCommand(Dictionary<string, string> infoValues, out MediaRecordingCommand mode)
        {
            var isExist = false;
            mode = MediaRecordingCommand.Off;
            if (infoValues.TryGetValue(RecordingCommandKey, out var modeStr))
            {
                mode = ConvertStringToRecordingCommand(modeStr);
                isExist = true;
            }

            return isExist;
        }

        public override bool ExtractPresetShotUseStatusFromInfo(Dictionary<string, string> infoValues)
        {
            var normalizePresetActionListValues = new List<string>();
            // Single throws when the action-list key is missing, so ContainsPresetActionListKey
            // must be checked first. A null value leaves the list empty and returns false.
            var presetActionListValue = infoValues.Single(i => i.Key == PresetActionListKey).Value;
            presetActionListValue?.Split(',').ForEach(m => normalizePresetActionListValues.Add(m));

            // True only when one comma-separated entry equals "stop" exactly. "start,stop" gives
            // true, but "start, stop" gives false because entries are not trimmed.
            return normalizePresetActionListValues.Contains("stop") ? true : false;
        }

        public override bool ExtractPresetSavedListFromInfo(Dictionary<string, string> infoValues)
        {
            var normalizePresetSavedListValues = new List<string>();
            // Same shape as the action list: Single requires the saved-list key, and the result is
            // true only when an entry is exactly "on".
            var presetActionListValue = infoValues.Single(i => i.Key == PresetSavedListKey).Value;
            presetActionListValue?.Split(',').ForEach(m => normalizePresetSavedListValues.Add(m));

            return normalizePresetSavedListValues.Contains("on") ? true : false;
        }

        public override bool ContainsPresetSpeedShotKey(Dictionary<string, string> infoValues)
        {
            // Both the minimum and the maximum speed keys must exist, whereas
            // ContainsPresetShotKey accepts any one of the four time and speed keys.
            if (infoValues.Any(i => i.Key == MinimumPresetShotSpeedKey) && infoValues.Any(i => i.Key == MaximumPresetShotSpeedKey))
            {
                return true;
            }
            return false;
        }

        public override bool ContainsPresetTimeShotKey(Dictionary<string, string> infoValues)
        {
            // Both the minimum and the maximum time keys must exist.
            if (infoValues.Any(i => i.Key == MinimumPresetShotTimeKey) && infoValues.Any(i => i.Key == MaximumPresetShotTimeKey))
            {
                return true;
            }
            return false;
        }

        public override bool ContainsPresetShotKey(Dictionary<string, string> infoValues)
        {
            foreach (var item in infoValues)
            {
                // Any one of the four bounds is enough for the camera to count as having
                // preset-shot keys.
                if (item.Key == MinimumPresetShotTimeKey || item.Key == MaximumPresetShotTimeKey || item.Key == MinimumPresetShotSpeedKey || item.Key == MaximumPresetShotSpeedKey)
                {
                    return true;
                }
            }
            return false;
        }

        public override PresetShotMinMax ExtractPresetShotMinMaxFromInfo(Dictionary<string, string> infoValues)
        {
            // Each bound falls back to 0 when its key is absent (the default pair has a null
            // Value, so TryParse fails) or not an integer. Example: a minimum time of "5" with no
            // maximum key gives MinimumTime 5 and MaximumTime 0.
            var result = new PresetShotMinMax();
            var found = infoValues.FirstOrDefault(i => i.Key == MinimumPresetShotTimeKey);
            result.MinimumTime = int.TryParse(found.Value, out var minimumPresetShotTimeValue) ? minimumPresetShotTimeValue : 0;
            found = infoValues.FirstOrDefault(i => i.Key == MaximumPresetShotTimeKey);
            result.MaximumTime = int.TryParse(found.Value, out var maximumPresetShotTimeValue) ? maximumPresetShotTimeValue : 0;
            found = infoValues.FirstOrDefault(i => i.Key == MinimumPresetShotSpeedKey);
            result.MinimumSpeed = int.TryParse(found.Value, out var minimumPresetShotSpeedValue) ? minimumPresetShotSpeedValue : 0;
            found = infoValues.FirstOrDefault(i => i.Key == MaximumPresetShotSpeedKey);
            result.MaximumSpeed = int.TryParse(found.Value, out var maximumPresetShotSpeedValue) ? maximumPresetShotSpeedValue : 0;
            return result;
        }

        public override bool ContainsFocusTrackingKey(Dictionary<string, string> infoValues)
        {
            return infoValues.Any(i => i.Key == FocusTrackingKey);
        }

        /// <summary>
        /// Same missing-key behaviour as ExtractPresetMoveStatusFromInfo: a null Value reaches the
        /// converter.
        /// </summary>
        public override bool ExtractFocusTrackingFromInfo(Dictionary<string, string> infoValues)
        {
            var value = infoValues.SingleOrDefault(i => i.Key == FocusTrackingKey);
            return ConvertStringToFocusTracking(value.Value);
        }

        public override bool ContainsTraceListKey(Dictionary<string, string> infoValues)
        {
            foreach (var item in infoValues)
            {
                // True if any key matches the trace name, record or time pattern.
                if (Regex.IsMatch(item.Key, TraceNameKey) || Regex.IsMatch(item.Key, TraceRecordKey) || Regex.IsMatch(item.Key, TraceTimeKey))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Merges name, record and time keys into one TraceActionInfo per trace number and sets the
        /// changed flag for each field seen. Trace numbers appear in the list in the order they are
        /// first met while enumerating the dictionary. Example: "_1_name"=A, then "_1_rec"=x. The
        /// first adds {Number 1, Name A, IsNameChanged}. The second replaces that entry with {Name
        /// A, IsRecord from x, IsNameChanged, IsRecordChanged}.
        /// </summary>
        public override List<TraceActionInfo> ExtractTraceListFromInfo(Dictionary<string, string> infoValues)
        {
            var results = new List<TraceActionInfo>();
            foreach (var item in infoValues)
            {
                // The patterns are tested name, then record, then time, so a key matching several
                // is handled only by the first branch that matches.
                if (Regex.IsMatch(item.Key, TraceNameKey))
                {
                    // Regex.Match takes the first run of digits, so the trace number must be the
                    // first digits in the key.
                    var traceNumber = int.Parse(Regex.Match(item.Key, @"\d+").Value); // _1_name のような文字列からトレース番号を取り出し
                    if (results.Any(x => x.Number == traceNumber))
                    {
                        // The existing entry is not modified; it is replaced by a new instance
                        // that carries over every other field and its changed flag.
                        results = results.Select(t => t.Number == traceNumber ? new TraceActionInfo
                        {
                            Number = t.Number,
                            Name = item.Value,
                            Time = t.Time,
                            IsRecord = t.IsRecord,
                            IsNameChanged = true,
                            IsRecordChanged = t.IsRecordChanged,
                            IsTimeChanged = t.IsTimeChanged
                        } : t).ToList();
                    }
                    else
                    {
                        results.Add(new TraceActionInfo
                        {
                            Number = traceNumber,
                            Name = item.Value,
                            IsNameChanged = true
                        });
                    }
                }
                else if (Regex.IsMatch(item.Key, TraceRecordKey))
                {
                    var traceNumber = int.Parse(Regex.Match(item.Key, @"\d+").Value); // _1_rec のような文字列からトレース番号を取り出し
                    if (results.Any(x => x.Number == traceNumber))
                    {
                        results = results.Select(t => t.Number == traceNumber ? new TraceActionInfo
                        {
                            Number = t.Number,
                            Name = t.Name,
                            Time = t.Time,
                            IsRecord = ConvertStringToIsRecord(item.Value),
                            IsRecordChanged = true,
                            IsNameChanged = t.IsNameChanged,
                            IsTimeChanged = t.IsTimeChanged
                        } : t).ToList();
                    }
                    else
                    {
                        results.Add(new TraceActionInfo
                        {
                            Number = traceNumber,
                            IsRecord = ConvertStringToIsRecord(item.Value),
                            IsRecordChanged = true,
                        });
                    }
                }
                else if (Regex.IsMatch(item.Key, TraceTimeKey))
                {
                    var traceNumber = int.Parse(Regex.Match(item.Key, @"\d+").Value); // 時間キーの文字列からトレース番号を取り出し
                    if (results.Any(x => x.Number == traceNumber))
                    {
                        results = results.Select(t => t.Number == traceNumber ? new TraceActionInfo
                        {
                            Number = t.Number,
                            Name = t.Name,
                            Time = int.Parse(item.Value),
                            IsRecord = t.IsRecord,
                            IsTimeChanged = true,
                            IsNameChanged = t.IsNameChanged,
                            IsRecordChanged = t.IsRecordChanged
                        } : t).ToList();
                    }
                    else
                    {
                        results.Add(new TraceActionInfo
                        {
                            Number = traceNumber,
                            Time = int.Parse(item.Value),
                            IsTimeChanged = true,
                        });
                    }
                }
            }
            return results;
        }

        public override bool ContainsTraceStateKey(Dictionary<string, string> infoValues)
        {
            foreach (var item in infoValues)
            {
                if (item.Key == TraceStateKey)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A missing key passes a null Value to ConvertStringToTraceState.
        /// </summary>
        public override TraceState ExtractTraceState(Dictionary<string, string> infoValues)
        {
            var value = infoValues.SingleOrDefault(i => i.Key == TraceStateKey);
            return ConvertStringToTraceState(value.Value);
        }

        public override bool ContainstTraceLastControledNumberKey(Dictionary<string, string> infoValues)
        {
            foreach (var item in infoValues)
            {
                if (item.Key == LastControledTraceNumberKey)
                {
                    return true;
                }
            }
            return false;
        }

        public override int ExtractTraceLastControledNumber(Dictionary<string, string> infoValues)
        {
            // int.Parse throws when the key is missing, because the null Value of the default pair
            // is parsed. Check ContainstTraceLastControledNumberKey first.
            return int.Parse(infoValues.SingleOrDefault(i => i.Key == LastControledTraceNumberKey).Value);
        }

        public override bool ContainsPresetListKey(Dictionary<string, string> infoValues)
        {
            foreach (var item in infoValues)
            {
                // IsPresetRelatedKey decides which keys belong to presets; the same test selects
                // the keys that ExtractPresetListFromInfo processes.
                if (IsPresetRelatedKey(item.Key))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one PresetActionInfo per preset number and updates it in place as each related
        /// key for that number is met. Each key sets one field plus the changed flag of its group.
        /// For example, a name key and a PTFZ key for preset 1, with values X and "enabled", give
        /// one entry: PresetName X, DoesPtzSetting true, and IsNameChanged and IsPtfzSettingChanged
        /// both set.
        /// </summary>
        public override List<PresetActionInfo> ExtractPresetListFromInfo(Dictionary<string, string> infoValues)
        {
            // Only the exact string "enabled" maps to true; "disabled", an empty string or any
            // other value maps to false.
            bool ToBoolean(string protocol)
            {
                // 対応しているのはenableだけ。未来に値が増えても全部falseに入れるため!=に変更しない。
                return protocol == "enabled";
            }

            var results = new List<PresetActionInfo>();
            // cameracontrollerだと各プリセットを操作できるハンドルがメモリ上に同値を保持するが、webviewだとポーリングのたびにインスタンスを生成する必要がある。コレクション内の同インスタンスを再利用する。
            foreach (var item in infoValues)
            {
                if (IsPresetRelatedKey(item.Key))
                {
                    var presetNumber = int.Parse(Regex.Match(item.Key, @"\d+").Value); // preset_name_1 のような文字列からプリセット番号を取り出し

                    PresetActionInfo preset;
                    // At most one entry exists per number, because entries are only added when
                    // none is found, so Single cannot fail here.
                    if (results.Any(x => x.PresetNumber == presetNumber))
                    {
                        preset = results.Single(x => x.PresetNumber == presetNumber);
                    }
                    else
                    {
                        preset = new PresetActionInfo { PresetNumber = presetNumber };
                        results.Add(preset);
                    }

                    // Patterns are tested in this order and the first match wins. A related key
                    // that matches none of them still creates an entry holding only its
                    // PresetNumber.
                    if (Regex.IsMatch(item.Key, PresetNameKey))
                    {
                        preset.IsNameChanged = true;
                        preset.PresetName = item.Value;
                    }
                    else if (Regex.IsMatch(item.Key, PresetPtfzKey))
                    {
                        preset.IsPtfzSettingChanged = true;
                        preset.DoesPtzSetting = ToBoolean(item.Value);
                    }
                    else if (Regex.IsMatch(item.Key, PresetFocusKey))
                    {
                        preset.IsPtfzSettingChanged = true;
                        preset.DoesFocusSetting = ToBoolean(item.Value);
                    }
                    else if (Regex.IsMatch(item.Key, PresetExpKey))
                    {
                        preset.IsCameraSettingChanged = true;
                        preset.DoesExpSetting = ToBoolean(item.Value);
                    }
                    else if (Regex.IsMatch(item.Key, PresetWbKey))
                    {
                        preset.IsCameraSettingChanged = true;
                        preset.DoesWbSetting = ToBoolean(item.Value);
                    }
                    else if (Regex.IsMatch(item.Key, PresetIsKey))
                    {
                        preset.IsCameraSettingChanged = true;
                        preset.DoesIsSetting = ToBoolean(item.Value);
                    }
                    else if (Regex.IsMatch(item.Key, PresetCpKey))
                    {
                        preset.IsCameraSettingChanged = true;
                        preset.DoesCpSetting = ToBoolean(item.Value);
                    }
                    else if (Regex.IsMatch(item.Key, PresetPtzSpeedKey))
                    {
                        preset.IsPtfzSpeedChanged = true;
                        preset.PtzSpeed = item.Value;
                    }
                    else if (Regex.IsMatch(item.Key, PresetLensCorrectionKey))
                    {
                        // CanSetLensCorrect becomes true only when a lens-correction key for this
                        // preset is present; it is never reset to false here.
                        preset.CanSetLensCorrect = true;
                        preset.IsCameraSettingChanged = true;
                        preset.DoesLensCorrection = ToBoolean(item.Value);
                    }
                    else if (Regex.IsMatch(item.Key, PresetContentKey))
                    {
                        // Content registration has its own changed flag, kept separate from the
                        // camera-setting group.
                        preset.IsContentSettingChanged = true;
                        preset.DoesRegistered = ToBoolean(item.Value);
                    }
                }
            }
            return results;

        }

        public override bool ContainsPresetLastControledNumberKey(Dictionary<string, string> infoValues)
        {
            foreach (var item in infoValues)
            {
                if (item.Key == LastControledPresetNumberKey)
                {
                    return true;
                }
            }
            return false;
        }

        public override int ExtractPresetLastControledNumber(Dictionary<string, string> infoValues)
        {
            // Like the trace version, a missing key makes int.Parse throw, so check
            // ContainsPresetLastControledNumberKey first.
            return int.Parse(infoValues.SingleOrDefault(i => i.Key == LastControledPresetNumberKey).Value);
        }
    }
}
