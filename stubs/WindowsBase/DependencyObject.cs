// Stand-in for WPF's WindowsBase (tests only, see WindowsBase.csproj): the dependency property store that the
// program's patch rectangle control (RectangleControl, a Canvas) keeps its centre, size and numbers in.
namespace System.Windows
{
    public class DependencyObject
    {
        private readonly Collections.Generic.Dictionary<DependencyProperty, object?> _values = new Collections.Generic.Dictionary<DependencyProperty, object?>();

        public object? GetValue(DependencyProperty dp) => _values.TryGetValue(dp, out var value) ? value : dp.DefaultValue;

        public void SetValue(DependencyProperty dp, object? value) => _values[dp] = value;
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(object? defaultValue) => DefaultValue = defaultValue;

        internal object? DefaultValue { get; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(typeMetadata?.DefaultValue);
        }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object? defaultValue) => DefaultValue = defaultValue;

        public object? DefaultValue { get; }
    }
}
