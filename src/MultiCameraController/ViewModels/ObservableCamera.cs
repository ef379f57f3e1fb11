/*
 * Wraps one camera record from the Redux store for display. The constructor copies name, state
 * text, host name, MAC address and model name into bindable properties. When the store's camera
 * information for that MAC address reports PT control support, it also fills the PT speed mode
 * list and selects a mode. Selecting a mode, from the constructor or through
 * OnPtSpeedControlSelectionChanged, dispatches an action carrying the mode and MAC address to the
 * store and then updates CurrentPtSpeedControlMode. ObservablePtSpeedControlModeList is the item
 * type for that list.
 */
using MultiCameraController.Models.States;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// カメラ状態携帯表示用クラス
    /// </summary>
    public class ObservableCamera : BindableBase
    {
        /// <summary>
        /// 状態
        /// </summary>
        private readonly IStore<State> _store;

        /// <summary>
        /// MACAddress
        /// </summary>
        private string _macAddress;

        /// <summary>
        /// 状態
        /// </summary>
        private string _state;

        /// <summary>
        /// IPv4アドレス
        /// </summary>
        private string _iPv4Address;

        /// <summary>
        /// モデル名
        /// </summary>
        private string _modelName;

        /// <summary>
        /// カメラ名
        /// </summary>
        private string _cameraName;

        /// <summary>
        /// PTコントロール可能利用可能か
        /// </summary>
        private bool _canPtControl;

        /// <summary>
        /// 現在PTコントロールの速度制御モード
        /// </summary>
        private PtSpeedControlMode? _currentPtSpeedControlMode;

        /// <summary>
        /// PTコントロールの速度制御モード変更命令
        /// </summary>
        private DelegateCommand<PtSpeedControlMode?> _onPtSpeedControlSelectionChanged;

        /// <summary>
        /// PTコントロールの速度制御モードの並びまとめ
        /// </summary>
        private readonly List<PtSpeedControlMode> _modeSortList = new()
        {
            PtSpeedControlMode.None,
            PtSpeedControlMode.PtSpeedAuto2,
            PtSpeedControlMode.PtSpeedManual
        };

        /// <summary>
        /// PTコントロールの速度制御モードのリスト
        /// </summary>
        private ObservableCollection<ObservablePtSpeedControlModeList> _ptSpeedModeList = new();

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="src"></param>
        /// <param name="store"></param>
        public ObservableCamera(Camera src, IStore<State> store)
        {
            // The store is assigned first because ChangePtSpeedControlMode, which the constructor
            // may call below, dispatches through it.
            _store = store;

            // カメラ制御機能を持っているか取得
            _store.GetState().InformationState.CameraInformationTable.
                        TryGetValue(src.MacAddress, out CameraInformation info);

            CameraName = src.CameraName;
            // An unknown CameraState makes ConvertCameraStateToString throw, so construction fails
            // for such a state.
            State = ConvertCameraStateToString(src.State);
            IPv4Address = src.HostName;
            // MacAddress must be set before the PT block, because the action dispatched by
            // ChangePtSpeedControlMode reads it.
            MacAddress = src.MacAddress;
            ModelName = src.ModelName;

            // PTコントロール機能をもっているなら初期化作業
            if (info.CanUsePTControl.Entity)
            {
                // Cameras without PT support leave CanPtControl false and PtSpeedControlModeList
                // as the empty collection from its initializer.
                CanPtControl = true;
                CreatePtSpeedControlModeList();
                if(src.PtSpeedControlMode ==  PtSpeedControlMode.None)
                {
                    // Noneの場合本体の状態解析未完了のため、初期値を入れる
                    // 本体初期値はPTSt
                    ChangePtSpeedControlMode(PtSpeedControlMode.PtSpeedAuto2);
                }
                else
                {
                    // A known mode is only mirrored into the view; unlike the None branch, nothing
                    // is dispatched to the store.
                    CurrentPtSpeedControlMode = src.PtSpeedControlMode;
                }
            }
        }

        #region NotifyProperty対応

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
        /// 状態
        /// </summary>
        /// <value>状態を取得/設定します</value>
        public string State
        {
            get
            {
                return _state;
            }
            set
            {
                SetProperty(ref _state, value);
            }
        }

        /// <summary>
        /// IPv4アドレス
        /// </summary>
        /// <value>IPv4アドレスを取得/設定します</value>
        public string IPv4Address
        {
            get
            {
                return _iPv4Address;
            }
            set
            {
                SetProperty(ref _iPv4Address, value);
            }
        }

        /// <summary>
        /// モデル名
        /// </summary>
        /// <value>モデル名　を取得/設定します</value>
        public string ModelName
        {
            get
            {
                return _modelName;
            }
            set
            {
                SetProperty(ref _modelName, value);
            }
        }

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
        /// PTコントロールの速度制御モードのリスト
        /// </summary>
        /// <value>PTコントロールの速度制御モードのリストを取得/設定します</value>
        public ObservableCollection<ObservablePtSpeedControlModeList> PtSpeedControlModeList
        {
            get
            {
                return _ptSpeedModeList;
            }
            set
            {
                SetProperty(ref _ptSpeedModeList, value);
            }
        }

        /// <summary>
        /// 現在PTコントロールの速度制御モード
        /// </summary>
        /// <value>現在PTコントロールの速度制御モードを取得/設定します</value>
        public PtSpeedControlMode? CurrentPtSpeedControlMode
        {
            get
            {
                return _currentPtSpeedControlMode;
            }
            set
            {
                SetProperty(ref _currentPtSpeedControlMode, value);
            }
        }

        /// <summary>
        /// PTコントロール可能利用可能か
        /// </summary>
        /// <value>PTコントロール可能利用可能化を取得/設定します</value>
        public bool CanPtControl
        {
            get
            {
                return _canPtControl;
            }
            set
            {
                SetProperty(ref _canPtControl, value);
            }
        }


        /// <summary>
        /// PTコントロールの速度制御モード変更命令
        /// </summary>
        /// <value>PTコントロールの速度制御モード変更命令を取得/設定します</value>
        public DelegateCommand<PtSpeedControlMode?> OnPtSpeedControlSelectionChanged
        {
            get
            {
                // The command is created on first access and cached. A null parameter reaches
                // ChangePtSpeedControlMode, which ignores it.
                return _onPtSpeedControlSelectionChanged ??=
                    new((PtSpeedControlMode? mode) =>
                    {
                        ChangePtSpeedControlMode(mode);
                    });
            }
        }
        #endregion

        /// <summary>
        /// PTコントロールコンボボックスのリスト操作
        /// </summary>
        public void CreatePtSpeedControlModeList()
        {
            // None is left out, so the list offers only these two modes; their order comes from
            // _modeSortList, not from this list.
            var modeList = new List<PtSpeedControlMode>()
            {
                PtSpeedControlMode.PtSpeedAuto2,
                PtSpeedControlMode.PtSpeedManual
            };

            UpdatePtSpeedControlModeList(modeList);

        }

        /// <summary>
        /// PTコントロールコンボボックス変更　
        /// オブジェクト表示変更とRedux登録をします
        /// </summary>
        /// <param name="mode"></param>
        public void ChangePtSpeedControlMode(PtSpeedControlMode? mode)
        {
            // The pattern match skips null, so a cleared selection neither dispatches nor changes
            // CurrentPtSpeedControlMode. The store is updated before the bound property.
            if (mode is PtSpeedControlMode pMode)
            {
                _store.Dispatch(new Actions.PtSpeedControlModeComboBoxSelectedChangedAction()
                {
                    PtSpeedMode = pMode,
                    MacAddress = MacAddress
                });

                CurrentPtSpeedControlMode = pMode;
            }
        }

        /// <summary>
        /// 状態を文字列に
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public string ConvertCameraStateToString(CameraState state)
        {
            switch (state)
            {
                case CameraState.Initial:
                    // Initial shows no text.
                    return string.Empty;
                case CameraState.Connectable:
                    return Properties.Resources.connectable;
                case CameraState.SwitchStandby:
                    return Properties.Resources.switchStandby;
                case CameraState.Standby:
                    return Properties.Resources.standby;
                case CameraState.SwitchIdle:
                    return Properties.Resources.switchIdle;
                case CameraState.Unconnectable:
                    return Properties.Resources.unconnectable;
                default:
                    // Any other value, including an undefined cast, throws instead of producing
                    // text.
                    throw new Exception($"Impossible type {state}");
            }
        }


        /// <summary>
        /// PTコントロールの速度制御コンボボックスリストの表示変更
        /// </summary>
        /// <param name="modeList"></param>
        private void UpdatePtSpeedControlModeList(List<PtSpeedControlMode> modeList)
        {
            ObservableCollection<ObservablePtSpeedControlModeList> list = new();

            // Filtering _modeSortList rather than modeList fixes the display order and drops
            // duplicates and modes absent from it. E.g. [PtSpeedManual, PtSpeedAuto2] still lists
            // PtSpeedAuto2 first.
            _modeSortList.Where(m => modeList.Contains(m)).ToList().ForEach(m =>
            {
                list.Add(new()
                {
                    Mode = m,
                    DisplayString = ConvertPtSpeedControlModeToStringResource(m)
                });
            });

            // A new collection replaces the old one through the setter, so bindings get one
            // property change rather than per-item collection changes.
            PtSpeedControlModeList = list;
        }


        /// <summary>
        /// PTコントロールコンボボックスリストをリソースファイルに適切に変換
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        private string ConvertPtSpeedControlModeToStringResource(PtSpeedControlMode mode)
        {
            // None and any other unlisted mode map to an empty display string.
            string str = mode switch
            {
                PtSpeedControlMode.PtSpeedAuto2 => Properties.Resources.ptSpeedAuto2,
                PtSpeedControlMode.PtSpeedManual => Properties.Resources.ptSpeedManual,
                _ => string.Empty
            };

            return str;
        }

    }

    /// <summary>
    /// PTスピードのコンボボックスで使用する
    /// </summary>
    public class ObservablePtSpeedControlModeList : BindableBase
    {
        /// <summary>
        /// モード
        /// </summary>
        /// <value>モードを取得/設定します</value>
        public PtSpeedControlMode Mode { get; set; }

        /// <summary>
        /// 表示用文字列
        /// </summary>
        public string DisplayString { get; set; }
    }

}
