// Stands in for FFImageLoading.Forms.ImageSourceConverter: turns "resource://Name[?assembly=A]" into an embedded-resource image source, other text as Xamarin.Forms does.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Resource text becomes a StreamImageSource that opens the embedded resource each time it is
    /// read. FFImageLoading gives an EmbeddedResourceImageSource for it instead. A named assembly
    /// that fails to load throws, and a resource found nowhere gives a null stream.
    /// </summary>
    public class ImageSourceConverter : TypeConverter
    {
        private const string ResourceScheme = "resource://";

        public override object ConvertFromInvariantString(string value)
        {
            if (value == null || !value.StartsWith(ResourceScheme, StringComparison.OrdinalIgnoreCase))
            {
                return new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString(value);
            }

            string name = value.Substring(ResourceScheme.Length);
            string assemblyName = null;
            int query = name.IndexOf('?');
            if (query >= 0)
            {
                const string assemblyKey = "assembly=";
                int key = name.IndexOf(assemblyKey, query, StringComparison.OrdinalIgnoreCase);
                if (key >= 0)
                {
                    assemblyName = name.Substring(key + assemblyKey.Length).Split('&')[0];
                }
                name = name.Substring(0, query);
            }
            return ImageSource.FromStream(() => OpenResource(name, assemblyName));
        }

        /// <summary>
        /// Without an assembly name, the first loaded assembly that holds the resource is used.
        /// </summary>
        private static Stream OpenResource(string name, string assemblyName)
        {
            Assembly assembly = assemblyName != null
                ? Assembly.Load(assemblyName)
                : AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceNames().Contains(name));
            return assembly?.GetManifestResourceStream(name);
        }
    }
}
