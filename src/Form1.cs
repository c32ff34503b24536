namespace TorvaVel
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private async void Btn_login_Click(object sender, EventArgs e)
        {
            Output.ForeColor = Color.Red;
            if (txt_Username.Text == "" || txt_Password.Text == "")
            {
                Output.Text = "Please fill in both fields.";
                return;
            }

            if (await Form3.AttemptLogin(txt_Username.Text, txt_Password.Text))
            {
                CredentialManager.SaveCredentials(txt_Username.Text, txt_Password.Text);
                Form3 games = Form3.GetInstance();
                games.Disposed += (s, ev) => this.Close();
                games.Show();
                this.Hide();
            }
            else
            {
                Output.Text = "Wrong username or password.";
            }
        }
    }
}
