using System.Windows.Input;

namespace MultiCameraController.Interactions;

/// <summary>
/// The key and the modifiers held at that moment, sent as a command parameter.
/// </summary>
public class KeyInfo
{
    public Key Key { get; set; }
    public ModifierKeys ModifierKeys { get; set; }
}
