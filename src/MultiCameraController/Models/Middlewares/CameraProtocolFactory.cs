/*
 * Keeps one shared registry of camera protocol objects keyed by MAC address, reached through the
 * static Instance because the constructor is private. The async CreateCameraProtocol connects
 * through a delegate and records the protocol it returns. The synchronous overload builds a
 * Webview from known settings. Every method reads or writes the dictionary only under one lock
 * object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MultiCameraController.Models.Middlewares
{
    public class CameraProtocolFactory : ICameraProtocolFactory
    {
        public delegate Task<ConnectResult> TryConnect(string user, string pass, string host, bool isSSL, uint port, bool isGuest);
        /// <summary>
        /// Holds only Webview.TryConnect, so every async connect attempt goes through that
        /// delegate.
        /// </summary>
        private readonly IEnumerable<TryConnect> _connectors = new TryConnect[] { Webview.TryConnect };

        public static CameraProtocolFactory Instance { get; } = new CameraProtocolFactory();
        /// <summary>
        /// Guards every access to _cameraList, since a Dictionary is not thread-safe.
        /// </summary>
        private readonly object _cameraListLockObject = new();
        private Dictionary<string, CameraProtocol> _cameraList = new();

        private CameraProtocolFactory() {}

        public bool ExistsCameraProtocol(string macAddress)
        {
            lock (_cameraListLockObject)
            {
                return _cameraList.ContainsKey(macAddress);
            }
        }

        public async Task<ConnectResult> CreateCameraProtocol(string host, string user, string pass, bool isSsl, uint port, bool isGuest, bool isEditedCamera)
        {
            // The loop returns after the first connector, whether or not it succeeded.
            foreach (var c in _connectors)
            {
                var result = await c(user, pass, host, isSsl, port, isGuest);
                if (result.IsSuccess)
                {
                    CameraProtocol? existingProtocol = null;
                    lock (_cameraListLockObject)
                    {
                        // Calls methods that take the same lock, which works because a C# lock is
                        // reentrant for the thread holding it.
                        if (ExistsCameraProtocol(result.Protocol.MacAddress))
                        {
                            // For a known MAC that is not being edited, the stored entry is kept
                            // and the new protocol is not registered, though result still carries
                            // it.
                            if (isEditedCamera)
                            {
                                existingProtocol = GetCameraProtocol(result.Protocol.MacAddress);
                                _cameraList[result.Protocol.MacAddress] = result.Protocol;
                            }
                        }
                        else
                        {
                            _cameraList.Add(result.Protocol.MacAddress, result.Protocol);
                        }
                    }

                    // The replaced session is closed after leaving the lock, because await is not
                    // allowed inside a lock block.
                    if (existingProtocol != null)
                    {
                        await existingProtocol.CloseSession();
                    }
                }

                return result;
            }
            
            // Reached only when _connectors is empty.
            return new ConnectResult(false, null, ConnectError.None, false);
        }

        public CameraProtocol CreateCameraProtocol(string host, string user, string pass, bool isSsl, uint port, CameraProtocol.ProtocolType protocolType, string mac, bool isGuest)
        {
            lock (_cameraListLockObject)
            {
                // Get-or-create: a MAC that is already registered returns the stored object, and
                // the passed settings are ignored.
                if (!_cameraList.ContainsKey(mac))
                {
                    // Guests get an HttpCommunication without credentials.
                    var webview = new Webview
                    {
                        UserName = user,
                        PassWord = pass,
                        Http = isGuest ? new HttpCommunication() : new HttpCommunication(user, pass),
                        Host = host,
                        IsSsl = isSsl,
                        PortNo = port,
                        MacAddress = mac,
                        IsGuest = isGuest
                    };
                    webview.Http.Client.Timeout = System.TimeSpan.FromSeconds(12);
                    _cameraList.Add(mac, webview);
                }
                return _cameraList[mac];
            }
        }
        
        public CameraProtocol? GetCameraProtocol(string mac)
        {
            lock (_cameraListLockObject)
            {
                // An unknown MAC yields null rather than an exception.
                return _cameraList.ContainsKey(mac) ? _cameraList[mac] : null;
            }
        }
        
        public void RemoveCameraProtocol(string macAddress)
        {
            lock (_cameraListLockObject)
            {
                _cameraList.Remove(macAddress);
            }
        }

        public void ClearCameraProtocols()
        {
            lock (_cameraListLockObject)
            {
                // Drops references only, without closing any sessions.
                _cameraList.Clear();
            }
        }
    }
}
