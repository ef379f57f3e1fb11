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
        /// <summary>
        /// アプリケーションのストアを作成する
        /// </summary>
        /// <returns>ストア</returns>
        public IStore<State> CreateStore()
        {
            return new Store<State>(RootReducer.Instance.ReduceState, new State());
        }
    }
}
