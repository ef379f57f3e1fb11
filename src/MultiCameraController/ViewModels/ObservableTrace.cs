/*
 * Holds one row of the trace settings list. Number, recorded flag and thumbnail are plain
 * properties. Selection, tooltip visibility and name go through SetProperty, so the bound view is
 * told when they change.
 */
using System.Windows.Media.Imaging;
using Prism.Mvvm;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// トレースのサムネイル
    /// </summary>
    public class ObservableTrace : BindableBase
    {
        private bool _isSelected;
        private bool _isVisibleTooltip;

        /// <summary>
        /// 選択されているか
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        /// <summary>
        /// ツールチップを表示するか
        /// </summary>
        public bool IsVisibleTooltip
        {
            get => _isVisibleTooltip;
            // The setter is private, so only VisibleTooltip can change this value, and nothing in
            // this class sets it back to false.
            private set => SetProperty(ref _isVisibleTooltip, value);
        }

        /// <summary>
        /// ツールチップを表示する
        /// </summary>
        public void VisibleTooltip()
        {
            IsVisibleTooltip = true;
        }

        private string _name = string.Empty;

        /// <summary>
        /// トレース番号
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// トレース名(トレース設定ダイアログの一覧で編集できる)
        /// </summary>
        public string Name
        {
            get => _name;
            // The change notification is needed because TraceConfigDialogViewModel listens to each
            // row's Name changes and turns them into rename actions.
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// 記録済みか
        /// </summary>
        public bool IsRecord { get; set; }

        /// <summary>
        /// サムネイル
        /// </summary>
        public BitmapImage? Thumbnail { get; set; }
    }
}
