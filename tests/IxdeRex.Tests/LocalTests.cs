/*
 * Tests the credentials file round trip and the path helpers without a server. The credentials
 * test saves, reloads, damages the file and removes all data in one sequence, because each step
 * depends on the file the step before it left.
 */
using IxdeRex.Classes;
using IxdeRex.Handlers;
using System;
using System.IO;
using Xunit;

namespace IxdeRex.Tests
{
    public class LocalTests
    {
        [Fact]
        public void CredentialsAreSavedReadBackAndRemoved()
        {
            // On Linux, LocalApplicationData follows XDG_DATA_HOME, so pointing it at a fresh temp
            // folder keeps any real saved credentials untouched; on Windows the variable has no
            // effect.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("ixderex-data").FullName);

            // The token is given but never read back, since only the name and password are
            // written.
            LocalDataHandler.SaveCredentials(new CredentialsModel { UserName = "admin", Password = "admin123", AccessToken = "token" });
            Assert.True(LocalDataHandler.CredentialsAreSaved());
            var (isFilled, credentials, _) = LocalDataHandler.TryLoadCredentials();
            Assert.True(isFilled);
            Assert.Equal(("admin", "admin123"), (credentials.UserName, credentials.Password));

            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IxdeRex", "credentials.json");
            // Invalid JSON makes the deserializer throw, and TryLoadCredentials turns that into
            // isFilled false with its message.
            File.WriteAllText(file, "{ damaged");
            var damaged = LocalDataHandler.TryLoadCredentials();
            Assert.False(damaged.isFilled);
            Assert.Contains("could not be read", damaged.message);

            Assert.True(LocalDataHandler.RemoveAllData());
            Assert.False(LocalDataHandler.CredentialsAreSaved());
        }

        [Fact]
        public void WindowsStylePathsBecomeServerPaths()
        {
            Assert.Equal("/Invoices", GenericMethods.CombinePathsWithForwardSlashes(new[] { "/", "Invoices" }));
            Assert.Equal("/Invoices/New Folder", GenericMethods.CombinePathsWithForwardSlashes(["\\Invoices", "New Folder"]));
            Assert.Equal("/Invoices/2024", GenericMethods.ReplacePathsWithForwardSlashes("\\Invoices\\2024"));
            Assert.Equal("New Folder", GenericMethods.GetLastFolderName("/Invoices/New Folder"));
        }
    }
}
