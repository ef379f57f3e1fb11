using System.Windows;

namespace MultiCameraController.ViewModels;

/// <summary>
/// カメラ画像がマウスでクリックされた時の座標を格納するクラス
/// </summary>
public class ClickedPosition
{
  /// <summary>
  /// IsMouseDown
  /// </summary>
  public bool IsMouseDown { get; set; }

  /// <summary>
  /// StartPosition
  /// </summary>
  public Point StartPosition { get; set; }

  /// <summary>
  /// AreaSize
  /// </summary>
  public Size AreaSize { get; set; }
}
