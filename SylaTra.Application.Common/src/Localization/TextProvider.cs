/*
 * Answers every ITextProvider lookup from the key alone: the owner type, owner object, resource
 * and group are ignored, and arguments are appended to the key rather than placed into it.
 */
using System.Linq;
using SylaTra.Localization.Interfaces;

namespace SylaTra.Localization
{
    /// <summary>
    /// Holds no texts: every text is its key, followed by each argument after a space.
    /// </summary>
    public class TextProvider : ITextProvider
    {
        public string GetText<T>(string key, params object[] args)
        {
            return Compose(key, args);
        }

        public string GetText(object owner, string key, params object[] args)
        {
            return Compose(key, args);
        }

        public string GetText(string resource, string group, string key)
        {
            return Compose(key, null);
        }

        public string GetText(string key)
        {
            return Compose(key, null);
        }

        private static string Compose(string key, object[] args)
        {
            // For example, key "Total" with args (5, "x") gives "Total 5 x"; null or no args give
            // the key alone, and a null argument adds only a space.
            return key + string.Concat((args ?? new object[0]).Select(a => " " + a));
        }
    }
}
