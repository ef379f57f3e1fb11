/*
 * Decides whether a UI function may be used for a given camera by evaluating a fixed rule table
 * built once in the singleton. Each rule has a target function, a Disable status and one
 * condition: a source function plus the values that trigger it. CheckDependency gathers the rules
 * for the target, reads each condition's current camera value through GetValue, and returns
 * Disable for the first rule whose conditions all hold, otherwise Enable. Unsupported rules
 * disable a function when its own capability flag is false, and Disable rules tie a target to the
 * current mode of another setting.
 */
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.Exposure;

namespace MultiCameraController.Dependency
{
    /// <summary>
    /// カメラ情報から各機能の使用可否を判定する依存関係の一覧
    /// 機能ごとに、カメラ情報の値が条件に当てはまると使用不可になる
    /// </summary>
    public class InformationViewDependencyList
    {
        #region Singleton
        /// <summary>
        /// Created by the static initializer. The constructor is private, so this is the only
        /// instance and the rule table is built only once.
        /// </summary>
        public static InformationViewDependencyList Instance { get; } = new InformationViewDependencyList();
        #endregion

        /// <summary>
        /// Rules grouped by DependencySource. CheckDependency flattens the groups, so grouping does
        /// not change lookup. Every rule built here has Status Disable, so the order in which
        /// matches are found does not change the result.
        /// </summary>
        private readonly List<InformationViewDependency> _dependencies;

        private InformationViewDependencyList()
        {
            // Worked example for Iris: in shooting mode Tv, the Exposure group's Iris rule
            // matches, so Iris is disabled. In Av that rule does not match, so Iris is disabled
            // only if the iris mode is Auto. ShutterSpeed is also a target of two rules: the
            // shooting mode and its own shutter mode.
            _dependencies = new List<InformationViewDependency>
            {
                // カメラが持たない機能は使えない
                Unsupported(ViewDependencyFunction.PTControl),
                Unsupported(ViewDependencyFunction.ZoomControl),
                Unsupported(ViewDependencyFunction.OneShotAF),
                Unsupported(ViewDependencyFunction.TouchFocus),
                Unsupported(ViewDependencyFunction.FocusGuide),
                Unsupported(ViewDependencyFunction.FocusTarget),
                Unsupported(ViewDependencyFunction.WhiteBalanceCC),
                Unsupported(ViewDependencyFunction.AssignButton),
                Unsupported(ViewDependencyFunction.Standby),
                // 撮影モードで自動になる操作は使えない
                new InformationViewDependency
                {
                    DependencySource = ViewDependencyFunction.Exposure,
                    List =
                    {
                        Disable(ViewDependencyFunction.Iris, ViewDependencyFunction.Exposure, ShootingMode.FullAuto, ShootingMode.Auto, ShootingMode.Tv, ShootingMode.Portrait, ShootingMode.Sports, ShootingMode.Lowlight, ShootingMode.Spotlight),
                        Disable(ViewDependencyFunction.IrisMode, ViewDependencyFunction.Exposure, ShootingMode.FullAuto),
                        Disable(ViewDependencyFunction.ShutterSpeed, ViewDependencyFunction.Exposure, ShootingMode.FullAuto, ShootingMode.Auto, ShootingMode.Av, ShootingMode.Portrait, ShootingMode.Sports, ShootingMode.Lowlight, ShootingMode.Spotlight),
                        Disable(ViewDependencyFunction.Gain, ViewDependencyFunction.Exposure, ShootingMode.FullAuto, ShootingMode.Auto, ShootingMode.Av, ShootingMode.Tv, ShootingMode.Portrait, ShootingMode.Sports, ShootingMode.Lowlight, ShootingMode.Spotlight),
                        Disable(ViewDependencyFunction.Iso, ViewDependencyFunction.Exposure, ShootingMode.FullAuto, ShootingMode.Auto, ShootingMode.Av, ShootingMode.Tv, ShootingMode.Portrait, ShootingMode.Sports, ShootingMode.Lowlight, ShootingMode.Spotlight),
                        Disable(ViewDependencyFunction.ExposureCompensation, ViewDependencyFunction.Exposure, ShootingMode.Manual),
                        Disable(ViewDependencyFunction.WhiteBalance, ViewDependencyFunction.Exposure, ShootingMode.FullAuto),
                    }
                },
                // 各値のモードが自動のときは値を変えられない
                new InformationViewDependency
                {
                    DependencySource = ViewDependencyFunction.IrisMode,
                    List = { Disable(ViewDependencyFunction.Iris, ViewDependencyFunction.IrisMode, IrisMode.Auto) }
                },
                new InformationViewDependency
                {
                    DependencySource = ViewDependencyFunction.ShutterSpeed,
                    List = { Disable(ViewDependencyFunction.ShutterSpeed, ViewDependencyFunction.ShutterSpeed, ShutterSpeedMode.Auto, ShutterSpeedMode.Off) }
                },
                new InformationViewDependency
                {
                    DependencySource = ViewDependencyFunction.Gain,
                    List = { Disable(ViewDependencyFunction.Gain, ViewDependencyFunction.Gain, GainMode.Auto) }
                },
                new InformationViewDependency
                {
                    DependencySource = ViewDependencyFunction.Iso,
                    List = { Disable(ViewDependencyFunction.Iso, ViewDependencyFunction.Iso, IsoMode.Auto) }
                },
                new InformationViewDependency
                {
                    DependencySource = ViewDependencyFunction.NDFilter,
                    List = { Disable(ViewDependencyFunction.NDFilter, ViewDependencyFunction.NDFilter, NdFilterMode.Auto, NdFilterMode.Off) }
                },
                // 色温度はケルビン指定のときだけ変えられる
                new InformationViewDependency
                {
                    DependencySource = ViewDependencyFunction.WhiteBalance,
                    List =
                    {
                        Disable(ViewDependencyFunction.ColorTemperature, ViewDependencyFunction.WhiteBalance, WhiteBalanceMode.Auto, WhiteBalanceMode.DayLight, WhiteBalanceMode.Tungsten, WhiteBalanceMode.Manual, WhiteBalanceMode.SetA, WhiteBalanceMode.SetB),
                        Disable(ViewDependencyFunction.ColorTemperature_CC, ViewDependencyFunction.WhiteBalance, WhiteBalanceMode.Auto, WhiteBalanceMode.DayLight, WhiteBalanceMode.Tungsten, WhiteBalanceMode.Manual, WhiteBalanceMode.SetA, WhiteBalanceMode.SetB),
                    }
                },
                // ワンショットAFはマニュアルフォーカスのときに使う
                new InformationViewDependency
                {
                    DependencySource = ViewDependencyFunction.Focus,
                    List = { Disable(ViewDependencyFunction.OneShotAF, ViewDependencyFunction.Focus, Focus.Mode.Auto) }
                },
            };
        }

        /// <summary>
        /// カメラ情報から機能の使用可否を判定する
        /// </summary>
        /// <param name="info">カメラ情報</param>
        /// <param name="function">判定する機能</param>
        /// <returns>条件がすべて当てはまる依存関係があればその可否、なければ使用可</returns>
        public CanUseStatus CheckDependency(CameraInformation info, ViewDependencyFunction function)
        {
            // Flattens all groups, keeps the rules whose target equals the requested function, and
            // takes the first rule where every condition holds. A condition holds when its value
            // list contains the camera's current value. Contains compares boxed values with
            // Equals, so an enum value matches only the same member of the same enum, and a bool
            // matches only a bool. All is true for an empty condition list, but every rule built
            // here has exactly one condition. Example: Unsupported(PTControl) matches when
            // CanUsePTControl is false.
            var matched = _dependencies
                .SelectMany(d => d.List)
                .Where(l => l.Function == function)
                .FirstOrDefault(l => l.Dependent.All(c => c.Value.Contains(GetValue(info, c.Function))));

            // No matching rule means Enable. This includes functions that are never a target, such
            // as Focus or Exposure.
            return matched?.Status ?? CanUseStatus.Enable;
        }

        /// <summary>
        /// 条件に使う機能の現在の値(モード、または機能を持つかどうか)
        /// </summary>
        private static object? GetValue(CameraInformation info, ViewDependencyFunction function)
        {
            // Maps a condition source to the value compared against the rule values: capability
            // flags as bools, and current modes as enum values. FocusGuide counts as supported
            // when either of its two flags is true. Functions not listed yield null, and no rule's
            // value list contains null.
            return function switch
            {
                ViewDependencyFunction.PTControl => info.CanUsePTControl.Entity,
                ViewDependencyFunction.ZoomControl => info.CanUseZoomControl.Entity,
                ViewDependencyFunction.OneShotAF => info.CanUseOneShotAF.Entity,
                ViewDependencyFunction.TouchFocus => info.CanUseFocusFrame.Entity,
                ViewDependencyFunction.FocusGuide => info.CanUseFocusGuideOnOff.Entity || info.CanUseAssistFocusGuideOnOff.Entity,
                ViewDependencyFunction.FocusTarget => info.CanUseFocusTarget.Entity,
                ViewDependencyFunction.WhiteBalanceCC => info.CanUseWhiteBalanceCC.Entity,
                ViewDependencyFunction.AssignButton => info.AssignButton.Entity.CanUseAssignButton,
                ViewDependencyFunction.Standby => info.CanUseStandby.Entity,
                ViewDependencyFunction.Exposure => info.Exposure.Entity.CurrentShootingMode,
                ViewDependencyFunction.IrisMode => info.Exposure.Entity.CurrentIrisMode,
                ViewDependencyFunction.ShutterSpeed => info.Exposure.Entity.CurrentShutterSpeedMode,
                ViewDependencyFunction.Gain => info.Exposure.Entity.CurrentGainMode,
                ViewDependencyFunction.Iso => info.Exposure.Entity.CurrentIsoMode,
                ViewDependencyFunction.NDFilter => info.Exposure.Entity.CurrentNdFilterMode,
                ViewDependencyFunction.WhiteBalance => info.WhiteBalance.Entity.WhiteBalanceMode,
                ViewDependencyFunction.Focus => info.Focus.Entity.FocusMode,
                _ => null,
            };
        }

        /// <summary>
        /// カメラが機能を持たないとき使用不可とする依存関係
        /// </summary>
        private static InformationViewDependency Unsupported(ViewDependencyFunction function)
        {
            // Target and source are the same function, and the only trigger value is false. The
            // function is therefore disabled exactly when the camera reports it cannot use it.
            return new InformationViewDependency
            {
                DependencySource = function,
                List = { Disable(function, function, false) }
            };
        }

        /// <summary>
        /// 条件の機能の値がいずれかのときに使用不可とする依存関係
        /// </summary>
        private static DependencyList Disable(ViewDependencyFunction function, ViewDependencyFunction condition, params object[] values)
        {
            // params collects the trigger values into the condition's list. Matching any one of
            // them satisfies the condition, because CheckDependency tests list membership.
            return new DependencyList
            {
                Status = CanUseStatus.Disable,
                Function = function,
                Dependent = { new Condition { Function = condition, Value = values.ToList() } }
            };
        }
    }
}
