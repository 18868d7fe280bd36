namespace SYTAREX.UI.Services
{
    /// <summary>
    /// A component whose texts can be replaced by their translations.
    /// </summary>
    public interface ILocalize
    {
        void Localize(sytarexLocalization Service);
    }
}
