// Stand-in for the DryIoc library (as Prism.DryIoc uses it), written for MultiCameraController: holds only the members the program calls.
using System.Reflection;

namespace DryIoc
{
    public interface IContainer
    {
        object Resolve(Type serviceType);

        T Resolve<T>();
    }

    /// <summary>
    /// A small container: builds a class by its public constructor with the most parameters it can
    /// supply, makes a singleton once, hands back an instance as given, and builds a concrete class that
    /// nobody registered by its constructor too.
    /// </summary>
    internal sealed class Container : IContainer
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();
        private readonly HashSet<Type> _underConstruction = new HashSet<Type>();

        public void Register(Type serviceType, Type implementationType, bool isSingleton)
        {
            lock (_lock)
            {
                _registrations[serviceType] = new Registration { ImplementationType = implementationType, IsSingleton = isSingleton };
            }
        }

        public void RegisterInstance(Type serviceType, object instance)
        {
            lock (_lock)
            {
                _registrations[serviceType] = new Registration { ImplementationType = instance?.GetType() ?? serviceType, Instance = instance, HasInstance = true };
            }
        }

        public void RegisterFactory(Type serviceType, Func<object> factory)
        {
            lock (_lock)
            {
                _registrations[serviceType] = new Registration { ImplementationType = serviceType, Factory = factory, IsSingleton = true };
            }
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type serviceType)
        {
            lock (_lock)
            {
                if (_registrations.TryGetValue(serviceType, out var registration))
                {
                    if (registration.HasInstance)
                    {
                        return registration.Instance;
                    }

                    var created = registration.Factory != null ? registration.Factory() : Create(registration.ImplementationType);
                    if (registration.IsSingleton)
                    {
                        registration.Instance = created;
                        registration.HasInstance = true;
                    }

                    return created;
                }

                if (IsConstructible(serviceType))
                {
                    return Create(serviceType);
                }

                // This stub throws InvalidOperationException here and in Create, including for a
                // circular dependency, where DryIoc throws its own ContainerException.
                throw new InvalidOperationException($"Unable to resolve {serviceType.FullName}: it is not registered and is not a concrete class.");
            }
        }

        private object Create(Type type)
        {
            if (!_underConstruction.Add(type))
            {
                throw new InvalidOperationException($"Unable to resolve {type.FullName}: its constructor needs itself (circular dependency).");
            }

            try
            {
                var constructor = type.GetConstructors()
                    .OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault(c => c.GetParameters().All(CanSupply))
                    ?? throw new InvalidOperationException($"Unable to resolve {type.FullName}: no public constructor whose parameters can all be supplied.");

                var arguments = constructor.GetParameters()
                    .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                    .ToArray();
                return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            finally
            {
                _underConstruction.Remove(type);
            }
        }

        private bool CanSupply(ParameterInfo parameter)
        {
            return CanResolve(parameter.ParameterType) || parameter.HasDefaultValue;
        }

        private bool CanResolve(Type type)
        {
            return _registrations.ContainsKey(type) || IsConstructible(type);
        }

        private static bool IsConstructible(Type type)
        {
            return type.IsClass
                && !type.IsAbstract
                && !type.ContainsGenericParameters
                && type != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructors().Length > 0;
        }

        private sealed class Registration
        {
            public Type ImplementationType { get; init; }

            public bool IsSingleton { get; init; }

            public Func<object> Factory { get; init; }

            public object Instance { get; set; }

            public bool HasInstance { get; set; }
        }
    }
}
