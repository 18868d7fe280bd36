using System.Collections.Generic;

namespace SYTAREX.UI.Services
{
    /// <summary>
    /// Translates texts through a dictionary; a text without a translation stays as it is.
    /// </summary>
    public class sytarexLocalization
    {
        private readonly IDictionary<string, string> _translations;

        public sytarexLocalization(IDictionary<string, string> Translations)
        {
            _translations = Translations;
        }

        public string GetLocalizedString(string text)
        {
            string translated;
            return text != null && _translations.TryGetValue(text, out translated) ? translated : text;
        }
    }
}
