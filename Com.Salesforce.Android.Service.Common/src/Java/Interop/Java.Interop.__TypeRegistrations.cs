using System;
using Android.Runtime;

namespace Java.Interop {

	/// <summary>
	/// Registers mappings from Java type names to .NET type names for assemblies which are part of the Android
	/// application.
	/// </summary>
	internal class __TypeRegistrations {
		public static void RegisterPackages ()
		{
			// Both arrays are empty, so this assembly adds no package-to-type mappings.
			TypeManager.RegisterPackages (
					new string[]{},
					new Converter<string, Type>[]{
					}
			);
		}

		static Type? Lookup (string[] mappings, string javaType)
		{
			var className   = TypeManager.LookupTypeMapping (mappings, javaType);
			// Null when javaType has no entry in mappings. Type.GetType can also return null if
			// the name resolves to no loaded type.
			if (className is null) {
				return null;
			}
			return Type.GetType (className);
		}
	} /* class __TypeRegistrations */
} /* namespace Java.Interop */
