using System.IO;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.Reducers;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController
{
    /// <summary>
    /// ストアを組み立てるクラス(リデューサ、初期状態、ミドルウェアの順序)
    /// App が登録し、テストも同じ組み立てを使う
    /// </summary>
    public class StoreFactory
    {
        private readonly ICameraProtocolFactory _cameraProtocolFactory;

        /// <summary>
        /// ミドルウェアが使うサービスを受け取る
        /// </summary>
        /// <param name="cameraProtocolFactory">カメラのプロトコル</param>
        public StoreFactory(ICameraProtocolFactory cameraProtocolFactory)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        /// <summary>
        /// アプリケーションのストアを作成する
        /// </summary>
        /// <returns>ストア</returns>
        public IStore<State> CreateStore()
        {
            return new Store<State>(RootReducer.Instance.ReduceState, new State());
        }

        /// <summary>
        /// カラーマッチング画面のストアを作成する
        /// </summary>
        /// <param name="store">カメラ一覧を持つアプリケーションのストア</param>
        /// <returns>ストア</returns>
        public IStore<ColorMatchingState> CreateColorMatchingStore(IStore<State> store)
        {
            var colorMatchingStore = new Store<ColorMatchingState>(
                ColorMatchingReducer.Reduce,
                new ColorMatchingState(),
                new ColorMatchingMiddleware(_cameraProtocolFactory, store).ExecuteCommand,
                new LutMiddleware().ExecuteCommand);
            colorMatchingStore.Dispatch(new LogDirectoryFetchedAction
            {
                LogDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MultiCameraController", "ColorMatching"),
            });
            return colorMatchingStore;
        }
    }
}
