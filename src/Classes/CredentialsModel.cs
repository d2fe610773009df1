namespace IxdeRex.Classes
{
    /// <summary>
    /// What the sign-in dialog collects, with the token and user data that the server gives for it.
    /// </summary>
    public class CredentialsModel
    {
        public string UserName { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public string AccessToken { get; set; } = string.Empty;
        public GetCurrentLoginInformationsResult? UserData { get; set; }
    }
}
