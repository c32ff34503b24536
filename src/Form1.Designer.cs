namespace TorvaVel
{
    partial class Form1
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
            lbl_Username = new Label();
            txt_Username = new TextBox();
            lbl_Password = new Label();
            txt_Password = new TextBox();
            Btn_login = new Button();
            Output = new Label();
            SuspendLayout();

            // Form Initialization
            this.BackColor = Color.FromArgb(35, 35, 35);

            // Username and Password Configuration
            lbl_Username.AutoSize = true;
            lbl_Username.Font = new Font("Yu Gothic UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lbl_Username.ForeColor = Color.White;
            lbl_Username.Location = new Point(50, 30);
            lbl_Username.Name = "lbl_Username";
            lbl_Username.Text = "Username";
            txt_Username.Location = new Point(50, 70);
            txt_Username.Name = "txt_Username";
            txt_Username.Size = new Size(300, 31);
            txt_Username.TabIndex = 1;
            lbl_Password.AutoSize = true;
            lbl_Password.Font = new Font("Yu Gothic UI Semibold", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lbl_Password.ForeColor = Color.White;
            lbl_Password.Location = new Point(50, 110);
            lbl_Password.Name = "lbl_Password";
            lbl_Password.Text = "Password";
            txt_Password.Location = new Point(50, 150);
            txt_Password.Name = "txt_Password";
            txt_Password.Size = new Size(300, 31);
            txt_Password.TabIndex = 2;
            txt_Password.UseSystemPasswordChar = true;
            // Login Button Configuration
            Btn_login.Location = new Point(144, 200);
            Btn_login.Name = "Btn_login";
            Btn_login.Size = new Size(112, 45);
            Btn_login.TabIndex = 3;
            Btn_login.Text = "Login";
            Btn_login.ForeColor = Color.White;
            Btn_login.UseVisualStyleBackColor = true;
            Btn_login.Click += Btn_login_Click;

            // Output Label Configuration
            Output.Font = new Font("Yu Gothic UI Light", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Output.ForeColor = Color.White;
            Output.Location = new Point(0, 255);
            Output.Name = "Output";
            Output.Size = new Size(400, 45);
            Output.TextAlign = ContentAlignment.TopCenter;

            AutoScaleDimensions = new SizeF(10F, 25F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(400, 300);
            Controls.Add(Output);
            Controls.Add(Btn_login);
            Controls.Add(txt_Password);
            Controls.Add(lbl_Password);
            Controls.Add(txt_Username);
            Controls.Add(lbl_Username);
            AcceptButton = Btn_login;
            FormBorderStyle = FormBorderStyle.Fixed3D;
            MaximizeBox = false;
            Name = "Form1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Launcher";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label lbl_Username;
        private TextBox txt_Username;
        private Label lbl_Password;
        private TextBox txt_Password;
        private Button Btn_login;
        private Label Output;
    }
}
