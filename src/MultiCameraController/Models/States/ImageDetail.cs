/*
 * Holds a camera's image-detail adjustment values: sharpness, black master, black gamma and knee
 * settings. Each numeric setting is a RangeLimitedInt, so a value outside its range reads clamped
 * while the raw value is kept. Knee on/off and knee auto each pair a list of selectable options
 * with the current choice. CanUseKneeAutomatic says whether the auto option may be used.
 */
using Prism.Mvvm;
using System.Collections.Generic;

namespace MultiCameraController.Models.States
{
    public class ImageDetail
    {
        public RangeLimitedInt SharpnessLevel { get; set; } = new() { Min = -10, Max = 50, Value = 0 };

        public RangeLimitedInt SharpnessLimit { get; set; } = new() { Min = -50, Max = 50, Value = 0 };

        public RangeLimitedInt BlackMasterPedestal { get; set; } = new() { Min = -50, Max = 50, Value = 0 };

        public RangeLimitedInt BlackMasterBlackRed { get; set; } = new() { Min = -50, Max = 50, Value = 0 };

        public RangeLimitedInt BlackMasterBlackBlue { get; set; } = new() { Min = -50, Max = 50, Value = 0 };

        public RangeLimitedInt BlackGammaLebel { get; set; } = new() { Min = -50, Max = 50, Value = 0 };

        public RangeLimitedInt BlackGammaRange { get; set; } = new() { Min = -20, Max = 50, Value = 0 };

        public RangeLimitedInt BlackGammaPoint { get; set; } = new() { Min = -20, Max = 50, Value = 0 };

        public RangeLimitedInt KneeSlope { get; set; } = new() { Min = -35, Max = 50, Value = 0 };

        /// <summary>
        /// The initializer sets Min, Max and then Value, and each setter reclamps RawValue. Because
        /// 0 is below Min 50, Value reads 50 while RawValue stays 0.
        /// </summary>
        public RangeLimitedInt KneePoint { get; set; } = new() { Min = 50, Max = 109, Value = 0 };

        public RangeLimitedInt KneeSaturation { get; set; } = new() { Min = -10, Max = 10, Value = 0 };

        /// <summary>
        /// ニー有効/無効
        /// </summary>
        public enum KneeActive
        {
            Off = 0,
            On = 1,
        }

        /// <summary>
        /// Choices offered for knee on/off, empty until filled. CurrentKneeActive holds the
        /// selected one.
        /// </summary>
        public List<KneeActive> KneeActiveList { get; set; } = new List<KneeActive>();

        public KneeActive CurrentKneeActive { get; set; }

        /// <summary>
        /// ニー自動
        /// </summary>
        public enum KneeAutomatic
        {
            Off = 0,
            On = 1,
        }

        public List<KneeAutomatic> KneeAutomaticList { get; set; } = new List<KneeAutomatic>();

        public KneeAutomatic CurrentKneeAutomatic { get; set; }

        public bool CanUseKneeAutomatic { get; set; }
    }
}
