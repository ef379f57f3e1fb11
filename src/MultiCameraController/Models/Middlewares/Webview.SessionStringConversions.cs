/*
 * Handles the session and text-conversion side of a camera control protocol carried over HTTP.
 * Requests are built as Query objects with a command and parameter map, then sent through
 * Http.Fetch or ExecuteCommand. Replies come back as lines of key/value text, which are parsed
 * into dictionaries before single values are read from them. A one-off session can be opened only
 * to read its control authority and then closed straight away. The remaining helpers map protocol
 * strings to state enums and back, and scale slider or joystick input to the speed values the
 * camera takes.
 */
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.OSD;
using static MultiCameraController.Models.States.Standby;
using static MultiCameraController.Models.States.WhiteBalance;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
namespace MultiCameraController.Models.Middlewares
{
    public partial class Webview : CameraProtocol
    {
        /// <summary>
        /// Opens a session, reads whether control is granted, then closes that same session at
        /// once, so the caller gets the outcome without keeping a session id. The session values
        /// are parsed only when the fetch succeeds and every status header equals "0". All is also
        /// true for an empty header sequence, so a reply with no such header is parsed too.
        /// IsControlEnabled stays at its default unless the reply carries the control-authority
        /// key. FetchResult is always set, even on failure, so callers can inspect the raw outcome.
        /// </summary>
        private async Task<OpenResult> OpenSessionWithoutSavingSession(bool isVideoless = false)
        {
            OpenResult currentResult = new OpenResult();

            HttpCommunication.FetchResult fr;
            if (isVideoless)
            {
                // A videoless open asks for no video stream and is otherwise the same request.
                fr = await SendVideolessOpenCgi(IsGuest);
            }
            else
            {
                fr = await SendOpenCgi(IsGuest);
            }
            if (fr.IsSuccess)
            {
                var headers = fr.GetHeaders("Livescope-Status");
                if (headers.All(s => s == "0"))
                {
                    // Each line is split at every ":=" or "==", and only the first two pieces are
                    // kept as key and value. ToDictionary throws if the reply repeats a key.
                    string[] lines = SplitLine(await fr.GetString());
                    Dictionary<string, string> dictionary = lines.Select(l =>
                        {
                            string[] kvs = l.Split(new string[] { ":=", "==" }, StringSplitOptions.None);
                            return new KeyValuePair<string, string>(kvs[0], kvs[1]);
                        })
                        .ToDictionary(
                            kv => kv.Key,
                            kv => kv.Value
                            );
                    if (dictionary.TryGetValue("s.authority.control", out string? controlValue))
                    {
                        currentResult.IsControlEnabled = controlValue == "enabled";
                    }
                    if (dictionary.TryGetValue("s", out string? sessionId))
                    {
                        // The session id "s" is used only to close the session just opened.
                        // Without this call the probe would leave a session open on the camera.
                        await SendCloseCgi(sessionId);
                    }
                }
            }
            currentResult.FetchResult = fr;
            return currentResult;
        }

        /// <summary>
        /// Sends the open command. A guest asks for priority "0" and any other user asks for "40",
        /// so the camera can rank competing sessions.
        /// </summary>
        private async Task<HttpCommunication.FetchResult> SendOpenCgi(bool isGuest)
        {
            return await Http.Fetch(ToUrlString(new Query
            {
                Command = "open",
                Parameters = new Dictionary<string, string>()
                {
                    { "s.priority", isGuest ? "0" : "40" }
                }
            }, WvHttpProtocol));
        }

        /// <summary>
        /// Same open request as SendOpenCgi, plus "v" set to "null" so that no video stream is
        /// requested.
        /// </summary>
        private async Task<HttpCommunication.FetchResult> SendVideolessOpenCgi(bool isGuest)
        {
            return await Http.Fetch(ToUrlString(new Query
            {
                Command = "open",
                Parameters = new Dictionary<string, string>()
                {
                    { "v", "null" },
                    { "s.priority", isGuest ? "0" : "40" }
                }
            }, WvHttpProtocol));
        }

        private async Task<HttpCommunication.FetchResult> TryFetchSettingWebApp()
        {
            return await Http.Fetch(ToSettingWebAppUrlString());
        }

        /// <summary>
        /// Ends the session named by sessionId with the close command.
        /// </summary>
        private async Task<HttpCommunication.FetchResult> SendCloseCgi(string sessionId)
        {
            return await Http.Fetch(ToUrlString(new Query
            {
                Command = "close",
                Parameters = new Dictionary<string, string>()
                {
                    { "s", sessionId }
                }
            }, WvHttpProtocol));
        }

        /// <summary>
        /// Asks for item "s" with the info command and parses the reply through LineToPair, which
        /// also accepts "=" and bare keys. The dictionary is built even when the fetch fails, so
        /// callers must check the success flag before trusting it.
        /// </summary>
        private async Task<(bool success, Dictionary<string, string> dictionary)> SendInfoWithoutSessionId()
        {
            HttpCommunication.FetchResult infoResult = await ExecuteCommand(new Query
            {
                Command = "info",
                Parameters = new Dictionary<string, string>()
                {
                    { "item", "s" }
                }
            });
            string[] lines = SplitLine(await infoResult.GetString());
            Dictionary<string, string> dictionary = lines.Select(LineToPair)
                .ToDictionary(
                    kv => kv.Key,
                    kv => kv.Value
                    );
            return (infoResult.IsSuccess, dictionary);
        }

        /// <summary>
        /// Gives every entry the same X and Y sources and copies only the pan, tilt and zoom bases
        /// from each position. Keys are carried over unchanged, so the result has exactly the keys
        /// of the input.
        /// </summary>
        private Dictionary<string, PixelInput> ConvertPtzPositionBaseToPixelInput(string xSrc, string ySrc, Dictionary<string, PtzPositionBase> ptzBaseDictionary)
        {
            Dictionary<string, PixelInput> pixelInputDictionary = new Dictionary<string, PixelInput>();
            foreach (var item in ptzBaseDictionary)
            {
                pixelInputDictionary.Add(item.Key, new PixelInput
                {
                    XSource = xSrc,
                    YSource = ySrc,
                    PanBase = item.Value.PanBase,
                    TiltBase = item.Value.TiltBase,
                    ZoomBase = item.Value.ZoomBase
                });
            }
            return pixelInputDictionary;
        }

        /// <summary>
        /// True when the info reply contains the MAC address key. Callers use this to tell whether
        /// the reply came from the expected kind of device.
        /// </summary>
        private bool DoesConnectTargetCamera(Dictionary<string, string> infoValues)
        {
            return infoValues.Keys.Contains(MacAddressKey);
        }

        /// <summary>
        /// Returns an empty string when the key is missing, so callers never get a
        /// KeyNotFoundException.
        /// </summary>
        private string ExtractMacAddressFromInfo(Dictionary<string, string> infoValues)
        {
            if (!infoValues.Keys.Contains(MacAddressKey))
            {
                return string.Empty;
            }
            return infoValues[MacAddressKey];
        }

        /// <summary>
        /// Looks up FirmwareVersionLey and returns an empty string when it is absent.
        /// </summary>
        private string ExtractFirmVersionFromInfo(Dictionary<string, string> infoValues)
        {
            if (!infoValues.Keys.Contains(FirmwareVersionLey))
            {
                return string.Empty;
            }
            return infoValues[FirmwareVersionLey];
        }

        /// <summary>
        /// Strips a fixed vendor prefix followed by a space from the model name, so callers get
        /// only the bare model. A missing key gives an empty string.
        /// </summary>
        private string ExtractModelNameFromInfo(Dictionary<string, string> infoValues)
        {
            if (!infoValues.Keys.Contains(ModelNameKey))
            {
                return string.Empty;
            }
            return infoValues[ModelNameKey].Replace("Canon ", string.Empty);
        }

        /// <summary>
        /// Splits a reply line at whichever separator occurs first in it, found by taking the split
        /// with the shortest key. A line with no separator becomes a key with an empty value.
        /// </summary>
        private KeyValuePair<string, string> LineToPair(string line)
        {
            if (line.IndexOf("==") == -1 && line.IndexOf(":=") == -1 && line.IndexOf("=") == -1)
            {
                return new KeyValuePair<string, string>(line, string.Empty);
            }

            // Example "a:=b": kv1 has key "a" (length 1), kv3 has key "a:" (length 2), and kv2 has
            // the whole line as key, so kv1 wins.
            var kv1 = SplitStringFirstSeparator(line, ":=");
            var kv2 = SplitStringFirstSeparator(line, "==");
            var kv3 = SplitStringFirstSeparator(line, "=");
            if (kv1.Key.Length < kv3.Key.Length)
            {
                return kv1;
            }
            // Example "a==b": kv2 and kv3 both have key "a", so the tie falls to kv2, giving value
            // "b" rather than "=b". Example "a=b": kv1 and kv2 keep the whole line as key, so kv3
            // wins with key "a".
            if (kv3.Key.Length < kv2.Key.Length)
            {
                return kv3;
            }
            return kv2;
        }

        /// <summary>
        /// Splits at the first occurrence only, so the value may itself contain the separator. If
        /// the separator is absent, the whole input is the key and the value is empty; LineToPair
        /// relies on this long key to rank the splits.
        /// </summary>
        private KeyValuePair<string, string> SplitStringFirstSeparator(string input, string separator)
        {
            if (input.IndexOf(separator) != -1)
            {
                return new KeyValuePair<string, string>(
                input.Substring(0, input.IndexOf(separator)),
                input.Substring(input.IndexOf(separator) + separator.Length, input.Length - (input.IndexOf(separator) + separator.Length))
                );
            }
            return new KeyValuePair<string, string>(input, string.Empty);
        }

        /// <summary>
        /// Reads one byte at a time until a line feed, the end of the stream, or the length limit.
        /// Carriage returns are dropped, so CRLF and LF endings give the same text.
        /// </summary>
        private async Task<string> ReadLineAsync(Stream stream, CancellationToken token, int contentLength = -1)
        {
            if (stream != null)
            {
                ArrayList readLineArray = new ArrayList();
                byte[] readData = new byte[1];
                Encoding utf8Enc = Encoding.GetEncoding("utf-8");
                int count;
                // The loop reads into a one-byte buffer, so a stream that hits its end returns 0
                // and stops the loop before any byte is checked.
                while ((count = await stream.ReadAsync(readData.AsMemory(0, 1), token)) != 0 && readData[0] != 0x0a)
                {
                    if (readData[0] != 0x0d)
                    {
                        readLineArray.Add(readData[0]);
                    }
                    // When contentLength is given, reading stops once the kept bytes reach
                    // contentLength minus one. For example, a limit of 5 stops after 4 kept bytes.
                    // A value of -1 turns the limit off.
                    if (contentLength != -1 && readLineArray.Count + 1 == contentLength)
                    {
                        break;
                    }
                }
                // Reaching the end of the stream throws, even if part of a line was already read.
                // A line with zero or one kept byte comes back as an empty string.
                if (count == 0)
                {
                    throw new Exception("end of stream.");
                }
                else if (readLineArray.Count > 1)
                {
                    return utf8Enc.GetString((byte[])readLineArray.ToArray(typeof(byte)));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the image request from the current _session, so a session must be open first. The
        /// "sec" parameter takes R.Next() as text on each call.
        /// </summary>
        private Query CreateImageQuery()
        {
            return new Query
            {
                Command = "image",
                Parameters = new Dictionary<string, string>
                {
                    { "s", _session },
                    { "sec", R.Next().ToString() }
                }
            };
        }

        /// <summary>
        /// Maps slider positions 1 to 16 onto pan/tilt speed. Position 1 gives MinimumPanSpeed, 16
        /// gives 5000, and the rest are scaled linearly and rounded down. Example: position 4 gives
        /// floor(5000*3/15) = 1000, and position 8 gives floor(5000*7/15) = 2333.
        /// </summary>
        private string GetPtSpeedValue(int sliderValue)
        {
            int maxSpeed = 5000;
            if (sliderValue == 1)
            {
                return MinimumPanSpeed.ToString();
            }
            else if (sliderValue == 16)
            {
                return maxSpeed.ToString();
            }
            return Math.Floor((double)maxSpeed * (sliderValue - 1) / 15).ToString();
        }

        /// <summary>
        /// Combines joystick deflection (full scale 26214) and slider position (full scale 65535)
        /// into one speed, clamped to [minSpeed, maxSpeed]. The products and divisions run in
        /// integer arithmetic before being stored as doubles, so fractions are cut off at each
        /// step.
        /// </summary>
        private string GetAnalogInputPtzSpeedValue(int joystickValue, int sliderValue, int maxSpeed, int minSpeed)
        {
            // Any maxSpeed other than MaximumZoomSpeed is replaced by 5000, so only the zoom limit
            // passes through as given.
            if (maxSpeed != MaximumZoomSpeed)
            {
                maxSpeed = 5000;
            }
            double num = minSpeed + (maxSpeed - minSpeed) * joystickValue / 26214;
            double dt = (maxSpeed - minSpeed) * sliderValue / 65535;
            // A lower slider pulls the whole range down. With min 0 and max 5000: joystick 26214
            // and slider 65535 give 5000 - 0 = 5000. Joystick 13107 with the same slider gives
            // 2500. Slider 0 gives 5000 - 5000 = 0 at full joystick.
            num -= maxSpeed - minSpeed - dt;

            // Clamping keeps the result in range when the slider offset pushes it below minSpeed.
            if (num < minSpeed)
            {
                num = minSpeed;
            }
            else if (num > maxSpeed)
            {
                num = maxSpeed;
            }
            return Math.Floor(num).ToString();
        }

        /// <summary>
        /// Turns the focus-guide output on for the current _session, which must already be open.
        /// </summary>
        private Query CreateFocusGuideOnQuery()
        {
            return new Query
            {
                Command = "configuration",
                Parameters = new Dictionary<string, string>
                {
                    { AssistFocusGuideOutputOneKey, "on" },
                    { "s", _session }
                }
            };
        }

        #region Value 

        /// <summary>
        /// Only "1" means moving. Null or any other text reads as not moving.
        /// </summary>
        private bool ConvertStringToPresetMoving(string? input)
        {
            return input?.ToLower() switch
            {
                "0" => false,
                "1" => true,
                _ => false
            };
        }

        /// <summary>
        /// Case is ignored, and null or unknown text reads as off.
        /// </summary>
        private bool ConvertStringToFocusTracking(string? input)
        {
            return input?.ToLower() switch
            {
                "off" => false,
                "on" => true,
                _ => false
            };
        }

        /// <summary>
        /// Unknown or null text falls back to Preview rather than failing.
        /// </summary>
        private TallyLampState ConvertStringToTallyLampModeState(string? input)
        {
            return input?.ToLower() switch
            {
                "preview" => TallyLampState.Preview,
                "program" => TallyLampState.Program,
                "preview_program" => TallyLampState.PreviewProgram,
                _ => TallyLampState.Preview
            };
        }

        private bool ConvertStringToTallyLampState(string? input)
        {
            return input?.ToLower() switch
            {
                "off" => false,
                "on" => true,
                _ => false
            };
        }

        /// <summary>
        /// Null or unrecognised text maps to Unconnected, so a missing value reads as no
        /// connection.
        /// </summary>
        private Status ConvertStringToStandbyStatus(string? input)
        {
            return input?.ToLower() switch
            {
                "idle" => Status.Idle,
                "switch_standby" => Status.SwitchStandby,
                "standby" => Status.Standby,
                "switch_idle" => Status.SwitchIdle,
                _ => Status.Unconnected
            };
        }

        /// <summary>
        /// Returns null for unknown or null text, so callers can leave the current mode unchanged
        /// rather than take a wrong one.
        /// </summary>
        private WhiteBalanceMode? ConvertStringToWhiteBalanceMode(string? input)
        {
            return input?.ToLower() switch
            {
                "auto" => WhiteBalanceMode.Auto,
                "daylight" => WhiteBalanceMode.DayLight,
                "kelvin" => WhiteBalanceMode.Kelvin,
                "manual" => WhiteBalanceMode.Manual,
                "tungsten" => WhiteBalanceMode.Tungsten,
                "wb_a" => WhiteBalanceMode.SetA,
                "wb_b" => WhiteBalanceMode.SetB,
                _ => null
            };
        }

        /// <summary>
        /// The input must not be null, because ToLower is called without a null check. Anything
        /// other than "auto" counts as Manual.
        /// </summary>
        private Focus.Mode ConvertStringToFocusMode(string input)
        {
            return input.ToLower() switch
            {
                "auto" => Focus.Mode.Auto,
                "manual" => Focus.Mode.Manual,
                _ => Focus.Mode.Manual,
            };
        }

        /// <summary>
        /// Unknown or null text is read as Idle.
        /// </summary>
        private TraceState ConvertStringToTraceState(string? input)
        {
            return input?.ToLower() switch
            {
                "idle" => TraceState.Idle,
                "playing" => TraceState.Playing,
                "prepared" => TraceState.Prepared,
                "preparing" => TraceState.Preparing,
                "recording" => TraceState.Recording,
                _ => TraceState.Idle,
            };
        }

        private bool ConvertStringToIsRecord(string? input)
        {
            return input?.ToLower() switch
            {
                "on" => true,
                "off" => false,
                _ => false
            };
        }

        /// <summary>
        /// Menu types are sent as the digits "0" to "3". Other text gives null.
        /// </summary>
        private MenuType? ConvertStringToOSDMenuType(string? input)
        {
            return input?.ToLower() switch
            {
                "0" => MenuType.None,
                "1" => MenuType.Menu,
                "2" => MenuType.CustomPicture,
                "3" => MenuType.Func,
                _ => null
            };
        }

        private OnScreen? ConvertStringToOSD(string? input)
        {
            return input?.ToLower() switch
            {
                "off" => OnScreen.Off,
                "on" => OnScreen.On,
                _ => null
            };
        }

        /// <summary>
        /// Parses "WIDTHxHEIGHT:RATE:SCAN", with the frame rate given in thousandths. Example:
        /// "1920x1080:59940:p" gives 1920x1080 at 59.94, Progressive. Any part that fails to parse
        /// gives null rather than a partial result.
        /// </summary>
        private OutputInformation? ConvertStringToOutputInformation(string input)
        {
            string[] split = input.Split(":");
            if (split.Length != 3)
            {
                return null;
            }
            OutputInformation currentInfo = new OutputInformation();
            string[] resolution = split[0].Split("x");
            if (resolution.Length == 2
                && int.TryParse(resolution[0], out int width)
                && int.TryParse(resolution[1], out int height)
                && int.TryParse(split[1], out int frameRate)
                && ConvertStringToScanningMethod(split[2]) != null)
            {
                currentInfo.Resolution = new System.Windows.Size(width, height);
                currentInfo.FrameRate = frameRate / 1000.0;
                // Value is safe to read here because the condition above already rejected a null
                // scanning method.
                currentInfo.ScanningMethod = ConvertStringToScanningMethod(split[2]).Value;
                return currentInfo;
            }
            return null;
        }

        private ScanningMethod? ConvertStringToScanningMethod(string input)
        {
            return input.ToLower() switch
            {
                "p" => ScanningMethod.Progressive,
                "i" => ScanningMethod.Interlace,
                _ => null
            };
        }

        /// <summary>
        /// Input must not be null. Any status other than the two known ones maps to None.
        /// </summary>
        private MediaStatus ConvertStringToMediaStatus(string input)
        {
            return input.ToLower() switch
            {
                "recordable" => MediaStatus.Recordable,
                "unrecordable" => MediaStatus.Unrecordable,
                _ => MediaStatus.None
            };
        }

        /// <summary>
        /// "rec_wait" maps to RecordingInterval, and unknown text falls back to Idle.
        /// </summary>
        private MediaRecordingStatus ConvertStringToMediaRedordingStatus(string input)
        {
            return input.ToLower() switch
            {
                "rec" => MediaRecordingStatus.Recording,
                "rec_wait" => MediaRecordingStatus.RecordingInterval,
                "idle" => MediaRecordingStatus.Idle,
                _ => MediaRecordingStatus.Idle
            };
        }

        private MediaRecordingContinuousStatus ConvertStringToMediaRedordingContinuousStatus(string input)
        {
            return input.ToLower() switch
            {
                "idle" => MediaRecordingContinuousStatus.Idle,
                "rec" => MediaRecordingContinuousStatus.Recording,
                _ => MediaRecordingContinuousStatus.Idle
            };
        }

        /// <summary>
        /// Unknown modes fall back to Normal.
        /// </summary>
        private MediaRecordingMode ConvertStringToMediaRedordingMode(string input)
        {
            return input.ToLower() switch
            {
                "normal" => MediaRecordingMode.Normal,
                "interval" => MediaRecordingMode.Interval,
                "slowfastmotion" => MediaRecordingMode.SlowFastMotion,
                "pre" => MediaRecordingMode.Pre,
                "slowfastmotion_audio" => MediaRecordingMode.SlowFastMotion_Audio,
                "frame" => MediaRecordingMode.Frame,
                "continuous" => MediaRecordingMode.Continuous,
                _ => MediaRecordingMode.Normal,
            };
        }

        private MediaRecordingCommand ConvertStringToMediaRedordingCommand(string input)
        {
            return input.ToLower() switch
            {
                "off" => MediaRecordingCommand.Off,
                "on" => MediaRecordingCommand.On,
                _ => MediaRecordingCommand.Off
            };
        }

        private MediaRecordingFunctionProxy ConvertStringToMediaRecordingFunctionProxy(string input)
        {
            return input.ToLower() switch
            {
                "off" => MediaRecordingFunctionProxy.Off,
                "on" => MediaRecordingFunctionProxy.On,
                _ => MediaRecordingFunctionProxy.Off
            };
        }

        private MediaRecordingFunctionSub ConvertStringToMediaRecordingFunctionSub(string input)
        {
            return input.ToLower() switch
            {
                "off" => MediaRecordingFunctionSub.Off,
                "on" => MediaRecordingFunctionSub.On,
                _ => MediaRecordingFunctionSub.Off
            };
        }

        private MediaRecordingFunctionAudio ConvertStringToMediaRecordingFunctionAudio(string input)
        {
            return input.ToLower() switch
            {
                "off" => MediaRecordingFunctionAudio.Off,
                "on" => MediaRecordingFunctionAudio.On,
                _ => MediaRecordingFunctionAudio.Off
            };
        }

        private MediaRecordingFunctionChunk ConvertStringToMediaRecordingFunctionChunk(string input)
        {
            return input.ToLower() switch
            {
                "off" => MediaRecordingFunctionChunk.Off,
                "on" => MediaRecordingFunctionChunk.On,
                _ => MediaRecordingFunctionChunk.Off
            };
        }

        /// <summary>
        /// Inverse of ConvertStringToOSDMenuType. An undefined enum value is sent as "0", meaning
        /// no menu.
        /// </summary>
        private string ConvertOSDMenuTypeToString(MenuType input)
        {
            return input switch
            {
                MenuType.None => "0",
                MenuType.Menu => "1",
                MenuType.CustomPicture => "2",
                MenuType.Func => "3",
                _ => "0"
            };
        }

        private string ConvertOSDToString(OnScreen input)
        {
            return input switch
            {
                OnScreen.Off => "off",
                OnScreen.On => "on",
                _ => "off"
            };
        }

        /// <summary>
        /// An undefined command gives an empty string, not one of the named directions.
        /// </summary>
        private string ConvertOSDCommandToString(OSDCommand input)
        {
            return input switch
            {
                OSDCommand.Up => "up",
                OSDCommand.Down => "down",
                OSDCommand.Left => "left",
                OSDCommand.Right => "right",
                OSDCommand.Enter => "enter",
                OSDCommand.Cancel => "cancel",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Unlike ConvertStringToRecordingCommand, unknown or null text gives null here instead of
        /// Off.
        /// </summary>
        private RecState? ConvertStringToRecState(string? input)
        {
            return input?.ToLower() switch
            {
                "on" => RecState.On,
                "off" => RecState.Off,
                _ => null
            };
        }

        private MediaRecordingCommand ConvertStringToRecordingCommand(string? input)
        {
            return input?.ToLower() switch
            {
                "on" => MediaRecordingCommand.On,
                "off" => MediaRecordingCommand.Off,
                _ => MediaRecordingCommand.Off
            };
        }

        /// <summary>
        /// An undefined enum value gives an empty string instead of "off".
        /// </summary>
        private string ConvertRecordingCommandToString(MediaRecordingCommand input)
        {
            return input switch
            {
                MediaRecordingCommand.Off => "off",
                MediaRecordingCommand.On => "on",
                _ => string.Empty
            };
        }

        private CustomPictureProtectMode ConvertStringToCustomPictureProtectMode(string input)
        {
            return input.ToLower() switch
            {
                "off" => CustomPictureProtectMode.Off,
                "on" => CustomPictureProtectMode.On,
                _ => CustomPictureProtectMode.Off,
            };
        }

        /// <summary>
        /// Unknown gamma names map to None rather than failing.
        /// </summary>
        private Gamma ConvertStringToGamma(string input)
        {
            return input.ToLower() switch
            {
                "clog2" => Gamma.CanonLog2,
                "clog3" => Gamma.CanonLog3,
                "pq" => Gamma.PQ,
                "hlg" => Gamma.HLG,
                "widedr" => Gamma.WideDR,
                "normal" => Gamma.Normal,
                "standard" => Gamma.Standard,
                "normal1" => Gamma.Normal1,
                "normal2" => Gamma.Normal2,
                "normal3" => Gamma.Normal3,
                "normal4" => Gamma.Normal4,
                "canon709" => Gamma.Canon709,
                _ => Gamma.None
            };
        }

        /// <summary>
        /// Both the plain and the "gamut_" spelling of each standard map to the same colour space.
        /// </summary>
        private ColorSpace ConvertStringToColorSpace(string input)
        {
            return input.ToLower() switch
            {
                "bt709" => ColorSpace.BT709,
                "gamut_bt709" => ColorSpace.BT709,
                "bt2020" => ColorSpace.BT2020,
                "gamut_bt2020" => ColorSpace.BT2020,
                "cgamut" => ColorSpace.CinemaGamut,
                _ => ColorSpace.None
            };
        }

        private string ConvertCustomPictureProtectModeToString(CustomPictureProtectMode input)
        {
            return input switch
            {
                CustomPictureProtectMode.Off => "off",
                CustomPictureProtectMode.On => "on",
                _ => string.Empty
            };
        }

        /// <summary>
        /// Returns null for null or unknown text, so an absent lock state stays distinguishable
        /// from Off.
        /// </summary>
        private AWBLock? ConvertStringToAWBLock(string? input)
        {
            return input?.ToLower() switch
            {
                "off" => AWBLock.Off,
                "on" => AWBLock.On,
                _ => null
            };
        }

        private string ConvertAWBLockToString(AWBLock input)
        {
            return input switch
            {
                AWBLock.Off => "off",
                AWBLock.On => "on",
                _ => string.Empty
            };
        }

        #endregion
    }
}
