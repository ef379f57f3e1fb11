/*
 * Keeps a bindable list of candidate cameras in step with the store's ColorMatchingState and sends
 * the user's selection back to the store. The constructor subscribes StateChanged to the store. On
 * each change, StateChanged adds new cameras when the camera list grew and clears the list when it
 * shrank. When the displayed image data changed, it flags the candidate whose name matches the
 * reference file. Selection flows the other way: OnSelectionChanged collects the images of the
 * selected items and dispatches ImageFilesSelectedAction. CanChangeCameraSelection is held false
 * while reference flags are rewritten, so the command's CanExecute reports false during that
 * update.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
  /// <summary>
  /// カメラリスト部のViewModel
  /// </summary>
  public class ColorMatchingCameraListViewModel : BindableBase
  {
    /// <summary>
    /// OnSelectionChangedコマンドのDelegateCommand
    /// </summary>
    private DelegateCommand<IList>? _onSelectionChanged;

    /// <summary>
    /// CandidateListのインスタンス
    /// </summary>
    private ObservableCollection<ObservableCandidate> _candidateList = new ObservableCollection<ObservableCandidate>();

    /// <summary>
    /// CanChangeCameraSelectionのインスタンス
    /// </summary>
    private bool _canChangeCameraSelection = true;

    /// <summary>
    /// State管理の中枢
    /// </summary>
    private readonly IStore<ColorMatchingState> _store;

    /// <summary>
    /// ColorMatchingCameraListViewModelのコンストラクタ
    /// </summary>
    /// <param name="store">State管理の中枢</param>
    public ColorMatchingCameraListViewModel(IStore<ColorMatchingState> store)
    {
      _store = store;
      _store.StateChanged += StateChanged;
    }

    /// <summary>
    /// 照合カメラリスト
    /// </summary>
    public ObservableCollection<ObservableCandidate> CandidateList
    {
      get { return _candidateList; }
      set { SetProperty(ref _candidateList, value); }
    }

    /// <summary>
    /// カメラリストボックスが変更された時に呼び出されるコマンド
    /// </summary>
    /// <returns>if CanChangeCameraSelection is true, ChangeCameraSelection is executed.</returns>
    public DelegateCommand<IList> OnSelectionChanged =>
        _onSelectionChanged ??= new DelegateCommand<IList>(ChangeCameraSelection, _ => CanChangeCameraSelection)
                              .ObservesProperty(() => CanChangeCameraSelection);

    /// <summary>
    /// カメラリスト詳細変更可能
    /// </summary>
    public bool CanChangeCameraSelection
    {
      get { return _canChangeCameraSelection; }
      private set { SetProperty(ref _canChangeCameraSelection, value); }
    }

    /// <summary>
    /// カメラリストのカメラが選択された時の処理
    /// </summary>
    /// <param name="items">選択アイテム</param>
    private void ChangeCameraSelection(IList items)
    {
      // Every selected item must be an ObservableCandidate, or Cast throws InvalidCastException.
      // An empty selection still dispatches, with an empty image list.
      var imageList = items.Cast<ObservableCandidate>().Select(a => a.Image).ToList();
      _store.Dispatch(new ImageFilesSelectedAction() { ImageList = imageList });
    }

    /// <summary>
    /// State変更された場合
    /// </summary>
    private void StateChanged()
    {
      var state = _store.GetState();
      // The two checks are independent, so one state change can update both. The camera list is
      // applied first, which means newly added candidates also get their reference flag set in the
      // same pass.
      if (state.CameraList.IsChanged)
      {
        ApplyChangeCameraList(state.CameraList);
      }
      if (state.DispImageData.IsChanged)
      {
        CanChangeCameraSelection = false;
        if (state.DispImageData.Entity.Reference != null)
        {
          for (int i = 0; i < CandidateList.Count; i++)
          {
            // CameraName holds only the file-name part of the host path, so the match is an exact,
            // case-sensitive comparison against the reference's FileName. Every candidate that
            // does not match is reset to false.
            CandidateList[i].IsShowReference = CandidateList[i].CameraName == state.DispImageData.Entity.Reference.FileName ? true : false;
          }
        }
        else
        {
          // With no reference shown, every candidate is cleared.
          for (int i = 0; i < CandidateList.Count; i++)
          {
            CandidateList[i].IsShowReference = false;
          }
        }
        CanChangeCameraSelection = true;
      }
    }

    /// <summary>
    /// カメラリストの状態に対応するアクションを実行する処理
    /// </summary>
    /// <param name="cameraList">カメラリストの状態</param>
    /// <exception cref="Exception">カメラリストの状態情報が不正の場合</exception>
    private void ApplyChangeCameraList(DetectChanged<System.Collections.Generic.List<ColorMatchingCamera>> cameraList)
    {
      switch (cameraList.ChangeType)
      {
        case ChangeType.Initial:
          // 何も実施しない
          break;

        case ChangeType.Increased:
          // 増加したカメラを追加
          ApplyAddedCamera(cameraList.Entity);
          break;

        // Any decrease empties the whole list. The remaining cameras come back only when a later
        // Increased change re-adds every camera not yet present.
        case ChangeType.Decreased:
          // カメラリストを初期化
          CandidateList.Clear();
          break;

        case ChangeType.ValueChanged:
          // 何も実施しない
          break;

        case ChangeType.OrderChanged:
          // 何も実施しない
          break;

        default:
          // Any ChangeType value not handled above ends up here and throws.
          throw new Exception($"Impossible type {cameraList.ChangeType}");
      }
    }

    /// <summary>
    /// 新規カメラの追加
    /// </summary>
    /// <param name="cameraList">カメラリストの状態</param>
    private void ApplyAddedCamera(System.Collections.Generic.List<ColorMatchingCamera> cameraList)
    {
      foreach (var camera in cameraList)
      {
        // For example, a HostName of C:\img\cam1.png becomes the candidate name cam1.png.
        var fileName = System.IO.Path.GetFileName(camera.HostName);
        // Existing entries are never updated or reordered. Two paths with the same file name in
        // different folders produce a single candidate.
        if (!CandidateList.Any(a => a.CameraName == fileName))
        {
          // Image is cast through object to BitmapImage, so a camera image of any other type
          // throws InvalidCastException here.
          CandidateList.Add(new ObservableCandidate()
          {
            CameraName = fileName,
            Image = (System.Windows.Media.Imaging.BitmapImage)(object)camera.Image
          });
        }
      }
    }
  }
}
