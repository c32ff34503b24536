/*
 * Main launcher window shown after login: it greets the stored user, checks the account's status
 * and lists the games returned by the API in a scrolling panel, each with Download and Run
 * buttons. The constructor builds the designer controls first, then adds that panel between the
 * "Games" header and the Output status label. Load starts the account check without awaiting it,
 * fetches the game list and builds one panel per game. Download verifies the saved credentials
 * again, installs the game under the TorvaVel folder in the roaming application data folder and
 * enables Run. Run starts the game's executable from that folder.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.IO.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorvaVel
{
    public partial class Form3 : Form
    {
        /// <summary>
        /// Endpoint names are appended directly to this value, so it must end with "/"; for example
        /// "getGames" becomes ".../api/getGames".
        /// </summary>
        private static readonly string apiURL = Environment.GetEnvironmentVariable("LAUNCHER_API_URL") ?? "https://launcher.example/api/";

        /// <summary>
        /// Holds the most recently constructed form; both the constructor and GetInstance assign
        /// it.
        /// </summary>
        private static Form3? instance = null;
        private FlowLayoutPanel flpGames;
        /// <summary>
        /// Incremented once per game panel and read by AdjustHeight, which adds 50 pixels per game.
        /// </summary>
        private int gameCount = 0;

        public Form3()
        {
            // Must run before InitializeCustomLayout, which reads the positions of label1, Output
            // and Btn_logout set here.
            InitializeComponent();
            instance = this;
            InitializeCustomLayout();
        }

        /// <summary>
        /// Disposes any previous live form, then returns a new one. The constructor has already
        /// stored the new form in instance, so this assignment stores the same object again.
        /// </summary>
        public static Form3 GetInstance()
        {
            if (instance != null && !instance.IsDisposed)
            {
                instance.Dispose();
            }
            instance = new Form3();
            return instance;
        }

        private void InitializeCustomLayout()
        {
            // Set anchor and position for Logout button
            if (Btn_logout != null)
            {
                Btn_logout.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                // Keeps a 10-pixel right margin; with an 800-pixel client width and the 112-pixel
                // button, X becomes 678.
                Btn_logout.Location = new Point(this.ClientSize.Width - Btn_logout.Width - 10, Btn_logout.Location.Y);

                // Recomputes the same position whenever the form is resized.
                this.Resize += (s, e) => {
                    Btn_logout.Location = new Point(this.ClientSize.Width - Btn_logout.Width - 10, Btn_logout.Location.Y);
                };
            }

            // Calculate layout positions
            int tabHeaderBottom = label1.Bottom + 10;
            // With the designer values, the header bottom is 134 + 32 + 10 = 176 and this top is
            // 396 - 10 = 386, so the panel starts at 176 and is 210 pixels tall.
            int outputLabelTop = Output.Top - 10;

            // Create FlowLayoutPanel for games
            flpGames = new FlowLayoutPanel
            {
                Location = new Point(0, tabHeaderBottom),
                Size = new Size(this.ClientSize.Width, outputLabelTop - tabHeaderBottom),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                WrapContents = false,
                FlowDirection = FlowDirection.TopDown,
                Padding = new Padding(10)
            };
            flpGames.AutoScroll = true;
            this.Controls.Add(flpGames);
            // Places the panel above any designer controls it overlaps.
            flpGames.BringToFront();
        }

        private async void Form3_Load(object sender, EventArgs e)
        {
            // A null username is concatenated as an empty string, which gives the greeting "Hello,
            // !".
            string? loadedUsername = CredentialManager.LoadUsername();
            lbl_Welcome.Text = "Hello, " + loadedUsername + "!";
            // Not awaited, so the game fetch below runs while the status request is pending.
            // checkAcc sends no request when the name is null or empty.
            checkAcc(loadedUsername!);

            List<Game> games;
            try
            {
                // The filter handles network failures and Newtonsoft JSON errors, including
                // invalid JSON. In both cases the list stays empty and the window stays open.
                games = await FetchGamesAsync(apiURL + "getGames");
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is JsonException)
            {
                MessageBox.Show("Oops, an error occured! Please try again later.", "Launcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
                games = new List<Game>();
            }

            foreach (Game game in games)
            {
                AddGamePanel(game);
            }

            // Runs once, after every panel has been added.
            AdjustHeight();
        }

        private void AdjustHeight()
        {
            // Each panel counts as 150 pixels of height plus its 10-pixel bottom margin.
            int totalGamePanelHeight = flpGames.Controls.Count * 160;
            // The height only grows. With three games it is at least 480 + 176 + 150 = 806 pixels.
            this.Height = Math.Max(this.Height, totalGamePanelHeight + flpGames.Location.Y + (50 * gameCount));
        }

        /// <summary>
        /// A non-success status shows a message and returns an empty list instead of throwing. The
        /// body must be a JSON array of objects. Each property of each object is one game: the
        /// property name is the game's key, and its value supplies title, description, image and
        /// file.
        /// </summary>
        private async Task<List<Game>> FetchGamesAsync(string url)
        {
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage response = await client.GetAsync(url);
                if (!response.IsSuccessStatusCode)
                {
                    MessageBox.Show("Oops, an error occured! Please try again later.", "Launcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return new List<Game>();
                }

                var content = await response.Content.ReadAsStringAsync();
                JArray data = JArray.Parse(content);

                List<Game> games = new List<Game>();

                foreach (JToken item in data)
                {
                    // Array items that are not objects have no JProperty children, so they add no
                    // games.
                    foreach (JProperty prop in item.Children<JProperty>())
                    {
                        JToken itemData = prop.Value;
                        // For example, [{"alpha":{"title":"A",...}}] yields one Game whose name is
                        // "alpha".
                        games.Add(new Game
                        {
                            name = prop.Name,
                            title = itemData["title"]!.ToString(),
                            description = itemData["description"]!.ToString(),
                            icon = itemData["image"]!.ToString(),
                            path = itemData["file"]!.ToString()
                        });
                    }
                }

                return games;
            }
        }

        /// <summary>
        /// Only an HTTP 403 answer acts. The form is hidden, a new process is started with "-form4"
        /// and this form is disposed. Any other status, an empty user or an unreachable server
        /// leaves the launcher open.
        /// </summary>
        private async void checkAcc(string user)
        {
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage? response = null;
                if (!string.IsNullOrEmpty(user))
                {
                    try
                    {
                        // The username is URL-escaped so spaces or "&" cannot break the query
                        // string.
                        response = await client.GetAsync(apiURL + "accstatus-cuser?username="+Uri.EscapeDataString(user));
                    }
                    catch (HttpRequestException)
                    {
                        // Server unreachable: the account status stays unknown, as for any answer but 403
                    }
                }
                if (response != null)
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.Forbidden)
                    {
                        this.Hide();
                        System.Diagnostics.Process.Start(Application.ExecutablePath, "-form4");
                        this.Dispose();
                    }
                }
            }
        }

        private void AddGamePanel(Game game)
        {
            // Subtracts the 20 pixels of horizontal padding and then another 20; for an 800-pixel
            // panel client width, each game panel is 760 pixels wide.
            int panelWidth = flpGames.ClientSize.Width - flpGames.Padding.Horizontal;
            panelWidth = panelWidth - 20;

            Panel gamePanel = new Panel
            {
                Height = 150,
                Width = panelWidth,
                BackColor = Color.FromArgb(45, 45, 45),
                Margin = new Padding(0, 0, 0, 10)
            };

            // The icon is loaded from the image URL or path given by the API.
            PictureBox gameIcon = new PictureBox
            {
                Location = new Point(10, 10),
                Size = new Size(100, 100),
                SizeMode = PictureBoxSizeMode.StretchImage,
                ImageLocation = game.icon
            };
            gamePanel.Controls.Add(gameIcon);

            // With UseMnemonic off, an "&" in a title or description is shown as written instead
            // of becoming an access-key underline.
            Label lblGameName = new Label
            {
                Text = game.title,
                UseMnemonic = false,//symbol char thing
                Font = new Font("Segoe UI", 12, FontStyle.Bold),
                Location = new Point(120, 10),
                Width = gamePanel.Width - 130,
                Height = 30,
                ForeColor = Color.White
            };
            gamePanel.Controls.Add(lblGameName);

            Label lblGameDescription = new Label
            {
                Text = game.description,
                UseMnemonic = false,//symbol char thing
                Font = new Font("Segoe UI", 10),
                Location = new Point(120, 40),
                Width = gamePanel.Width - 130,
                Height = 50,
                ForeColor = Color.White
            };
            gamePanel.Controls.Add(lblGameDescription);

            Button btnDownloadGame = new Button
            {
                Text = "Download",
                Size = new Size(150, 35),
                Location = new Point(120, 100),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat
            };

            Button btnRunGame = new Button
            {
                Text = "Run",
                Size = new Size(150, 35),
                Location = new Point(120 + btnDownloadGame.Width + 10, 100),
                Enabled = IsGameInstalled(game.name), // Enabled only when the game is installed
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat
            };

            // Called after Enabled is set, because the border colour depends on it.
            UpdateButtonBorderColor(btnRunGame);

            // Each lambda captures its own game and buttons, so every panel acts only on its own
            // game.
            btnDownloadGame.Click += async (s, e) => { await DownloadGame(game.path, game.name,btnDownloadGame, btnRunGame); };
            btnRunGame.Click += (s, e) => LaunchGame(game.name);

            gamePanel.Controls.Add(btnDownloadGame);
            gamePanel.Controls.Add(btnRunGame);

            // Keeps the labels 130 pixels narrower than the panel: 120 for the left offset and 10
            // for the margin.
            gamePanel.Resize += (s, e) =>
            {
                lblGameName.Width = gamePanel.Width - 130;
                lblGameDescription.Width = gamePanel.Width - 130;
            };

            gameCount++;
            flpGames.Controls.Add(gamePanel);
        }

        private void UpdateButtonBorderColor(Button button)
        {
            if (button.Enabled)
            {
                button.FlatAppearance.BorderColor = Color.White;
            }
            else
            {
                button.FlatAppearance.BorderColor = Color.FromArgb(100, 100, 100); // Grayish border
            }
        }

        /// <summary>
        /// Checks only that the REL_WIN folder exists under the game's folder, not that the
        /// executable is there. That folder exists only if the inner archive has a top-level
        /// REL_WIN folder.
        /// </summary>
        private bool IsGameInstalled(string gameName)
        {
            string gamePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "TorvaVel", gameName, "REL_WIN");
            return Directory.Exists(gamePath);
        }

        /// <summary>
        /// Posts {"username":...,"password":...} as JSON, using the anonymous type's member names
        /// as keys. Only status 200 counts as success; any other status or a network failure
        /// returns false.
        /// </summary>
        internal static async Task<bool> AttemptLogin(string username, string password)
        {
            using (HttpClient client = new HttpClient())
            {
                var content = new StringContent(JsonConvert.SerializeObject(new { username, password }), Encoding.UTF8, "application/json");
                try
                {
                    var response = await client.PostAsync(apiURL + "login", content);
                    return response.StatusCode == HttpStatusCode.OK;
                }
                catch (HttpRequestException)
                {
                    return false;
                }
            }
        }

        private async Task DownloadGame(string gameUrl, string gameName, Button btnDownloadGame, Button btnRunGame)
        {
            // Credentials are loaded and verified before every download.
            var (loadedUsername, loadedPassword) = CredentialManager.LoadCredentials();

            if (await AttemptLogin(loadedUsername, loadedPassword))
            {
                // Disabling the button blocks repeat clicks while the install runs.
                btnDownloadGame.Enabled = false;
                btnDownloadGame.Text = "Installing...";

                // Define paths
                string baseFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TorvaVel");
                string gameFolderPath = Path.Combine(baseFolderPath, gameName);
                // The download is staged in a sibling folder named "<name>_temp".
                string tempFolderPath = Path.Combine(baseFolderPath, gameName + "_temp");

                // Rejects game names that resolve outside the base folder. For example, "..\x"
                // resolves to the application data folder itself, which is not under
                // ...\TorvaVel\, and a rooted name replaces the base in Path.Combine.
                if (!IsInsideFolder(baseFolderPath, gameFolderPath) || !IsInsideFolder(baseFolderPath, tempFolderPath))
                {
                    MessageBox.Show("An error occurred during installation: invalid game name.", "Launcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    btnDownloadGame.Enabled = true;
                    btnDownloadGame.Text = "Download";
                    return;
                }

                try
                {
                    // Ensure directories exist
                    if (Directory.Exists(tempFolderPath))
                    {
                        // A leftover temp folder is removed first, because
                        // ZipFile.ExtractToDirectory throws if a file it would write already
                        // exists.
                        Directory.Delete(tempFolderPath, true);
                    }
                    Directory.CreateDirectory(tempFolderPath);

                    // Download the initial archive (game.zip)
                    string outerZipPath = Path.Combine(tempFolderPath, gameName + ".zip");
                    using (HttpClient client = new HttpClient())
                    {
                        HttpResponseMessage response = await client.GetAsync(gameUrl);
                        // A non-2xx status throws HttpRequestException, which the general catch
                        // below reports.
                        response.EnsureSuccessStatusCode();

                        // The whole archive is held in memory before it is written to disk.
                        byte[] fileBytes = await response.Content.ReadAsByteArrayAsync();
                        File.WriteAllBytes(outerZipPath, fileBytes);
                    }

                    // Extract game.zip to the temporary folder
                    ZipFile.ExtractToDirectory(outerZipPath, tempFolderPath);

                    // Locate the REL_WIN.zip inside the extracted contents
                    string[] innerArchives = Directory.GetFiles(tempFolderPath, "REL_WIN.zip", SearchOption.AllDirectories);

                    if (innerArchives.Length > 0)
                    {
                        // If several REL_WIN.zip files are found, the first returned by GetFiles
                        // is used.
                        string innerZipPath = innerArchives[0];

                        // Extract REL_WIN.zip to the final game folder
                        if (Directory.Exists(gameFolderPath))
                        {
                            // Cleared for the same extraction reason. From here on, the previous
                            // install is gone even if extraction then fails.
                            Directory.Delete(gameFolderPath, true);
                        }
                        Directory.CreateDirectory(gameFolderPath);
                        ZipFile.ExtractToDirectory(innerZipPath, gameFolderPath);

                        Output.Text = "Game installed successfully!";
                        Output.ForeColor = Color.Green;
                        // Re-centred after each text change, since the auto-sized label changes
                        // width.
                        CenterLbl(Output);
                        btnDownloadGame.Enabled = true;
                        btnDownloadGame.Text = "Download";
                        // Run is enabled without rechecking IsGameInstalled.
                        btnRunGame.Enabled = true;
                        UpdateButtonBorderColor(btnRunGame);

                        // The message shows for three seconds while the UI stays responsive. The
                        // finally block runs only after this delay.
                        await Task.Delay(3000);
                        Output.Text = "";
                        Output.ForeColor = Color.White;
                        CenterLbl(Output);
                    }
                    else
                    {
                        // The download itself succeeded, but nothing is installed and Run keeps
                        // its current state.
                        Output.Text = "Installation failed: REL_WIN.zip was not found in the downloaded package.";
                        Output.ForeColor = Color.Red;
                        CenterLbl(Output);
                        btnDownloadGame.Enabled = true;
                        btnDownloadGame.Text = "Download";

                        await Task.Delay(3000);
                        Output.Text = "";
                        Output.ForeColor = Color.White;
                        CenterLbl(Output);
                    }
                }
                catch (Exception ex)
                {
                    // Catches any failure while downloading, extracting or deleting. It reports
                    // the failure in both the status label and a dialog, then restores the
                    // Download button.
                    Output.Text = "Sorry, an error occured.";
                    Output.ForeColor = Color.Red;
                    CenterLbl(Output);
                    MessageBox.Show($"An error occurred during installation: {ex.Message}", "Launcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    btnDownloadGame.Enabled = true;
                    btnDownloadGame.Text = "Download";

                    await Task.Delay(3000);
                    Output.Text = "";
                    Output.ForeColor = Color.White;
                    CenterLbl(Output);
                }
                finally
                {
                    // Cleanup temporary files
                    if (Directory.Exists(tempFolderPath))
                    {
                        // Runs in every outcome of the try block, including success, so only the
                        // extracted inner archive remains.
                        Directory.Delete(tempFolderPath, true);
                    }
                }
            }
            else
            {
                // Login failed, so no download starts and the button is left unchanged.
                MessageBox.Show("Failed to verify your identity. Make sure that you are logged in. If you are not, do not run this program from a terminal with the form flag. Instead, run it normally so that you can login (or use the form1 flag).", "Launcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CenterLbl(Label label)
        {
            // Centres horizontally only. A 300-pixel label on an 800-pixel client area gets Left =
            // 250, and an empty auto-sized label of width 0 gets Left = 400.
            label.Left = (ClientSize.Width - label.Width) / 2;
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // The trailing separator stops "...\TorvaVelX" from counting as inside "...\TorvaVel".
            // The base folder itself does not count as inside.
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // Compared without regard to case, so "TORVAVEL" and "TorvaVel" match.
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Expects the executable at &lt;base&gt;\&lt;name&gt;\REL_WIN\&lt;name&gt;.exe. Both
        /// folder levels are checked for containment and the file for existence before anything
        /// starts.
        /// </summary>
        private void LaunchGame(string gameName)
        {
            string baseFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TorvaVel");
            string gameFolder = Path.Combine(baseFolderPath, gameName, "REL_WIN");

            string executablePath = Path.Combine(gameFolder, gameName + ".exe");

            if (IsInsideFolder(baseFolderPath, gameFolder) && IsInsideFolder(gameFolder, executablePath) && File.Exists(executablePath))
            {
                // With UseShellExecute, the file is started through the operating system shell.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
                {
                    FileName = executablePath,
                    WorkingDirectory = gameFolder, // Ensures correct DLL loading
                    UseShellExecute = true
                });
            }
            else
            {
                MessageBox.Show($"Could not find the executable at: {executablePath}\n\nPlease check if the game was extracted correctly.",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Btn_logout_Click(object sender, EventArgs e)
        {
            // Deleting the saved credentials file signs the user out. The app is then restarted
            // with "-form1" and this form is disposed.
            string credentialFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TorvaVel", "Credentials.dat");
            this.Hide();
            File.Delete(credentialFilePath);
            System.Diagnostics.Process.Start(Application.ExecutablePath, "-form1");
            this.Dispose();
        }
    }
}
