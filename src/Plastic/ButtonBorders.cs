using System;

namespace SYTAREX.UI.Plastic
{
    /// <summary>
    /// Which outer edges of a button are drawn: a middle button of a row has none, the first its
    /// left edge (Start), the last its right edge (End), a lone button both (Full).
    /// </summary>
    [Flags]
    public enum ButtonBorders
    {
        None = 0,
        Start = 1,
        End = 2,
        Full = 3
    }
}
