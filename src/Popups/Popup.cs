using System.Drawing;
using System.Windows.Forms;

namespace SYTAREX.UI.Popups
{
    /// <summary>
    /// A drop-down that holds one control. The host has no padding or margin, so the content fills
    /// it, and the content's Parent is the Popup.
    /// </summary>
    public class Popup : ToolStripDropDown
    {
        private readonly Control _content;

        public Popup(Control content)
        {
            _content = content;
            FocusOnOpen = true;
            Padding = Margin = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(content);
            host.Padding = host.Margin = Padding.Empty;
            host.AutoSize = false;
            // Top-left, so content resized after this stays at (0, 0) and not centred on its old size.
            host.ControlAlign = ContentAlignment.TopLeft;
            Items.Add(host);
            ResizeContents();
        }

        /// <summary>
        /// Gives the content the focus when the popup is shown.
        /// </summary>
        public bool FocusOnOpen { get; set; }

        /// <summary>
        /// Fits the drop-down to the content's current size.
        /// </summary>
        public void ResizeContents()
        {
            Items[0].Size = _content.Size;
            Size = _content.Size;
        }

        public void Show(Control control)
        {
            ShowBelow(control);
        }

        /// <summary>
        /// Opens just below the control, left edges aligned.
        /// </summary>
        public void ShowBelow(Control control)
        {
            ResizeContents();
            Show(control.PointToScreen(new Point(0, control.Height)));
        }

        protected override void OnOpened(System.EventArgs e)
        {
            base.OnOpened(e);
            if (FocusOnOpen)
                _content.Focus();
        }
    }
}
