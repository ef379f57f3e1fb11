/*
 * Carries the context and the optional reply callback of an interaction request. The one-argument
 * constructor leaves Callback null, so handlers must check it before invoking it.
 */
namespace MultiCameraController.Interactions;

public class InteractionRequestEventArgs : EventArgs
{
    public IContext Context { get; private set; }
    public Action<IConfirmContext> Callback { get; private set; }

    public InteractionRequestEventArgs(IContext context, Action<IConfirmContext> callback)
    {
        Context = context;
        Callback = callback;
    }

    public InteractionRequestEventArgs(IContext context)
    {
        Context = context;
    }
}
