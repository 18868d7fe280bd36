using System.Drawing;
using System.Drawing.Drawing2D;

namespace SYTAREX.UI.Plastic
{
    /// <summary>
    /// Draws the glossy button face shared by the Plastic controls: an upper and a lower vertical
    /// gradient and a border.
    /// </summary>
    public static class PlasticGradientRenderer
    {
        public class GradientItemColors
        {
            public Color TopBegin, TopEnd, BottomBegin, BottomEnd, Border;

            public GradientItemColors(Color TopBegin, Color TopEnd, Color BottomBegin, Color BottomEnd, Color Border)
            {
                this.TopBegin = TopBegin;
                this.TopEnd = TopEnd;
                this.BottomBegin = BottomBegin;
                this.BottomEnd = BottomEnd;
                this.Border = Border;
            }
        }

        public static readonly GradientItemColors ColorsEnabledNormal = new GradientItemColors(
            Color.FromArgb(250, 250, 250), Color.FromArgb(232, 232, 232), Color.FromArgb(215, 215, 215), Color.FromArgb(236, 236, 236), Color.FromArgb(150, 150, 150));
        public static readonly GradientItemColors ColorsSelected = new GradientItemColors(
            Color.FromArgb(255, 252, 222), Color.FromArgb(255, 236, 166), Color.FromArgb(255, 214, 92), Color.FromArgb(255, 240, 170), Color.FromArgb(219, 176, 60));
        public static readonly GradientItemColors ColorsPressed = new GradientItemColors(
            Color.FromArgb(248, 196, 120), Color.FromArgb(246, 176, 92), Color.FromArgb(242, 148, 52), Color.FromArgb(250, 200, 110), Color.FromArgb(160, 110, 40));
        public static readonly GradientItemColors ColorsChecked = new GradientItemColors(
            Color.FromArgb(252, 220, 160), Color.FromArgb(250, 204, 128), Color.FromArgb(248, 180, 84), Color.FromArgb(252, 214, 140), Color.FromArgb(190, 130, 50));
        public static readonly GradientItemColors ColorsDisabled = new GradientItemColors(
            Color.FromArgb(244, 244, 244), Color.FromArgb(236, 236, 236), Color.FromArgb(228, 228, 228), Color.FromArgb(238, 238, 238), Color.FromArgb(190, 190, 190));

        /// <summary>
        /// Fills the upper half from TopBegin to TopEnd and the lower half from BottomBegin to
        /// BottomEnd, then draws the top and bottom edges, the left edge only with Start and the
        /// right edge only with End.
        /// </summary>
        public static void DrawGradientRectangle(Graphics g, Rectangle rect, GradientItemColors colors, ButtonBorders borders)
        {
            if (rect.Width <= 0 || rect.Height <= 1)
                return;
            Rectangle top = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height / 2);
            Rectangle bottom = new Rectangle(rect.X, top.Bottom, rect.Width, rect.Height - top.Height);
            using (Brush b = new LinearGradientBrush(new Rectangle(top.X, top.Y - 1, top.Width, top.Height + 2), colors.TopBegin, colors.TopEnd, LinearGradientMode.Vertical))
                g.FillRectangle(b, top);
            using (Brush b = new LinearGradientBrush(new Rectangle(bottom.X, bottom.Y - 1, bottom.Width, bottom.Height + 2), colors.BottomBegin, colors.BottomEnd, LinearGradientMode.Vertical))
                g.FillRectangle(b, bottom);
            using (Pen p = new Pen(colors.Border))
            {
                g.DrawLine(p, rect.Left, rect.Top, rect.Right - 1, rect.Top);
                g.DrawLine(p, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                if ((borders & ButtonBorders.Start) == ButtonBorders.Start)
                    g.DrawLine(p, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
                if ((borders & ButtonBorders.End) == ButtonBorders.End)
                    g.DrawLine(p, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
            }
        }
    }
}
