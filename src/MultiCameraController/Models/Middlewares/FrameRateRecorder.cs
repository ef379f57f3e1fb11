/*
 * Counts received frames per camera MAC. On each ten-second DispatcherTimer tick it prints every
 * camera's frames per second to the console and then zeroes the counts. One lock guards the
 * counts, so registering, incrementing, printing and resetting never interleave. Nothing is
 * printed until StartTimer has been called.
 */
using System.Windows.Threading;

namespace MultiCameraController.Models.Middlewares;

public class FrameRateRecorder
{
    public static FrameRateRecorder Instance { get; } = new();

    private readonly Dictionary<string, double> _rates;
    private readonly object                     _ratesMonitor       = new();
    /// <summary>
    /// Built with the current thread's Dispatcher, so ticks run on whichever thread first touches
    /// Instance.
    /// </summary>
    private readonly DispatcherTimer            _outputAndRefleshTimer = new() { Interval = TimeSpan.FromSeconds(10) };
    /// <summary>
    /// Time of the previous output; rates divide by the real elapsed time since then rather than
    /// assuming exactly ten seconds.
    /// </summary>
    private          DateTime                   _last;

    private FrameRateRecorder()
    {
        _rates          = new Dictionary<string, double>();
        _outputAndRefleshTimer.Tick += OutputAndReflesh;
    }

    public void StartTimer()
    {
        _last = DateTime.Now;

        _outputAndRefleshTimer.Start();
    }

    public void AddHost(string mac)
    {
        lock (_ratesMonitor)
        {
            // Adding a host that is already present resets its count to zero.
            _rates[mac] = 0;
        }
    }

    public void CountUp(string mac)
    {
        lock (_ratesMonitor)
        {
            // Throws KeyNotFoundException if the MAC was never added, because ++ reads the current
            // value first.
            _rates[mac] ++;
        }
    }

    private void OutputAndReflesh(object? sender, EventArgs e)
    {
        // Printing must come before the reset, or every rate would show zero.
        OutputRates();
        RefleshRates();
    }

    private void OutputRates()
    {
        var now  = DateTime.Now;
        var span = now - _last;
        _last = now;

        Console.WriteLine($"=== [{now}] === last + [{span}] ==========================");

        lock (_ratesMonitor)
        {
            foreach (var rate in _rates)
            {
                // For example, 300 frames counted over a 10.0-second span prints 30.
                Console.WriteLine($"[{rate.Key}]:\t{rate.Value / span.TotalSeconds}");
            }
        }
        
        Console.WriteLine(string.Empty);
    }

    private void RefleshRates()
    {
        lock (_ratesMonitor)
        {
            // Keys are copied first because assigning through the indexer while enumerating Keys
            // would invalidate the enumeration.
            foreach (var mac in _rates.Keys.ToList())
            {
                _rates[mac] = 0;
            }
        }
    }
}
