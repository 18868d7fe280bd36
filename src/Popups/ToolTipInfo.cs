using System;
using System.Drawing;

namespace SYTAREX.UI.Popups
{
    /// <summary>
    /// The tip of one component for SuperTooltip. The first line of TipText is the Title, the lines
    /// after it the Description.
    /// </summary>
    public class ToolTipInfo
    {
        public ToolTipInfo(string TipText)
        {
            this.TipText = this.SourceText = TipText;
        }

        public string TipText { get; set; }

        /// <summary>
        /// The text as set, before Localize replaced TipText with its translation.
        /// </summary>
        public string SourceText { get; set; }

        public Bitmap Image { get; set; }

        public string Title
        {
            get
            {
                int i = TipText.IndexOf('\n');
                return i < 0 ? TipText : TipText.Substring(0, i);
            }
        }

        public string Description
        {
            get
            {
                int i = TipText.IndexOf('\n');
                return i < 0 ? "" : TipText.Substring(i + 1);
            }
        }
    }
}
