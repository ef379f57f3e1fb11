/*
 * Bindable list item for one Custom-Picture entry with number, name and protect flag.
 * DisplayString is computed from number and name and is announced again whenever either of them
 * changes.
 */
using Prism.Mvvm;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// Custom-Pictureのリストで使用する
    /// </summary>
    public class ObservableCustomPicture : BindableBase
    {
        /// <summary>
        /// Custom-Pictureの番号
        /// </summary>
        private int _number;

        /// <summary>
        /// 名前
        /// </summary>
        private string _name = string.Empty;

        /// <summary>
        /// プロテクトしているか
        /// </summary>
        private bool _isProtect;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="number"></param>
        /// <param name="name"></param>
        /// <param name="isProtect"></param>
        public ObservableCustomPicture(int number, string name, bool isProtect)
        {
            // Each assignment goes through its setter, so every property raises its change
            // notification.
            Number = number;
            Name = name;
            IsProtect = isProtect;
        }


        /// <summary>
        /// Custom-Pictureの番号
        /// </summary>
        /// <value>Custom-Pictureの番号を取得/設定します</value>
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                SetProperty(ref _number, value);
                // DisplayString is computed, so its change is raised by hand after Number. It is
                // raised even when SetProperty found the value unchanged.
                RaisePropertyChanged(nameof(DisplayString));
            }
        }

        /// <summary>
        /// 名前
        /// </summary>
        /// <value>名前を取得/設定します</value>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value);
                // Same for Name. E.g. number 3 and name "Portrait" display as "C3:Portrait", and a
                // null name gives "C3:".
                RaisePropertyChanged(nameof(DisplayString));
            }
        }

        /// <summary>
        /// プロテクトしているか
        /// </summary>
        /// <value>プロテクトしているかを取得/設定します</value>
        public bool IsProtect
        {
            get
            {
                return _isProtect;
            }
            set
            {
                // IsProtect does not feed DisplayString, so no extra notification is raised.
                SetProperty(ref _isProtect, value);
            }
        }

        /// <summary>
        /// Custom-Pictureのリスト選択アイテムで表示する文字列
        /// </summary>
        public string DisplayString => $"C{Number}:{Name}";
    }
}
