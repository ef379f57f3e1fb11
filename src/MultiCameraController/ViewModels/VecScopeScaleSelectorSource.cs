using MultiCameraController.Models.States;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// ベクトルスコープ倍率のコンボボックスの項目
    /// </summary>
    public class VecScopeScaleSelectorSource
    {
        /// <summary>
        /// 表示名
        /// </summary>
        public string VecScopeScaleName { get; set; }

        /// <summary>
        /// ベクトルスコープ倍率
        /// </summary>
        public VecScopeScale VecScopeScale { get; set; }
    }
}
