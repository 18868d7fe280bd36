namespace SYTAREX.UI.Plastic
{
    partial class LockBar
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
            base.Dispose(disposing);
        }

        #region Control generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // sytarexLockBar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.Name = "sytarexLockBar";
            this.Size = new System.Drawing.Size(90, 109);
            this.MouseLeave += new System.EventHandler(this.sytarexLockBar_MouseLeave);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.sytarexLockBar_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.sytarexLockBar_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.sytarexLockBar_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.sytarexLockBar_MouseUp);
            this.MouseEnter += new System.EventHandler(this.sytarexLockBar_MouseEnter);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
