namespace MultiCameraController.Interactions
{
    /// <summary>
    /// インタラクションの要求内容
    /// </summary>
    public interface IContext
    {
    }
}
