// Stand-in for WPF's WindowsBase (tests only, see WindowsBase.csproj): DispatcherTimer with the members that the
// program's FrameRateRecorder uses, and the Dispatcher that the LUT settings view model posts to. The tests run no
// dispatcher loop, so Tick is raised from a thread-pool timer.
namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        private System.Threading.Timer? _timer;

        public TimeSpan Interval { get; set; }

        public event EventHandler? Tick;

        public void Start()
        {
            _timer?.Dispose();
            _timer = new System.Threading.Timer(_ => Tick?.Invoke(this, EventArgs.Empty), null, Interval, Interval);
        }
    }
}

namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        ApplicationIdle = 2,
    }

    public sealed class DispatcherOperation
    {
    }

    /// <summary>
    /// The dispatcher of a thread: with no dispatcher loop here, BeginInvoke posts to the synchronization context of
    /// the thread that got it (the tests' UI-like thread), or to the thread pool.
    /// </summary>
    public sealed class Dispatcher
    {
        [ThreadStatic]
        private static Dispatcher? _current;

        private readonly System.Threading.SynchronizationContext _context = System.Threading.SynchronizationContext.Current ?? new System.Threading.SynchronizationContext();

        public static Dispatcher CurrentDispatcher => _current ??= new Dispatcher();

        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method)
        {
            _context.Post(_ => method.DynamicInvoke(), null);
            return new DispatcherOperation();
        }
    }
}
