/*
 * Bindable entry for one preset slot's thumbnail. Only IsSelected and IsVisibleTooltip raise
 * change notification. Number, Name, DoesRegistered and Thumbnail are plain properties, so changes
 * made to them after binding are not pushed to the view.
 */
using System.Windows.Media.Imaging;
using Prism.Mvvm;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// プリセットのサムネイル
    /// </summary>
    public class ObservablePreset : BindableBase
    {
        private bool _isSelected;
        /// <summary>
        /// The tooltip flag can only be turned on, through VisibleTooltip; nothing in this class
        /// turns it off.
        /// </summary>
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
            private set => SetProperty(ref _isVisibleTooltip, value);
        }

        /// <summary>
        /// ツールチップを表示する
        /// </summary>
        public void VisibleTooltip()
        {
            // A repeat call has no further effect, because SetProperty skips an unchanged value.
            IsVisibleTooltip = true;
        }

        /// <summary>
        /// プリセット番号
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        /// プリセット名
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 登録済みか
        /// </summary>
        public bool DoesRegistered { get; set; }

        /// <summary>
        /// サムネイル
        /// </summary>
        public BitmapImage? Thumbnail { get; set; }
    }
}
