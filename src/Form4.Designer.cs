namespace TorvaVel
{
    partial class Form4
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            lbl_Moderated = new Label();
            SuspendLayout();

            // Form Initialization
            this.BackColor = Color.FromArgb(35, 35, 35);

            // Label Configuration
            lbl_Moderated.Font = new Font("Yu Gothic UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lbl_Moderated.ForeColor = Color.White;
            lbl_Moderated.Location = new Point(20, 20);
            lbl_Moderated.Name = "lbl_Moderated";
            lbl_Moderated.Size = new Size(460, 110);
            lbl_Moderated.Text = "Your account has been moderated. You cannot use the launcher.";
            lbl_Moderated.TextAlign = ContentAlignment.MiddleCenter;

            AutoScaleDimensions = new SizeF(10F, 25F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(500, 150);
            Controls.Add(lbl_Moderated);
            FormBorderStyle = FormBorderStyle.Fixed3D;
            MaximizeBox = false;
            Name = "Form4";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Launcher";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label lbl_Moderated;
    }
}
