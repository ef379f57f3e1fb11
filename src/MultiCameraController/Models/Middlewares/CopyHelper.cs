using System.Text.Json;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// オブジェクトの複製を行うクラス
    /// </summary>
    public static class CopyHelper
    {
        /// <summary>
        /// 参照を共有しない複製を作成する
        /// </summary>
        /// <typeparam name="T">複製する型</typeparam>
        /// <param name="source">複製元</param>
        /// <returns>複製</returns>
        public static T DeepCopy<T>(T source)
        {
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(source))!;
        }
    }
}
