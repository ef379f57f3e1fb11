/*
 * Implements the Webview camera protocol's read-side requests: each method builds a Query with a
 * command and parameters, turns it into a URL with ToUrlString and a protocol prefix, fetches it
 * through Http.Fetch, and converts the response into a result object or a callback. Live video is
 * parsed from a continuous response line by line, with a fallback that polls single images.
 * Metadata arrives as MessagePack. Several requests embed the shared _session value, and
 * GetInformation sets _isSupportFocusGuideOnOffMode, which IsSupportFocusGuideOnOffMode only
 * reports as true after such a call has seen the focus-guide key. The auto-track and auto-loop
 * getters deserialize JSON and URL-decode some string fields, and the remaining helpers look up
 * keys in an info dictionary.
 */
using MessagePack;
using MultiCameraController.Models.APIs.v1;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Media.Imaging;

namespace MultiCameraController.Models.Middlewares
{
    public partial class Webview : CameraProtocol
    {
        /// <summary>
        /// Streams frames until the token is cancelled or the stream ends. Every callback in this
        /// method passes false as the third argument. Each callback is posted through _context
        /// rather than invoked on the reading thread. If the streaming request fails or carries an
        /// error header, the method switches to polling single images instead.
        /// </summary>
        public override async Task FetchVideoStream(Action<bool, BitmapImage, bool> callback, CancellationToken token)
        {
            // ResponseHeadersRead is passed so the body can be read while it is still arriving,
            // because this response is a continuous sequence of frames. The "w" and "w.3.frate"
            // parameters are sent exactly as written.
            var fetchResult = await Http.Fetch(ToUrlString(new Query()
            {
                Command = "video",
                Parameters = new Dictionary<string, string>()
                {
                    { "w", "3" },
                    { "w.3.frate", "15000" }
                }
            }, WvHttpProtocol), HttpCompletionOption.ResponseHeadersRead, token);

            // A successful status alone is not enough: a response whose headers ContainErrorHeader
            // flags also takes the polling fallback.
            if (fetchResult.IsSuccess && !ContainErrorHeader(fetchResult))
            {
                try
                {
                    // The stream is disposed when the parsing task ends, whether the loop ends by
                    // cancellation, by end of stream or by an exception.
                    using (Stream stream = await fetchResult.GetStream())
                    {
                        // The parsing loop runs on a pool thread, so building the images does not
                        // occupy the caller's context. Images reach the callback only through
                        // _context.Post.
                        await Task.Run(async () =>
                        {
                            string line = string.Empty;
                            // allowContent and lenContent are a two-step state. A "Content-Length"
                            // header line arms them, and the next line read, whatever it holds,
                            // triggers reading lenContent raw bytes as one frame.
                            bool allowContent = false;
                            int lenContent = 0;
                            int size = 0;
                            int lenImage = 0;
                            byte[] imageData, streamBuffer;

                            while (!token.IsCancellationRequested)
                            {
                                // A null line means the stream has no more data, so the loop ends
                                // normally without a failure callback.
                                line = await ReadLineAsync(stream, token);
                                if (line is null)
                                {
                                    break;
                                }

                                // This header check runs before the allowContent branch, so a new
                                // Content-Length line always replaces the pending length, even if
                                // the previous frame was never read.
                                if (line.StartsWith("Content-Length: "))
                                {
                                    // For the line "Content-Length: 5120", lenContent becomes
                                    // 5120. A value that is not a number makes int.Parse throw,
                                    // which the outer catch reports as a failure callback.
                                    lenContent = int.Parse(line.Replace("Content-Length: ", string.Empty));
                                    allowContent = true;
                                    continue;
                                }

                                if (allowContent)
                                {
                                    // Each frame gets freshly allocated arrays, so one frame's
                                    // bytes are never reused for the next frame's image.
                                    imageData = new byte[lenContent];
                                    streamBuffer = new byte[lenContent];

                                    // For a zero length, no bytes are read and nothing is posted.
                                    // allowContent stays true, so later lines keep landing here
                                    // until another Content-Length line arrives.
                                    if (lenContent == 0)
                                    {
                                        imageData = null;
                                    }
                                    else
                                    {
                                        lenImage = 0;
                                        do
                                        {
                                            // Each read asks for at most the bytes still missing
                                            // and lands at the start of streamBuffer. The copy
                                            // then appends them at offset lenImage. With
                                            // lenContent 5120, a first read of 4000 bytes sets
                                            // lenImage to 4000, and the next read asks for 1120
                                            // bytes.
                                            size = await stream.ReadAsync(streamBuffer.AsMemory(0, lenContent - lenImage), token);
                                            Array.Copy(streamBuffer, 0, imageData, lenImage, size);
                                            lenImage += size;
                                        }
                                        while (size > 0 && lenImage < lenContent);
                                    }
                                    
                                    // imageData is allocated with length lenContent, so this test
                                    // passes for every non-zero length and only filters out the
                                    // null set for the zero-length case.
                                    if (imageData != null && imageData.Length == lenContent)
                                    {
                                        BitmapImage image = new BitmapImage();
                                        using (WrappingStream wrapper = new WrappingStream(new MemoryStream(imageData)))
                                        {
                                            image.BeginInit();
                                            // OnLoad makes EndInit decode the whole stream
                                            // immediately, so the wrapper can be disposed at the
                                            // end of the using block without affecting the image.
                                            image.CacheOption = BitmapCacheOption.OnLoad;
                                            image.CreateOptions = BitmapCreateOptions.None;
                                            image.StreamSource = wrapper;
                                            image.EndInit();
                                            // Freezing lets the image, created on the pool thread,
                                            // be used on the thread behind _context.
                                            image.Freeze();
                                            _context.Post(_ =>
                                            {
                                                callback.Invoke(true, image, false);
                                            }, null);
                                            // The state is reset only after a frame has been
                                            // posted, so the next frame needs its own
                                            // Content-Length line.
                                            lenContent = 0;
                                            allowContent = false;
                                        }
                                    }
                                }
                            }
                        }, token);
                    }
                }
                catch (Exception e)
                {
                    _context.Post(_ =>
                    {
                        callback.Invoke(false, null, false);
                    }, null);
                    LogManager.GetCurrentClassLogger().Info(e);
                }
            }
            else
            {
                try
                {
                    // The fallback polls CreateImageQuery images back to back with no delay. A
                    // non-success response is skipped silently, and the loop continues with the
                    // next request.
                    await Task.Run(async () =>
                    {
                        while (!token.IsCancellationRequested)
                        {
                            // No token is passed to this fetch, so cancellation is only noticed
                            // between requests.
                            var result = await Http.Fetch(ToUrlString(CreateImageQuery(), WvHttpProtocol));

                            if (result.IsSuccess)
                            {
                                BitmapImage image = new BitmapImage();
                                // The wrapper and OnLoad decoding let the response stream be
                                // released as soon as EndInit has read it.
                                using (WrappingStream wrapper = new WrappingStream(await result.GetStream()))
                                {
                                    image.BeginInit();
                                    image.CacheOption = BitmapCacheOption.OnLoad;
                                    image.CreateOptions = BitmapCreateOptions.None;
                                    image.StreamSource = wrapper;
                                    image.EndInit();
                                    image.Freeze();

                                    _context.Post(_ =>
                                    {
                                        callback.Invoke(true, image, false);
                                    }, null);
                                }
                            }
                        }
                    }, token);
                }
                catch (Exception e)
                {
                    _context.Post(_ =>
                    {
                        callback.Invoke(false, null, false);
                    }, null);
                    LogManager.GetCurrentClassLogger().Info(e);
                }
            }
        }

        /// <summary>
        /// Returns a failed result on a non-success status, on an error header, or on any exception
        /// while parsing. Each combination's Fno is divided by _irisCorrection and its Nd by
        /// _ndCorrection before it is stored.
        /// </summary>
        public override async Task<ModelSpecificResult> FetchModelSpecific()
        {
            var result = await Http.Fetch(ToUrlString(new Query()
            {
                Command = "model-specific",
                Parameters = null
            }, WvHttpProtocol));

            if (result.IsSuccess && !ContainErrorHeader(result))
            {
                ModelSpecificResult r = new ModelSpecificResult(true);
                try
                {
                    // If the body is the JSON literal null, values is null, and the next line
                    // throws. The catch then turns that into a failed result.
                    var values = JsonSerializer.Deserialize<WebviewModelSpecific>(await result.GetString());

                    // Each section is optional: a missing combination table or mode list leaves
                    // that property of r unset, while the result still counts as successful.
                    if (values.DiaphragmToFnoNdCombination != null)
                    {
                        r.DiaphragmToFnoNdCombinationList = new Dictionary<int, States.Exposure.FnoNdPair>();
                        values.DiaphragmToFnoNdCombination.ToList().ForEach(item => r.DiaphragmToFnoNdCombinationList.Add(item.Key, new States.Exposure.FnoNdPair
                        {
                            Fno = item.Value.Fno / _irisCorrection,
                            NdFilter = item.Value.Nd / _ndCorrection,
                        }));
                    }

                    if (values.ShootingModeList != null)
                    {
                        // ConvertStringToShootingMode returns a nullable value. Strings it does
                        // not recognise are dropped rather than failing the whole result.
                        r.ShootingModeList = values.ShootingModeList.Select(s => ConvertStringToShootingMode(s)).Where(mode => mode.HasValue).Select(mode => mode.Value).ToList();
                    }
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Info(e);
                    return new ModelSpecificResult(false);
                }

                return r;
            }

            return new ModelSpecificResult(false);
        }

        /// <summary>
        /// Asks for the full info set for the current _session. The body is split into lines, each
        /// line becomes a key/value pair, and the pairs are collected into a dictionary.
        /// </summary>
        public override async Task<IInformationResult> GetInformation()
        {
            var result = await Http.Fetch(ToUrlString(new Query
            {
                Command = "info",
                Parameters = new Dictionary<string, string>()
                {
                    { "s", _session },
                    { "interval", "100" },
                    { "timeout", "10" },
                }
            }, WvHttpProtocol));

            if (result.IsSuccess && !ContainErrorHeader(result))
            {
                // A duplicate key makes ToDictionary throw, and nothing in this method catches
                // that exception.
                var values = SplitLine(await result.GetString()).Select(LineToPair).ToDictionary(p => p.Key, p => p.Value);

                if (values.Any(i => i.Key == AssistFocusGuideOutputOneKey))
                {
                    // The flag is only ever set to true in this file, so once the key has been
                    // seen it stays reported for the object's lifetime.
                    _isSupportFocusGuideOnOffMode = true;
                }

                return new WebviewInformationResult(true, values);
            }

            return new WebviewInformationResult(false, null);
        }

        /// <summary>
        /// Returns the raw fetch result for a caller-chosen session without checking its status or
        /// error header. The caller has to do both.
        /// </summary>
        public override async Task<HttpCommunication.FetchResult> SpecifySessionFetchImage(string session)
        {
            return await Http.Fetch(ToUrlString(new Query()
            {
                Command = "image",
                Parameters = new Dictionary<string, string>()
                {
                    { "s", session },
                    { "sec", R.Next().ToString() }
                }
            }, WvHttpProtocol));
        }

        /// <summary>
        /// Requests only the named items, joined with commas. For example, ["a","b"] gives
        /// item=a,b, and an empty list sends an empty item value. Unlike GetInformation, it does
        /// not update the focus-guide flag.
        /// </summary>
        public override async Task<IInformationResult> GetInformationParams(List<string> informationParams)
        {
            var url = ToUrlString(new Query()
            {
                Command = "info",
                Parameters = new Dictionary<string, string>()
                {
                    { "s", _session },
                    { "item", string.Join(",", informationParams) },
                    { "interval", "100" },
                    { "timeout", "10" },
                }
            }, WvHttpProtocol);

            var result = await Http.Fetch(url);

            if (result.IsSuccess && !ContainErrorHeader(result))
            {
                var values = SplitLine(await result.GetString()).Select(LineToPair).ToDictionary(p => p.Key, p => p.Value);

                return new WebviewInformationResult(true, values);
            }

            return new WebviewInformationResult(false, null);
        }

        public bool IsSupportFocusGuideOnOffMode()
        {
            return _isSupportFocusGuideOnOffMode;
        }

        /// <summary>
        /// Reads consecutive MessagePack messages from a single long-lived response and hands each
        /// one to the callback directly on the pool thread, not through _context. Failures are only
        /// logged, and the caller gets no signal.
        /// </summary>
        public async override Task FetchMetaDataStream(CancellationToken token, Action<MetaDataMessagePack> callback)
        {
            var result = await Http.Fetch(ToUrlString(new Query
            {
                Command = "meta.cgi",
                Parameters = new Dictionary<string, string>()
                {
                    { "type", "stream" },
                    { "s", _session },
                }
            }, WvHttpProtocol), HttpCompletionOption.ResponseHeadersRead, token);

            // Only the status is checked here; error headers are not inspected before reading the
            // stream.
            if (!result.IsSuccess) { return; }

            try
            {
                using var stream = await result.GetStream();
                using var streamReader = new MessagePackStreamReader(stream);
                await Task.Run(async () =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        // The token reaches ReadAsync as well as the loop test, so a blocked read
                        // also stops on cancellation. A null message means the stream ended.
                        var rawMessage = await streamReader.ReadAsync(token);

                        if (rawMessage == null) { break; }

                        var message = MessagePackSerializer.Deserialize<MetaDataMessagePack>(rawMessage.Value);
                        callback(message);
                    }
                });
            }
            catch (Exception e)
            {
                LogManager.GetCurrentClassLogger().Info(e);
            }
        }

        /// <summary>
        /// Sends meta.cgi with no parameters, reads a single MessagePack message from the body, and
        /// reports true only if that message deserializes and has non-null FGuideObjects. Any
        /// failure or exception yields false.
        /// </summary>
        public async override Task<bool> FetchOnceMetaData(string macaddress, CancellationToken token)
        {
            var result = await Http.Fetch(ToUrlString(new Query
            {
                Command = "meta.cgi",
            }, WvHttpProtocol), HttpCompletionOption.ResponseHeadersRead, token);

            if (!result.IsSuccess || ContainErrorHeader(result)) { return false; }

            try
            {
                using var stream = await result.GetStream();
                var message = await MessagePackSerializer.DeserializeAsync<MetaDataMessagePack>(stream, cancellationToken: token);

                return message?.FGuideObjects != null;
            }
            catch (Exception e)
            {
                LogManager.GetCurrentClassLogger().Info(e);
                return false;
            }
        }

        /// <summary>
        /// Posts the given content to the "cgi-bin" path and expects a JSON object whose keys map
        /// to PixelOutput entries. A non-success status returns the pre-built failed result. There
        /// is no try here, so malformed JSON throws to the caller.
        /// </summary>
        public override async Task<IConvertResult> GetConvertResult(Query query, HttpContent content)
        {
            var fetchResult = await Http.Fetch(ToUrlString(query, "cgi-bin"), content);

            WebviewConvertResult convertResult = new WebviewConvertResult(false);
            if (fetchResult.IsSuccess)
            {
                var encoding = System.Text.Encoding.UTF8;
                // The body text is turned back into UTF-8 bytes because DataContractJsonSerializer
                // reads from a stream, not from a string.
                using (var stream = new MemoryStream(encoding.GetBytes(await fetchResult.GetString()), false))
                {
                    // UseSimpleDictionaryFormat lets a plain JSON object such as {"k":{...}} bind
                    // to a Dictionary, instead of the key/value array format.
                    DataContractJsonSerializerSettings settings = new()
                    {
                        UseSimpleDictionaryFormat = true
                    };

                    // IsSuccess becomes true only when the body parses as the expected dictionary.
                    // An empty object still counts as success, with an empty PixelList.
                    if (new DataContractJsonSerializer(typeof(Dictionary<string, PixelOutput>), settings).ReadObject(stream) is Dictionary<string, PixelOutput> list)
                    {
                        convertResult.IsSuccess = true;
                        foreach (var item in list)
                        {
                            convertResult.PixelList.Add(item.Key, new DestinationPixel(item.Value.PanDestination, item.Value.TiltDistination));
                        }
                    }
                }
            }

            return convertResult;
        }

        /// <summary>
        /// Builds the JSON body that GetConvertResult posts. The clicked point is mapped from the
        /// display area to image pixels.
        /// </summary>
        public HttpContent CreateConvertContent(Point position, Size imageSize, Size imageAreaSize, Dictionary<string, PtzPositionBase> ptzBaseDictionary)
        {
            // For example, X 320 in a 640-wide area of a 1920-wide image gives floor(320*1920/640)
            // = 960. These are doubles, so a zero area size gives a non-finite value instead of
            // throwing.
            var x = (Math.Floor(position.X * imageSize.Width / imageAreaSize.Width)).ToString();
            var y = (Math.Floor(position.Y * imageSize.Height / imageAreaSize.Height)).ToString();

            using (var stream = new MemoryStream())
            {
                DataContractJsonSerializerSettings settings = new()
                {
                    UseSimpleDictionaryFormat = true
                };

                DataContractJsonSerializer serializer = new(typeof(ConvertPixelToPTZRequest), settings);
                var request = new ConvertPixelToPTZRequest()
                {
                    Target = "overview",
                    Size = $"{imageSize.Width}x{imageSize.Height}",
                    Pixels = ConvertPtzPositionBaseToPixelInput(x, y, ptzBaseDictionary)
                };

                serializer.WriteObject(stream, request);
                // The serialized bytes are decoded back to a string and wrapped as UTF-8
                // application/json content.
                return new StringContent(Encoding.UTF8.GetString(stream.ToArray()), Encoding.UTF8, "application/json");
            }
        }

        public override async Task<HttpCommunication.FetchResult> GetThumbnail(ThumbnailType type, int no)
        {
            // Only Preset selects "p"; every other ThumbnailType uses "t". The number is sent
            // under that key.
            string typeChar = type == ThumbnailType.Preset ? "p" : "t";
            var url = ToUrlString(new Query()
            {
                Command = "thumbnail",
                Parameters = new Dictionary<string, string>()
                {
                    { "s", _session },
                    { typeChar, no.ToString() }
                }
            }, WvHttpProtocol);

            return await Http.Fetch(url);
        }

        /// <summary>
        /// A 503 response is parsed like a success. The returned result carries the real status
        /// code, so callers can still tell it apart from 200.
        /// </summary>
        public override async Task<IAutoTrackConfigResult> GetAutoTrackConfig()
        {
            var result = await Http.Fetch(ToUrlString(new Query
            {
                Command = "get_config.cgi",
            }, AutoTrackProtocol));

            if (result.IsSuccess || result.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                // The body is read by blocking on the GetString task with .Result, not by awaiting
                // it.
                var jsonStr = result.GetString().Result;
                try
                {
                    var raw = JsonSerializer.Deserialize<AutoTrackConfigRawValue>(jsonStr);

                    return new AutoTrackConfigResult(true, result.StatusCode, raw);
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Error(e);
                    return new AutoTrackConfigResult(false, result.StatusCode, null);
                }
            }
            else
            {
                if (result.StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    return new AutoTrackConfigResult(true, HttpStatusCode.OK, new AutoTrackConfigRawValue());
                }
                else
                {
                    return new AutoTrackConfigResult(false, result.StatusCode, null);
                }
            }
        }

        /// <summary>
        /// Like GetAutoTrackConfig, it parses a 503 body as well as a successful one, and it passes
        /// the real status code along.
        /// </summary>
        public override async Task<IAutoTrackInfoResult> GetAutoTrackInfo()
        {
            var result = await Http.Fetch(ToUrlString(new Query
            {
                Command = "track_info.cgi",
            }, AutoTrackProtocol));

            if (result.IsSuccess || result.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                var jsonStr = result.GetString().Result;
                try
                {
                    var raw = JsonSerializer.Deserialize<AutoTrackInfoRawValue>(jsonStr);

                    return new AutoTrackInfoResult(true, result.StatusCode, raw);
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Error(e);
                    return new AutoTrackInfoResult(false, result.StatusCode, null);
                }
            }
            else
            {
                return new AutoTrackInfoResult(false, result.StatusCode, null);
            }
        }

        /// <summary>
        /// Only a success status is parsed. Any other status, or any deserialization error, gives a
        /// failed result carrying the status code.
        /// </summary>
        public override async Task<IAutoTrackValidateConfigResult> GetAutoTrackValidateConfig()
        {
            var result = await Http.Fetch(ToUrlString(new Query()
            {
                Command = "validate_config.cgi",
            }, AutoTrackProtocol));

            if (result.IsSuccess)
            {
                var jsonStr = result.GetString().Result;
                try
                {
                    var raw = JsonSerializer.Deserialize<AutoTrackValidateConfigRawValue>(jsonStr);
                    return new AutoTrackValidateConfigResult(true, result.StatusCode, raw);
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Error(e);
                    return new AutoTrackValidateConfigResult(false, result.StatusCode, null);
                }
            }
            else
            {
                return new AutoTrackValidateConfigResult(false, result.StatusCode, null);
            }
        }

        /// <summary>
        /// Follows the same pattern as GetAutoTrackValidateConfig, deserializing the capability
        /// JSON only on success.
        /// </summary>
        public override async Task<IAutoTrackGetCapabilityResult> GetAutoTrackGetCapability()
        {
            var result = await Http.Fetch(ToUrlString(new Query()
            {
                Command = "get_capability.cgi",
            }, AutoTrackProtocol));

            if (result.IsSuccess)
            {
                var jsonStr = result.GetString().Result;
                try
                {
                    var raw = JsonSerializer.Deserialize<AutoTrackGetCapabilityRawValue>(jsonStr);
                    return new AutoTrackGetCapabilityResult(true, result.StatusCode, raw);
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Error(e);
                    return new AutoTrackGetCapabilityResult(false, result.StatusCode, null);
                }
            }
            else
            {
                return new AutoTrackGetCapabilityResult(false, result.StatusCode, null);
            }
        }

        /// <summary>
        /// After parsing, the current set number and each set's number and name are URL-decoded in
        /// place. For example, "Set%201" becomes "Set 1".
        /// </summary>
        public override async Task<IAutoTrackSettingSetResult> GetAutoTrackSettingSet()
        {
            var result = await Http.Fetch(ToUrlString(new Query()
            {
                Command = "get_setting_set.cgi",
            }, AutoTrackProtocol));

            if (result.IsSuccess)
            {
                var jsonStr = result.GetString();
                try
                {
                    var raw = JsonSerializer.Deserialize<AutoTrackSettingSetRawValue>(jsonStr.Result);
                    // SetNo、SetNameはUrlEncode処理されているため、Decode
                    raw.CurrentSetNo = HttpUtility.UrlDecode(raw.CurrentSetNo);
                    // If SettingSetList is missing from the JSON, reading its Length throws. The
                    // catch turns that into a failed result.
                    for (int i = 0; i < raw.SettingSetList.Length; i++)
                    {
                        raw.SettingSetList[i].SetNo = HttpUtility.UrlDecode(raw.SettingSetList[i].SetNo);
                        raw.SettingSetList[i].SetName = HttpUtility.UrlDecode(raw.SettingSetList[i].SetName);
                    }
                    return new AutoTrackSettingSetResult(true, result.StatusCode, raw);
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Error(e);
                    return new AutoTrackSettingSetResult(false, result.StatusCode, null);
                }
            }
            else
            {
                return new AutoTrackSettingSetResult(false, result.StatusCode, null);
            }
        }

        /// <summary>
        /// A 503 is not parsed here. Instead it becomes a successful result with status OK and a
        /// default-constructed value, so callers get empty defaults rather than an error.
        /// </summary>
        public override async Task<IAutoTrackLimitationResult> GetAutoTrackLimitation()
        {
            var result = await Http.Fetch(ToUrlString(new Query()
            {
                Command = "get_limitation_info.cgi",
            }, AutoTrackProtocol));

            if (result.IsSuccess)
            {
                var jsonStr = result.GetString().Result;
                try
                {
                    var raw = JsonSerializer.Deserialize<AutoTrackLimitationRawValue>(jsonStr);
                    return new AutoTrackLimitationResult(true, result.StatusCode, raw);
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Error(e);
                    return new AutoTrackLimitationResult(false, result.StatusCode, null);
                }
            }
            else
            {
                if (result.StatusCode == HttpStatusCode.ServiceUnavailable)
                {
                    return new AutoTrackLimitationResult(true, HttpStatusCode.OK, new AutoTrackLimitationRawValue());
                }
                else
                {
                    return new AutoTrackLimitationResult(false, result.StatusCode, null);
                }
            }
        }

        /// <summary>
        /// Every decoded field passes through HttpUtility.UrlDecode, which returns null for null,
        /// so a loop name missing from the JSON stays null.
        /// </summary>
        public override async Task<IAutoLoopConfigResult> GetAutoLoopConfig()
        {
            var result = await Http.Fetch(ToUrlString(new Query
            {
                Command = "get_config.cgi",
            }, AutoLoopProtocol));

            if (result.IsSuccess)
            {
                var jsonStr = result.GetString();
                try
                {
                    var raw = JsonSerializer.Deserialize<AutoLoopConfigRawValue>(jsonStr.Result);
                    // LoopNameはUrlEncode処理されているため、Decode
                    raw.LastUsedLoopNo = HttpUtility.UrlDecode(raw.LastUsedLoopNo);
                    raw.L1LoopName = HttpUtility.UrlDecode(raw.L1LoopName);
                    raw.L2LoopName = HttpUtility.UrlDecode(raw.L2LoopName);
                    raw.L3LoopName = HttpUtility.UrlDecode(raw.L3LoopName);
                    raw.L4LoopName = HttpUtility.UrlDecode(raw.L4LoopName);
                    raw.L5LoopName = HttpUtility.UrlDecode(raw.L5LoopName);
                    return new AutoLoopConfigResult(true, result.StatusCode, raw);
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Error(e);
                    return new AutoLoopConfigResult(false, result.StatusCode, null);
                }
            }
            else
            {
                return new AutoLoopConfigResult(false, result.StatusCode, null);
            }
        }

        /// <summary>
        /// Unlike the other getters, the whole body is URL-decoded before JSON parsing, not field
        /// by field after it.
        /// </summary>
        public override async Task<IAutoLoopInfoResult> GetAutoLoopInfo()
        {
            var result = await Http.Fetch(ToUrlString(new Query
            {
                Command = "get_info.cgi",
            }, AutoLoopProtocol));

            if (result.IsSuccess)
            {
                var jsonStr = HttpUtility.UrlDecode(result.GetString().Result);
                try
                {
                    var raw = JsonSerializer.Deserialize<AutoLoopInfoRawValue>(jsonStr);
                    return new AutoLoopInfoResult(true, result.StatusCode, raw);
                }
                catch (Exception e)
                {
                    LogManager.GetCurrentClassLogger().Error(e);
                    return new AutoLoopInfoResult(false, result.StatusCode, null);
                }
            }
            else
            {
                return new AutoLoopInfoResult(false, result.StatusCode, null);
            }
        }

        /// <summary>
        /// Only a 404 counts as the web app being absent. Any other status, including other errors,
        /// returns true.
        /// </summary>
        public override async Task<bool> TrySettingWebApp()
        {
            var result = await TryFetchSettingWebApp();
            return result.StatusCode != HttpStatusCode.NotFound;
        }

        /// <summary>
        /// Returns true on the first key that the PresetThumbnailIdKey pattern matches, and false
        /// for an empty dictionary. Regex.IsMatch finds a match anywhere in the key unless the
        /// pattern itself is anchored.
        /// </summary>
        public override bool ContainsPresetThumbnailIdKey(Dictionary<string, string> infoValues)
        {
            foreach (var kv in infoValues)
            {
                if (Regex.IsMatch(kv.Key, PresetThumbnailIdKey))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan as ContainsPresetThumbnailIdKey, but using the TraceThumbnailIdKey pattern.
        /// </summary>
        public override bool ContainsTraceThumbnailIdKey(Dictionary<string, string> infoValues)
        {
            foreach (var kv in infoValues)
            {
                if (Regex.IsMatch(kv.Key, TraceThumbnailIdKey))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan, but using the PresetFreezeKey pattern.
        /// </summary>
        public override bool ContainsPresetFreezeKey(Dictionary<string, string> infoValues)
        {
            foreach (var kv in infoValues)
            {
                if (Regex.IsMatch(kv.Key, PresetFreezeKey))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This and the three extractors below do exact key lookups. They return the raw strings
        /// without parsing, and give false with a null out value when the key is absent.
        /// </summary>
        public override bool TryExtractPowerSource(IReadOnlyDictionary<string, string> infoValues, out string source)
        {
            return infoValues.TryGetValue(PowerSourceKey, out source);
        }

        public override bool TryExtractPowerVolt(IReadOnlyDictionary<string, string> infoValues, out string volt)
        {
            return infoValues.TryGetValue(PowerVoltKey, out volt);
        }

        public override bool TryExtractPowerMinute(IReadOnlyDictionary<string, string> infoValues, out string minute)
        {
            return infoValues.TryGetValue(PowerMinuteKey, out minute);
        }

        public override bool TryExtractPowerPercent(IReadOnlyDictionary<string, string> infoValues, out string percent)
        {
            return infoValues.TryGetValue(PowerPercentKey, out percent);
        }

        /// <summary>
        /// Uses an exact key comparison, not a regex match.
        /// </summary>
        public override bool ContainsPowerCondition(Dictionary<string, string> infoValues)
        {
            return infoValues.Any(i => i.Key == PowerConditionKey);
        }

        /// <summary>
        /// Dictionary keys are unique, so SingleOrDefault finds at most one entry. An absent key
        /// gives the default pair, whose null Value converts to None.
        /// </summary>
        public override States.PowerCondition ExtractPowerCondition(Dictionary<string, string> infoValues)
        {
            var condition = infoValues.SingleOrDefault(i => i.Key == PowerConditionKey).Value;
            return ConvertStringToPowerCondition(condition);
        }

        /// <summary>
        /// Maps the codes "0" to "4" onto their conditions. Any other string, including null or an
        /// empty string, maps to None.
        /// </summary>
        private States.PowerCondition ConvertStringToPowerCondition(string condition)
        {
            switch (condition)
            {
                case "0":
                    return States.PowerCondition.Normal;
                case "1":
                    return States.PowerCondition.Abnormal;
                case "2":
                    return States.PowerCondition.AnomaryNoLimit;
                case "3":
                    return States.PowerCondition.AnomaryLimited;
                case "4":
                    return States.PowerCondition.AnomaryStop;
                default:
                    return States.PowerCondition.None;
            }
        }
    }
}
