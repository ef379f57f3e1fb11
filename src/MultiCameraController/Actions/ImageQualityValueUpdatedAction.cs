/*
 * Defines fourteen Redux actions of one identical shape, each carrying a camera MAC address, an
 * integer Value and a nullable Min and Max. Value is a plain int and is therefore always present,
 * while Min and Max may stay null when no range accompanies the value. The classes share no base
 * type beyond IAction, so they are told apart only by their class.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class SharpnessLevelUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        /// <summary>
        /// Plain int: an action built without setting it carries 0, which cannot be told apart from
        /// a real reading of 0.
        /// </summary>
        public int Value { get; set; }
        /// <summary>
        /// Min and Max are independent nullables; for example, Min set to -99 with Max left null is
        /// a valid action.
        /// </summary>
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class SharpnessLimitUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class BlackMasterPedestalUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class BlackMasterBlackRedUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class BlackMasterBlackBlueUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    /// <summary>
    /// The type name is spelled Lebel, and code that builds or matches this action must use that
    /// exact spelling.
    /// </summary>
    public class BlackGammaLebelUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class BlackGammaRangeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class BlackGammaPointUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class KneeSlopeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class KneePointUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class KneeSaturationUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    /// <summary>
    /// Each gain channel has its own action with a range here, unlike
    /// WhiteBalanceRBGainUpdatedAction, which sends R and B together without bounds.
    /// </summary>
    public class WhiteBalanceRGainUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class WhiteBalanceGGainUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }

    public class WhiteBalanceBGainUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
        public int? Min { get; set; }
        public int? Max { get; set; }
    }
}
