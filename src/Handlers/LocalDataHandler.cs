using IxdeRex.Classes;
using System;
using System.IO;
using System.Text.Json;

namespace IxdeRex.Handlers
{
    /// <summary>
    /// Keeps the signed-in user's name and password in a file under the local application data
    /// folder, so the next start signs in with them.
    /// </summary>
    public static class LocalDataHandler
    {
        private static string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IxdeRex");

        private static string CredentialsFile => Path.Combine(DataFolder, "credentials.json");

        public static void SaveCredentials(CredentialsModel credentials)
        {
            Directory.CreateDirectory(DataFolder);
            var saved = new CredentialsModel { UserName = credentials.UserName, Password = credentials.Password };
            File.WriteAllText(CredentialsFile, JsonSerializer.Serialize(saved));
        }

        public static bool CredentialsAreSaved()
        {
            return File.Exists(CredentialsFile);
        }

        /// <summary>
        /// A file that can't be read, or that lacks the user name or password, gives isFilled
        /// false and a message for the user.
        /// </summary>
        public static (bool isFilled, CredentialsModel credentials, string message) TryLoadCredentials()
        {
            try
            {
                var credentials = JsonSerializer.Deserialize<CredentialsModel>(File.ReadAllText(CredentialsFile));
                if (credentials != null && !string.IsNullOrEmpty(credentials.UserName) && !string.IsNullOrEmpty(credentials.Password))
                {
                    return (true, credentials, string.Empty);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
            }
            return (false, null!, "The saved credentials could not be read. Delete " + CredentialsFile + " to sign in again.");
        }

        /// <summary>
        /// Deletes the saved data; false when it can't be deleted.
        /// </summary>
        public static bool RemoveAllData()
        {
            try
            {
                if (Directory.Exists(DataFolder))
                {
                    Directory.Delete(DataFolder, true);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
