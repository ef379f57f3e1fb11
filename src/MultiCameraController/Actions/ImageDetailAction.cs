/*
 * Defines one message per image-detail setting change. Most carry a single int, while the knee
 * active and automatic changes carry the nested KneeActive and KneeAutomatic types that the using
 * static import brings into scope.
 */
#nullable enable

using Redux;
using static MultiCameraController.Models.States.ImageDetail;

namespace MultiCameraController.Actions
{
    public class ImageDetailBlackMasterBlackBlueChangedAction : IAction
    {
        /// <summary>
        /// None of these int properties has an initializer, so an action created without setting
        /// its value carries 0.
        /// </summary>
        public int BlackMasterBlackBlueValue { get; set; }
    }

    public class ImageDetailBlackGammaLebelChangedAction : IAction
    {
        public int BlackGammaLebelValue { get; set; }
    }

    public class ImageDetailBlackGammaRangeChangedAction : IAction
    {
        public int BlackGammaRangeValue { get; set; }
    }

    public class ImageDetailBlackGammaPointChangedAction : IAction
    {
        public int BlackGammaPointValue { get; set; }
    }

    public class ImageDetailKneeSlopeChangedAction : IAction
    {
        public int KneeSlopeValue { get; set; }
    }

    public class ImageDetailKneePointChangedAction : IAction
    {
        public int KneePointValue { get; set; }
    }

    public class ImageDetailKneeSaturationChangedAction : IAction
    {
        public int KneeSaturationValue { get; set; }
    }

    public class ImageDetailKneeActiveChangedAction : IAction
    {
        public KneeActive Active { get; set; }
    }

    public class ImageDetailKneeAutomaticChangedAction : IAction
    {
        public KneeAutomatic Automatic { get; set; }
    }

}
