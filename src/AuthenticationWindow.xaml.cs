/*
 * Validates the two fields, then signs in with two server calls: first for a token and, only when
 * one comes back, for the current user's details, with a loading window shown over the dialog for
 * both. The credentials object is filled in and passed to the saved file and to the caller only
 * after the second call succeeds, and every failure leaves the dialog open for another try.
 */
using Prirenia.Handlers;
using IxdeRex.Classes;
using IxdeRex.Handlers;
using System.Windows;

namespace IxdeRex
{
    /// <summary>
    /// The sign-in dialog: on success Credentials carries the token and user data, is saved, and
    /// AuthSucceeded is set; Cancel or closing leaves AuthSucceeded false.
    /// </summary>
    public partial class AuthenticationWindow : Window
    {
        public CredentialsModel? Credentials;
        public bool AuthSucceeded;

        public AuthenticationWindow()
        {
            InitializeComponent();
        }

        private async void btnSignIn_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(UserNameTextBox.Text) || string.IsNullOrEmpty(PasswordBox.Password))
            {
                MessageBoxWindow.Show(this, "Please fill in the user name and the password!", MessageBoxWindow.MessageType.Error);
                return;
            }

            var credentials = new CredentialsModel { UserName = UserNameTextBox.Text, Password = PasswordBox.Password };
            Loading.ShowForm(this);
            var token = await AuthenticationHandler.Authenticate(credentials);
            // An empty token skips the second call, so wrong credentials and an unreachable server
            // both end at the same message below.
            GetCurrentLoginInformationsContainer? currentUserInfo = null;
            if (!string.IsNullOrEmpty(token))
            {
                currentUserInfo = await ApiClient.GetCurrentLoginInformationsAsync(token);
            }
            Loading.CloseForm();

            if (currentUserInfo == null)
            {
                MessageBoxWindow.Show(this, "Sign-in failed: the user name or password is wrong, or the server can't be reached.", MessageBoxWindow.MessageType.Error);
                return;
            }

            credentials.AccessToken = token;
            credentials.UserData = currentUserInfo.result;
            // Only the user name and password reach the file; the token and user data stay on
            // Credentials in memory.
            LocalDataHandler.SaveCredentials(credentials);
            Credentials = credentials;
            AuthSucceeded = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
