namespace SylaTra.Localization.Interfaces
{
    /// <summary>
    /// Gives the app's texts by key. The owner (T, an object, or a resource and group name)
    /// names where the key belongs; args fill the text's placeholders.
    /// </summary>
    public interface ITextProvider
    {
        string GetText<T>(string key, params object[] args);

        string GetText(object owner, string key, params object[] args);

        string GetText(string resource, string group, string key);

        string GetText(string key);
    }
}
