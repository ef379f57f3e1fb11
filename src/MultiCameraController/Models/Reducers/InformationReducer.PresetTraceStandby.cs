using System;
using System.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Reducers
{
    public partial class InformationReducer
    {
        /// <summary>
        /// Applies a batch of key/value items for one camera to its pan, tilt, zoom and focus-speed
        /// limits. Values are parsed with int.Parse, so a value that is not an integer throws
        /// FormatException, and one outside the int range throws OverflowException. Either aborts
        /// the rest of the batch, and items already applied stay applied.
        /// </summary>
        private InformationState ApplyAbstractItemsUpdatedAction(InformationState current,
            AbstractItemsUpdatedAction action)
        {
            // These flags are local to one action, so a capability below is enabled only when all
            // the keys it needs arrive in the same batch. Keys spread across separate actions
            // never combine.
            bool pan = false,
                tilt = false,
                zoom = false,
                minZoomState = false,
                maxZoomState = false,
                minTiltState = false,
                maxTiltState = false,
                minPanState = false,
                maxPanState = false;

            // An unknown MAC address leaves every camera untouched. A new state object is still
            // returned.
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                CameraInformation cameraInformation = current.CameraInformationTable[action.MacAddress];
                foreach (var item in action.Items)
                {
                    AbstractItem key = item.Key;
                    switch (key)
                    {
                        case AbstractItem.MinimumPanKey:
                        {
                            // Each limit key edits one field of the current entity and reassigns
                            // the property through Changed, so the other fields of that entity
                            // keep their values.
                            var pan1 = cameraInformation.Pan.Entity;
                            pan1.Min = int.Parse(item.Value);
                            cameraInformation.Pan = cameraInformation.Pan.Changed(pan1,
                                ChangeType.ValueChanged);
                            minPanState = true;
                            break;
                        }
                        case AbstractItem.MaximumPanKey:
                        {
                            var pan1 = cameraInformation.Pan.Entity;
                            pan1.Max = int.Parse(item.Value);
                            cameraInformation.Pan = cameraInformation.Pan.Changed(pan1,
                                ChangeType.ValueChanged);
                            maxPanState = true;
                            break;
                        }

                        // This case and the other unbraced ones share the switch block's scope,
                        // which is why their locals need distinct names (pan2, tilt1, zoom3).
                        // Reusing pan1 here would not compile.
                        case AbstractItem.PanKey:
                            var pan2 = cameraInformation.Pan.Entity;
                            pan2.Value = int.Parse(item.Value);
                            cameraInformation.Pan = cameraInformation.Pan.Changed(pan2,
                                ChangeType.ValueChanged);
                            pan = true;
                            break;

                        case AbstractItem.MinimumTiltKey:
                        {
                            var pan1 = cameraInformation.Tilt.Entity;
                            pan1.Min = int.Parse(item.Value);
                            cameraInformation.Tilt = cameraInformation.Tilt.Changed(pan1,
                                ChangeType.ValueChanged);
                            minTiltState = true;
                            break;
                        }
                        case AbstractItem.MaximumTiltKey:
                        {
                            var pan1 = cameraInformation.Tilt.Entity;
                            pan1.Max = int.Parse(item.Value);
                            cameraInformation.Tilt = cameraInformation.Tilt.Changed(pan1,
                                ChangeType.ValueChanged);
                            maxTiltState = true;
                            break;
                        }

                        case AbstractItem.TiltKey:
                            var tilt1 = cameraInformation.Tilt.Entity;
                            tilt1.Value = int.Parse(item.Value);
                            cameraInformation.Tilt = cameraInformation.Tilt.Changed(tilt1,
                                ChangeType.ValueChanged);
                            tilt = true;
                            break;

                        case AbstractItem.MinimumZoomKey:
                        {
                            var zoom2 = cameraInformation.Zoom.Entity;
                            zoom2.Min = int.Parse(item.Value);
                            cameraInformation.Zoom = cameraInformation.Zoom.Changed(zoom2, ChangeType.ValueChanged);
                            minZoomState = true;
                            break;
                        }
                        case AbstractItem.MaximumZoomKey:
                        {
                            var zoom2 = cameraInformation.Zoom.Entity;
                            zoom2.Max = int.Parse(item.Value);
                            cameraInformation.Zoom = cameraInformation.Zoom.Changed(zoom2, ChangeType.ValueChanged);
                            maxZoomState = true;
                            break;
                        }

                        case AbstractItem.ZoomKey:
                            var zoom3 = cameraInformation.Zoom.Entity;
                            zoom3.Value = int.Parse(item.Value);
                            cameraInformation.Zoom = cameraInformation.Zoom.Changed(zoom3, ChangeType.ValueChanged);
                            zoom = true;
                            break;
                        // The focus speed limits set no flag, so they never enable a capability.
                        case AbstractItem.MinimumFocusSpeedKey:
                        {
                            var focus = cameraInformation.Focus.Entity;
                            focus.SpeedMinValue = int.Parse(item.Value);
                            cameraInformation.Focus = cameraInformation.Focus.Changed(focus, ChangeType.ValueChanged);
                            
                            break;
                        }
                        case AbstractItem.MaximumFocusSpeedKey:
                        {
                            var focus = cameraInformation.Focus.Entity;
                            focus.SpeedMaxValue = int.Parse(item.Value);
                            cameraInformation.Focus = cameraInformation.Focus.Changed(focus, ChangeType.ValueChanged);
                            
                            break;
                        }
                    }

                    // These checks run after every item, not once after the loop. Flags only ever
                    // become true, so once a pair is complete the capability is set again on each
                    // later item. Nothing here sets a capability back to false.
                    if (pan && tilt)
                    {
                        cameraInformation.CanUsePTControl = cameraInformation.CanUsePTControl.Changed(true,
                            ChangeType.ValueChanged);
                    }

                    if (zoom)
                    {
                        cameraInformation.CanUseZoomControl =
                            cameraInformation.CanUseZoomControl.Changed(true, ChangeType.ValueChanged);
                    }

                    if (minPanState && maxPanState)
                    {
                        cameraInformation.CanUsePanSlider = cameraInformation.CanUsePanSlider.Changed(true,
                            ChangeType.ValueChanged);
                    }

                    if (minTiltState && maxTiltState)
                    {
                        cameraInformation.CanUseTiltSlider = cameraInformation.CanUseTiltSlider.Changed(true,
                            ChangeType.ValueChanged);
                    }

                    // The zoom slider also needs a non-empty range. For example, Min 0 and Max 0
                    // leaves it disabled even though both keys arrived. The comparison uses
                    // whatever Min and Max hold at this item.
                    if (minZoomState && maxZoomState && cameraInformation.Zoom.Entity.Min !=
                        cameraInformation.Zoom.Entity.Max)
                    {
                        cameraInformation.CanUseZoomSlider =
                            cameraInformation.CanUseZoomSlider.Changed(true, ChangeType.ValueChanged);
                    }
                }
            }

            // Only the wrapper object is new. The dictionary and the CameraInformation entries
            // inside it are the same instances, changed in place.
            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        private InformationState ReducePresetShotUseStatus(InformationState current,
            PresetShotUseStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                cameraInformation.CanUseShot.Entity = action.CanUseShot;
                cameraInformation.CanUseShot =
                    cameraInformation.CanUseShot.Changed(action.CanUseShot, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        private InformationState ReducePresetSavedListStatus(InformationState current,
            PresetSavedListUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                cameraInformation.CanUsePresetPTSpeed.Entity = action.CanUsePTSpeed;
                cameraInformation.CanUsePresetPTSpeed = cameraInformation.CanUsePresetPTSpeed.Changed(
                    action.CanUsePTSpeed, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        private InformationState ReducePresetMoveStatus(InformationState current, PresetMoveStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                cameraInformation.IsPresetMoving.Entity = action.IsPresetMoving;
                cameraInformation.IsPresetMoving = cameraInformation.IsPresetMoving.Changed(
                    cameraInformation.IsPresetMoving.Entity, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        private InformationState ReducePresetShotState(InformationState current, PresetShotItemsUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                cameraInformation.ShotMinMax.Entity = action.ShotMinMax;
                cameraInformation.ShotMinMax =
                    cameraInformation.ShotMinMax.Changed(cameraInformation.ShotMinMax.Entity,
                        ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// Merges preset-related updates into the camera's preset list. Presets are identified by
        /// PresetNumber.
        /// </summary>
        private InformationState ReducePresetListState(InformationState current, IPresetInformationUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                var presets = cameraInformation.PresetList.Entity;
                switch (action)
                {
                    case PresetListUpdatedAction a:
                    {
                        foreach (var item in a.PresetList)
                        {
                            // Single throws InvalidOperationException if the list already holds
                            // two presets with the same number, so preset numbers must stay
                            // unique.
                            if (presets.Preset.Any(t => t.PresetNumber == item.PresetNumber))
                            {
                                var preset = presets.Preset.Single(t => t.PresetNumber == item.PresetNumber);
                                // An existing preset takes a field from the update only when its
                                // change flag is set. IsPtfzSettingChanged governs both the PTZ
                                // and focus flags, and IsCameraSettingChanged governs the
                                // exposure, WB, IS, CP and lens-correction flags.
                                preset.PresetName = item.IsNameChanged ? item.PresetName : preset.PresetName;
                                preset.DoesRegistered = item.IsContentSettingChanged
                                    ? item.DoesRegistered
                                    : preset.DoesRegistered;
                                preset.DoesPtzSetting = item.IsPtfzSettingChanged
                                    ? item.DoesPtzSetting
                                    : preset.DoesPtzSetting;
                                preset.DoesFocusSetting = item.IsPtfzSettingChanged
                                    ? item.DoesFocusSetting
                                    : preset.DoesFocusSetting;
                                preset.DoesExpSetting = item.IsCameraSettingChanged
                                    ? item.DoesExpSetting
                                    : preset.DoesExpSetting;
                                preset.DoesWbSetting = item.IsCameraSettingChanged
                                    ? item.DoesWbSetting
                                    : preset.DoesWbSetting;
                                preset.DoesIsSetting = item.IsCameraSettingChanged
                                    ? item.DoesIsSetting
                                    : preset.DoesIsSetting;
                                preset.DoesCpSetting = item.IsCameraSettingChanged
                                    ? item.DoesCpSetting
                                    : preset.DoesCpSetting;
                                preset.DoesLensCorrection = item.IsCameraSettingChanged
                                    ? item.DoesLensCorrection
                                    : preset.DoesLensCorrection;
                                // An explicit speed change wins. Otherwise the speed is cleared to
                                // empty when the PTFZ settings changed and the preset now has
                                // neither PTZ nor focus setting. This reads the values assigned
                                // just above, so those assignments must stay before this one.
                                preset.PtzSpeed = item.IsPtfzSpeedChanged
                                    ? item.PtzSpeed
                                    : item.IsPtfzSettingChanged && !preset.DoesPtzSetting && !preset.DoesFocusSetting
                                        ? string.Empty
                                        : preset.PtzSpeed;
                            }
                            else
                            {
                                // A preset seen for the first time takes every field as sent,
                                // ignoring the change flags. CanSetPresetName and
                                // CanSetLensCorrect are set only here and never refreshed on later
                                // merges.
                                presets.Preset.Add(new Preset
                                {
                                    PresetNumber = item.PresetNumber,
                                    PresetName = item.PresetName,
                                    DoesRegistered = item.DoesRegistered,
                                    DoesPtzSetting = item.DoesPtzSetting,
                                    DoesFocusSetting = item.DoesFocusSetting,
                                    DoesExpSetting = item.DoesExpSetting,
                                    DoesWbSetting = item.DoesWbSetting,
                                    DoesIsSetting = item.DoesIsSetting,
                                    DoesCpSetting = item.DoesCpSetting,
                                    DoesLensCorrection = item.DoesLensCorrection,
                                    CanSetPresetName = item.IsNameChanged || !string.IsNullOrEmpty(item.PresetName),
                                    PtzSpeed = item.PtzSpeed,
                                    CanSetLensCorrect = item.CanSetLensCorrect
                                });
                            }
                        }

                        break;
                    }
                    case PresetLastControledUpdatedAction h:
                    {
                        presets.LastControledNumber = h.LastControledNumber;
                        break;
                    }

                    // A thumbnail for a preset number not in the list is dropped. b.Thumbnail must
                    // be non-null, or the StreamSource check throws.
                    case PresetThumbnailFetchedAction b:
                    {
                        var preset = presets.Preset.SingleOrDefault(x => x.PresetNumber == b.PresetNumber);
                        if (preset == null)
                        {
                            break;
                        }

                        preset.Thumbnail = preset.Thumbnail.Changed(b.Thumbnail, ChangeType.ValueChanged);
                        if (b.Thumbnail.StreamSource != null)
                        {
                            preset.ThumbnailStatus = PresetThumbnailStatus.Ok;
                        }
                        else
                        {
                            preset.ThumbnailStatus = PresetThumbnailStatus.Ng;
                        }

                        break;
                    }
                    // Ids for unknown preset numbers are skipped. The thumbnail capability is
                    // enabled even when nothing matched or the dictionary is empty.
                    case PresetThumbnailIdUpdateAction d:
                    {
                        foreach (var item in d.ThumbnailIds)
                        {
                            var preset = presets.Preset.SingleOrDefault(t => t.PresetNumber == item.Key);
                            if (preset != null)
                            {
                                preset.ThumbnailId = item.Value;
                            }
                        }

                        cameraInformation.CanUsePresetThumbnail =
                            cameraInformation.CanUsePresetThumbnail.Changed(true, ChangeType.ValueChanged);
                        break;
                    }
                }

                // Runs for every action type, including ones that changed nothing, such as a
                // thumbnail for an unknown preset.
                cameraInformation.PresetList =
                    cameraInformation.PresetList.Changed(presets, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// Merges trace-related updates into the camera's trace list. Traces are identified by
        /// Number.
        /// </summary>
        private InformationState ReduceTraceState(InformationState current, ITraceItemsUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                var traceList = cameraInformation.TraceList.Entity;
                switch (action)
                {
                    case TraceStateUpdatedAction a:
                    {
                        traceList.State = a.State;
                        break;
                    }

                    case TraceLastControledUpdatedAction f:
                    {
                        traceList.LastControledNumber = f.LastControledNumber;
                        break;
                    }

                    case TraceListUpdatedAction b:
                    {
                        foreach (var item in b.TraceList)
                        {
                            // Single throws if two traces share a number. Existing traces change
                            // only the fields whose change flag is set, while new traces take
                            // every field as sent.
                            if (traceList.Trace.Any(t => t.Number == item.Number))
                            {
                                var trace = traceList.Trace.Single(t => t.Number == item.Number);
                                trace.Name = item.IsNameChanged ? item.Name : trace.Name;
                                trace.Time = item.IsTimeChanged ? item.Time : trace.Time;
                                trace.IsRecord = item.IsRecordChanged ? item.IsRecord : trace.IsRecord;
                            }
                            else
                            {
                                traceList.Trace.Add(new Trace
                                {
                                    Number = item.Number,
                                    IsRecord = item.IsRecord,
                                    Name = item.Name,
                                    Time = item.Time
                                });
                            }
                        }

                        break;
                    }
                    // A thumbnail for an unknown trace number is dropped. c.Thumbnail must be
                    // non-null. Unlike the preset case, the thumbnail is stored directly rather
                    // than through Changed.
                    case TraceThumbnailFetchedAction c:
                    {
                        var trace = traceList.Trace.SingleOrDefault(x => x.Number == c.TraceNumber);
                        if (trace == null)
                        {
                            break;
                        }

                        trace.Thumbnail = c.Thumbnail;
                        if (c.Thumbnail.StreamSource != null)
                        {
                            trace.ThumbnailStatus = TraceThumbnailStatus.Ok;
                        }
                        else
                        {
                            trace.ThumbnailStatus = TraceThumbnailStatus.Ng;
                        }

                        break;
                    }
                    // Ids for unknown trace numbers are skipped. The trace thumbnail capability is
                    // enabled regardless of how many matched.
                    case TraceThumbnailIdUpdateAction e:
                    {
                        foreach (var item in e.ThumbnailIds)
                        {
                            var trace = traceList.Trace.SingleOrDefault(t => t.Number == item.Key);
                            if (trace != null)
                            {
                                trace.ThumbnailId = item.Value;
                            }
                        }

                        cameraInformation.CanUseTraceThumbnail =
                            cameraInformation.CanUseTraceThumbnail.Changed(true, ChangeType.ValueChanged);
                        break;
                    }
                }

                cameraInformation.TraceList =
                    cameraInformation.TraceList.Changed(traceList, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// Any status update enables trace, whatever the action carries. Nothing here disables it.
        /// </summary>
        private InformationState ReduceTraceUseStatus(InformationState current, TraceUseStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                cameraInformation.CanUseTrace =
                    cameraInformation.CanUseTrace.Changed(true, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        private InformationState ReduceTallyLampModeState(InformationState current, TallyLampModeUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                cameraInformation.TallyLampMode =
                    cameraInformation.TallyLampMode.Changed(action.TallyLampModeState, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        private InformationState ReduceTallyLampState(InformationState current, TallyLampUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                cameraInformation.TallyLamp =
                    cameraInformation.TallyLamp.Changed(action.TallyLampState, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// Any status other than Idle re-initialises the camera information first. The Standby
        /// assignment comes after, so the new status lands on the object
        /// InitializeCameraInformation returns and is not overwritten by the reset.
        /// </summary>
        private InformationState ReduceStandbyState(InformationState current, StandbyUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                if (action.StandbyStatus != Standby.Status.Idle)
                {
                    cameraInformation = InitializeCameraInformation(cameraInformation, true);
                }
                
                cameraInformation.Standby =
                    cameraInformation.Standby.Changed(action.StandbyStatus, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// Any status update enables standby. Nothing here disables it.
        /// </summary>
        private InformationState ReduceStandbyUseStatus(InformationState current, StandbyUseStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                cameraInformation.CanUseStandby =
                    cameraInformation.CanUseStandby.Changed(true, ChangeType.ValueChanged);
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// Each white-balance action updates one part of the entity and reassigns it through
        /// Changed. Other fields keep their previous values, and an unmatched action type changes
        /// nothing.
        /// </summary>
        private InformationState ReduceWhiteBalanceMode(InformationState current, IWhiteBalanceUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var cameraInformation = current.CameraInformationTable[action.MacAddress];
                var whiteBalance = cameraInformation.WhiteBalance.Entity;
                switch (action)
                {
                    case WhiteBalanceModeUpdatedAction a:
                    {
                        whiteBalance.WhiteBalanceMode = a.WhiteBalanceMode;
                        cameraInformation.WhiteBalance =
                            cameraInformation.WhiteBalance.Changed(whiteBalance, ChangeType.ValueChanged);
                        break;
                    }

                    case WhiteBalanceRBGainUpdatedAction a:
                    {
                        // Receiving gains is what marks RB gain as usable. It is never cleared
                        // here.
                        whiteBalance.CanUseRBGain = true;
                        whiteBalance.RGain.Value = a.RGain;
                        whiteBalance.BGain.Value = a.BGain;
                        cameraInformation.WhiteBalance =
                            cameraInformation.WhiteBalance.Changed(whiteBalance, ChangeType.ValueChanged);
                        break;
                    }

                    case WhiteBalanceModeListUpdatedAction a:
                    {
                        whiteBalance.WhiteBalanceModeList = a.ModeList;
                        cameraInformation.WhiteBalance =
                            cameraInformation.WhiteBalance.Changed(whiteBalance, ChangeType.ValueChanged);
                        break;
                    }

                    case WhiteBalanceColorTemperatureValueUpdatedAction a:
                    {
                        whiteBalance.ColorTemperatureValue = a.ColorTemperatureValue;
                        cameraInformation.WhiteBalance =
                            cameraInformation.WhiteBalance.Changed(whiteBalance, ChangeType.ValueChanged);
                        break;
                    }

                    case WhiteBalanceColorTemperatureListUpdatedAction a:
                    {
                        whiteBalance.ColorTemperatureValueList = a.ColorTemperatureList;
                        cameraInformation.WhiteBalance =
                            cameraInformation.WhiteBalance.Changed(whiteBalance, ChangeType.ValueChanged);
                        break;
                    }

                    case WhiteBalanceKelvinCCValueUpdatedAction a:
                    {
                        // Null fields in the action keep the existing value, so an update may
                        // carry only some of value, min and max.
                        whiteBalance.KelvinCCValue.Value = a.KelvinCCValue ?? whiteBalance.KelvinCCValue.Value;
                        whiteBalance.KelvinCCValue.Min = a.KelvinCCMinValue ?? whiteBalance.KelvinCCValue.Min;
                        whiteBalance.KelvinCCValue.Max = a.KelvinCCMaxValue ?? whiteBalance.KelvinCCValue.Max;
                        cameraInformation.WhiteBalance =
                            cameraInformation.WhiteBalance.Changed(whiteBalance, ChangeType.ValueChanged);
                        break;
                    }
                    case WhiteBalanceAWBLockUpdatedAction a:
                    {
                        whiteBalance.AWBLockValue = a.AWBLockValue;
                        cameraInformation.WhiteBalance =
                            cameraInformation.WhiteBalance.Changed(whiteBalance, ChangeType.ValueChanged);
                        // The AWB lock capability is enabled by the first lock value received,
                        // never cleared here.
                        cameraInformation.CanUseAWBLock = cameraInformation.CanUseAWBLock.Changed(true, ChangeType.ValueChanged);
                        break;
                    }
                    
                }
            }

            return new InformationState
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }
    }
}
