namespace IxdeRex.Classes
{
    /// <summary>
    /// The signed-in user as the profile header shows it.
    /// </summary>
    public class UserModel
    {
        public string fullName { get; set; } = string.Empty;
        public bool isClient { get; set; }
        public bool isAdmin { get; set; }
        public string profilePictureUrl { get; set; } = string.Empty;
    }
}
