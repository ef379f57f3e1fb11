/*
 * Holds bindable display data for one camera: name, MAC address, image, video status, and flags
 * for a settings app and for reference display. It also exposes a reconnect command. The command
 * forwards MacAddress to the Reconnect callback the owner assigns. It is enabled only while
 * VideoStatus is Unconnected, which is also the initial value, so reconnect starts out available.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Linq.Expressions;
using System.Windows.Media.Imaging;
using NLog;
using Prism.Ioc;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// カメラ探索時定期探索で見つけた機種情報を格納
    /// </summary>
    public class ObservableCandidate : BindableBase
    {
        /// <summary>
        /// カメラ名
        /// </summary>
        private string _cameraName;

        /// <summary>
        /// MAC Address
        /// </summary>
        private string _macAddress;

        /// <summary>
        /// 同じMainコンソールで動作する設定アプリが存在するか
        /// </summary>
        private bool _isSupportSettingApp;

        /// <summary>
        /// 画像
        /// </summary>
        private BitmapImage _image;

        /// <summary>
        /// カメラ再接続命令
        /// </summary>
        private DelegateCommand _onReconnectClicked;

        /// <summary>
        /// 接続状態
        /// </summary>
        private VideoStatus _videoStatus = VideoStatus.Unconnected;

        /// <summary>
        /// リファレンスの表示非表示
        /// </summary>
        private bool _isShowReference;

        /// <summary>
        /// カメラ名
        /// </summary>
        /// <value>カメラ名を取得/設定します</value>
        public string CameraName
        {
            get
            {
                return _cameraName;
            }
            set
            {
                SetProperty(ref _cameraName, value);
            }
        }

        /// <summary>
        /// MAC Address
        /// </summary>
        /// <value>MAC Addressを取得/設定します</value>
        public string MacAddress
        {
            get
            {
                return _macAddress;
            }
            set
            {
                SetProperty(ref _macAddress, value);
            }
        }

        /// <summary>
        /// リファレンスの表示非表示
        /// </summary>
        /// <value>リファレンスの表示非表示を取得/設定します</value>
        public bool IsShowReference
        {
            get
            {
                return _isShowReference;
            }
            set
            {
                SetProperty(ref _isShowReference, value);
            }
        }

        /// <summary>
        /// 同じMainコンソールで動作する設定アプリが存在するか
        /// </summary>
        /// <value>同じMainコンソールで動作する設定アプリが存在するかを取得/設定します</value>
        public bool IsSupportSettingApp
        {
            get
            {
                return _isSupportSettingApp;
            }
            set
            {
                SetProperty(ref _isSupportSettingApp, value);
            }
        }

        /// <summary>
        /// 画像
        /// </summary>
        /// <value>画像を取得/設定します</value>
        public BitmapImage Image
        {
            get
            {
                return _image;
            }
            set
            {
                SetProperty(ref _image, value);
            }
        }

        /// <summary>
        /// 接続状態
        /// </summary>
        /// <value>接続状態を取得/設定します</value>
        public VideoStatus VideoStatus
        {
            get
            {
                return _videoStatus;
            }
            set
            {
                // Setting VideoStatus through this property raises the change that
                // ObservesProperty below listens to. That re-evaluates whether reconnect is
                // enabled; writing _videoStatus directly would not.
                SetProperty(ref _videoStatus, value);
            }
        }

        /// <summary>
        /// カメラ再接続イベント
        /// </summary>
        /// <value>カメラ再接続イベントを取得/設定します</value>
        public Action<string> Reconnect { get; set; }

        /// <summary>
        /// カメラ再接続命令
        /// </summary>
        /// <value>カメラ再接続命令を取得/設定します</value>
        public DelegateCommand OnReconnectClicked => _onReconnectClicked ??=
            new DelegateCommand(() =>
            {
                // If no Reconnect callback has been assigned, the click does nothing. The callback
                // receives the MAC address as it is at click time.
                Reconnect?.Invoke(MacAddress);
            }, () => _videoStatus == VideoStatus.Unconnected)
            .ObservesProperty(() => VideoStatus);
    }
}
