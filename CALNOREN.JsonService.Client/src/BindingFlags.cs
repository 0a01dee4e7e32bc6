using System;

namespace CALNOREN.JsonService.Client
{
    /// <summary>
    /// This mirrors System.Reflection.BindingFlags using the same numeric values for the members it
    /// keeps. It is defined inside this namespace, so code here that writes BindingFlags uses this
    /// enum and not the system one, and values must match if they are ever cast between the two.
    /// </summary>
    [Flags]
    internal enum BindingFlags
    {
        None = 0,
        /// <summary>
        /// Specifies that instance members are to be included in the search.
        /// </summary>
        Instance = 1,
        /// <summary>
        /// Specifies that public members are to be included in the search.
        /// </summary>
        Public = 2,
        /// <summary>
        /// Specifies that static members are to be included in the search.
        /// </summary>
        Static = 4,
        /// <summary>
        /// Specifies that static public members found in base classes are to be included
        /// in the search. Static members include fields, methods, events, and properties.
        /// Nested types are not returned.
        /// </summary>
        FlattenHierarchy = 8,
        // Summary:
        //     Specifies that System.Reflection.PropertyInfo.SetValue(System.Object,System.Object,System.Object[])
        //     should attempt any available System.Type.InvokeMember(System.String,System.Reflection.BindingFlags,System.Reflection.Binder,System.Object,System.Object[],System.Reflection.ParameterModifier[],System.Globalization.CultureInfo,System.String[])
        //     coercion when the types are not an exact match. This may not be respected
        //     by all implementations of System.Reflection.Binder.SelectProperty(System.Reflection.BindingFlags,System.Reflection.PropertyInfo[],System.Type,System.Type[],System.Reflection.ParameterModifier[]).
        SetProperty = 8192,
    }
}
