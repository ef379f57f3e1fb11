/*
 * Computes the next video state for the Redux store. ReduceVideoState builds a new VideoState on
 * every call, passing the image list and the message to their own reducers. ReduceImageList
 * matches the action type and picks a helper that rebuilds, appends to, filters or clears the
 * Video list, tagging the result with a ChangeType; unmatched actions yield current.Unchanged().
 * Per-camera updates find the old entry by MAC address and swap in a fresh Video through
 * ReplaceVideo.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;
using System.Linq;
using Action = System.Action;

namespace MultiCameraController.Models.Reducers
{
    public class VideoReducer
    {
        /// <summary>
        /// Single shared instance; the private constructor keeps callers from creating others.
        /// </summary>
        public static VideoReducer Instance { get; } = new VideoReducer();
        private VideoReducer()
        {
        }

        // VideoStateでのフルリデューサー
        public VideoState ReduceVideoState(VideoState current, IAction action)
        {
            return new VideoState
            {
                ImageList = ReduceImageList(current.ImageList, action),
                Message = ReduceMessage(current.Message, action),
            };
        }


        /// <summary>
        /// Arms are tested top to bottom, so an action type that fits more than one arm takes the
        /// first. Closing the main window and clicking import both reset to an empty list tagged
        /// Initial.
        /// </summary>
        internal DetectChanged<List<Video>> ReduceImageList(DetectChanged<List<Video>> current, IAction action) => action switch
        {
            ReconnectClickedAction a                        => current.Changed(UpdateToReconnecting(current.Entity, a), ChangeType.ValueChanged),
            ImageListInitializedAction _                    => current.Changed(UpdateToReconnectingFromList(current.Entity), ChangeType.ValueChanged),
            CameraAddedAction a                             => current.Changed(AppendNewVideo(current.Entity, a), ChangeType.Increased),
            CameraListRestoredAction a                      => current.Changed(RestoreImageList(a), ChangeType.Restored),
            IImageReceivedAction a                          => current.Changed(UpdateToFetching(current.Entity, a), ChangeType.ValueChanged),
            ImageFetchedAction a                            => current.Changed(UpdateVideo(current.Entity, a), ChangeType.Video),
            CameraDisconnectedAction a                      => current.Changed(UpdateToUnconnected(current.Entity, a), ChangeType.ValueChanged),
            FetchStateConfirmedAction a                     => current.Changed(UpdateToStandby(current.Entity, a), ChangeType.ValueChanged),
            MainWindowClosingAction                         => current.Changed(new List<Video>(), ChangeType.Initial),
            ImportButtonClickedAction                       => current.Changed(new List<Video>(), ChangeType.Initial),
            DeleteCameraButtonClickedAction a               => current.Changed(ShrinkImageList(current.Entity, a.MacAddress), ChangeType.Decreased),
            _                                               => current.Unchanged()
        };

        /// <summary>
        /// Adds to the same list object that was passed in rather than a copy, with no image and
        /// State left at the Video default. Adding the same MAC twice gives two entries.
        /// </summary>
        private List<Video> AppendNewVideo(List<Video> current, CameraAddedAction action)
        {
            current.Add(new Video
            {
                MacAddress = action.MacAddress,
                Image = null,
                CameraName = action.CameraName
            });
            return current;
        }

        /// <summary>
        /// Ignores the current list and builds a new one from the restored cameras, each marked
        /// Restored with no image.
        /// </summary>
        private List<Video> RestoreImageList(CameraListRestoredAction action)
        {
            return action.RestoredVideo.Select(h => new Video
            {
                MacAddress = h.MacAddress,
                Image = null,
                State = FetchState.Restored,
                CameraName = h.CameraName
            }).ToList();
        }

        /// <summary>
        /// Returns a new list where every entry whose MacAddress equals mac becomes target. If none
        /// match, the result is an unchanged copy, so an update for an unknown camera adds nothing.
        /// </summary>
        private List<Video> ReplaceVideo(List<Video> current, string mac, Video target)
        {
            return current.Select(v => v.MacAddress == mac ? target : v).ToList();
        }

        // 取得中の状態に更新する
        private List<Video> UpdateToFetching(List<Video> current, IImageReceivedAction action)
        {
            // The previous image and name are carried over while the state becomes Fetching. If
            // the MAC is not in the list, both Find calls give null.
            Video nextVideo = new Video
            {
                MacAddress = action.MacAddress,
                Image = current.Find(c => c.MacAddress == action.MacAddress)?.Image,
                State = FetchState.Fetching,
                CameraName = current.Find(c => c.MacAddress == action.MacAddress)?.CameraName
            };

            return ReplaceVideo(current, action.MacAddress, nextVideo);
        }

        // 映像を更新する
        private List<Video> UpdateVideo(List<Video> current, ImageFetchedAction action)
        {
            // 現在リストの中から、対象のMACアドレスのやつを見つける
            // 見つけたやつのMACアドレスを参照して、Imageを更新する

            Video nextVideo = new Video
            {
                MacAddress = action.MacAddress,
                Image = action.Image,
                State = FetchState.Fetched,
                CameraName = current.Find(c => c.MacAddress == action.MacAddress)?.CameraName
            };
            // Only CameraName comes from the old entry; the image comes from the action and State
            // becomes Fetched.
            return ReplaceVideo(current, action.MacAddress, nextVideo);
        }


        // 切断済みの状態に更新する
        private List<Video> UpdateToUnconnected(List<Video> current, CameraDisconnectedAction action)
        {
            Video nextVideo = new Video
            {
                MacAddress = action.MacAddress,
                Image = null,
                State = FetchState.Unconnected,
                CameraName = current.Find(c => c.MacAddress == action.MacAddress)?.CameraName
            };

            return ReplaceVideo(current, action.MacAddress, nextVideo);
        }

        // 接続中の状態に更新する
        private List<Video> UpdateToReconnecting(List<Video> current, ReconnectClickedAction action)
        {
            Video nextVideo = new Video
            {
                MacAddress = action.MacAddress,
                Image = null,
                State = FetchState.Connecting,
                CameraName = current.Find(c => c.MacAddress == action.MacAddress)?.CameraName
            };

            return ReplaceVideo(current, action.MacAddress, nextVideo);
        }

        // リスト全体を接続中の状態に更新する、リフレッシュ・再描画用
        private List<Video> UpdateToReconnectingFromList(List<Video> current)
        {
            // Mutates the existing Video objects and returns the same list instance, unlike the
            // per-camera helpers, which build a new list. Names and MACs stay; only image and
            // state reset.
            current.ForEach(c => {
                c.Image = null;
                c.State = FetchState.Connecting;
            });
            return current;
        }

        // 取得する前の状態に更新する
        private List<Video> UpdateToStandby(List<Video> current, FetchStateConfirmedAction action)
        {
            // State is taken from the action rather than fixed, and the image is cleared.
            Video nextVideo = new Video
            {
                MacAddress = action.MacAddress,
                Image = null,
                State = action.State,
                CameraName = current.Find(c => c.MacAddress == action.MacAddress)?.CameraName
            };

            return ReplaceVideo(current, action.MacAddress, nextVideo);
        }


        // Removedイベントのところ
        private List<Video> ShrinkImageList(List<Video> current, string macAddress)
        {
            // Drops every entry with this MAC, duplicates included; an unknown MAC yields an
            // unchanged copy.
            return current.Where(v => v.MacAddress != macAddress).ToList();
        }

        // Message状態を更新するやつ
        private DetectChanged<Message> ReduceMessage(DetectChanged<Message> current, IAction action)
        {
            // Ignores the action, so this reducer never alters the message.
            return current.Unchanged();
        }
    }
}
