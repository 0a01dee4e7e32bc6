// A small working replacement for TinyIoC's container (TinyIoCContainer), written from the calls
// this app makes: Current, Register (type pair or instance), Resolve and TryResolve. It is not the
// TinyIoC library.
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace TinyIoC
{
    public sealed class TinyIoCContainer
    {
        private readonly ConcurrentDictionary<Type, Func<object>> _registrations = new ConcurrentDictionary<Type, Func<object>>();

        public static TinyIoCContainer Current { get; } = new TinyIoCContainer();

        /// <summary>
        /// As in TinyIoC, a type registered against an interface is a singleton, built on its
        /// first resolution.
        /// </summary>
        public void Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            var instance = new Lazy<object>(() => Construct(typeof(RegisterImplementation)));
            _registrations[typeof(RegisterType)] = () => instance.Value;
        }

        public void Register<RegisterType>(RegisterType instance) where RegisterType : class
        {
            _registrations[typeof(RegisterType)] = () => instance;
        }

        public ResolveType Resolve<ResolveType>() where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType));
        }

        /// <summary>
        /// An unregistered concrete class is built on each call; an unregistered interface or
        /// abstract class throws TinyIoCResolutionException.
        /// </summary>
        public object Resolve(Type resolveType)
        {
            if (_registrations.TryGetValue(resolveType, out var factory))
                return factory();

            if (resolveType.IsInterface || resolveType.IsAbstract)
                throw new TinyIoCResolutionException(resolveType);

            return Construct(resolveType);
        }

        public bool TryResolve<ResolveType>(out ResolveType resolvedType) where ResolveType : class
        {
            try
            {
                resolvedType = Resolve<ResolveType>();
                return true;
            }
            catch (TinyIoCResolutionException)
            {
                resolvedType = null;
                return false;
            }
        }

        /// <summary>
        /// Uses the public constructor with the most parameters that are all registered, so a
        /// view model taking a registered service gets it injected.
        /// </summary>
        private object Construct(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => _registrations.ContainsKey(p.ParameterType)));

            if (constructor == null)
                throw new TinyIoCResolutionException(type);

            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }

    public class TinyIoCResolutionException : Exception
    {
        public TinyIoCResolutionException(Type type)
            : base("Unable to resolve type: " + type.FullName)
        {
        }
    }
}
