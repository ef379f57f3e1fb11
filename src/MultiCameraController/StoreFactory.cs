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
        private readonly IExecuteProcess _executeProcess;

        public StoreFactory(ICameraProtocolFactory cameraProtocolFactory, IExecuteProcess executeProcess)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
            _executeProcess = executeProcess;
        }

        /// <summary>
        /// アプリケーションのストアを作成する
        /// </summary>
        /// <returns>ストア</returns>
        public IStore<State> CreateStore()
        {
            var cameraMiddleware = new CameraMiddleware(_cameraProtocolFactory);

            return new Store<State>(RootReducer.Instance.ReduceState, new State(),
                cameraMiddleware.Middleware,
                cameraMiddleware.ManageConnect,
                cameraMiddleware.ExecuteCommand,
                new InformationMiddleware(_cameraProtocolFactory).FetchInformation,
                new GeneralMiddleware(_executeProcess).OpenSettingPageLinkMiddleware,
                // InformationMiddleware が次へ送る Preset/TraceThumbnailIdUpdateAction を受けるため、サムネイルは情報の後に置く
                // VideoMiddleware が次へ送る CameraDisconnectedAction で MetaDataMiddleware がストリームを止めるため、映像の後にメタデータを置く
                // FrameRateMiddleware は MainWindowLoadedAction を次へ渡さないため、最後に置く
                new VideoMiddleware(_cameraProtocolFactory).FetchImage,
                new ThumbnailMiddleware(_cameraProtocolFactory).FetchThumbnail,
                new MetaDataMiddleware(_cameraProtocolFactory).FetchMetaData,
                FrameRateMiddleware.CountFrameRate);
        }
    }
}
