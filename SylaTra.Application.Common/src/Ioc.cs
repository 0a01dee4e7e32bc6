using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TinyIoC;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// The app's service locator over the TinyIoC container. The start registers the services
    /// and hands over the assemblies that hold the view models.
    /// </summary>
    public static class Ioc
    {
        private static readonly List<Assembly> _viewModelAssemblies = new List<Assembly>();

        public static void Register<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : class, TInterface
        {
            TinyIoCContainer.Current.Register<TInterface, TImplementation>();
        }

        public static void Register<T>(T instance) where T : class
        {
            TinyIoCContainer.Current.Register(instance);
        }

        public static void AddViewModelAssembly(Assembly assembly)
        {
            _viewModelAssemblies.Add(assembly);
        }

        public static T Resolve<T>() where T : class
        {
            return TinyIoCContainer.Current.Resolve<T>();
        }

        public static bool TryResolve<T>(out T instance) where T : class
        {
            return TinyIoCContainer.Current.TryResolve(out instance);
        }

        /// <summary>
        /// With arguments, the constructor taking them in that order is used; without, the
        /// container builds the type and injects registered services.
        /// </summary>
        public static T Construct<T>(params object[] args)
        {
            if (args != null && args.Length > 0)
                return (T)Activator.CreateInstance(typeof(T), args);

            return (T)TinyIoCContainer.Current.Resolve(typeof(T));
        }

        /// <summary>
        /// Maps a page type to its view model by name (XPage to XViewModel) in the view-model
        /// assemblies, and builds it. Returns null when no such view model exists.
        /// </summary>
        public static object ResolveViewModel(Type pageType)
        {
            string name = pageType.Name.EndsWith("Page") ? pageType.Name.Substring(0, pageType.Name.Length - 4) : pageType.Name;
            Type viewModelType = _viewModelAssemblies
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name + "ViewModel" && !t.IsAbstract);

            return viewModelType == null ? null : TinyIoCContainer.Current.Resolve(viewModelType);
        }
    }
}
