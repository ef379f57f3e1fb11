/*
 * Applies per-camera information updates, keyed by MAC address, to the InformationState: zoom
 * speed, hardware name, firmware, power values, base ISO, audio levels and white level. Each
 * method looks up the camera's entry in CameraInformationTable and, if the entry exists, sets one
 * property to the result of calling Changed on it. A MAC address missing from the table leaves the
 * table untouched. The entry object is modified directly, and the returned InformationState is a
 * new object holding the same table instance. Firmware versions are cut to their first three
 * dot-separated parts.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Redux;
using System;
using System.Linq;

namespace MultiCameraController.Models.Reducers
{
    /// <summary>
    /// カメラの情報に関するリデューサー
    /// </summary>
    public partial class InformationReducer
    {
        /// <summary>
        /// One shared instance for callers. The reduce methods below are private, so they can be
        /// called only from within InformationReducer, and they work on the state passed to them.
        /// </summary>
        public static InformationReducer Instance { get; } = new InformationReducer();

        #region Reduce Information

        #region Camera Information

        /// <summary>
        /// 最大ズーム速度に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceMaxZoomSpeed(InformationState current, MaxZoomSpeedUpdatedAction action)
        {
            // Only cameras already in the table are updated. An action for an unknown MAC address
            // skips to the return below, so nothing is added and the indexer is never hit with a
            // missing key.
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // The entry is read once and then modified. Nothing is written back into the
                // table, so the assignment below acts on the entry object fetched here.
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // The property is set to whatever Changed returns when given the action's value,
                // not to action.Value itself.
                targetInfo.MaxZoomSpeed = targetInfo.MaxZoomSpeed.Changed(action.Value);
            }

            // A new InformationState is returned on every call, even when no entry matched. It
            // carries the same CameraInformationTable instance, so the old and new state objects
            // see the same entries.
            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// ハードウェア名に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceHardwareName(InformationState current, HardwareNameUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // Only the entry for action.MacAddress is touched; the hardware names of other
                // cameras stay as they were.
                targetInfo.HardwareName = targetInfo.HardwareName.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// ファームウェアバージョンに関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceFirmwareVersion(InformationState current, FirmwareVersionUpdatedAction action)
        {
            // The MAC guard runs before any parsing, so a version string for an unknown camera is
            // never split.
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // Splits on every dot. An input with no dots, including an empty string, yields a
                // single element and so fails the count check below.
                var tmp = action.Value.Split('.').ToList();
                targetInfo.FirmwareVersion = tmp.Count >= 3
                    ? targetInfo.FirmwareVersion.Changed($"{tmp[0]}.{tmp[1]}.{tmp[2]}")
                    : targetInfo.FirmwareVersion.Unchanged();
            }

            // Returned whether or not the version could be used, again wrapping the same table
            // instance.
            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// 電源状態に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReducePowerSource(InformationState current, PowerSourceUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // Each power value (source, voltage, minutes, percent, condition) is updated by
                // its own action and method. This one writes only PowerSource and leaves the
                // entry's other power properties as they were.
                targetInfo.PowerSource = targetInfo.PowerSource.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// 残電圧に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReducePowerVolt(InformationState current, PowerVoltUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // Only PowerVolt changes here. The action's value goes to Changed with no range
                // check or unit conversion.
                targetInfo.PowerVolt = targetInfo.PowerVolt.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// 残り使用可能時間に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReducePowerMinute(InformationState current, PowerMinuteUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // PowerMinute is stored as the action gives it, with no conversion or bounds check
                // in this method.
                targetInfo.PowerMinute = targetInfo.PowerMinute.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// バッテリーの残量に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReducePowerPercent(InformationState current, PowerPercentUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // The percentage is passed through without clamping, so the entry holds whatever
                // range the action carries.
                targetInfo.PowerPercent = targetInfo.PowerPercent.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// 電源残量に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReducePowerCondition(InformationState current, PowerConditionUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // PowerCondition is updated independently of PowerPercent. The two come from
                // separate actions and are not checked against each other here.
                targetInfo.PowerCondition = targetInfo.PowerCondition.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// 基準ISO値に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceBaseIsoValue(InformationState current, ExposureBaseIsoValueUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // BaseIsoValue and BaseIsoList below come from separate actions. This method does
                // not check that the value is a member of the list.
                targetInfo.BaseIsoValue = targetInfo.BaseIsoValue.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// 基準ISO値リストに関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceBaseIsoList(InformationState current, ExposureBaseIsoListUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // The whole list goes through Changed; it is not merged with the list stored
                // before.
                targetInfo.BaseIsoList = targetInfo.BaseIsoList.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// オーディオレベル情報に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceAudioLevelInfo(InformationState current, AudioLevelInfoUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // Unlike the other handlers here, this one reads action.Info rather than
                // action.Value.
                targetInfo.AudioLevelInfo = targetInfo.AudioLevelInfo.Changed(action.Info);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// オーディオレベルCh1に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceAudioLevelCh1(InformationState current, AudioLevelCh1UpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // Each channel level and each channel peak has its own action and handler. This
                // one touches only AudioLevelCh1, so the peak and the other channels stay as they
                // were.
                targetInfo.AudioLevelCh1 = targetInfo.AudioLevelCh1.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// オーディオレベルCh2に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceAudioLevelCh2(InformationState current, AudioLevelCh2UpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                targetInfo.AudioLevelCh2 = targetInfo.AudioLevelCh2.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// オーディオレベルCh3に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceAudioLevelCh3(InformationState current, AudioLevelCh3UpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                targetInfo.AudioLevelCh3 = targetInfo.AudioLevelCh3.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// オーディオレベルCh4に関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceAudioLevelCh4(InformationState current, AudioLevelCh4UpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                targetInfo.AudioLevelCh4 = targetInfo.AudioLevelCh4.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// オーディオレベルCh1ピークに関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceAudioLevelCh1Peak(InformationState current, AudioLevelCh1PeakUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                // Peaks are stored apart from the channel levels above. Updating a peak does not
                // alter the matching AudioLevelCh1 value, and updating the level does not alter
                // the peak.
                targetInfo.AudioLevelCh1Peak = targetInfo.AudioLevelCh1Peak.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// オーディオレベルCh2ピークに関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceAudioLevelCh2Peak(InformationState current, AudioLevelCh2PeakUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                targetInfo.AudioLevelCh2Peak = targetInfo.AudioLevelCh2Peak.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// オーディオレベルCh3ピークに関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceAudioLevelCh3Peak(InformationState current, AudioLevelCh3PeakUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                targetInfo.AudioLevelCh3Peak = targetInfo.AudioLevelCh3Peak.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// オーディオレベルCh4ピークに関する状態の変更を行う
        /// </summary>
        /// <param name="current">変更前の状態</param>
        /// <param name="action">適応するアクション</param>
        /// <returns>変更後の状態</returns>
        private InformationState ReduceAudioLevelCh4Peak(InformationState current, AudioLevelCh4PeakUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                targetInfo.AudioLevelCh4Peak = targetInfo.AudioLevelCh4Peak.Changed(action.Value);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// Sets WhiteLevel100 from WhiteLevel100UpdatedAction, using the same guard-then-Changed
        /// steps as the handlers above.
        /// </summary>
        private InformationState ReduceWhiteLevel100IsOn(InformationState current, WhiteLevel100UpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var targetInfo = current.CameraInformationTable[action.MacAddress];
                targetInfo.WhiteLevel100 = targetInfo.WhiteLevel100.Changed(action.Value);
            }

            // As in every handler here, the old and new state hold the same table reference, even
            // after an update, so comparing the two tables shows no difference.
            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        #endregion

        #endregion

    }
}
