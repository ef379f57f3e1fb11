/*
 * Maps a string key to a MetaDataInfo. Each MetaDataInfo wraps its MetaData in DetectChanged and
 * starts with an empty MetaData rather than null.
 */
namespace MultiCameraController.Models.States
{
    public class MetaDataState
    {
        /// <summary>
        /// MetaDataInfoTable
        /// </summary>
        public Dictionary<string, MetaDataInfo> MetaDataTable { get; set; }
            = new Dictionary<string, MetaDataInfo>();
    }

    public class MetaDataInfo
    {
        /// <summary>
        /// MetaData情報
        /// </summary>
        public DetectChanged<MetaData> MetaData { get; set; }
            = new DetectChanged<MetaData>() { Entity = new MetaData() };
    }
}
