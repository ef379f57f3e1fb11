/*
 * Redux action that carries the chosen import file path. The path defaults to an empty string,
 * never null.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// インポートするファイルの選択
    /// </summary>
    public class ImportFileSelectedAction : IAction
    {
        public string SelectedFilePath { get; set; } = string.Empty;
    }
}
