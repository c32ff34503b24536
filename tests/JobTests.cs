using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace TorvaVel.Tests
{
    // Drives the real windows against the stand-in server, with <AppData> in a temporary folder.
    public class JobTests
    {
        private static readonly string appData = Path.Combine(Path.GetTempPath(), "TorvaVelTests-" + Guid.NewGuid().ToString("N"));
        private static readonly string credentialFile = Path.Combine(appData, "TorvaVel", "Credentials.dat");
        private static readonly List<string> closedBoxes = new List<string>();

        static JobTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => LauncherApi.Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
            SpinWait.SpinUntil(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } }, 10000);
            Environment.SetEnvironmentVariable("LAUNCHER_API_URL", $"http://127.0.0.1:{port}/api/");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
        }

        [Fact]
        public void LoginSavesCredentialsAndOpensTheGamesWindowOnlyWhenRight()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            File.Delete(credentialFile);
            using var login = new Form1();
            login.Show();
            var output = Find<Label>(login, "Output");
            var loginButton = Find<Button>(login, "Btn_login");

            loginButton.PerformClick();
            Assert.Equal("Please fill in both fields.", output.Text);

            Find<TextBox>(login, "txt_Username").Text = "alice";
            Find<TextBox>(login, "txt_Password").Text = "wrong";
            loginButton.PerformClick();
            Pump(() => output.Text != "Please fill in both fields.");
            Assert.Equal("Wrong username or password.", output.Text);
            Assert.False(File.Exists(credentialFile));

            Find<TextBox>(login, "txt_Password").Text = "alice123";
            loginButton.PerformClick();
            Pump(() => !login.Visible);
            Assert.Equal(("alice", "alice123"), CredentialManager.LoadCredentials());
            Assert.Contains(Application.OpenForms.OfType<Form3>(), games => games.Visible);
        }

        [Fact]
        public void GamesWindowGreetsTheUserAndListsEveryGame()
        {
            using Form3 games = OpenGames();
            Assert.Equal("Hello, alice!", Find<Label>(games, "lbl_Welcome").Text);
            Panel starRunner = GamePanel(games, "Star Runner");
            Assert.Contains(starRunner.Controls.OfType<Label>(), label => label.Text == "Run between the stars and dodge the asteroids.");
            Assert.NotNull(GamePanel(games, "Cave Quest"));
            Assert.False(starRunner.Controls.OfType<Button>().Single(b => b.Text == "Run").Enabled);

            Offline(() =>
            {
                using Form3 offline = Form3.GetInstance();
                offline.Show();
                Pump(() => closedBoxes.Count > 0);
                Assert.Contains("Launcher", closedBoxes);
                Assert.Empty(offline.Controls.OfType<FlowLayoutPanel>().Single().Controls);
            });
        }

        [Fact]
        public void DownloadInstallsTheGameAndRunStartsIt()
        {
            using Form3 games = OpenGames();
            Panel caveQuest = GamePanel(games, "Cave Quest");
            Button run = caveQuest.Controls.OfType<Button>().Single(b => b.Text == "Run");
            string gameFolder = Path.Combine(appData, "TorvaVel", "Cave Quest", "REL_WIN");
            Button download = caveQuest.Controls.OfType<Button>().Single(b => b.Text == "Download");

            Offline(() =>
            {
                download.PerformClick();
                Pump(() => closedBoxes.Count > 0);
                Assert.Contains("Launcher", closedBoxes);
                Assert.False(Directory.Exists(gameFolder));
            });

            download.PerformClick();
            Pump(() => Find<Label>(games, "Output").Text != "");
            Assert.Equal("Game installed successfully!", Find<Label>(games, "Output").Text);
            Assert.True(Directory.Exists(gameFolder));
            Assert.True(run.Enabled);

            run.PerformClick();
            Pump(() => File.Exists(Path.Combine(gameFolder, "launched.txt")));
            Assert.True(File.Exists(Path.Combine(gameFolder, "launched.txt")));

            using Form3 reopened = OpenGames();
            Assert.True(GamePanel(reopened, "Cave Quest").Controls.OfType<Button>().Single(b => b.Text == "Run").Enabled);
        }

        [Fact]
        public void NothingSavedGivesEmptyCredentialsAndNoUser()
        {
            File.Delete(credentialFile);
            Assert.Equal(("", ""), CredentialManager.LoadCredentials());
            Assert.Null(CredentialManager.LoadUsername());
        }

        // Points the launcher at a port where nothing listens, as when the network is unavailable.
        private static void Offline(Action job)
        {
            FieldInfo apiURL = typeof(Form3).GetField("apiURL", BindingFlags.NonPublic | BindingFlags.Static)!;
            object online = apiURL.GetValue(null)!;
            apiURL.SetValue(null, "http://127.0.0.1:1/api/");
            closedBoxes.Clear();
            // A failed connection can end at once, so that the box opens before the job pumps.
            using var closer = BoxCloser();
            try
            {
                job();
            }
            finally
            {
                apiURL.SetValue(null, online);
            }
        }

        private static Form3 OpenGames()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            CredentialManager.SaveCredentials("alice", "alice123");
            Form3 games = Form3.GetInstance();
            games.Show();
            Pump(() => games.Controls.OfType<FlowLayoutPanel>().Single().Controls.Count == 2);
            return games;
        }

        private static Panel GamePanel(Form3 games, string title)
        {
            return games.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Panel>()
                .Single(panel => panel.Controls.OfType<Label>().Any(label => label.Text == title));
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void Pump(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            using var closer = BoxCloser();
            while (!done() && clock.Elapsed < TimeSpan.FromSeconds(20))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // A message box that a broken job opens would block the test: close it, so that the test fails instead.
        private static System.Windows.Forms.Timer BoxCloser()
        {
            var closer = new System.Windows.Forms.Timer { Interval = 1000, Enabled = true };
            closer.Tick += (s, e) => Application.OpenForms.OfType<Form>().Where(form => form.Modal).ToList().ForEach(form => { closedBoxes.Add(form.Text); form.Close(); });
            return closer;
        }
    }
}
