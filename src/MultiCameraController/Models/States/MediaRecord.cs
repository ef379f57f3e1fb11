/*
 * Holds the current recording state, starting at Off, and the list of record states offered, which
 * starts empty.
 */
using Prism.Mvvm;

namespace MultiCameraController.Models.States
{
    public class MediaRecord
    {
        /// <summary>
        /// Systemで使うRec情報
        /// </summary>
        public RecState CurrentRecState { get; set; } = RecState.Off;

        public List<RecState> RecStateList { get; set; } = [];
    }
}
