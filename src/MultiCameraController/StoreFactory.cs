/*
 * Builds the three Redux stores the program uses, each with its reducer, a new initial state and
 * its middleware chain. The constructor only keeps the shared services, and every Create call
 * makes new middleware instances from them, so two calls give two independent stores. The
 * middleware arguments form the dispatch pipeline in the order they are written, which is why
 * their order matters. The color matching store is given the application store, and its log
 * directory is dispatched before the store is returned.
 */
using System.IO;
using CameraDiscoveryCore;
using CameraDiscoveryCore.Models.States;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.Reducers;
using MultiCameraController.Models.States;
using Prism.Ioc;
using Redux;

namespace MultiCameraController
{
    /// <summary>
    /// ストアを組み立てるクラス(リデューサ、初期状態、ミドルウェアの順序)
    /// App が登録し、テストも同じ組み立てを使う
    /// </summary>
    public class StoreFactory
    {
        /// <summary>
        /// PrismのContainerRegistry
        /// </summary>
        private readonly IContainerRegistry _containerRegistry;

        /// <summary>
        /// ファイルIOサービス
        /// </summary>
        private readonly IFileIO _fileIO;

        /// <summary>
        /// カメラプロトコルファクトリ
        /// </summary>
        private readonly ICameraProtocolFactory _cameraProtocolFactory;

        /// <summary>
        /// 外部プロセスの起動
        /// </summary>
        private readonly IExecuteProcess _executeProcess;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="containerRegistry">PrismのContainerRegistry</param>
        /// <param name="fileIO">ファイルIOサービス</param>
        /// <param name="cameraProtocolFactory">カメラプロトコルファクトリ</param>
        /// <param name="executeProcess">外部プロセスの起動</param>
        public StoreFactory(IContainerRegistry containerRegistry, IFileIO fileIO, ICameraProtocolFactory cameraProtocolFactory, IExecuteProcess executeProcess)
        {
            // The services are kept as given and reused by every store this factory builds.
            _containerRegistry = containerRegistry;
            _fileIO = fileIO;
            _cameraProtocolFactory = cameraProtocolFactory;
            _executeProcess = executeProcess;
        }

        /// <summary>
        /// アプリケーションのストアを作成する
        /// </summary>
        /// <returns>ストア</returns>
        public IStore<State> CreateStore()
        {
            // One CameraMiddleware instance supplies three pipeline entries, so Middleware,
            // ManageConnect and ExecuteCommand run on the same object and share any state it
            // holds.
            var cameraMiddleware = new CameraMiddleware(_cameraProtocolFactory);

            // The store starts from a new State and reduces with the shared RootReducer instance.
            // FrameRateMiddleware.CountFrameRate is static and comes last in the chain.
            return new Store<State>(RootReducer.Instance.ReduceState, new State(),
                new FileMiddleware(_containerRegistry, _fileIO, _cameraProtocolFactory).FileIOMiddleware,
                cameraMiddleware.Middleware,
                cameraMiddleware.ManageConnect,
                cameraMiddleware.ExecuteCommand,
                new InformationMiddleware(_cameraProtocolFactory).FetchInformation,
                new GeneralMiddleware(_executeProcess).OpenSettingPageLinkMiddleware,
                // InformationMiddleware が次へ送る Preset/TraceThumbnailIdUpdateAction を受けるため、サムネイルは情報の後に置く
                // VideoMiddleware が次へ送る CameraDisconnectedAction で MetaDataMiddleware がストリームを止めるため、映像の後にメタデータを置く
                new VideoMiddleware(_cameraProtocolFactory).FetchImage,
                new ThumbnailMiddleware(_cameraProtocolFactory).FetchThumbnail,
                new MetaDataMiddleware(_cameraProtocolFactory).FetchMetaData,
                // AutoTrackMiddleware は ThumbnailUpdatedAction を次へ渡さないため、InformationMiddleware より後に置く
                new AutoTrackMiddleware(_cameraProtocolFactory).FetchAutoTrack,
                new AutoLoopMiddleware(_cameraProtocolFactory).FetchAutoLoop,
                FrameRateMiddleware.CountFrameRate);
        }

        /// <summary>
        /// カラーマッチング画面のストアを作成する
        /// </summary>
        /// <param name="store">カメラ一覧を持つアプリケーションのストア</param>
        /// <returns>ストア</returns>
        public IStore<ColorMatchingState> CreateColorMatchingStore(IStore<State> store)
        {
            // The color matching state is kept apart from the application state. The application
            // store is passed to ColorMatchingMiddleware so that it can use the camera list held
            // there.
            var colorMatchingStore = new Store<ColorMatchingState>(
                ColorMatchingReducer.Reduce,
                new ColorMatchingState(),
                new ColorMatchingMiddleware(_cameraProtocolFactory, store).ExecuteCommand,
                new LutMiddleware().ExecuteCommand);
            // Because this is dispatched before the store is returned, the log directory is
            // already in the state when the caller first reads it. The path is the per-user local
            // application data folder joined with MultiCameraController and ColorMatching.
            colorMatchingStore.Dispatch(new LogDirectoryFetchedAction
            {
                LogDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MultiCameraController", "ColorMatching"),
            });
            return colorMatchingStore;
        }

        /// <summary>
        /// カメラ探索のストアを作成する
        /// </summary>
        /// <param name="setting">探索で問い合わせるアドレス</param>
        /// <returns>ストア</returns>
        public IStore<DiscoveryState> CreateDiscoveryStore(DiscoverySetting setting)
        {
            // The discovery setting goes only to DiscoveryMiddleware; the reducer and the initial
            // state never receive it.
            return new Store<DiscoveryState>(DiscoveryReducer.Reduce, new DiscoveryState(), new DiscoveryMiddleware(setting).Middleware);
        }
    }
}
