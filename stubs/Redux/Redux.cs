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
    /// 購読者はそれぞれ状態を作られた順に受け取る。通知中の購読者に届いた状態はその通知が終わってから渡し、ほかの購読者は待たせない
    /// </summary>
    public class Store<TState> : IStore<TState>
    {
        private readonly object _syncRoot = new object();
        private readonly Dispatcher _dispatcher;
        private readonly Reducer<TState> _reducer;
        private TState _lastState;

        /// <summary>購読者(IObserver と StateChanged のハンドラ)ごとの届け先</summary>
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public event Action? StateChanged
        {
            add
            {
                if (value != null)
                {
                    Add(new Subscription(value, _ => value()), false);
                }
            }
            remove
            {
                lock (_syncRoot)
                {
                    var index = _subscriptions.FindLastIndex(s => Equals(s.Key, value));
                    if (index >= 0)
                    {
                        _subscriptions[index].Close();
                        _subscriptions.RemoveAt(index);
                    }
                }
            }
        }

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
            var subscription = new Subscription(observer, observer.OnNext);
            Add(subscription, true);
            return new Unsubscriber(() =>
            {
                lock (_syncRoot)
                {
                    _subscriptions.Remove(subscription);
                }
                subscription.Close();
            });
        }

        private void Add(Subscription subscription, bool withCurrentState)
        {
            lock (_syncRoot)
            {
                _subscriptions.Add(subscription);
                if (withCurrentState)
                {
                    subscription.Post(_lastState);
                }
            }
            subscription.Deliver();
        }

        private IAction InnerDispatch(IAction action)
        {
            Subscription[] subscriptions;
            lock (_syncRoot)
            {
                var state = _lastState = _reducer(_lastState, action);
                subscriptions = _subscriptions.ToArray();
                foreach (var subscription in subscriptions)
                {
                    subscription.Post(state);
                }
            }

            // Each subscriber gets states through its own queue in this stub. A state posted while
            // that subscriber's handler is still running, such as one from a Dispatch made inside
            // the handler, reaches it only after the handler returns, and other subscribers are
            // not held up. Redux.NET raises the change synchronously inside Dispatch, so a nested
            // dispatch there notifies before the outer handler finishes.
            foreach (var subscription in subscriptions)
            {
                subscription.Deliver();
            }
            return action;
        }

        /// <summary>
        /// 一人の購読者への届け先: 届いた状態を順に渡す。渡している間(入れ子の通知やモーダルの画面)に届いた状態は、それが終わってから渡す
        /// </summary>
        private sealed class Subscription
        {
            private readonly Queue<TState> _queue = new Queue<TState>();
            private readonly Action<TState> _onNext;
            private bool _isDelivering;
            private bool _isClosed;

            public Subscription(object key, Action<TState> onNext)
            {
                Key = key;
                _onNext = onNext;
            }

            public object Key { get; }

            public void Post(TState state)
            {
                lock (_queue)
                {
                    _queue.Enqueue(state);
                }
            }

            public void Close()
            {
                lock (_queue)
                {
                    _isClosed = true;
                    _queue.Clear();
                }
            }

            public void Deliver()
            {
                while (true)
                {
                    TState next;
                    lock (_queue)
                    {
                        if (_isDelivering || _isClosed || !_queue.TryDequeue(out next!))
                        {
                            return;
                        }
                        _isDelivering = true;
                    }
                    try
                    {
                        _onNext(next);
                    }
                    finally
                    {
                        lock (_queue)
                        {
                            _isDelivering = false;
                        }
                    }
                }
            }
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
