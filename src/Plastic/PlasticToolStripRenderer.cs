using System.Drawing;
using System.Windows.Forms;
using SYTAREX.UI.Properties;

namespace SYTAREX.UI.Plastic
{
    public enum OfficeRendererStyles
    {
        Office2007,
        Office2010
    }

    /// <summary>
    /// Draws a Plastic strip: the bar bitmap stretched behind the items, and hovered, pressed and
    /// checked items with the Plastic gradients.
    /// </summary>
    public class PlasticToolStripRenderer : ToolStripRenderer
    {
        /// <summary>
        /// Every button shows its normal face even when the pointer is elsewhere.
        /// </summary>
        public bool ShowButtonAlways { get; set; }

        /// <summary>
        /// The arrow part of drop-down and split buttons shows its normal face even when the
        /// pointer is elsewhere.
        /// </summary>
        public bool ShowDropButtonAlways { get; set; }

        public OfficeRendererStyles OfficeRendererStyle { get; set; }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
            {
                e.Graphics.FillRectangle(SystemBrushes.Menu, e.AffectedBounds);
                return;
            }
            Bitmap bar = OfficeRendererStyle == OfficeRendererStyles.Office2010 ? Resources.PlasticBar2010BG : Resources.PlasticBarBG;
            e.Graphics.DrawImage(bar, new Rectangle(0, 0, e.ToolStrip.Width, e.ToolStrip.Height),
                new Rectangle(0, 0, bar.Width, bar.Height), GraphicsUnit.Pixel);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip is ToolStripDropDown)
                e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            DrawItem(e.Graphics, e.Item, new Rectangle(Point.Empty, e.Item.Size), ShowButtonAlways);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            DrawItem(e.Graphics, e.Item, new Rectangle(Point.Empty, e.Item.Size), false);
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            DrawItem(e.Graphics, e.Item, new Rectangle(Point.Empty, e.Item.Size), ShowButtonAlways || ShowDropButtonAlways);
        }

        protected override void OnRenderSplitButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripSplitButton split = (ToolStripSplitButton)e.Item;
            DrawItem(e.Graphics, e.Item, split.ButtonBounds, ShowButtonAlways);
            DrawItem(e.Graphics, e.Item, split.DropDownButtonBounds, ShowButtonAlways || ShowDropButtonAlways);
            DrawArrow(new ToolStripArrowRenderEventArgs(e.Graphics, split, split.DropDownButtonBounds, SystemColors.ControlText, ArrowDirection.Down));
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            Rectangle r = new Rectangle(Point.Empty, e.Item.Size);
            if (e.Vertical)
                e.Graphics.DrawLine(SystemPens.ControlDark, r.Width / 2, 3, r.Width / 2, r.Height - 4);
            else
                e.Graphics.DrawLine(SystemPens.ControlDark, 3, r.Height / 2, r.Width - 4, r.Height / 2);
        }

        /// <summary>
        /// Pressed wins over checked, checked over hovered; an idle item is drawn only when
        /// showAlways is set.
        /// </summary>
        private static void DrawItem(Graphics g, ToolStripItem item, Rectangle bounds, bool showAlways)
        {
            ToolStripButton button = item as ToolStripButton;
            PlasticGradientRenderer.GradientItemColors colors;
            if (!item.Enabled)
                colors = showAlways ? PlasticGradientRenderer.ColorsDisabled : null;
            else if (item.Pressed)
                colors = PlasticGradientRenderer.ColorsPressed;
            else if (button != null && button.Checked)
                colors = PlasticGradientRenderer.ColorsChecked;
            else if (item.Selected)
                colors = PlasticGradientRenderer.ColorsSelected;
            else
                colors = showAlways ? PlasticGradientRenderer.ColorsEnabledNormal : null;
            if (colors != null)
                PlasticGradientRenderer.DrawGradientRectangle(g, bounds, colors, ButtonBorders.Full);
        }
    }
}
