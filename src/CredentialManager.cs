namespace TorvaVel
{
    public static class CredentialManager
    {
        private static string CredentialFilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TorvaVel", "Credentials.dat");

        public static void SaveCredentials(string username, string password)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CredentialFilePath)!);
            File.WriteAllLines(CredentialFilePath, new[] { username, password });
        }

        public static string? LoadUsername()
        {
            return File.Exists(CredentialFilePath) ? LoadCredentials().username : null;
        }

        public static (string username, string password) LoadCredentials()
        {
            if (!File.Exists(CredentialFilePath))
            {
                return ("", "");
            }
            string[] lines = File.ReadAllLines(CredentialFilePath);
            return (lines[0], lines[1]);
        }
    }
}
