// Stand-in for WPF's WindowsBase (tests only, see WindowsBase.csproj): the input enums that the program's
// states and settings hold, with the members the program names and WPF's values for them.
namespace System.Windows.Input
{
    public enum Key
    {
        None = 0,
        Tab = 3,
        PageUp = 19,
        PageDown = 20,
        Home = 22,
        Left = 23,
        Up = 24,
        Right = 25,
        Down = 26,
        D0 = 34,
        D1 = 35,
        D2 = 36,
        D3 = 37,
        D4 = 38,
        D5 = 39,
        D6 = 40,
        D7 = 41,
        D8 = 42,
        D9 = 43,
        X = 67,
        Z = 69,
        NumPad1 = 75,
        NumPad2 = 76,
        NumPad3 = 77,
        NumPad4 = 78,
        NumPad5 = 79,
        NumPad6 = 80,
        NumPad7 = 81,
        NumPad8 = 82,
        NumPad9 = 83,
        F4 = 93
    }

    [Flags]
    public enum ModifierKeys
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4
    }
}
