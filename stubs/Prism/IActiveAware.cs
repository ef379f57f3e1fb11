// Stand-in for the Prism library, written for MultiCameraController: holds only the members the program calls.
namespace Prism
{
    /// <summary>
    /// An object that can be marked active, such as a command that is running.
    /// </summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
