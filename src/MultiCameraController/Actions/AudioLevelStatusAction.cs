namespace MultiCameraController.Actions
{
    // Audio level情報更新
    public class AudioLevelInfoUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public string Info { get; set; }
    }

    /// <summary>
    /// Subclasses add no members, so the concrete type alone tells which channel the Value belongs
    /// to, and whether it is a level or a peak.
    /// </summary>
    public abstract class AudioLevelChUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public int Value { get; set; }
    }

    // Audio level Ch1更新
    public class AudioLevelCh1UpdatedAction : AudioLevelChUpdatedAction
    {
    }

    // Audio level Ch2更新
    public class AudioLevelCh2UpdatedAction : AudioLevelChUpdatedAction
    {
    }

    // Audio level Ch3更新
    public class AudioLevelCh3UpdatedAction : AudioLevelChUpdatedAction
    {
    }

    // Audio level Ch4更新
    public class AudioLevelCh4UpdatedAction : AudioLevelChUpdatedAction
    {
    }

    // Audio level Ch1PEAK更新
    public class AudioLevelCh1PeakUpdatedAction : AudioLevelChUpdatedAction
    {
    }

    // Audio level Ch2PEAK更新
    public class AudioLevelCh2PeakUpdatedAction : AudioLevelChUpdatedAction
    {
    }

    // Audio level Ch3PEAK更新
    public class AudioLevelCh3PeakUpdatedAction : AudioLevelChUpdatedAction
    {
    }

    // Audio level Ch4PEAK更新
    public class AudioLevelCh4PeakUpdatedAction : AudioLevelChUpdatedAction
    {
    }

    // Audio level復帰情報更新
    public class AudioLevelInfoChangeAction : Redux.IAction
    {
        /// <summary>
        /// Same shape as AudioLevelInfoUpdatedAction; only the type tells the two apart.
        /// </summary>
        public string MacAddress { get; set; }
        public string Info { get; set; }
    }
}
