/*
 * User control that shows an HTML tip in a browser filling it, with scroll bars off. The
 * constructor loads the InfoTipTemplate resource, HTMLBody re-renders that template with a body
 * inserted, and ChangeSize pins the control to one size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace SYTAREX.UI.Popups
{
    internal class InfoTipContent : UserControl
    {
        public InfoTipContent()
        {
            InitializeComponent();
            webHTML.DocumentText = Properties.Resources.InfoTipTemplate;
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.WebBrowser webHTML;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webHTML = new WebBrowser();
            this.SuspendLayout();
            //
            // webHTML
            //
            this.webHTML.Dock = DockStyle.Fill;
            this.webHTML.Location = new System.Drawing.Point(0, 0);
            this.webHTML.MinimumSize = new System.Drawing.Size(20, 20);
            this.webHTML.Name = "webHTML";
            this.webHTML.ScrollBarsEnabled = false;
            this.webHTML.Size = new System.Drawing.Size(178, 81);
            this.webHTML.TabIndex = 0;
            //
            // InfoTipContent
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.webHTML);
            this.Name = "InfoTipContent";
            this.Size = new System.Drawing.Size(178, 81);
            this.Load += new System.EventHandler(this.InfoTipContent_Load);
            this.ResumeLayout(false);
        }
        #endregion

        #region "Properties"
        public string HTMLBody
        {
            set
            {
                // Each set starts from the unmodified template, so successive bodies replace each
                // other rather than accumulate. Every %%Body%% occurrence receives the value.
                webHTML.DocumentText = Properties.Resources.InfoTipTemplate.Replace("%%Body%%", value);
            }
        }
        #endregion

        #region "Exposed Method"
        public void ChangeSize(Size NewSize)
        {
            // Setting the minimum and maximum to the same size keeps layout and docking from
            // resizing the control.
            this.MinimumSize = NewSize;
            this.MaximumSize = NewSize;
            this.Size = NewSize;
        }

        #endregion

        #region "Event Handler"
        private void InfoTipContent_Load(object sender, EventArgs e)
        {

        }
        #endregion
    }
}
