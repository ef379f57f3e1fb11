using System.Windows;

namespace MultiCameraController.ViewModels;

/// <summary>
/// カメラ画像のCanvas要素がマウスでクリックされた時の座標を格納するクラス
/// </summary>
public class ClickedCanvasPosition
{
  /// <summary>
  /// Vector
  /// </summary>
  public Vector? Vector { get; set; }

  /// <summary>
  /// CanvasName
  /// </summary>
  public string CanvasName { get; set; } = null!;
}
