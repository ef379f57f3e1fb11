/*
 * Code-behind for the color matching window. The constructor builds the XAML parts first and only
 * then wires the window's own view model, so that the part view models subscribe to the store
 * before it does. AskMessages is a store decorator that must run when the store is created, ahead
 * of every view model, so that answers are written before ColorMatchingViewModel reads them. Image
 * size changes are forwarded raw to the view model.
 */
using System.Windows;
using MultiCameraController.Models.States;
using MultiCameraController.ViewModels;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.Views
{
    /// <summary>
    /// カラーマッチング画面
    /// </summary>
    public partial class ColorMatching : Window
    {
        public ColorMatching()
        {
            InitializeComponent();
            // 画面の ViewModel は各部(カメラ管理部、カメラリスト部、LUT生成・シミュレーション設定)の ViewModel の後に作る:
            // ColorMatchingViewModel は状態の通知の中でディスパッチするので、後から購読した ViewModel が GetState で読むときには
            // 次の状態になっていて、通知された状態の変更(IsChanged)を取りこぼす
            ViewModelLocator.SetAutoWireViewModel(this, true);
        }

        /// <summary>
        /// カラーマッチングのストアのメッセージを表示する
        /// 画像リセットの確認は「はい/いいえ」で尋ね、答えを Confirmed に入れる(ColorMatchingViewModel がそれを ConfirmedYesNoAction で送るため、
        /// どの ViewModel よりも先に購読する: ストアを作るときに呼ぶ)
        /// </summary>
        /// <param name="store">カラーマッチングのストア</param>
        /// <returns>同じストア</returns>
        public static IStore<ColorMatchingState> AskMessages(IStore<ColorMatchingState> store)
        {
            // A new handler is added on each call, so calling this twice for one store would show
            // every message twice.
            store.StateChanged += () =>
            {
                var message = store.GetState().Message;
                // Only a message flagged IsChanged and with text is shown, so later notifications
                // that leave the message unchanged do not reopen a box.
                if (!message.IsChanged || string.IsNullOrEmpty(message.Entity?.Sentence))
                {
                    return;
                }

                // The reset question is recognized by comparing its text with the resource string,
                // so it must be raised with exactly that resource text.
                if (message.Entity.Sentence == Properties.Resources.whetherToResetImage)
                {
                    // MessageBox.Show blocks until answered, so Confirmed is set before this
                    // handler returns and before subscribers added later run.
                    message.Entity.Confirmed = MessageBox.Show(message.Entity.Sentence, Properties.Resources.colorMatching, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
                    return;
                }

                // Every other message gets an OK box, with the error icon only for
                // MessageType.Error and the information icon for all other types.
                MessageBox.Show(message.Entity.Sentence, Properties.Resources.colorMatching, MessageBoxButton.OK,
                    message.Entity.MessageType == MessageType.Error ? MessageBoxImage.Error : MessageBoxImage.Information);
            };
            return store;
        }

        /// <summary>
        /// 画像の表示の大きさが変わったら ViewModel へ渡す(矩形の位置と大きさを表示に合わせる)
        /// </summary>
        private void Image_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ((ColorMatchingViewModel)DataContext).ImageSizeChangedCommand.Execute(e);
        }
    }
}
