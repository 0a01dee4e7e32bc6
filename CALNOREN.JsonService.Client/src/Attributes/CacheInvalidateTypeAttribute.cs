using System;

namespace CALNOREN.JsonService.Client.Attributes
{
    /// <summary>
    /// This attribute defines the types caused the caching to be invalidated when API methods updating this type are called.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class CacheInvalidateTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes the attribute using the specified type.
        /// </summary>
        /// <param name="type">A type to be passed to the cache invalidator.</param>
        public CacheInvalidateTypeAttribute(Type type)
        {
            // The type is stored without a null check. A class may carry several of these
            // attributes, each naming one type, and derived classes inherit them.
            Type = type;
        }
        /// <summary>
        /// The type to be passed to the cache invalidator.
        /// </summary>
        public Type Type { get; set; }
    }
}
