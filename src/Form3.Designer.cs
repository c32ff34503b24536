namespace TorvaVel
{
    partial class Form3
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form3));
            lbl_Welcome = new Label();
            label1 = new Label();
            Btn_logout = new Button();
            Output = new Label();
            SuspendLayout();

            // Form Initialization
            this.BackColor = Color.FromArgb(35, 35, 35);

            // Label Configuration
            lbl_Welcome.AutoSize = true;
            lbl_Welcome.Font = new Font("Yu Gothic UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lbl_Welcome.ForeColor = Color.White;
            lbl_Welcome.Location = new Point(12, 9);
            lbl_Welcome.Name = "lbl_Welcome";
            lbl_Welcome.Size = new Size(198, 32);
            lbl_Welcome.TabIndex = 1;
            lbl_Welcome.Text = "Hello, username!";
            label1.AutoSize = true;
            label1.Font = new Font("Yu Gothic UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.ForeColor = Color.White;
            label1.Location = new Point(54, 134);
            label1.Name = "label1";
            label1.Size = new Size(88, 32);
            label1.TabIndex = 2;
            label1.Text = "Games";
            // Logout Button Configuration
            Btn_logout.Location = new Point(676, 12);
            Btn_logout.Name = "Btn_logout";
            Btn_logout.Size = new Size(112, 34);
            Btn_logout.TabIndex = 3;
            Btn_logout.Text = "Logout";
            Btn_logout.UseVisualStyleBackColor = true;
            Btn_logout.Click += Btn_logout_Click;


            // Output Label Configuration
            Output.Anchor = AnchorStyles.Top;
            Output.AutoSize = true;
            Output.Font = new Font("Yu Gothic UI Light", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Output.ForeColor = Color.White;
            Output.Location = new Point(371, 396);
            Output.Name = "Output";
            Output.Size = new Size(0, 32);
            Output.TabIndex = 4;
            Output.TextAlign = ContentAlignment.TopCenter;

            AutoScaleDimensions = new SizeF(10F, 25F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(Output);
            Controls.Add(Btn_logout);
            Controls.Add(label1);
            Controls.Add(lbl_Welcome);
            FormBorderStyle = FormBorderStyle.Fixed3D;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "Form3";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Launcher";
            Load += Form3_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label lbl_Welcome;
        private Label label1;
        private Button Btn_logout;
        private Label Output;

    }
}
