/*
 * Raises an event carrying a context and a reply callback; with no subscriber, nothing happens.
 */
namespace MultiCameraController.Interactions;

public class InteractionRequest
{
    public event EventHandler Raised;

    public void Raise(IContext context, Action<IConfirmContext> callback)
    {
        Raised?.Invoke(this, new InteractionRequestEventArgs(context, callback));
    }
}
