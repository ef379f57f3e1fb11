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
            private set => SetProperty(ref _isVisibleTooltip, value);
        }

        /// <summary>
        /// ツールチップを表示する
        /// </summary>
        public void VisibleTooltip()
        {
            IsVisibleTooltip = true;
        }
    }
}
