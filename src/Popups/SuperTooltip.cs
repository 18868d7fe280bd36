/*
 * Extender component that gives controls and tool strip items a rich hover tip. Each registered
 * component maps in a Hashtable to its tip info, and registering hooks the component's mouse
 * events once. Entering a component starts the initial-delay timer; its tick shows the popup
 * filled from that component's info and starts the show-delay timer. Leaving, clicking,
 * double-clicking or the second tick hides the tip. Localize rebuilds the shown text from the text
 * as set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

using SYTAREX.UI.Services;

namespace SYTAREX.UI.Popups
{
    [ProvideProperty("ToolTipImage", typeof(Component))]
    [ProvideProperty("ToolTip", typeof(Component))]
    [ToolboxBitmap(@"P:\SYTAREX\Library\UI\Popups\SuperTip\Toolbox.png")]
    public class SuperTooltip : Component, IExtenderProvider, ILocalize
    {
        #region "Fields"
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerInitialDelay;
        private System.Windows.Forms.Timer timerShowDelay;
        /// <summary>
        /// Keyed by the extended component; values are ToolTipInfo entries, created only through
        /// GetToolTipInfo.
        /// </summary>
        private Hashtable _components;
        /// <summary>
        /// The component under the pointer, set on mouse enter and cleared by HideTooltip;
        /// ShowTooltip reads its entry.
        /// </summary>
        private Component _ctlCurrent;
        private SuperTipContent _tipContent;
        private Popup _tipPopup;
        #endregion

        #region "Initialize"

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerInitialDelay = new System.Windows.Forms.Timer(this.components);
            this.timerShowDelay = new System.Windows.Forms.Timer(this.components);
            //
            // timerInitialDelay
            //
            this.timerInitialDelay.Interval = 1000;
            this.timerInitialDelay.Tick += new System.EventHandler(this.timerInitialDelay_Tick);
            //
            // timerShowDelay
            //
            this.timerShowDelay.Interval = 10000;
            this.timerShowDelay.Tick += new System.EventHandler(this.timerShowDelay_Tick);
        }

        public SuperTooltip()
        {
            InitializeComponent();
            Initialize();
        }

        public SuperTooltip(System.ComponentModel.IContainer container)
            : this()
        {
            // Adding this component to the container lets the container dispose it along with its
            // other components.
            container.Add(this);
        }

        /// <summary>
        /// Builds the one content control shared by every tip and the popup around it. The popup is
        /// set not to take focus or close on its own, so hiding is left to HideTooltip.
        /// </summary>
        private void Initialize()
        {
            _components = new Hashtable();
            _tipContent = new SuperTipContent();
            _tipPopup = new Popup(_tipContent);
            _tipPopup.FocusOnOpen = false;
            _tipPopup.AutoClose = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (_tipPopup != null)
            {
                _tipPopup.Hide();
                // The popup's host disposes the content with it.
                _tipPopup.Dispose();
                _tipPopup = null;
            }

            try
            {
                base.Dispose(disposing);
            }
            catch
            {
            }

        }
        #endregion

        #region "Exposed Method"

        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DefaultValue("")]
        public virtual string GetToolTip(Component control)
        {
            string ToolTip = "";

            // An unregistered component gets an empty string, and this read does not register it.
            if (_components.Contains(control))
            {
                ToolTip = ((ToolTipInfo)(_components[control])).TipText.Replace("\r\n", "\n");
            }

            return ToolTip;
        }

        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual void SetToolTip(Component control, string text)
        {
            ToolTipInfo info = GetToolTipInfo(control);
            // CRLF becomes LF in both copies. SourceText keeps the text as set for Localize, while
            // TipText is what is shown. A null text throws, since Replace is called on it.
            info.TipText = info.SourceText = text.Replace("\r\n", "\n");
        }

        public virtual Bitmap GetToolTipImage(Component control)
        {
            Bitmap Image = null;

            // Like GetToolTip, this read does not register; an unregistered component gives null.
            if (_components.Contains(control))
            {
                Image = ((ToolTipInfo)(_components[control])).Image;
            }

            return Image;
        }


        public virtual void SetToolTipImage(Component control, Bitmap Image)
        {
            // Setting an image registers the component, even if it has no tip text.
            var info = GetToolTipInfo(control);
            info.Image = Image;
        }

        private ToolTipInfo GetToolTipInfo(Component control)
        {
            ToolTipInfo info = null;

            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            // The entry and its event hooks are made once per component; later calls reuse the
            // entry, so handlers are never attached twice.
            if (!_components.ContainsKey(control))
            {
                info = new ToolTipInfo("");
                _components.Add(control, info);

                // Only a Control or ToolStripItem gets hooks, matching CanExtend; any other
                // component is stored but never triggers a tip. Click and double-click also hide
                // the tip.
                if (control is Control)
                {
                    (control as Control).MouseEnter += new EventHandler(ControlMouseEnter);
                    (control as Control).MouseLeave += new EventHandler(ControlMouseLeave);
                    (control as Control).Click += new EventHandler(ControlMouseLeave);
                    (control as Control).DoubleClick += new EventHandler(ControlMouseLeave);
                }
                else if (control is ToolStripItem)
                {
                    (control as ToolStripItem).MouseEnter += new EventHandler(ControlMouseEnter);
                    (control as ToolStripItem).MouseLeave += new EventHandler(ControlMouseLeave);
                    (control as ToolStripItem).Click += new EventHandler(ControlMouseLeave);
                    (control as ToolStripItem).DoubleClick += new EventHandler(ControlMouseLeave);
                }
            }
            else
            {
                info = (ToolTipInfo)(_components[control]);
            }

            return info;
        }

        #endregion

        #region "Control Events"
        private void ControlMouseLeave(object sender, EventArgs e)
        {
            HideTooltip();
        }

        private void ControlMouseEnter(object sender, EventArgs e)
        {
            // The lookup in ShowTooltip finds an entry because this handler is only hooked for
            // components already in the table.
            _ctlCurrent = (Component)sender;
            timerInitialDelay.Enabled = true;
        }

        #endregion

        #region "ToolTip Routine"

        private void ShowTooltip()
        {
            // This timer starts before the text check. For an empty tip the method returns with
            // nothing shown, and the timer's tick later just runs HideTooltip.
            timerShowDelay.Enabled = true;

            ToolTipInfo info = (ToolTipInfo)(_components[_ctlCurrent]);

            if (info.TipText.Length == 0)
            {
                return;
            }
            _tipContent.Title = info.Title;
            _tipContent.Image = info.Image;
            _tipContent.Description = info.Description;

            // The content is sized to the width of the hovered control or tool strip item before
            // the popup resizes to fit it.
            if (_ctlCurrent is Control)
            {
                _tipContent.AutoSize((_ctlCurrent as Control).Width);
            }

            if (_ctlCurrent is ToolStripItem)
            {
                _tipContent.AutoSize((_ctlCurrent as ToolStripItem).Bounds.Width);
            }

            _tipPopup.ResizeContents();

            if (_ctlCurrent is Control)
            {
                _tipPopup.Show((Control)_ctlCurrent);
            }
            if (_ctlCurrent is ToolStripItem)
            {
                ToolStripItem item = _ctlCurrent as ToolStripItem;
                // The item's bottom-left corner is converted to the screen through its owning
                // strip, which places the tip just below the item.
                Point screenLoc = item.Owner.PointToScreen(new Point(item.Bounds.Left, item.Bounds.Bottom));
                _tipPopup.Show(screenLoc.X, screenLoc.Y);
            }
        }

        public void HideTooltip()
        {
            timerInitialDelay.Enabled = false;
            timerShowDelay.Enabled = false;

            _ctlCurrent = null;

            // A null popup is skipped, and the timers and current component are cleared before
            // this visibility check.
            if (_tipPopup != null && _tipPopup.Visible)
            {
                _tipPopup.Hide();
                _tipPopup.Close();
            }
        }




        public bool CanExtend(object extendee)
        {
            return extendee is Control || extendee is ToolStripItem;
        }

        public int InitialDelay
        {
            get { return timerInitialDelay.Interval; }
            set { timerInitialDelay.Interval = value; }
        }

        public int ShowDelay
        {
            get { return timerShowDelay.Interval; }
            set { timerShowDelay.Interval = value; }
        }

        private void timerInitialDelay_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before showing, so the tip is shown once rather than on every
            // interval.
            timerInitialDelay.Enabled = false;
            ShowTooltip();
        }

        private void timerShowDelay_Tick(object sender, EventArgs e)
        {
            timerShowDelay.Enabled = false;
            HideTooltip();
        }
        #endregion

        #region "Old Method"
        public void ShowTip(Point Location, string Title, string Body, Bitmap Image)
        {
            ShowTip(Location, Title, Body, Image, -1);
        }

        /// <summary>
        /// Shows a tip at a given point without registration or timers, so it stays up until
        /// HideTooltip runs. A Width of 0 or less, as the four-argument overload passes, keeps the
        /// content's current size.
        /// </summary>
        public void ShowTip(Point Location, string Title, string Body, Bitmap Image, int Width)
        {
            _tipContent.Title = Title;
            _tipContent.Image = Image;
            _tipContent.Description = Body;
            if (Width > 0)
            {
                _tipContent.AutoSize(Width);
            }
            _tipPopup.ResizeContents();
            _tipPopup.Show(Location);
        }
        #endregion


        #region "Localization Support"
        void SYTAREX.UI.Services.ILocalize.Localize(SYTAREX.UI.Services.sytarexLocalization Service)
        {
            foreach (ToolTipInfo tip in _components.Values)
            {
                // The text as set is kept, so each Localize call looks up the text as set.
                tip.TipText = Service.GetLocalizedString(tip.SourceText);
            }
        }
        #endregion
    }
}
