namespace SYTAREX.UI.Popups
{
    partial class SuperTipContent
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                base.Dispose(disposing);
            }
            catch { }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SuperTipContent
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(300, 32);
            this.Name = "SuperTipContent";
            this.Size = new System.Drawing.Size(300, 120);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SuperTipContent_Paint);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
