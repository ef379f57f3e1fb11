/*
 * Wraps one reflected property in a getter and a setter, each compiled once from expression trees,
 * so repeated reads and writes run as delegates instead of going through reflection. Both
 * delegates take the target as object and cast it to the declaring type.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// プロパティの取得・設定をコンパイル済みのデリゲートで行うアクセサ
    /// </summary>
    public class PropertyAccessor
    {
        private readonly Func<object, object> _getter;

        private readonly Action<object, object> _setter;

        /// <summary>
        /// プロパティのアクセサを作成する
        /// </summary>
        /// <param name="propertyInfo">プロパティ</param>
        public PropertyAccessor(PropertyInfo propertyInfo)
        {
            var target = Expression.Parameter(typeof(object), "target");
            var value = Expression.Parameter(typeof(object), "value");
            // Shared by both lambdas, so a target of the wrong type fails its cast when a delegate
            // is invoked, not here.
            var property = Expression.Property(Expression.Convert(target, propertyInfo.DeclaringType), propertyInfo);

            _getter = Expression.Lambda<Func<object, object>>(Expression.Convert(property, typeof(object)), target).Compile();
            // The getter boxes value types through the object conversion, and the setter unboxes
            // the value, so a null value for a value-type property throws. Expression.Assign needs
            // a writable property, so constructing an accessor for a get-only property throws
            // here.
            _setter = Expression.Lambda<Action<object, object>>(Expression.Assign(property, Expression.Convert(value, propertyInfo.PropertyType)), target, value).Compile();
        }

        /// <summary>
        /// プロパティの値を取得する
        /// </summary>
        /// <param name="target">対象</param>
        /// <returns>値</returns>
        public object GetValue(object target)
        {
            return _getter(target);
        }

        /// <summary>
        /// プロパティに値を設定する
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="value">値</param>
        public void SetValue(object target, object value)
        {
            _setter(target, value);
        }
    }
}
