/*
 * Turns three buttons into store dispatches: loading image files from disk, deleting all cameras
 * and requesting a capture. Loading opens a multi-select file dialog and caps the total at 20
 * images, counting those already in the store's camera list. It then dispatches the chosen paths
 * as host names, and failures are sent back through the store as error messages. Each command is
 * created on first access and cached after that.
 */
using MultiCameraController.Actions;
using MultiCameraController.Interactions;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
  /// <summary>
  /// カメラ管理部のViewModel
  /// </summary>
  public class ColorMatchingCameraManagerViewModel : BindableBase
  {
    /// <summary>
    /// ReadImageCommandのDelegateCommand
    /// </summary>
    private DelegateCommand? _readImageCommand;

    /// <summary>
    /// DeleteAllImageCommandのDelegateCommand
    /// </summary>
    private DelegateCommand? _deleteAllImageCommand;

    /// <summary>
    /// CaptureImageCommandのDelegateCommand
    /// </summary>
    private DelegateCommand? _captureImageCommand;

    /// <summary>
    /// State管理の中枢
    /// </summary>
    private readonly IStore<ColorMatchingState> _store;

    /// <summary>
    /// ColorMatchingCameraManagerViewModelのコンストラクタ
    /// </summary>
    /// <param name="store">State管理の中枢</param>
    public ColorMatchingCameraManagerViewModel(IStore<ColorMatchingState> store)
    {
      _store = store;
    }

    /// <summary>
    /// 画像ファイル読み込みボタンが押されたら呼び出されるコマンド
    /// </summary>
    /// <returns>リソースの読込み</returns>
    public DelegateCommand ReadImageCommand =>
        _readImageCommand ?? (_readImageCommand = new DelegateCommand(ReadImageCommandExecute));

    /// <summary>
    /// 全削除ボタンが押されたら呼び出されるコマンド
    /// </summary>
    /// <returns>リソースの全削除</returns>
    public DelegateCommand DeleteAllImageCommand =>
        _deleteAllImageCommand ?? (_deleteAllImageCommand = new DelegateCommand(() =>
        {
          // Dispatches immediately, with no confirmation step.
          _store.Dispatch(new DeleteAllColorMatchingCameraAction());
        }));

    /// <summary>
    /// Image取込ボタンが押されたら呼び出されるコマンド
    /// </summary>
    /// <returns>CaptureImageCommandExecuteのメソッドの実施</returns>
    public DelegateCommand CaptureImageCommand =>
        _captureImageCommand ?? (_captureImageCommand = new DelegateCommand(CaptureImageCommandExecute));

    /// <summary>
    /// ファイル読み込み処理
    /// </summary>
    private void ReadImageCommandExecute()
    {
      // FilterIndex is 1-based, so the first, combined entry listing all four image types is
      // preselected. RestoreDirectory puts the working directory back after the dialog closes.
      var ofdialog = new Microsoft.Win32.OpenFileDialog
      {
        FileName = string.Empty,
        Filter = $"{Resources.imageFile}(*.png;*.jpg;*.tif;*.bmp)" + @"|*.png;*.jpg;*.tif;*.bmp" +
                 @"|BMP(*.bmp)|*.bmp" +
                 @"|JPEG(*.jpg)|*.jpg" +
                 @"|TIFF(*.tif)|*.tif" +
                 @"|PNG(*.png)|*.png",
        FilterIndex = 1,
        Title = Resources.selectFileToOpen,
        RestoreDirectory = true,

        CheckFileExists = true,
        CheckPathExists = true,
        Multiselect = true
      };

      var isSuccess = ofdialog.ShowDialog();

      // ShowDialog returns a nullable bool; both false (cancelled) and null leave without
      // dispatching anything.
      if (isSuccess != true)
      {
        return;
      }

      // The limit covers the whole selection. With 15 images loaded, choosing 6 gives 21 and
      // rejects all of them, while choosing 5 gives exactly 20 and is accepted.
      if (ofdialog.FileNames.Length + _store.GetState().CameraList.Entity.Count > 20)
      {
        _store.Dispatch(new OnFailureAction() { Message = new Message() { Sentence = Resources.msgFaileImageNum, MessageType = MessageType.Error } });
        return;
      }
      try
      {
        // Any exception thrown while the store processes this action synchronously is caught below
        // and reported with the not-an-image-file message, whatever its cause.
        _store.Dispatch(new ColorMatchingCameraSelectedAction() { HostNames = ofdialog.FileNames });
      }
      catch
      {
        _store.Dispatch(new OnFailureAction() { Message = new Message() { Sentence = Resources.notImageFileError, MessageType = MessageType.Error } });
      }
    }

    /// <summary>
    /// CaptureImage処理
    /// </summary>
    private void CaptureImageCommandExecute()
    {
      // The command is wrapped in a ScopedIsActive for the span of the dispatch. The using block
      // disposes it even if Dispatch throws.
      using (_ = new ScopedIsActive(CaptureImageCommand))
      {
        _store.Dispatch(new RequestCaptureImageAction());
      }
    }
  }
}
