namespace US2BApplication
{
    /// <summary>
    /// Texts shown to the user, looked up by key. The program carries no translations, so each
    /// lookup gives its default (English) text.
    /// </summary>
    public static class PodLanguageSupport
    {
        public static string GetString(string key, string defaultText)
        {
            return defaultText;
        }
    }
}

namespace LanguageSupport
{
    // The namespace of the translations; it holds none yet.
}
