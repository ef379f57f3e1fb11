/*
 * Declares crop actions for one camera: crop availability, crop areas, and output source crop
 * choices and selections. The list and dictionary payloads start empty, so an action built without
 * them iterates zero items instead of failing on null.
 */
using MultiCameraController.Models.States;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    //Crop都のCanUseCrop更新のためのアクション
    public class CanUseCropUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
    }

    public class CropOperationCanUseCropUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        /// <summary>
        /// Availability comes as two separate flags, one per crop, rather than a list.
        /// </summary>
        public bool CanUseCrop1 { get; set; }

        public bool CanUseCrop2 { get; set; }
    }


    //Crop都の情報更新のためのアクション
    public class CropUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        public List<CropActionInfo> CropList { get; set; } = new List<CropActionInfo>();
    }
    //Output Source Crop切替要否更新のためのアクション
    public class OutputSourceCropSelectableItemsUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        /// <summary>
        /// Each integer key maps to a list of OutputSourceCrop choices, while
        /// OutputSourceCropUpdatedAction below maps an integer key to a single value.
        /// </summary>
        public Dictionary<int, List<OutputSourceCrop>> OutputSourceCropSelectableItemsList { get; set; } = new Dictionary<int, List<OutputSourceCrop>>();
    }
    //Output Source Crop切替都の情報更新のためのアクション
    public class OutputSourceCropUpdatedAction : Redux.IAction
    {

        public string MacAddress { get; set; }

        public Dictionary<int, OutputSourceCrop> OutputSourceCropList { get; set; } = new Dictionary<int, OutputSourceCrop>();
    }
    /// <summary>
    /// Every field except Number is nullable, so each can be left unset on its own; an entry with
    /// only Number and Width set keeps CenterX, CenterY, WidthMin, WidthMax and Height null.
    /// </summary>
    public class CropActionInfo
    {
        ///<summary>カメラ番号</summary>
        public int Number { get; set; }
	
        ///<summary>Crop領域X</summary>
        public int? CenterX { get; set; }

        ///<summary>Crop領域Y</summary>
        public int? CenterY { get; set; }

        ///<summary>Crop幅</summary>
        public int? Width { get; set; }

        ///<summary>最小Crop幅</summary>
        public int? WidthMin { get; set; }

        ///<summary>最大Crop幅</summary>
        public int? WidthMax { get; set; }

        ///<summary>Crop高さ</summary>
        public int? Height { get; set; }
    }
}
