using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.ViewModels;
using Xunit;
using static MultiCameraController.Models.States.Exposure;
using static MultiCameraController.Tests.CameraMiddlewareTests;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// カメラ操作欄の操作パネル: 各パネルのViewModelが操作対象のカメラ(スタンドイン)の値を表示し、変更がカメラに届くこと
    /// </summary>
    public class OperationPanelTests
    {
        [Fact]
        public void ExposurePanelShowsTheIrisAndItsSliderSetsTheCamera()
        {
            using var rig = new Rig("00:1E:8F:00:28:01");
            rig.RegisterAndPoll();
            var panel = new ExposureOperationViewModel(rig.Store);

            // Iris can be changed only with shooting mode and iris mode both manual, so both are
            // set before waiting for CanUseIris.
            panel.ShootingMode = ShootingMode.Manual;
            panel.IrisMode = IrisMode.Manual;
            WaitUntil(() => panel.CanUseIris);
            Assert.Equal("2.8", panel.IrisDisplayValue);

            // Index 6 is expected to send "560" to the camera and then show "5.6" once the new
            // value is polled back.
            panel.IrisIndex = 6;
            panel.OnIrisValueChanged.Execute();

            WaitUntil(() => rig.Server.Get("c.1.me.diaphragm") == "560");
            WaitUntil(() => panel.IrisDisplayValue == "5.6");
        }

        [Fact]
        public void WhiteBalancePanelSetsKelvinAndTheColourTemperature()
        {
            using var rig = new Rig("00:1E:8F:00:28:02");
            rig.RegisterAndPoll();
            var panel = new WhiteBalanceOperationViewModel(rig.Store);
            Assert.Equal("5600", panel.ColorTemperatureDisplayValue);

            panel.WhiteBalanceMode = WhiteBalanceMode.Kelvin;
            WaitUntil(() => panel.CanUseColorTemperature);
            // Index 12 of the colour temperature list is expected to be 3200 K, both on the camera
            // and in the display.
            panel.ColorTemperatureIndex = 12;
            panel.OnColorTemperatureValueChanged.Execute();

            WaitUntil(() => rig.Server.Get("c.1.wb.kelvin") == "3200");
            WaitUntil(() => panel.ColorTemperatureDisplayValue == "3200");
        }

        [Fact]
        public void FocusPanelTurnsTheAutoFocusLockOn()
        {
            using var rig = new Rig("00:1E:8F:00:28:03");
            rig.RegisterAndPoll();
            var panel = new FocusOperationViewModel(rig.Store);
            WaitUntil(() => panel.CanUseAutoFocusLock);

            // Setting the property sends the lock; the panel reads it back as on after polling.
            panel.IsAutoFocusLockOn = true;

            WaitUntil(() => rig.Server.Get("c.1.focus.auto.lock") == "on");
            WaitUntil(() => panel.IsAutoFocusLockOn);
        }

        [Fact]
        public void CustomPicturePanelListsThePicturesAndSelectsOneOnTheCamera()
        {
            using var rig = new Rig("00:1E:8F:00:28:04");
            rig.RegisterAndPoll();
            var panel = new CustomPictureOperationViewModel(rig.Store);
            // Five custom pictures are listed; index 2 is the third, "C3:Wide DR", which is
            // protected.
            WaitUntil(() => panel.CustomPictureList.Count == 5);
            Assert.Equal("C3:Wide DR", panel.CustomPictureList[2].DisplayString);
            Assert.True(panel.CustomPictureList[2].IsProtect);

            panel.SelectedCustomPicture = panel.CustomPictureList[2];

            // Selecting that entry sets the camera's "u" value to its number, 3.
            WaitUntil(() => rig.Server.Get("u") == "3");
            WaitUntil(() => panel.SelectedCustomPicture?.Number == 3);
        }

        [Fact]
        public void OsdPanelTurnsTheOnScreenDisplayOfAnOutputOn()
        {
            using var rig = new Rig("00:1E:8F:00:28:05");
            rig.RegisterAndPoll();
            var panel = new OSDMenuOperationViewModel(rig.Store);
            WaitUntil(() => panel.OnScreenList.Count == 2);

            // The argument is the output number, so output 2's on-screen display is turned on.
            panel.OnOnScreenClicked.Execute(2);

            WaitUntil(() => rig.Server.Get("m.output2.onscreen") == "on");
            WaitUntil(() => panel.OnScreenList.Single(o => o.Key == 2).Value == OSD.OnScreen.On);
        }

        [Fact]
        public void MediaRecordingPanelStartsAndStopsRecording()
        {
            using var rig = new Rig("00:1E:8F:00:28:06");
            rig.RegisterAndPoll();
            var panel = new MediaRecordingOperationViewModel(rig.Store);
            WaitUntil(() => panel.OnStartRecordClicked.CanExecute());

            panel.OnStartRecordClicked.Execute();
            // Start is offered only while not recording and stop only while recording; the panel
            // swaps them after the camera's state is polled.
            WaitUntil(() => panel.IsRecording && panel.OnStopRecordClicked.CanExecute());
            Assert.Equal("on", rig.Server.Get("f.rec"));

            panel.OnStopRecordClicked.Execute();
            WaitUntil(() => rig.Server.Get("f.rec") == "off");
            WaitUntil(() => !panel.IsRecording && panel.OnStartRecordClicked.CanExecute());
        }

        [Fact]
        public void AssignButtonPanelShowsTheCameraButtonsAndPressesOne()
        {
            using var rig = new Rig("00:1E:8F:00:28:07");
            rig.RegisterAndPoll();
            var panel = new AssignButtonOperationViewModel(rig.Store);
            // The list is 0-based while button numbers start at 1, so AssignButtonList[1] is
            // button 2.
            WaitUntil(() => panel.AssignButtonList.Count == 4 && panel.OnAssignButtonClicked.CanExecute(2));
            Assert.Equal("Assign 2", panel.AssignButtonList[1].Value);

            panel.OnAssignButtonClicked.Execute(2);

            WaitUntil(() => rig.Received("f.assign=2"));
        }

        [Fact]
        public void PresetPanelCallsAPresetOfItsPageAndTracePanelPlaysThePreparedTrace()
        {
            using var rig = new Rig("00:1E:8F:00:28:0B");
            rig.RegisterAndPoll();
            var preset = new PresetOperationViewModel(rig.Store);
            var trace = new TraceOperationViewModel(rig.Store);
            // Each page shows ten presets; Presets[1] is preset 2, registered as "Stage", and the
            // trace list must hold a recorded trace before it is prepared.
            WaitUntil(() => preset.Presets.Count == 10 && preset.Presets[1].DoesRegistered && trace.Traces.Any(t => t.IsRecord));
            Assert.Equal((2, "Stage"), (preset.Presets[1].Number, preset.Presets[1].Name));

            preset.OnPresetClicked.Execute(preset.Presets[1]);
            // Page 2 shows presets 11 to 20.
            preset.OnPresetPageClicked.Execute(2);
            trace.OnPrepareTraceClicked.Execute(trace.Traces[0]);

            WaitUntil(() => preset.Presets.Select(p => p.Number).SequenceEqual(Enumerable.Range(11, 10)));
            // Calling preset 2 moves the camera to pan -4500.
            WaitUntil(() => rig.Server.Get("c.1.pan") == "-4500");
            // Play is offered only after the trace has been prepared.
            WaitUntil(() => trace.OnPlayTraceClicked.CanExecute());
            trace.OnPlayTraceClicked.Execute();
            WaitUntil(() => rig.Received("trace/control?t=1&cmd=start"));
        }

        [Fact]
        public void CropPanelShowsTheTargetFrameScaleAndSetsTheOutputSource()
        {
            using var rig = new Rig("00:1E:8F:00:28:09");
            rig.RegisterAndPoll();
            var panel = new CropOperationViewModel(rig.Store);
            WaitUntil(() => panel.CanUseCrop && panel.OutputSourceCropList.Count == 2);
            // The panel starts on Crop1 at scale 2.0 out of a maximum 4.0.
            Assert.Equal((TargetCrop.Crop1, 2.0, 4.0), (panel.SelectedTargetCrop, panel.Scale, panel.MaxScale));

            panel.Scale = 3;
            panel.OnScaleValueChanged.Execute();
            // Executing the change records the finished slider operation, Crop1 at 3.0 with
            // IsChanging false, in application state.
            var slider = rig.Store.GetState().ApplicationState.CurrentCropSliderOperation.Entity;
            Assert.Equal((TargetCrop.Crop1, 3.0, false), (slider.SelectedTargetCrop, slider.Scale, slider.IsChanging));
            panel.SelectedTargetCrop = TargetCrop.Crop2;
            // Switching the target shows Crop2's own scale, 2.5, in place of the value just set
            // for Crop1.
            WaitUntil(() => panel.Scale == 2.5);
            // The argument is the output number: output 1 takes Crop2 as its source.
            panel.OnOutputCrop2Clicked.Execute(1);

            WaitUntil(() => rig.Server.Get("k.output1.crop") == "crop2");
            WaitUntil(() => panel.OutputSourceCropList.Single(o => o.Key == 1).Value == OutputSourceCrop.Crop2);
        }

        [Fact]
        public void AddOnPanelsChangeTheTrackingSensitivityAndStartAndStopALoop()
        {
            var mac = "00:1E:8F:00:28:0A";
            // The server is configured with the tracking and loop add-ons on.
            using var rig = new Rig(mac, new CameraServerOptions { MacAddress = mac, AutoTracking = true, AutoLoop = true });
            rig.RegisterAndPoll();
            // Makes every camera a control target so the add-on panels have a camera to act on.
            rig.Store.Dispatch(new AllControlCameraSelectionSelectedAction());
            var tracking = new AutoTrackingOperationViewModel(rig.Store);
            var loop = new AutoLoopOperationViewModel(rig.Store);
            WaitUntil(() => tracking.CanUseSensitivity && tracking.Sensitivity == 3 && loop.CanUseAutoLoop && loop.LoopNumber == 1 && loop.LoopNameList.Count > 0);
            Assert.Equal("Stage loop", loop.LoopNameList[1]);

            tracking.Sensitivity = 5;
            tracking.OnSensitivityValueChanged.Execute();
            loop.LoopNumber = 2;
            // The sensitivity change is checked in the store's add-on state, not on the server.
            WaitUntil(() => rig.Store.GetState().AutoTrackConfigState.AutoTrackConfigTable[mac].Sensitivity.Entity == 5 && loop.LoopNumber == 2);
            loop.OnStartLoopClicked.Execute();
            WaitUntil(() => loop.IsRunning && loop.OnStopLoopClicked.CanExecute());
            // The loop that started is the one selected before starting, number 2.
            Assert.Equal(2, rig.Store.GetState().AutoLoopInfoState.AutoLoopInfoTable[mac].ExecuteLoopNo.Entity);
            loop.OnStopLoopClicked.Execute();

            WaitUntil(() => !loop.IsRunning);
        }

        [Fact]
        public void CommandsFollowTheDependencyChecksOfTheCamera()
        {
            using var rig = new Rig("00:1E:8F:00:28:08");
            rig.RegisterAndPoll();
            var exposure = new ExposureOperationViewModel(rig.Store);
            var whiteBalance = new WhiteBalanceOperationViewModel(rig.Store);

            // 撮影モードがオート: アイリス・シャッター・ゲインは変えられず、露出補正は変えられる
            Assert.False(exposure.OnIrisValueChanged.CanExecute());
            Assert.False(exposure.OnShutterSpeedValueChanged.CanExecute());
            Assert.False(exposure.OnGainValueChanged.CanExecute());
            Assert.True(exposure.OnExposureCompensationValueChanged.CanExecute());
            // ホワイトバランスがオート: 色温度は変えられない
            Assert.True(whiteBalance.OnOneshotWhiteBalanceClicked.CanExecute());
            Assert.False(whiteBalance.OnColorTemperatureValueChanged.CanExecute());

            exposure.ShootingMode = ShootingMode.Manual;

            // After switching to manual, gain is still not offered, exposure compensation turns
            // off, and the iris mode becomes usable.
            WaitUntil(() => exposure.OnGainValueChanged.CanExecute() == false && !exposure.OnExposureCompensationValueChanged.CanExecute()
                && exposure.CanUseIrisMode);
        }

        [Fact]
        public void CropPanelOperatesOnlyASingleControlledCamera()
        {
            using var rig = new Rig("00:1E:8F:00:28:0C");
            rig.RegisterAndPoll();
            var panel = new CropOperationViewModel(rig.Store);
            WaitUntil(() => panel.CanUseCrop && panel.OnScaleValueChanged.CanExecute());

            rig.Store.Dispatch(new UserProfileRestoredAction
            {
                CameraList = new List<Camera>(rig.Store.GetState().ApplicationState.CameraList.Entity),
                GroupList = new List<Group>
                {
                    new Group
                    {
                        GroupId = Group.AllGroupId,
                        IsSelected = true,
                        GroupCameraList = new List<GroupCamera>
                        {
                            new GroupCamera { MacAddress = rig.Mac, Order = 0, DoesControl = true },
                            new GroupCamera { MacAddress = "00:1E:8F:00:28:0D", Order = 1, DoesControl = true },
                        },
                    },
                },
            });

            // With two controlled cameras the crop panel turns every crop control off.
            WaitUntil(() => !(panel.CanUseCrop || panel.CanUseCrop1 || panel.OnScaleValueChanged.CanExecute()));
        }

        [Fact]
        public void PanelsWithoutAControlledCameraAreDisabledAndOpenAndCloseThroughTheState()
        {
            // A store with no camera registered, so no panel has a controlled camera.
            var store = UiThreadContext.CreateStore();
            var exposure = new ExposureOperationViewModel(store);
            var other = new OtherFunctionOperationViewModel(store);
            var ptzf = new PtzfOperationViewModel(store);
            // Every panel starts visible.
            Assert.True(exposure.IsVisible && other.IsVisible && ptzf.IsVisible);
            Assert.False(exposure.CanUseExposure || exposure.OnExposureCompensationValueChanged.CanExecute() || other.OnWiperClicked.CanExecute());

            // Hiding a panel is written to CameraOperationVisibility in the state, leaving the
            // other panels as they were.
            exposure.IsVisible = false;
            ptzf.IsVisible = false;

            var visibility = store.GetState().ApplicationState.CameraOperationVisibility.Entity;
            Assert.False(visibility.IsExposureOperationVisible || visibility.IsPtzfOperationVisible);
            Assert.True(visibility.IsOtherFunctionOperationVisible);
            Assert.False(exposure.IsVisible || ptzf.IsVisible);
            // A newly created view model reads its visibility from the state, so it starts hidden
            // too.
            Assert.False(new ExposureOperationViewModel(store).IsVisible);
        }

        [Fact]
        public void PresetPanelRegistersRenamesAndDeletesAPreset()
        {
            using var rig = new Rig("00:1E:8F:00:28:0E");
            rig.RegisterAndPoll();
            var panel = new PresetOperationViewModel(rig.Store);
            // Registration is offered only once the panel has a camera and a full page of ten
            // presets.
            WaitUntil(() => panel.OnRegisterPresetClicked.CanExecute() && panel.Presets.Count == 10);
            Assert.False(panel.Presets[3].DoesRegistered);

            panel.PresetNumber = 4;
            panel.PresetName = "Desk";
            panel.OnRegisterPresetClicked.Execute();
            WaitUntil(() => panel.Presets[3] is { DoesRegistered: true, Name: "Desk" });
            // Registering from the panel stores the position (ptz enabled) but not the exposure
            // (exp disabled).
            Assert.Equal(("enabled", "disabled"), (rig.Server.Get("p.4.content.ptz"), rig.Server.Get("p.4.content.exp")));

            panel.PresetName = "Desk left";
            panel.OnRenamePresetClicked.Execute();
            WaitUntil(() => panel.Presets[3].Name == "Desk left");

            // Deleting acts on preset 4, still selected by PresetNumber, and disables its content
            // on the camera.
            panel.OnDeletePresetClicked.Execute();
            WaitUntil(() => !panel.Presets[3].DoesRegistered);
            Assert.Equal("disabled", rig.Server.Get("p.4.content"));
        }

        [Fact]
        public void PresetPanelShowsTheThumbnailFetchedAgainForAPresetRegisteredAgain()
        {
            using var rig = new Rig("00:1E:8F:00:28:0F");
            rig.RegisterAndPoll();
            // Waits for all 100 presets and for both thumbnail features to be reported before
            // selecting the camera, since selection starts the thumbnail fetch.
            WaitUntil(() => rig.Info.CanUsePresetThumbnail.Entity && rig.Info.CanUseTraceThumbnail.Entity && rig.Info.PresetList.Entity.Preset.Count == 100);
            // 操作対象を選ぶとサムネイルを取る
            rig.Store.Dispatch(new AllControlCameraSelectionSelectedAction());
            var panel = new PresetOperationViewModel(rig.Store);
            // サムネイル(WPF の BitmapImage、テストからは型を参照できない)を object として比べる
            object Fetched() => ((dynamic)rig.Info.PresetList.Entity.Preset[1]).Thumbnail.Entity;
            object Shown() => ((dynamic)panel.Presets[1]).Thumbnail;
            WaitUntil(() => rig.Info.PresetList.Entity.Preset[1].ThumbnailStatus != PresetThumbnailStatus.Unacquires && panel.Presets.Count == 10
                && ReferenceEquals(Shown(), Fetched()));
            // Keeps the object first shown so a fresh fetch can be told apart from it.
            var shown = Shown();

            panel.PresetNumber = 2;
            panel.PresetName = "Stage";
            // Registering preset 2 again, under its existing name "Stage", is what starts the new
            // fetch.
            panel.OnRegisterPresetClicked.Execute();

            // 登録し直したプリセットのサムネイルを取り直し(名前・登録・サムネイルの状態は変わらない)、パネルはそれを表示する
            WaitUntil(() => !ReferenceEquals(Fetched(), shown));
            WaitUntil(() => ReferenceEquals(Shown(), Fetched()));
        }

        [Fact]
        public void AddOnPanelsOpenTheSettingPagesOfTheAddOns()
        {
            var mac = "00:1E:8F:00:28:10";
            // Records the URIs that the add-on pages open instead of starting a process.
            var process = new AddOnTests.RecordingProcess();
            using var rig = new Rig(mac, new CameraServerOptions { MacAddress = mac, AutoTracking = true, AutoLoop = true }, process);
            rig.RegisterAndPoll();
            rig.Store.Dispatch(new AllControlCameraSelectionSelectedAction());
            var tracking = new AutoTrackingOperationViewModel(rig.Store);
            var loop = new AutoLoopOperationViewModel(rig.Store);
            WaitUntil(() => tracking.OnSettingPageClicked.CanExecute() && loop.OnSettingPageClicked.CanExecute());

            tracking.OnSettingPageClicked.Execute();
            loop.OnSettingPageClicked.Execute();

            // Tracking opens the add-on's root and loop opens its index.html, both under the
            // camera's base URL.
            Assert.Equal([rig.Server.BaseUrl + "/addon/Auto_Tracking_RA-AT001", rig.Server.BaseUrl + "/addon/Auto_Loop_RA-AL001/index.html"], process.Uris);
        }

        [Fact]
        public void GainSliderOffersTheGainListOfTheCameraOrHalfDecibelStepsWithoutAList()
        {
            // 手動のゲインにした露出パネル
            static ExposureOperationViewModel ManualGain(Rig rig)
            {
                rig.RegisterAndPoll();
                var panel = new ExposureOperationViewModel(rig.Store);
                panel.ShootingMode = ShootingMode.Manual;
                WaitUntil(() => panel.ShootingMode == ShootingMode.Manual);
                panel.GainMode = GainMode.Manual;
                WaitUntil(() => panel.CanUseGain);
                return panel;
            }

            // ゲインのリスト(-6, -3, 0 ... 36 dB)を持つカメラ: リストの値を送る
            using (var rig = new Rig("00:1E:8F:00:28:11"))
            {
                var panel = ManualGain(rig);
                // The list from -6 to 36 dB in 3 dB steps has 15 entries, so the top index is 14,
                // and index 2 is 0 dB.
                Assert.Equal((14, "0"), (panel.GainMaxIndex, panel.GainDisplayValue));
                // Index 5 is -6 + 5 × 3 = 9 dB; the camera receives "90" and the panel shows "9".
                panel.GainIndex = 5;
                panel.OnGainValueChanged.Execute();
                WaitUntil(() => rig.Server.Get("c.1.me.gain") == "90");
                WaitUntil(() => panel.GainDisplayValue == "9");
            }

            // ゲインのリストのないカメラ: 最小値から最大値まで 0.5dB 刻み
            var settings = Path.Combine(Path.GetTempPath(), $"no-gain-list-{Guid.NewGuid():N}.txt");
            File.WriteAllLines(settings, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "camera-settings.txt"))
                .Where(l => !l.StartsWith("c.1.me.gain.list")));
            try
            {
                using var rig = new Rig("00:1E:8F:00:28:12", new CameraServerOptions { MacAddress = "00:1E:8F:00:28:12", SettingsFile = settings });
                var panel = ManualGain(rig);
                // Without a list the range is covered in 0.5 dB steps: 84 steps are 42 dB.
                Assert.Equal(84, panel.GainMaxIndex);
                // Index 21 is 21 × 0.5 = 10.5 dB above the minimum; the camera is expected to
                // receive "45".
                panel.GainIndex = 21;
                panel.OnGainValueChanged.Execute();
                WaitUntil(() => rig.Server.Get("c.1.me.gain") == "45");
            }
            finally
            {
                File.Delete(settings);
            }
        }

        [Fact]
        public void OneShotAutoFocusIsRefusedWhileTheCameraIsInAutoFocus()
        {
            using var rig = new Rig("00:1E:8F:00:28:13");
            rig.RegisterAndPoll();
            var panel = new CameraOperationPTZFViewModel(rig.Store);
            // The command is offered even in auto focus; the refusal happens when it runs.
            WaitUntil(() => panel.OnOneshotAutoFocusButtonClicked.CanExecute());
            Assert.Equal(Focus.Mode.Auto, rig.Info.Focus.Entity.FocusMode);

            // Run in auto focus, the one-shot request is not sent; switching focus to manual
            // (argument false) comes next.
            panel.OnOneshotAutoFocusButtonClicked.Execute();
            panel.OnChangeFocusModeClicked.Execute(false);
            WaitUntil(() => rig.Info.Focus.Entity.FocusMode == Focus.Mode.Manual);
            Assert.False(rig.Received("one_shot"));

            panel.OnOneshotAutoFocusButtonClicked.Execute();
            // Once in manual focus the same command does send the one-shot request.
            WaitUntil(() => rig.Received("focus.action=one_shot"));
        }
    }
}
