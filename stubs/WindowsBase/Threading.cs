// Stand-in for WPF's WindowsBase (tests only, see WindowsBase.csproj): DispatcherTimer with the members that the
// program's FrameRateRecorder uses. The tests run no dispatcher loop, so Tick is raised from a thread-pool timer.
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
