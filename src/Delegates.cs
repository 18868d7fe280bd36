namespace SYTAREX.UI
{
    /// <summary>
    /// Raised with the control that changed, e.g. Popover's BeforePopoverOpen or FilterBuilder's Changed.
    /// </summary>
    public delegate void SimpleEventHandler(object sender);

    /// <summary>
    /// Raised with no arguments, e.g. FilterFieldList's Cleared.
    /// </summary>
    public delegate void BasicEventHandler();
}
