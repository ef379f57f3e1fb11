// Stand-in for the Redux.NET library (not served by any registry here), written for MultiCameraController
// from its callers: actions, dispatchers, middlewares, reducers and an observable store.
namespace Redux
{
    /// <summary>ストアに送るアクションの印</summary>
    public interface IAction
    {
    }

    /// <summary>アクションを次へ渡す関数</summary>
    public delegate IAction Dispatcher(IAction action);

    /// <summary>ストアを受け取り、次のディスパッチャを包むミドルウェア</summary>
    public delegate Func<Dispatcher, Dispatcher> Middleware<TState>(IStore<TState> store);

    /// <summary>前の状態とアクションから次の状態を作るリデューサ</summary>
    public delegate TState Reducer<TState>(TState previousState, IAction action);

    /// <summary>状態を保持し、アクションを受け付けるストア</summary>
    public interface IStore<TState> : IObservable<TState>
    {
        IAction Dispatch(IAction action);

        TState GetState();

        event Action StateChanged;
    }

    /// <summary>
    /// アクションをミドルウェアに順に通し、最後にリデューサで状態を更新して購読者に知らせるストア
    /// </summary>
    public class Store<TState> : IStore<TState>
    {
        private readonly object _syncRoot = new object();
        private readonly Dispatcher _dispatcher;
        private readonly Reducer<TState> _reducer;
        private TState _lastState;
        private event Action<TState>? _observers;

        /// <summary>このスレッドで通知中の状態のうち、まだ知らせていないもの</summary>
        private readonly ThreadLocal<Queue<TState>?> _pending = new ThreadLocal<Queue<TState>?>();

        public event Action? StateChanged;

        public Store(Reducer<TState> reducer, TState initialState, params Middleware<TState>[] middlewares)
        {
            _reducer = reducer;
            _lastState = initialState;
            Dispatcher dispatcher = InnerDispatch;
            foreach (var middleware in middlewares.Reverse())
            {
                dispatcher = middleware(this)(dispatcher);
            }
            _dispatcher = dispatcher;
        }

        public IAction Dispatch(IAction action) => _dispatcher(action);

        public TState GetState() => _lastState;

        public IDisposable Subscribe(IObserver<TState> observer)
        {
            Action<TState> onNext = observer.OnNext;
            _observers += onNext;
            observer.OnNext(_lastState);
            return new Unsubscriber(() => _observers -= onNext);
        }

        private IAction InnerDispatch(IAction action)
        {
            TState state;
            lock (_syncRoot)
            {
                state = _lastState = _reducer(_lastState, action);
            }

            // 購読者の中からのディスパッチ: 今の通知を全員に終えてから、順に知らせる(古い状態が後から届かないように)
            if (_pending.Value is { } pending)
            {
                pending.Enqueue(state);
                return action;
            }

            pending = _pending.Value = new Queue<TState>();
            try
            {
                pending.Enqueue(state);
                while (pending.TryDequeue(out var next))
                {
                    StateChanged?.Invoke();
                    _observers?.Invoke(next);
                }
            }
            finally
            {
                _pending.Value = null;
            }
            return action;
        }

        private sealed class Unsubscriber : IDisposable
        {
            private Action? _dispose;

            public Unsubscriber(Action dispose) => _dispose = dispose;

            public void Dispose()
            {
                _dispose?.Invoke();
                _dispose = null;
            }
        }
    }
}
