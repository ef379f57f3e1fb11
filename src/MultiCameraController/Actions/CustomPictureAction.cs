/*
 * Declares custom picture actions for one camera: a list update made of rows that extend
 * CustomPictureRow with change flags, and a selection update carrying the current value. Both
 * implement ICustomPictureInformationUpdatedAction.
 */
using MultiCameraController.Models.States;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class CustomPictureRowActionInfo : CustomPictureRow
    {
        public bool IsNameChanged { get; set; }

        public bool IsProtectChanged { get; set; }

        public bool IsCanUseProtectChanged { get; set; }
    }

    // CustomPictureの情報更新のためのアクション
    public class CustomPictureListUpdatedAction : ICustomPictureInformationUpdatedAction
    {
        public string MacAddress { get; set; }

        /// <summary>
        /// Starts empty, so an action with no rows holds an empty list rather than null.
        /// </summary>
        public List<CustomPictureRowActionInfo> CustomPictureList { get; set; } = new List<CustomPictureRowActionInfo>();
    }

    // CustomPicture選択状態更新のためのアクション
    public class CustomPictureUpdatedAction : ICustomPictureInformationUpdatedAction
    {
        public string MacAddress { get; set; }

        public int CurrentCustomPictureValue { get; set; }
    }
}
