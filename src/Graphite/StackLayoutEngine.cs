using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace SYTAREX.UI.Graphite
{
    /// <summary>
    /// Lays the visible children out top to bottom in Controls order, each as wide as the display
    /// rectangle and keeping its own height; a child docked Fill takes the height left below the
    /// children before it.
    /// </summary>
    public class StackLayoutEngine : LayoutEngine
    {
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            Control parent = (Control)container;
            Rectangle r = parent.DisplayRectangle;
            int y = r.Top;

            foreach (Control child in parent.Controls)
            {
                if (!child.Visible) continue;
                int height = child.Dock == DockStyle.Fill ? System.Math.Max(0, r.Bottom - y) : child.Height;
                child.SetBounds(r.Left, y, r.Width, height);
                y += height;
            }
            return false;
        }
    }
}
