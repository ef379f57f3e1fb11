namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// コントロール設定ウインドウのイベント。
    /// </summary>
    public class ControlSettingWindowEvent
    {
    }

    /// <summary>
    /// コントロール設定ウインドウExportクリックされたイベント。
    /// </summary>
    public class ControlSettingWindowExportClickedEvent
    {
    }

    /// <summary>
    /// コントロール設定ウインドウImportクリックされたイベント。
    /// </summary>
    public class ControlSettingWindowImportClickedEvent
    {
    }


    /// <summary>
    /// タブクリックされたイベント。
    /// </summary>
    public class ControlSettingWindowTabClickedEvent
    {
    }

}
