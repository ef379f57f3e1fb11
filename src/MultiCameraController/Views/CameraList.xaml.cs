/*
 * Lets the view model drive the ListBox selection: when DataContext becomes a CameraListViewModel,
 * the control subscribes to its SelectedRequest, and each request replaces the current selection
 * with the candidates the notification matches, then calls the request's callback.
 */
using System.Windows;
using System.Windows.Controls;
using MultiCameraController.Interactions;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// カメラ一覧
    /// </summary>
    public partial class CameraList : UserControl
    {
        public CameraList()
        {
            // ViewModelLocator は InitializeComponent の中で DataContext を設定する
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is CameraListViewModel viewModel)
                {
                    viewModel.SelectedRequest.Raised += OnSelectedRequest;
                }
            };
            // The handler must be added before this call, because the locator sets DataContext
            // inside it and a later subscription would miss that first change.
            InitializeComponent();
        }

        /// <summary>
        /// ViewModelから求められたカメラを一覧で選択する
        /// </summary>
        private void OnSelectedRequest(object? sender, EventArgs e)
        {
            // A request with other arguments or another notification type is dropped here, and its
            // callback is then never called.
            if (e is not InteractionRequestEventArgs args || args.Context is not SelectItemNotification<Models.States.Camera, ObservableCandidate> notification)
            {
                return;
            }

            // Dispatcher.Invoke runs the selection on the UI thread and waits for it, so the
            // callback below fires only after the selection is complete.
            Dispatcher.Invoke(() =>
            {
                CandidateListBox.SelectedItems.Clear();
                // An item is selected when the predicate built for any follow target accepts it;
                // e.g. two targets select the union of both matches, and no targets leave the list
                // unselected.
                foreach (var item in CandidateListBox.Items.OfType<ObservableCandidate>()
                             .Where(item => notification.FollowTarget.Any(target => notification.FindingPredicateCreator(target)(item))))
                {
                    CandidateListBox.SelectedItems.Add(item);
                }
            });
            args.Callback?.Invoke(null);
        }
    }
}
