/*
 * Keeps the table of per-camera information that this part of InformationReducer works on. Entries
 * are added and removed by a string key, the change marks of each entry's tracked properties can
 * be cleared, and one entry can be reset to defaults. Each tracked property is a wrapper, and the
 * result of its Unchanged() or Changed(value, ChangeType) call is assigned back to the property,
 * so these passes swap wrappers rather than editing raw values. ChangeStateToUnchanged and
 * InitializeCameraInformation change the object they are given and return that same object. The
 * add and delete methods also edit the table inside current in place, then put that same table
 * object into a fresh InformationState, so the old and new states share it.
 */
using System.Collections.Generic;
using System.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Reducers
{
    /// <summary>
    /// インフォメーションReducerクラス。
    /// </summary>
    public partial class InformationReducer
    {
        /// <summary>
        /// カメラインフォメーションを変更なし状態にする。
        /// </summary>
        /// <param name="current">現在のインフォメーションの状態。</param>
        /// <returns>インフォメーションの状態。</returns>
        private InformationState ChangeStateToUnchanged(InformationState current)
        {
            // カメラインフォメーションの紐づいているカメラ数分ループ
            foreach (CameraInformation cameraInformation in current.CameraInformationTable.Values)
            {
                // For each camera entry, every wrapper listed below is replaced by the result of
                // its own Unchanged() call, which clears that property's change mark. Each line
                // reads the property and writes it back, so a property left out of this list keeps
                // whatever mark it had. RawValues is one such property: its entries are not
                // touched here. If the table has no entries, the loop body never runs and current
                // comes back as it was.
                cameraInformation.Exposure = cameraInformation.Exposure.Unchanged();
                cameraInformation.Focus = cameraInformation.Focus.Unchanged();
                cameraInformation.Gain = cameraInformation.Gain.Unchanged();
                cameraInformation.Iris = cameraInformation.Iris.Unchanged();
                cameraInformation.IsFocusTracking = cameraInformation.IsFocusTracking.Unchanged();
                cameraInformation.FocusFrame = cameraInformation.FocusFrame.Unchanged();
                cameraInformation.FocusFrameList = cameraInformation.FocusFrameList.Unchanged();
                cameraInformation.CanUseFocusFrame = cameraInformation.CanUseFocusFrame.Unchanged();
                cameraInformation.Pan = cameraInformation.Pan.Unchanged();
                // PresetList is switched to unchanged here, before the thumbnail lines further
                // down reach its presets through PresetList.Entity. Those lines therefore walk the
                // presets held by the wrapper that Unchanged() returned.
                cameraInformation.PresetList = cameraInformation.PresetList.Unchanged();
                cameraInformation.IsPresetMoving = cameraInformation.IsPresetMoving.Unchanged();
                cameraInformation.CanUseShot = cameraInformation.CanUseShot.Unchanged();
                cameraInformation.ShotMinMax = cameraInformation.ShotMinMax.Unchanged();
                cameraInformation.ShutterSpeed = cameraInformation.ShutterSpeed.Unchanged();
                cameraInformation.TallyLamp = cameraInformation.TallyLamp.Unchanged();
                cameraInformation.TallyLampMode = cameraInformation.TallyLampMode.Unchanged();
                cameraInformation.Standby = cameraInformation.Standby.Unchanged();
                cameraInformation.CanUseStandby = cameraInformation.CanUseStandby.Unchanged();
                cameraInformation.Tilt = cameraInformation.Tilt.Unchanged();
                cameraInformation.TraceList = cameraInformation.TraceList.Unchanged();
                cameraInformation.CanUseTrace = cameraInformation.CanUseTrace.Unchanged();
                cameraInformation.WhiteBalance = cameraInformation.WhiteBalance.Unchanged();
                cameraInformation.Zoom = cameraInformation.Zoom.Unchanged();
                cameraInformation.WBColorMatrix = cameraInformation.WBColorMatrix.Unchanged();
                cameraInformation.ImageDetail = cameraInformation.ImageDetail.Unchanged();
                cameraInformation.InfraredMode = cameraInformation.InfraredMode.Unchanged();
                cameraInformation.EnhancedNdFilterValue = cameraInformation.EnhancedNdFilterValue.Unchanged();
                cameraInformation.CanUseFocusGuideOnOff = cameraInformation.CanUseFocusGuideOnOff.Unchanged();
                cameraInformation.CanUseAssistFocusGuideOnOff = cameraInformation.CanUseAssistFocusGuideOnOff.Unchanged();
                cameraInformation.CanUseInfrared = cameraInformation.CanUseInfrared.Unchanged();
                cameraInformation.CanUseWiper = cameraInformation.CanUseWiper.Unchanged();
                cameraInformation.CanUseClickCentering = cameraInformation.CanUseClickCentering.Unchanged();
                cameraInformation.OSDMenu = cameraInformation.OSDMenu.Unchanged();
                cameraInformation.CanUseOSDMenu = cameraInformation.CanUseOSDMenu.Unchanged();
                cameraInformation.CanUseMediaRecording = cameraInformation.CanUseMediaRecording.Unchanged();
                cameraInformation.MediaRecording = cameraInformation.MediaRecording.Unchanged();
                cameraInformation.CanUseOneShotAF = cameraInformation.CanUseOneShotAF.Unchanged();
                cameraInformation.CanUsePTControl = cameraInformation.CanUsePTControl.Unchanged();
                cameraInformation.CanUseZoomControl = cameraInformation.CanUseZoomControl.Unchanged();
                cameraInformation.CanUsePanSlider = cameraInformation.CanUsePanSlider.Unchanged();
                cameraInformation.CanUseTiltSlider = cameraInformation.CanUseTiltSlider.Unchanged();
                cameraInformation.CanUseZoomSlider = cameraInformation.CanUseZoomSlider.Unchanged();
                cameraInformation.CanUsePresetSpeedShot = cameraInformation.CanUsePresetSpeedShot.Unchanged();
                cameraInformation.CanUsePresetTimeShot = cameraInformation.CanUsePresetTimeShot.Unchanged();
                cameraInformation.CanUsePresetPTSpeed = cameraInformation.CanUsePresetPTSpeed.Unchanged();
                cameraInformation.CanUseClearScanShift = cameraInformation.CanUseClearScanShift.Unchanged();
                cameraInformation.CanUseWhiteBalanceCC = cameraInformation.CanUseWhiteBalanceCC.Unchanged();
                cameraInformation.CustomPicture = cameraInformation.CustomPicture.Unchanged();
                cameraInformation.CanUseCustomPicture = cameraInformation.CanUseCustomPicture.Unchanged();
                cameraInformation.CurrentGamma = cameraInformation.CurrentGamma.Unchanged();
                cameraInformation.CurrentColorSpace = cameraInformation.CurrentColorSpace.Unchanged();
                cameraInformation.IsUsingLookFile = cameraInformation.IsUsingLookFile.Unchanged();
                cameraInformation.AssignButton = cameraInformation.AssignButton.Unchanged();
                cameraInformation.OutputDestinationList = cameraInformation.OutputDestinationList.Unchanged();
                cameraInformation.CameraType = cameraInformation.CameraType.Unchanged();
                cameraInformation.OutputInformationList = cameraInformation.OutputInformationList.Unchanged();
                cameraInformation.OutputIsUsingLutList = cameraInformation.OutputIsUsingLutList.Unchanged();
                cameraInformation.OutputIsUsingViewAssistList = cameraInformation.OutputIsUsingViewAssistList.Unchanged();
                cameraInformation.MediaRecordInformationList = cameraInformation.MediaRecordInformationList.Unchanged();
                cameraInformation.RecordingStatus = cameraInformation.RecordingStatus.Unchanged();
                cameraInformation.RecordingContinuousStatus = cameraInformation.RecordingContinuousStatus.Unchanged();
                cameraInformation.RecordingMode = cameraInformation.RecordingMode.Unchanged();
                cameraInformation.RecordingCommand = cameraInformation.RecordingCommand.Unchanged();
                cameraInformation.CanUseMediaRecordingCommand = cameraInformation.CanUseMediaRecordingCommand.Unchanged();
                cameraInformation.RecordingFunctionProxy = cameraInformation.RecordingFunctionProxy.Unchanged();
                cameraInformation.RecordingFunctionSub = cameraInformation.RecordingFunctionSub.Unchanged();
                cameraInformation.RecordingFunctionAudio = cameraInformation.RecordingFunctionAudio.Unchanged();
                cameraInformation.RecordingFunctionChunk = cameraInformation.RecordingFunctionChunk.Unchanged();
                cameraInformation.IsMountingLens = cameraInformation.IsMountingLens.Unchanged();
                cameraInformation.LensName = cameraInformation.LensName.Unchanged();
                cameraInformation.LensFocusSwitchStatus = cameraInformation.LensFocusSwitchStatus.Unchanged();
                cameraInformation.LensIrisSwitchStatus = cameraInformation.LensIrisSwitchStatus.Unchanged();
                cameraInformation.LensZoomSwitchStatus = cameraInformation.LensZoomSwitchStatus.Unchanged();
                cameraInformation.FocusDetect = cameraInformation.FocusDetect.Unchanged();
                cameraInformation.FocusDetectFaceae = cameraInformation.FocusDetectFaceae.Unchanged();
                cameraInformation.CanUseFocusDetectFaceae = cameraInformation.CanUseFocusDetectFaceae.Unchanged();
                cameraInformation.FocusDetectEye = cameraInformation.FocusDetectEye.Unchanged();
                cameraInformation.CanUseFocusDetectEye = cameraInformation.CanUseFocusDetectEye.Unchanged();
                cameraInformation.CanUseFocusTarget = cameraInformation.CanUseFocusTarget.Unchanged();
                cameraInformation.AutoFocusLock = cameraInformation.AutoFocusLock.Unchanged();
                cameraInformation.CanUseAutoFocusLock = cameraInformation.CanUseAutoFocusLock.Unchanged();
                cameraInformation.CanUseAWBLock = cameraInformation.CanUseAWBLock.Unchanged();
                cameraInformation.CanUseCrop = cameraInformation.CanUseCrop.Unchanged();
                cameraInformation.CropList = cameraInformation.CropList.Unchanged();
                cameraInformation.OutputSourceCropSelectableItemsList = cameraInformation.OutputSourceCropSelectableItemsList.Unchanged();
                cameraInformation.CurrentOutputSourceCropList = cameraInformation.CurrentOutputSourceCropList.Unchanged();
                cameraInformation.CanUseSaveSetting = cameraInformation.CanUseSaveSetting.Unchanged();
                cameraInformation.CurrentSystemStatus = cameraInformation.CurrentSystemStatus.Unchanged();
                cameraInformation.CurrentResultSave = cameraInformation.CurrentResultSave.Unchanged();
                cameraInformation.ColorbarMode = cameraInformation.ColorbarMode.Unchanged();
                cameraInformation.PresetFreezeState = cameraInformation.PresetFreezeState.Unchanged();
                cameraInformation.CanUsePresetThumbnail = cameraInformation.CanUsePresetThumbnail.Unchanged();
                cameraInformation.CanUseTraceThumbnail = cameraInformation.CanUseTraceThumbnail.Unchanged();
                cameraInformation.CanUseEnhancedNdFilter = cameraInformation.CanUseEnhancedNdFilter.Unchanged();

                // Preset thumbnails carry their own flags, which the PresetList wrapper's
                // Unchanged() does not reset. They are cleared one by one: each thumbnail's
                // IsChanged is set to false directly. ToList() collects the thumbnails first so
                // that ForEach can be used on them.
                cameraInformation.PresetList.Entity.Preset.Select(p => p.Thumbnail).ToList().ForEach(t => t.IsChanged = false);
                // A second pass over the same thumbnails sets ChangeType to Initial. Together with
                // the line above, each thumbnail ends in the same not-changed state as the wrapped
                // properties. With two presets, both thumbnails end with IsChanged false and
                // ChangeType Initial.
                cameraInformation.PresetList.Entity.Preset.Select(p => p.Thumbnail).ToList().ForEach(t => t.ChangeType = ChangeType.Initial);

                // The rest of the loop continues the same Unchanged() pattern for zoom speed,
                // hardware and firmware details, power readings and base ISO values.
                cameraInformation.MaxZoomSpeed = cameraInformation.MaxZoomSpeed.Unchanged();
                cameraInformation.HardwareName = cameraInformation.HardwareName.Unchanged();
                cameraInformation.FirmwareVersion = cameraInformation.FirmwareVersion.Unchanged();
                cameraInformation.PowerSource = cameraInformation.PowerSource.Unchanged();
                cameraInformation.PowerVolt = cameraInformation.PowerVolt.Unchanged();
                cameraInformation.PowerMinute = cameraInformation.PowerMinute.Unchanged();
                cameraInformation.PowerPercent = cameraInformation.PowerPercent.Unchanged();
                cameraInformation.PowerCondition = cameraInformation.PowerCondition.Unchanged();
                cameraInformation.BaseIsoValue = cameraInformation.BaseIsoValue.Unchanged();
                cameraInformation.BaseIsoList = cameraInformation.BaseIsoList.Unchanged();

                // The audio meter values for channels 1 to 4 and their peaks are cleared one by
                // one in the same way, and WhiteLevel100 follows as the last property in the loop.
                cameraInformation.AudioLevelInfo = cameraInformation.AudioLevelInfo.Unchanged();
                cameraInformation.AudioLevelCh1 = cameraInformation.AudioLevelCh1.Unchanged();
                cameraInformation.AudioLevelCh2 = cameraInformation.AudioLevelCh2.Unchanged();
                cameraInformation.AudioLevelCh3 = cameraInformation.AudioLevelCh3.Unchanged();
                cameraInformation.AudioLevelCh4 = cameraInformation.AudioLevelCh4.Unchanged();
                cameraInformation.AudioLevelCh1Peak = cameraInformation.AudioLevelCh1Peak.Unchanged();
                cameraInformation.AudioLevelCh2Peak = cameraInformation.AudioLevelCh2Peak.Unchanged();
                cameraInformation.AudioLevelCh3Peak = cameraInformation.AudioLevelCh3Peak.Unchanged();
                cameraInformation.AudioLevelCh4Peak = cameraInformation.AudioLevelCh4Peak.Unchanged();
                cameraInformation.WhiteLevel100 = cameraInformation.WhiteLevel100.Unchanged();
            }
            // The same InformationState instance is returned, with its entries edited in place. No
            // new state object is built, unlike in the add and delete methods.
            return current;
        }

        /// <summary>
        /// カメラInformationの初期化
        /// 
        /// カメラインフォメーション追加、削除時の
        /// 処理のため
        /// </summary>
        /// <param name="current">現在のカメラInfomation</param>
        private CameraInformation InitializeCameraInformation(CameraInformation current, bool isStandby)
        {
            // Resets one camera entry to default values. Every property it touches is set through
            // Changed(..., ChangeType.ValueChanged), so each reset is marked as a change, and
            // ChangeStateToUnchanged later clears those marks. The isStandby flag decides whether
            // standby status, trace list, preset list and thumbnail flags are reset or kept. The
            // entry passed in is edited and returned itself.
            current.Exposure = current.Exposure.Changed(new Exposure(), ChangeType.ValueChanged);
            current.Focus = current.Focus.Changed(new Focus(), ChangeType.ValueChanged);
            current.Gain = current.Gain.Changed(new RangeLimitedInt(), ChangeType.ValueChanged);
            current.Iris = current.Iris.Changed(new SelectableInt(), ChangeType.ValueChanged);
            current.IsFocusTracking = current.IsFocusTracking.Changed(false, ChangeType.ValueChanged);
            current.FocusFrame = current.FocusFrame.Changed(new FocusFrame(), ChangeType.ValueChanged);
            current.FocusFrameList = current.FocusFrameList.Changed(new List<FocusFrameType>() { }, ChangeType.ValueChanged);
            current.CanUseFocusFrame = current.CanUseFocusFrame.Changed(false, ChangeType.ValueChanged);
            current.Pan = current.Pan.Changed(new RangeLimitedInt(), ChangeType.ValueChanged);
            current.IsPresetMoving = current.IsPresetMoving.Changed(false, ChangeType.ValueChanged);
            current.CanUseShot = current.CanUseShot.Changed(false, ChangeType.ValueChanged);
            current.ShotMinMax = current.ShotMinMax.Changed(new PresetShotMinMax(), ChangeType.ValueChanged);
            // RawValues gets a new empty dictionary by plain assignment, not through Changed. It
            // carries no ChangeType mark from this reset, and any keys it had are gone.
            current.RawValues = new Dictionary<string, DetectChanged<string>>();

            // Shutter speed, standby capability, tally lamp and tilt are reset whatever isStandby
            // is. For example, CanUseStandby becomes false even when Standby itself is kept below.
            current.ShutterSpeed = current.ShutterSpeed.Changed(new SelectableInt(), ChangeType.ValueChanged);
            current.CanUseStandby = current.CanUseStandby.Changed(false, ChangeType.ValueChanged);
            current.TallyLamp = current.TallyLamp.Changed(false, ChangeType.ValueChanged);
            current.TallyLampMode = current.TallyLampMode.Changed(TallyLampState.Off, ChangeType.ValueChanged);
            current.Tilt = current.Tilt.Changed(new RangeLimitedInt(), ChangeType.ValueChanged);
            // When isStandby is true, this block is skipped. Standby, TraceList, PresetList and
            // the two thumbnail capability flags then keep both their values and their current
            // change marks. When isStandby is false, all of them are reset as below.
            if (isStandby == false) // Standby以外の時追加・削除時の処理
            {
                // The standby status starts again as Standby.Status.Unconnected.
                current.Standby = current.Standby.Changed(Standby.Status.Unconnected, ChangeType.ValueChanged);
                current.TraceList = current.TraceList.Changed(new TraceList(), ChangeType.ValueChanged);
                // The preset list is replaced with a new PresetList wrapped as ValueChanged. The
                // next line then reads presets from this new list, not the old one.
                current.PresetList = current.PresetList.Changed(new PresetList(), ChangeType.ValueChanged);

                // Calls Changed(new(), ChangeType.ValueChanged) on each thumbnail of the newly set
                // preset list. The thumbnails are reached through PresetList.Entity.Preset, so
                // they come from the PresetList just assigned above.
                current.PresetList.Entity.Preset.Select(p => p.Thumbnail).ToList().ForEach(t => t.Changed(new(), ChangeType.ValueChanged));
                current.CanUsePresetThumbnail = current.CanUsePresetThumbnail.Changed(false, ChangeType.ValueChanged);
                current.CanUseTraceThumbnail = current.CanUseTraceThumbnail.Changed(false, ChangeType.ValueChanged);
            }
            // CanUseTrace is reset outside the standby block. With isStandby true, the trace list
            // keeps its entries while CanUseTrace still becomes false.
            current.CanUseTrace = current.CanUseTrace.Changed(false, ChangeType.ValueChanged);
            current.WhiteBalance = current.WhiteBalance.Changed(new WhiteBalance(), ChangeType.ValueChanged);
            current.Zoom = current.Zoom.Changed(new RangeLimitedInt(), ChangeType.ValueChanged);
            current.CanUseFocusGuideOnOff = current.CanUseFocusGuideOnOff.Changed(false, ChangeType.ValueChanged);
            current.CanUseAssistFocusGuideOnOff = current.CanUseAssistFocusGuideOnOff.Changed(false, ChangeType.ValueChanged);
            current.CanUseWiper = current.CanUseWiper.Changed(false, ChangeType.ValueChanged);
            // EnhancedNdFilterValue starts at 0, and InfraredMode on the next line starts at
            // InfraredState.Off.
            current.EnhancedNdFilterValue = current.EnhancedNdFilterValue.Changed(0, ChangeType.ValueChanged);
            current.InfraredMode = current.InfraredMode.Changed(InfraredState.Off, ChangeType.ValueChanged);
            current.CanUseInfrared = current.CanUseInfrared.Changed(false, ChangeType.ValueChanged);
            current.CanUseClickCentering = current.CanUseClickCentering.Changed(false, ChangeType.ValueChanged);
            current.OSDMenu = current.OSDMenu.Changed(new OSD(), ChangeType.ValueChanged);
            current.CanUseOSDMenu = current.CanUseOSDMenu.Changed(false, ChangeType.ValueChanged);
            current.CanUseMediaRecording = current.CanUseMediaRecording.Changed(false, ChangeType.ValueChanged);
            current.MediaRecording = current.MediaRecording.Changed(new MediaRecord(), ChangeType.ValueChanged);
            current.CanUseOneShotAF = current.CanUseOneShotAF.Changed(false, ChangeType.ValueChanged);
            current.CanUsePTControl = current.CanUsePTControl.Changed(false, ChangeType.ValueChanged);
            current.CanUseZoomControl = current.CanUseZoomControl.Changed(false, ChangeType.ValueChanged);
            current.CanUsePanSlider = current.CanUsePanSlider.Changed(false, ChangeType.ValueChanged);
            current.CanUseTiltSlider = current.CanUseTiltSlider.Changed(false, ChangeType.ValueChanged);
            current.CanUseZoomSlider = current.CanUseZoomSlider.Changed(false, ChangeType.ValueChanged);
            current.CanUsePresetSpeedShot = current.CanUsePresetSpeedShot.Changed(false, ChangeType.ValueChanged);
            current.CanUsePresetTimeShot = current.CanUsePresetTimeShot.Changed(false, ChangeType.ValueChanged);
            current.CanUsePresetPTSpeed = current.CanUsePresetPTSpeed.Changed(false, ChangeType.ValueChanged);
            current.CanUseClearScanShift = current.CanUseClearScanShift.Changed(false, ChangeType.ValueChanged);
            current.CanUseWhiteBalanceCC = current.CanUseWhiteBalanceCC.Changed(false, ChangeType.ValueChanged);
            current.CustomPicture = current.CustomPicture.Changed(new CustomPicture(), ChangeType.ValueChanged);
            current.CanUseCustomPicture = current.CanUseCustomPicture.Changed(false, ChangeType.ValueChanged);
            current.CurrentGamma = current.CurrentGamma.Changed(Gamma.None, ChangeType.ValueChanged);
            current.CurrentColorSpace = current.CurrentColorSpace.Changed(ColorSpace.None, ChangeType.ValueChanged);
            current.IsUsingLookFile = current.IsUsingLookFile.Changed(false, ChangeType.ValueChanged);
            current.AssignButton = current.AssignButton.Changed(new AssignButton(), ChangeType.ValueChanged);
            // The output, LUT, view-assist and media-record tables are keyed by int. Each is
            // replaced with a new empty dictionary, so no keys from before the reset survive.
            current.OutputDestinationList = current.OutputDestinationList.Changed(new Dictionary<int, OutputDestination>(), ChangeType.ValueChanged);
            // The camera type is not cleared to a None value. It starts as
            // CameraSeries.IpStreaming until a later update sets it.
            current.CameraType = current.CameraType.Changed(CameraSeries.IpStreaming, ChangeType.ValueChanged);
            current.OutputInformationList = current.OutputInformationList.Changed(new Dictionary<int, OutputInformation>(), ChangeType.ValueChanged);
            current.OutputIsUsingLutList = current.OutputIsUsingLutList.Changed(new Dictionary<int, bool>(), ChangeType.ValueChanged);
            current.OutputIsUsingViewAssistList = current.OutputIsUsingViewAssistList.Changed(new Dictionary<int, bool>(), ChangeType.ValueChanged);
            current.MediaRecordInformationList = current.MediaRecordInformationList.Changed(new Dictionary<int, MediaRecordInformation>(), ChangeType.ValueChanged);

            // The recording state starts as Idle for both status properties, Normal for the mode,
            // and Off for the command and the four function switches.
            current.RecordingStatus = current.RecordingStatus.Changed(MediaRecordingStatus.Idle, ChangeType.ValueChanged);
            current.RecordingContinuousStatus = current.RecordingContinuousStatus.Changed(MediaRecordingContinuousStatus.Idle, ChangeType.ValueChanged);
            current.RecordingMode = current.RecordingMode.Changed(MediaRecordingMode.Normal, ChangeType.ValueChanged);
            current.RecordingCommand = current.RecordingCommand.Changed(MediaRecordingCommand.Off, ChangeType.ValueChanged);
            current.CanUseMediaRecordingCommand = current.CanUseMediaRecordingCommand.Changed(false, ChangeType.ValueChanged);
            current.RecordingFunctionProxy = current.RecordingFunctionProxy.Changed(MediaRecordingFunctionProxy.Off, ChangeType.ValueChanged);
            current.RecordingFunctionSub = current.RecordingFunctionSub.Changed(MediaRecordingFunctionSub.Off, ChangeType.ValueChanged);
            current.RecordingFunctionAudio = current.RecordingFunctionAudio.Changed(MediaRecordingFunctionAudio.Off, ChangeType.ValueChanged);
            current.RecordingFunctionChunk = current.RecordingFunctionChunk.Changed(MediaRecordingFunctionChunk.Off, ChangeType.ValueChanged);
            // IsMountingLens is one of the few flags reset to true instead of false. The lens name
            // starts as string.Empty, and the three lens switch statuses start as None.
            current.IsMountingLens = current.IsMountingLens.Changed(true, ChangeType.ValueChanged);
            current.LensName = current.LensName.Changed(string.Empty, ChangeType.ValueChanged);
            current.LensFocusSwitchStatus = current.LensFocusSwitchStatus.Changed(LensFocusSwitch.None, ChangeType.ValueChanged);
            current.LensIrisSwitchStatus = current.LensIrisSwitchStatus.Changed(LensIrisSwitch.None, ChangeType.ValueChanged);
            current.LensZoomSwitchStatus = current.LensZoomSwitchStatus.Changed(LensZoomSwitch.None, ChangeType.ValueChanged);
            current.FocusDetect = current.FocusDetect.Changed(FocusDetectState.Off, ChangeType.ValueChanged);
            current.FocusDetectFaceae = current.FocusDetectFaceae.Changed(FocusDetectFaceaeState.Off, ChangeType.ValueChanged);
            current.CanUseFocusDetectFaceae = current.CanUseFocusDetectFaceae.Changed(false, ChangeType.ValueChanged);
            current.FocusDetectEye = current.FocusDetectEye.Changed(FocusDetectEyeState.Off, ChangeType.ValueChanged);
            current.CanUseFocusDetectEye = current.CanUseFocusDetectEye.Changed(false, ChangeType.ValueChanged);
            current.CanUseFocusTarget = current.CanUseFocusTarget.Changed(false, ChangeType.ValueChanged);
            current.AutoFocusLock = current.AutoFocusLock.Changed(AutoFocusLockState.Off, ChangeType.ValueChanged);
            current.CanUseAutoFocusLock = current.CanUseAutoFocusLock.Changed(false, ChangeType.ValueChanged);
            current.ImageDetail = current.ImageDetail .Changed(new ImageDetail(), ChangeType.ValueChanged);
            current.WBColorMatrix = current.WBColorMatrix.Changed(new WBColorMatrix(), ChangeType.ValueChanged);
            current.CanUseAWBLock = current.CanUseAWBLock.Changed(false, ChangeType.ValueChanged);
            current.CanUseCrop = current.CanUseCrop.Changed(false, ChangeType.ValueChanged);
            current.CropList = current.CropList.Changed(new Dictionary<int, Crop>(), ChangeType.ValueChanged);
            current.OutputSourceCropSelectableItemsList = current.OutputSourceCropSelectableItemsList.Changed(new Dictionary<int, List<OutputSourceCrop>>(), ChangeType.ValueChanged);
            current.CurrentOutputSourceCropList = current.CurrentOutputSourceCropList.Changed(new Dictionary<int, OutputSourceCrop>(), ChangeType.ValueChanged);
            current.CanUseSaveSetting = current.CanUseSaveSetting.Changed(false, ChangeType.ValueChanged);
            current.CurrentSystemStatus = current.CurrentSystemStatus.Changed(SystemStatus.None, ChangeType.ValueChanged);
            current.CurrentResultSave = current.CurrentResultSave.Changed(ResultSave.None, ChangeType.ValueChanged);
            current.ColorbarMode = current.ColorbarMode.Changed(false, ChangeType.ValueChanged);
            // PresetFreezeState starts at PresetFreezeStatus.UnSupport rather than an on/off
            // value.
            current.PresetFreezeState = current.PresetFreezeState.Changed(PresetFreezeStatus.UnSupport, ChangeType.ValueChanged);
            current.CanUseEnhancedNdFilter = current.CanUseEnhancedNdFilter.Changed(false, ChangeType.ValueChanged);
            // MaxZoomSpeed is reset to the fixed number 23, not to 0.
            current.MaxZoomSpeed = current.MaxZoomSpeed.Changed(23, ChangeType.ValueChanged);
            // Hardware, firmware and power text fields start as string.Empty, and PowerCondition
            // starts at None.
            current.HardwareName = current.HardwareName.Changed(string.Empty, ChangeType.ValueChanged);
            current.FirmwareVersion = current.FirmwareVersion.Changed(string.Empty, ChangeType.ValueChanged);
            current.PowerSource = current.PowerSource.Changed(string.Empty, ChangeType.ValueChanged);
            current.PowerVolt = current.PowerVolt.Changed(string.Empty, ChangeType.ValueChanged);
            current.PowerMinute = current.PowerMinute.Changed(string.Empty, ChangeType.ValueChanged);
            current.PowerPercent = current.PowerPercent.Changed(string.Empty, ChangeType.ValueChanged);
            current.PowerCondition = current.PowerCondition.Changed(PowerCondition.None, ChangeType.ValueChanged);
            current.BaseIsoValue = current.BaseIsoValue.Changed(string.Empty, ChangeType.ValueChanged);
            current.BaseIsoList = current.BaseIsoList.Changed(new List<string>(), ChangeType.ValueChanged);
            // AudioLevelInfo is text and starts as string.Empty, while the channel levels after it
            // are numbers.
            current.AudioLevelInfo = current.AudioLevelInfo.Changed(string.Empty, ChangeType.ValueChanged);
            // The four channel levels and the four peaks are each reset to 0 on their own lines.
            current.AudioLevelCh1 = current.AudioLevelCh1.Changed(0, ChangeType.ValueChanged);
            current.AudioLevelCh2 = current.AudioLevelCh2.Changed(0, ChangeType.ValueChanged);
            current.AudioLevelCh3 = current.AudioLevelCh3.Changed(0, ChangeType.ValueChanged);
            current.AudioLevelCh4 = current.AudioLevelCh4.Changed(0, ChangeType.ValueChanged);
            current.AudioLevelCh1Peak = current.AudioLevelCh1Peak.Changed(0, ChangeType.ValueChanged);
            current.AudioLevelCh2Peak = current.AudioLevelCh2Peak.Changed(0, ChangeType.ValueChanged);
            current.AudioLevelCh3Peak = current.AudioLevelCh3Peak.Changed(0, ChangeType.ValueChanged);
            current.AudioLevelCh4Peak = current.AudioLevelCh4Peak.Changed(0, ChangeType.ValueChanged);
            // WhiteLevel100 is the last property reset and starts at WhiteLevel100Mode.Off.
            current.WhiteLevel100 = current.WhiteLevel100.Changed(WhiteLevel100Mode.Off, ChangeType.ValueChanged);
            // Returns the same CameraInformation object that was passed in, now holding the
            // defaults.
            return current;
        }

        /// <summary>
        /// カメラインフォメーションを追加する。
        /// </summary>
        /// <param name="current">現在のカメラインフォメーションの状態。</param>
        /// <returns>カメラインフォメーションの状態。</returns>
        private InformationState AddInformation(InformationState current, string macAddress)
        {
            // Adds a new, default-constructed CameraInformation under the key macAddress. The
            // table inside current is changed directly, so current also sees the new entry.
            current.CameraInformationTable.Add(macAddress, new CameraInformation());

            // The returned InformationState is a new object. Only its CameraInformationTable is
            // set, and it refers to the same table that current holds.
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// Adds one new CameraInformation for each restored video, keyed by that video's
        /// MacAddress. This is the same step as AddInformation, applied to a list.
        /// </summary>
        private InformationState AddInformations(InformationState current, List<RestoredVideo> restoredVideos)
        {
            // Entries are added in list order. With two restored videos, the table gains two
            // entries before the new state is built. An empty list adds nothing and still returns
            // a new state around the same table.
            foreach (RestoredVideo restoredVideo in restoredVideos)
            {
                current.CameraInformationTable.Add(restoredVideo.MacAddress, new CameraInformation());
            }

            // As in AddInformation, the new InformationState shares the table object that current
            // holds.
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }

        /// <summary>
        /// カメラインフォメーションを削除する。
        /// </summary>
        /// <param name="current">現在のカメラインフォメーションの状態。</param>
        /// <returns>カメラインフォメーションの状態。</returns>
        private InformationState DeleteInformation(InformationState current, string macAddress)
        {
            // Removes the entry stored under macAddress from the table inside current, in place.
            current.CameraInformationTable.Remove(macAddress);

            // The new state wraps the same, now smaller table. Callers holding current see the
            // removal too.
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }
    }
}
