namespace SYTAREX.UI.Graphite
{
    /// <summary>
    /// How GroupBox paints its frame and caption.
    /// </summary>
    public enum GroupBoxStyles
    {
        Classic,
        UnderlineCaption,
        Office2007,
        Plastic,
        Toolbar,
        Aperature
    }
}
