namespace MultiCameraController.Interactions
{
    /// <summary>
    /// インタラクションの確認結果
    /// </summary>
    public interface IConfirmContext
    {
    }
}
