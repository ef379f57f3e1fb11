namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// AIの判定結果のラベル
    /// </summary>
    public enum PredictionLabel
    {
    }
}
