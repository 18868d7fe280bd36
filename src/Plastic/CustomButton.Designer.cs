namespace SYTAREX.UI.Plastic
{
    partial class CustomButton
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // sytarexPlasticToolButton
            // 
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.MaximumSize = new System.Drawing.Size(200, 22);
            this.MinimumSize = new System.Drawing.Size(24, 22);
            this.Name = "sytarexPlasticToolButton";
            this.Size = new System.Drawing.Size(24, 22);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
