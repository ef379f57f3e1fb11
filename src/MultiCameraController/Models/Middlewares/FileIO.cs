/*
 * Saves the camera list, application config and user config as JSON files in a fixed folder under
 * the local application data directory, and exports or imports a combined config file at a path
 * the caller gives. Every save or export serializes with the shared jsonOptions and goes through
 * WriteStringFile, which creates the target folder first. Every load goes through ReadStringFile,
 * which yields null for a missing file. Camera lists pass through
 * EncryptDecryptCameraListParameters on the way out (encrypt) and on the way in (decrypt), so the
 * MAC address, user name and password are stored as Base64 AES text. Imports are also checked for
 * enum values that no member defines before anything is returned.
 */
using MultiCameraController.Models.States;
using NLog;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// Reached through Instance only, since the constructor is private.
    /// </summary>
    public class FileIO : IFileIO
    {
        #region Singleton
        /// <summary>
        /// The single shared instance; its constructor registers the enum converter once on
        /// jsonOptions, so every call made through Instance uses the same serializer settings.
        /// </summary>
        public static FileIO Instance { get; } = new FileIO();
        private FileIO() 
        {
            // JSONのシリアライズ・デシリアライズに関するユーザーの要求を満たす、事前定義された方法で、
            // JsonSerializerが動作するように設定します。
            jsonOptions.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase));
        }
        #endregion

        #region Variables
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Ends with a backslash, so file names are appended by plain string concatenation; the
        /// folder itself is created on the first write, not here.
        /// </summary>
        private readonly string _directoryPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Lumora\CameraMatching\";
        private readonly string _cameraListFileName = "CameraList.json";
        private readonly string _applicationConfigFileName = "ApplicationConfig.json";
        private readonly string _userConfigFileName = "UserConfig.json";
        /// <summary>
        /// 暗号化・複合用ダミー文字列
        /// </summary>
        private readonly string _dummyName = @"https://www.lumora.example/";
        /// <summary>
        /// Shared by every serialize and deserialize call in this class. With the converter added
        /// in the constructor, enums are written as camel-case names. Reading accepts those names,
        /// and by the converter's default numeric values too, which is why imports are checked with
        /// Enum.IsDefined.
        /// </summary>
        private readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions();

        #endregion
        /// <summary>
        /// Json形式でカメラリストを保存する
        /// </summary>
        /// <param name="cameraList">カメラリスト</param>
        public void SaveCameraListToJson(CameraList cameraList)
        {
            // An IOException from the write is logged and rethrown to the caller. Any other
            // failure, including an UnauthorizedAccessException rethrown by WriteStringFile, is
            // only logged, and the save returns normally.
            try
            {
                // The list is encrypted into a new copy first, so the caller's objects keep their
                // plain values. If the list is null or has no groups, the copy is null, so the
                // file gets the JSON literal null, which later loads back as null.
                WriteStringFile(_directoryPath, _directoryPath + _cameraListFileName, JsonSerializer.Serialize(EncryptDecryptCameraListParameters(cameraList, true), jsonOptions));
            }
            catch (IOException ex)
            {
                Logger.Error($"Save camera list json IO error: " + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error($"Save camera list json error: " + ex.Message);
            }
        }

        /// <summary>
        /// Jsonファイル形式でアプリケーション設定を保存する
        /// </summary>
        /// <param name="appConfig">アプリケーション設定</param>
        public void SaveApplicationConfigToJson(ApplicationConfig appConfig)
        {
            try
            {
                // Application config is written as-is, with no field encryption, unlike the camera
                // list.
                WriteStringFile(_directoryPath, _directoryPath + _applicationConfigFileName, JsonSerializer.Serialize(appConfig, jsonOptions));
            }
            catch (IOException ex)
            {
                Logger.Error($"Save app config json IO error: " + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error($"Save app config json error: " + ex.Message);
            }
        }

        /// <summary>
        /// Jsonファイル形式でユーザー設定を保存する
        /// </summary>
        /// <param name="userConfig">ユーザー設定</param>
        public void SaveUserConfigToJson(UserConfig userConfig)
        {
            try
            {
                // User config is likewise written without field encryption, and it uses the same
                // error handling as the other save methods.
                WriteStringFile(_directoryPath, _directoryPath + _userConfigFileName, JsonSerializer.Serialize(userConfig, jsonOptions));
            }
            catch (IOException ex)
            {
                Logger.Error($"Save app config json IO error: " + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error($"Save app config json error: " + ex.Message);
            }
        }

        /// <summary>
        /// Json形式 エクスポート処理
        /// </summary>
        /// <param name="outputPath">出力ファイルパス</param>
        /// <param name="config">出力対象設定</param>
        public void ExportConfigToJson(string outputPath, ImportExportConfig config)
        {
            // A new object is built, so the caller's config is left untouched. The camera list is
            // encrypted only when ExistCameraList is set and is null otherwise, while user and
            // application config go out as given whatever their flags say.
            var output = new ImportExportConfig()
            {
                ExistCameraList = config.ExistCameraList,
                ExistUserConfig = config.ExistUserConfig,
                ExistKeyAssignment = config.ExistKeyAssignment,
                ExistJoystickKeyAssignment = config.ExistJoystickKeyAssignment,
                ExistPTDirection = config.ExistPTDirection,
                ExistApplicationConfig = config.ExistApplicationConfig,
                CameraList = config.ExistCameraList ? EncryptDecryptCameraListParameters(config.CameraList, true) : null,
                UserConfig = config.UserConfig,
                ApplicationConfig = config.ApplicationConfig
            };
            try
            {
                // The output folder is taken from the path itself and created if missing. Unlike
                // in the save methods, an UnauthorizedAccessException reaches the caller here.
                WriteStringFile(Path.GetDirectoryName(outputPath), outputPath, JsonSerializer.Serialize(output,jsonOptions));
            }
            catch (IOException ex)
            {
                Logger.Error($"Export config json IO error: " + ex.Message);
                throw;
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Error($"Export config json UnauthorizedAccessException error: " + ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error($"Export config json error: " + ex.Message);
            }
        }

        /// <summary>
        /// Json形式 カメラリスト読込
        /// </summary>
        /// <returns>カメラリスト</returns>
        public CameraList LoadCameraListFromJson()
        {
            // The read is outside the try block, so an error while opening an existing file
            // reaches the caller; only a missing file leads to the null path below.
            var inputJsonString = ReadStringFile(_directoryPath + _cameraListFileName);
            if (inputJsonString != null)
            {
                try
                {
                    var fileInfo = JsonSerializer.Deserialize<CameraList>(inputJsonString, jsonOptions);
                    // The stored MAC address, user name and password are Base64 AES text and are
                    // decrypted here into a new list. A deserialized null, or a list with no
                    // groups, also gives null.
                    return EncryptDecryptCameraListParameters(fileInfo, false);
                }
                catch (Exception ex)
                {
                    Logger.Error($"Load camera list json error: " + ex.Message);
                    return null;
                }
            }
            // Reached only when the file does not exist; that case is logged at info level, not as
            // an error.
            Logger.Info($"Not exist camera list json");
            return null;
        }

        /// <summary>
        /// Json形式 アプリケーション設定読込
        /// </summary>
        /// <returns>アプリケーション設定</returns>
        public ApplicationConfig LoadApplicationConfigFromJson()
        {
            var inputJsonString = ReadStringFile(_directoryPath + _applicationConfigFileName);
            if (inputJsonString != null)
            {
                try
                {
                    // A file holding the JSON literal null deserializes to null and is returned
                    // just like a missing file.
                    return JsonSerializer.Deserialize<ApplicationConfig>(inputJsonString, jsonOptions);
                }
                catch (Exception ex)
                {
                    Logger.Error($"Load app config list json error: " + ex.Message);
                    return null;
                }
            }
            Logger.Info($"Not exist app config json");
            return null;
        }

        /// <summary>
        /// Json形式 ユーザー設定読込
        /// </summary>
        /// <returns>ユーザー設定</returns>
        public UserConfig LoadUserConfigFromJson()
        {
            var inputJsonString = ReadStringFile(_directoryPath + _userConfigFileName);
            if (inputJsonString != null)
            {
                try
                {
                    return JsonSerializer.Deserialize<UserConfig>(inputJsonString, jsonOptions);
                }
                catch (Exception ex)
                {
                    Logger.Error($"Load user config list json error: " + ex.Message);
                    return null;
                }
            }
            Logger.Info($"Not exist user config json");
            return null;
        }

        /// <summary>
        /// Json形式  読み込み取込処理
        /// </summary>
        /// <param name="inputFilePath">入力ファイルパス</param>
        /// <returns>入力ファイル</returns>
        public ImportExportConfig LoadImportFileFromJson(string inputFilePath)
        {
            // The path comes from the caller rather than the settings folder, and a missing file
            // returns null without a log entry.
            var inputJsonString = ReadStringFile(inputFilePath);

            if (inputJsonString == null)
            {
                return null;
            }

            ImportExportConfig input;
            try
            {
                input = JsonSerializer.Deserialize<ImportExportConfig>(inputJsonString, jsonOptions);
            }
            catch (Exception ex)
            {
                Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):{ex.Message}");
                return null;
            }

            // Each check below rejects the whole import with null at the first enum value that no
            // member defines, because the converter also accepts integers such as 99 that may
            // match no member. Only sections whose Exist flag is set are checked.
            if (input.ExistCameraList)
            {
                // Protocol is not one of the encrypted fields, so it can be checked before
                // decryption.
                if (input.CameraList.Cameras.Where(c => !Enum.IsDefined(typeof(CameraProtocol.ProtocolType), c.Protocol)).Any())
                {
                    Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):Undefined protocol are assigned.");
                    return null;
                }
            }

            if (input.ExistUserConfig)
            {
                if (input.UserConfig.KeyAssignment.Where(k => !Enum.IsDefined(typeof(ControllerFunction), k.Function)).Any())
                {
                    Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):Undefined key assignment function are assigned.");
                    return null;
                }
            }

            if (input.ExistApplicationConfig)
            {
                if (!Enum.IsDefined(typeof(ImageDisplayType), input.ApplicationConfig.DisplayType))
                {
                    Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):Undefined display type are assigned.");
                    return null;
                }
            }

            if (input.ExistUserConfig)
            {
                if (!Enum.IsDefined(typeof(JoystickKeyAssignmentDeviceType), input.UserConfig.JoystickKeyAssignmentSelectedDeviceType))
                {
                    Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):Undefined devicetype type are assigned.");
                    return null;
                }
            }

            if (input.ExistUserConfig)
            {
                if (input.UserConfig.JoystickKeyAssignment.Where(ja => !Enum.IsDefined(typeof(JoystickControllerFunction), ja.Function)).Any())
                {
                    Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):Undefined joystick assignment function type are assigned.");
                    return null;
                }
            }

            if (input.ExistUserConfig)
            {
                if (input.UserConfig.JoystickKeyAssignment.Where(ja => !Enum.IsDefined(typeof(JoystickControllerValue), ja.Key)).Any())
                {
                    Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):Undefined joystick assignment value type are assigned.");
                    return null;
                }
            }

            // The custom joystick list is optional, and null skips these checks. Each entry that
            // is present must have a defined device type and defined function and key values in
            // every assignment.
            if (input.ExistUserConfig)
            {
                // カスタム設定
                if (input.UserConfig.JoystickKeyAssignmentCustomList != null)
                {
                    foreach (var custom in input.UserConfig.JoystickKeyAssignmentCustomList)
                    {
                        if(!Enum.IsDefined(typeof(JoystickKeyAssignmentDeviceType), custom.DeviceType))
                        {
                            Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):Undefined custom devicetype type are assigned.");
                            return null;
                        }
                        if (custom.JoystickKeyAssignment.Where(ja => !Enum.IsDefined(typeof(JoystickControllerFunction), ja.Function)).Any())
                        {
                            Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):Undefined custom joystick assignment function type are assigned.");
                            return null;
                        }
                        if (custom.JoystickKeyAssignment.Where(ja => !Enum.IsDefined(typeof(JoystickControllerValue), ja.Key)).Any())
                        {
                            Logger.Error($"LoadImportFileFromJson() failed.({inputFilePath}):Undefined custom joystick assignment value type are assigned.");
                            return null;
                        }
                    }
                }
            }

            // The result is rebuilt rather than returned directly. A set ExistUserConfig forces
            // ExistKeyAssignment and ExistPTDirection to true: a file with ExistUserConfig true
            // and ExistPTDirection false comes back with ExistPTDirection true. The camera list is
            // decrypted only when its flag is set.
            return new ImportExportConfig()
            {
                ExistCameraList = input.ExistCameraList,
                ExistUserConfig = input.ExistUserConfig,
                ExistKeyAssignment = input.ExistKeyAssignment || input.ExistUserConfig,
                ExistJoystickKeyAssignment = input.ExistJoystickKeyAssignment,
                ExistPTDirection = input.ExistPTDirection || input.ExistUserConfig,
                ExistApplicationConfig = input.ExistApplicationConfig,
                CameraList = input.ExistCameraList ? EncryptDecryptCameraListParameters(input.CameraList, false) : null,
                UserConfig = input.UserConfig,
                ApplicationConfig = input.ApplicationConfig
            };
        }

        /// <summary>
        /// ファイル出力
        /// </summary>
        /// <param name="outputDirectoryPath">出力先ディレクトリパス</param>
        /// <param name="outputFilePath">出力先ファイルパス</param>
        /// <param name="outputItem">出力要素</param>
        internal void WriteStringFile(string outputDirectoryPath, string outputFilePath, string outputItem)
        {
            Logger.Info($"Write file: " + outputDirectoryPath + ", " + outputFilePath);
            // The folder is created before the file is opened, because FileStream does not create
            // missing directories.
            CreateSettingFileDirectory(outputDirectoryPath);
            try
            {
                // FileMode.Create overwrites an existing file from the start, so shorter new
                // content leaves no old bytes behind. WriteLine adds a line break after the JSON.
                using (var fs = new FileStream(outputFilePath, FileMode.Create))
                using (var sw = new StreamWriter(fs))
                {
                    sw.WriteLine(outputItem);
                }
            }
            catch (IOException ex)
            {
                // Both failure kinds are logged with the path and rethrown; what happens next
                // depends on each caller's own catch blocks.
                Logger.Error(ex, outputFilePath);
                throw;
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Error(ex, outputFilePath);
                throw;
            }

        }

        /// <summary>
        /// ファイル読み込み
        /// </summary>
        /// <param name="inputPath">入力ファイルパス</param>
        /// <returns>String型ファイルのコンテント(無ければnullを返却する)</returns>
        private string ReadStringFile(string inputPath)
        {
            Logger.Info($"Read file: " + inputPath);
            string fileContents = null;
            // A missing file gives null, which every loader treats as nothing saved. Read errors
            // on an existing file are not caught here.
            if (File.Exists(inputPath))
            {
                // StreamReader reads UTF-8 by default, which matches the default encoding of the
                // StreamWriter in WriteStringFile.
                using (var sr = new StreamReader(inputPath))
                {
                    fileContents = sr.ReadToEnd();
                }
            }

            return fileContents;
        }

        /// <summary>
        /// 設定ファイルのディレクトリ作成
        /// </summary>
        /// <param name="directoryPath">ディレクトリパス</param>
        private void CreateSettingFileDirectory(string directoryPath)
        {
            // CreateDirectory also builds any missing parent folders; the Exists check just skips
            // the call when the folder is already there.
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }
        }

        /// <summary>
        /// ユーザー情報の暗号化・取出
        /// </summary>
        /// <param name="cameraList">カメラリスト</param>
        /// <param name="isEncrypt">暗号化フラグ</param>
        /// <returns>デコード後カメラリスト</returns>
        private CameraList EncryptDecryptCameraListParameters(CameraList cameraList, bool isEncrypt)
        {
            // Null, or a list whose Groups is empty, yields null even when Cameras holds entries,
            // so callers get null rather than a partly processed list.
            if (cameraList == null || !cameraList.Groups.Any())
            {
                Logger.Error($"EncryptDecryptCameraListParameters() failed.():Camera list is null.");
                return null;
            }

            // Every camera and group entry is copied into new objects. Only MacAddress, Password
            // and UserName are transformed, in the direction isEncrypt picks, and every other
            // field is copied unchanged. Group member MAC addresses use the same transform with a
            // fixed key and IV, so a group entry and its camera hold identical text for the same
            // MAC address.
            return new CameraList()
            {
                Cameras = cameraList.Cameras.Select(c => new CameraInfomation()
                {
                    CameraName = c.CameraName,
                    FirmVersion = c.FirmVersion,
                    IpV4 = c.IpV4,
                    IpV6 = c.IpV6,
                    IsSsl = c.IsSsl,
                    MacAddress = isEncrypt ? EncryptStringToBase64(c.MacAddress) : DecryptBase64ToString(c.MacAddress),
                    ModelName = c.ModelName,
                    Password = isEncrypt ? EncryptStringToBase64(c.Password) : DecryptBase64ToString(c.Password),
                    Port = c.Port,
                    Protocol = c.Protocol,
                    UserName = isEncrypt ? EncryptStringToBase64(c.UserName) : DecryptBase64ToString(c.UserName),
                    IsGuest = c.IsGuest,
                    PtSpeedControlMode = c.PtSpeedControlMode,
                    CanUseBaseIso = c.CanUseBaseIso,
                    Silhouette = c.Silhouette
                }).ToList(),
                Groups = cameraList.Groups.Select(c => new CameraGroup()
                {
                    GroupId = c.GroupId,
                    GroupName = c.GroupName,
                    IsSelected = c.IsSelected,
                    GroupCameras = c.GroupCameras.Select(g => new GroupCameraInformation()
                    {
                        MacAddress = isEncrypt ? EncryptStringToBase64(g.MacAddress) : DecryptBase64ToString(g.MacAddress),
                        Order = g.Order,
                        IsSupportFocusGuide = g.IsSupportFocusGuide
                    }).ToList()
                }).ToList()
            };
        }

        /// <summary>
        /// エンコード
        /// </summary>
        /// <param name="input">暗号化したい文字列</param>
        /// <returns>暗号化文字列</returns>
        private string EncryptStringToBase64(string input)
        {
            // Null or empty input returns an empty string without being encrypted, so empty fields
            // stay empty on disk.
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            var retVal = string.Empty;
            try
            {
                using (Aes aesProvider = Aes.Create())
                {
                    // Zero padding fills the last 16-byte block with zero bytes. For example, a
                    // 5-byte UTF-8 value becomes one 16-byte block, which is 24 Base64 characters;
                    // DecryptBase64ToString trims those zeros off after decrypting.
                    aesProvider.Padding = PaddingMode.Zeros;
                    // Takes the smallest legal key and block sizes; for AES both are 128 bits, so
                    // the key and IV below are 16 bytes each.
                    aesProvider.KeySize = aesProvider.LegalKeySizes[0].MinSize;
                    aesProvider.BlockSize = aesProvider.LegalBlockSizes[0].MinSize;
                    byte[] key = new byte[aesProvider.KeySize / 8];
                    byte[] iv = new byte[aesProvider.BlockSize / 8];
                    // The key and IV are each filled from the leading bytes of the UTF-8 form of
                    // _dummyName. Array.Copy needs that form to be at least 16 bytes long.
                    // DecryptBase64ToString must derive the same values, or stored text will not
                    // come back.
                    StringBuilder aesSrc = new StringBuilder(_dummyName, 32);
                    Array.Copy(Encoding.UTF8.GetBytes(aesSrc.ToString()), key, aesProvider.KeySize / 8);
                    Array.Copy(Encoding.UTF8.GetBytes(aesSrc.ToString()), iv, aesProvider.BlockSize / 8);
                    aesProvider.Key = key;
                    aesProvider.IV = iv;
                    MemoryStream memoryStream = new MemoryStream();
                    CryptoStream cryptoStream = new CryptoStream(memoryStream, aesProvider.CreateEncryptor(), CryptoStreamMode.Write);
                    StreamWriter writer = new StreamWriter(cryptoStream);
                    try
                    {
                        writer.Write(input);
                        writer.Flush();
                    }
                    catch (Exception) { /* Down Through */ }
                    finally
                    {
                        // Closing the CryptoStream first writes the final padded block into
                        // memoryStream. ToArray is read last and still works on a closed
                        // MemoryStream.
                        cryptoStream.Close();
                        memoryStream.Close();
                        retVal = Convert.ToBase64String(memoryStream.ToArray());
                    }
                }
            }
            catch (CryptographicException ex)
            {
                Logger.Error(@"A Cryptographic error occurred: " + ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// デコード
        /// </summary>
        /// <param name="input">復元したい文字列</param>
        /// <returns>デコード文字列</returns>
        private string DecryptBase64ToString(string input)
        {
            // Only null is short-circuited. Empty or malformed Base64 still goes through
            // conversion, and a conversion failure is logged and gives an empty string.
            if (input == null)
                return string.Empty;

            var retVal = string.Empty;
            byte[] source;
            try
            {
                source = Convert.FromBase64String(input);
            }
            catch (Exception ex)
            {
                Logger.Error(@"A base64 convert error occurred: " + ex.Message);
                return string.Empty;
            }

            try
            {
                using (Aes aesProvider = Aes.Create())
                {
                    // Uses the same padding, sizes, key and IV as EncryptStringToBase64; any
                    // difference would stop stored values from decrypting back to their text.
                    aesProvider.Padding = PaddingMode.Zeros;
                    aesProvider.KeySize = aesProvider.LegalKeySizes[0].MinSize;
                    aesProvider.BlockSize = aesProvider.LegalBlockSizes[0].MinSize;
                    byte[] key = new byte[aesProvider.KeySize / 8];
                    byte[] iv = new byte[aesProvider.BlockSize / 8];
                    StringBuilder aesSrc = new StringBuilder(_dummyName, 32);
                    Array.Copy(Encoding.UTF8.GetBytes(aesSrc.ToString()), key, aesProvider.KeySize / 8);
                    Array.Copy(Encoding.UTF8.GetBytes(aesSrc.ToString()), iv, aesProvider.BlockSize / 8);
                    aesProvider.Key = key;
                    aesProvider.IV = iv;
                    // 指定した byte 型配列を引数にストリームを生成
                    MemoryStream memoryStream = new MemoryStream(source);
                    // 読み取り位置を先頭にする
                    memoryStream.Position = 0;
                    // 復号化ストリームを生成
                    CryptoStream cryptoStream = new CryptoStream(memoryStream, aesProvider.CreateDecryptor(), CryptoStreamMode.Read);
                    // StreamReaderを生成
                    StreamReader reader = new StreamReader(cryptoStream);
                    try
                    {
                        cryptoStream.Flush();
                        retVal = reader.ReadToEnd();
                    }
                    catch (Exception) { /* Down Through */ }
                    finally
                    {
                        reader.Close();
                        cryptoStream.Close();
                        memoryStream.Close();
                    }
                }
            }
            catch (CryptographicException ex)
            {
                Logger.Error(@"A Cryptographic error occurred: " + ex.Message);
            }

            // Zero padding leaves NUL characters after the decrypted text; the 5-character example
            // above comes back followed by 11 NULs, and trimming removes them.
            return retVal.Trim('\0');
        }
    }
}
