/*
 * Extension form of the PropertyAccessor constructor. Each call compiles a fresh getter and
 * setter, so code that touches the same property repeatedly benefits from keeping the returned
 * accessor instead of calling ToAccessor again.
 */
using System.Reflection;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// PropertyInfoの拡張メソッド
    /// </summary>
    public static class PropertyInfoExtensions
    {
        /// <summary>
        /// プロパティの取得・設定をデリゲートで行うアクセサを作成する
        /// </summary>
        /// <param name="propertyInfo">プロパティ</param>
        /// <returns>アクセサ</returns>
        public static PropertyAccessor ToAccessor(this PropertyInfo propertyInfo)
        {
            return new PropertyAccessor(propertyInfo);
        }
    }
}
