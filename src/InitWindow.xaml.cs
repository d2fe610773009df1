/*
 * Startup window that makes sure usable credentials with an access token exist before the main
 * window opens. On load it first tries saved credentials: it authenticates them, fetches the
 * current login information, and attaches the token and user data to them. If either call fails,
 * or nothing is saved, it shows the authentication dialog instead. When the credentials carry a
 * token, it opens MainWindow with the file path and those credentials, then hides itself until
 * that window closes.
 */
using Prirenia.Handlers;
using IxdeRex.Classes;
using IxdeRex.Handlers;
using Microsoft.Win32;
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace IxdeRex
{
    /// <summary>
    /// Interaction logic for InitWindow.xaml
    /// </summary>
    public partial class InitWindow : Window
    {
        public CredentialsModel Credentials;
        public string _filePath = String.Empty;

        /// <summary>
        /// Keeps the file path so Window_Loaded can pass it on to MainWindow.
        /// </summary>
        public InitWindow(System.Threading.Mutex mutex, string filePath)
        {
            InitializeComponent();
            this._filePath = filePath;
        }

        void BringMeToFront()
        {
            // Setting Topmost and clearing it right away raises the window above others once
            // without pinning it on top.
            this.Topmost = true;
            this.Activate();
            this.Topmost = false;
        }

        (bool authSucceeded, CredentialsModel? credentials) AuthenticateWithNewCredentials()
        {
            // ShowDialog blocks until the dialog closes. The credentials are returned only when
            // the dialog reports success; otherwise the result is (false, null).
            var authWindow = new AuthenticationWindow();
            authWindow.Owner = this;
            authWindow.ShowDialog();
            if (!authWindow.AuthSucceeded)
            {
                return (false, null);
            }

            return (true, authWindow.Credentials);
        }

        bool GetPdfOutputFilename(ref string outputFile)
        {
            // The out value stays an empty string when the dialog is cancelled, and the method
            // then returns false.
            bool gotResult = false;
            string filename = string.Empty;
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.AddExtension = true;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.Filter = "pdf files (*.pdf)|*.pdf";
            saveFileDialog.Title = "Prirenia - Set output filename";
            saveFileDialog.ValidateNames = true;

            var docname = Environment.GetEnvironmentVariable("REDMON_DOCNAME");
            if (!String.IsNullOrEmpty(docname))
            {
                // Builds a character class of path-invalid characters, which become spaces in the
                // suggested name, so "a/b:c" becomes "a b c".
                var invalidCharsRegex = new Regex("[" + Regex.Escape(@"\/:""*?<>|") + "]");
                saveFileDialog.FileName = invalidCharsRegex.Replace(docname, " ");
            }

            if (saveFileDialog.ShowDialog(this) == true)
            {
                filename = saveFileDialog.FileName;
                gotResult = true;
            }

            outputFile = filename;
            return gotResult;
        }

        string GetOutputFilename()
        {
            // Environment variables in the setting are expanded first. A leftover % means a
            // variable could not be resolved, so the method throws rather than return a path
            // containing it.
            string configFile = System.IO.Path.GetFullPath(Environment.ExpandEnvironmentVariables(Properties.Settings.Default.OutputFile));
            if (configFile.Contains("%"))
            {
                throw new ArgumentException("OutputFile setting contains % character.");
            }

            return configFile;
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            BringMeToFront();

            CredentialsModel credentials = null;
            bool mustAuthenticateWithNewCredentials = false;
            if (LocalDataHandler.CredentialsAreSaved())
            {
                var credResult = LocalDataHandler.TryLoadCredentials();
                if (credResult.isFilled)
                {
                    credentials = credResult.credentials;
                    // The loading form stays up during both network calls and is closed before any
                    // dialog can appear.
                    Loading.ShowForm(this);

                    var token = await AuthenticationHandler.Authenticate(credentials);

                    GetCurrentLoginInformationsContainer? currentUserInfo = null;
                    if (!string.IsNullOrEmpty(token))
                    {
                        currentUserInfo = await ApiClient.GetCurrentLoginInformationsAsync(token);
                    }

                    Loading.CloseForm();

                    // An empty token or missing user info means the saved credentials are
                    // unusable, so the user must sign in again.
                    if (String.IsNullOrEmpty(token) || currentUserInfo == null)
                    {
                        mustAuthenticateWithNewCredentials = true;
                    }
                    else
                    {
                        credentials.AccessToken = token;
                        credentials.UserData = currentUserInfo.result;
                    }
                }
                else
                {
                    // If saved credentials cannot be loaded, the method returns early: the window
                    // is not hidden and no main window opens.
                    if (!string.IsNullOrEmpty(credResult.message))
                    {
                        MessageBoxWindow.Show(this, credResult.message, MessageBoxWindow.MessageType.Error, "");
                    }
                    return;
                }
            }
            else
            {
                /*otherwise credentials are not saved! we need to open the window for saving them!*/
                mustAuthenticateWithNewCredentials = true;
            }

            if (mustAuthenticateWithNewCredentials)
            {
                var authResult = AuthenticateWithNewCredentials();
                if (authResult.authSucceeded)
                {
                    credentials = authResult.credentials;
                }
                else
                {
                    /*has been cancelled!*/
                    Application.Current.Shutdown();
                }
            }

            // Without a token no main window is created, although this window is still hidden
            // below.
            if (credentials != null && !string.IsNullOrEmpty(credentials.AccessToken))
            {
                var mainW = new MainWindow(_filePath, credentials);
                // This window is hidden rather than closed, so closing the main window is what
                // finally closes it.
                mainW.Closed += (s, args) => { this.Close(); };
                mainW.Show();
            }

            this.Hide();
        }
    }
}
